/*
 * While the saved autoSetFoodTime is positive, the remaining auto-feed time is shown every frame;
 * once it reaches zero the wrapper is hidden. Calling startTimer again restarts the coroutine. The
 * coroutine only reads the value and never lowers it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// おじさんが働いている残り時間の表示
/// </summary>
public class ojisanStatusUI : MonoBehaviour
{
    [SerializeField]
    private GameObject wrap;
    [SerializeField]
    private Text timeTxt;

    private Coroutine timerCoroutine;

    public void startTimer()
    {
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
        timerCoroutine = StartCoroutine(timer());
    }

    IEnumerator timer()
    {
        wrap.SetActive(true);

        while (dataManager.instance.systemSaveObj.autoSetFoodTime > 0)
        {
            timeTxt.text = gameManager.instance.secondToTimeFormat(dataManager.instance.systemSaveObj.autoSetFoodTime);
            yield return null;
        }

        wrap.SetActive(false);
        timerCoroutine = null;
    }
}
