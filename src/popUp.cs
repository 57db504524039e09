/*
 * Hosts one piece of content in a shared popup frame. init moves the content under the inner
 * container. Disabling the popup by any route moves the content back to the pool and clears the
 * slot. The optional money line shows the player's coin count.
 */
using valsara.common;
using UnityEngine;
using UnityEngine.UI;

public class popUp : MonoBehaviour {

    [SerializeField]
    private GameObject inner;
    [SerializeField]
    private GameObject pool;
    [SerializeField]
    public Button btn;
    [SerializeField]
    private GameObject hasMoneyWrap;
    [SerializeField]
    private Text hasMoneyTxt;

    private GameObject contents;

    #region init

    private void Awake() {
        btn.onClick.AddListener(hidePopUp);
    }

    public void init(GameObject _contents, bool showHasMoney = false) {

        // A non-null slot means the previous content was never returned through OnDisable. The
        // call still goes ahead and overwrites it.
        if (contents != null) {
            Debug.LogError("class popUp : contetns内が空じゃないのに呼び出してるよ");
        }

        contents = _contents;
        _contents.transform.SetParent(inner.transform, false);

        hasMoneyWrap.SetActive(showHasMoney);

        if (showHasMoney) {
            hasMoneyTxt.text = string.Format("所持コイン {0:#,0}", gameManager.instance.money);
        }
    }

    public void showMoney() {
        hasMoneyTxt.text = string.Format("所持コイン {0:#,0}", gameManager.instance.money);
    }

    public void show() {
        this.gameObject.SetActive(true);
    }

    public void hidePopUp() {
        this.gameObject.SetActive(false);
    }

    void endAnime() {
        this.gameObject.SetActive(false);
    }

    private void OnDisable() {
        // Runs on every hide and returns the content to the pool, which leaves the slot empty for
        // the next init.
        contents.transform.SetParent(pool.transform, false);
        contents = null;
    }
    #endregion
}
