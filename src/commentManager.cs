using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using valsara.lang;

/// <summary>
/// 部屋の吹き出しコメント。数秒出して消える
/// </summary>
public class commentManager : MonoBehaviour
{
    public static commentManager instance { get; private set; }

    [SerializeField]
    private GameObject balloon;
    [SerializeField]
    private Text commentTxt;
    [SerializeField]
    private float showSeconds = 3f;

    // commentEvent の順番に一つずつ
    private string[] eventTxt = new string[4];
    private IEnumerator hideCoroutine;

    void Awake()
    {
        instance = this;

        var lang = new langTxtLoaderAry();
        lang.initarize(new langMeta[]
        { new langMeta(138), new langMeta(139), new langMeta(140), new langMeta(141), }
        , ref eventTxt);

        balloon.SetActive(false);
    }

    public void showEvent(commentEvent ev, contentsType type, int id = 0)
    {
        showComment(eventTxt[(int)ev]);
    }

    public void showComment(string txt)
    {
        commentTxt.text = txt;
        balloon.SetActive(true);

        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }
        StartCoroutine(hideCoroutine = hide());
    }

    IEnumerator hide()
    {
        yield return new WaitForSeconds(showSeconds);
        balloon.SetActive(false);
    }
}
