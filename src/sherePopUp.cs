/*
 * Shows a speech-balloon popup with one action button and a close button. Each showing starts from
 * cleared listeners, so callbacks from earlier showings do not pile up.
 */
using valsara.common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class sherePopUp : MonoBehaviour {

    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Button shareBtn;
    [SerializeField]
    private Text shareTxtRender;
    [SerializeField]
    private Text balloonTxtRender;

    public void setUpAndShow(
        string balloonTxt,
        string shareBtnTxt = null,
        UnityAction btnCallBack = null,
        UnityAction closeCallBack = null) {

        // A null label falls back to "OK".
        shareTxtRender.text = (shareBtnTxt != null) ? shareBtnTxt : "OK";
        balloonTxtRender.text = balloonTxt;

        init();

        if (btnCallBack != null) {
            shareBtn.onClick.AddListener(btnCallBack);
        }

        // The close callback is added before hide, so it runs while the popup is still active.
        if (closeCallBack != null) {
            closeBtn.onClick.AddListener(closeCallBack);
        }

        closeBtn.onClick.AddListener(hide);

        // The share button has no hide listener. Its callback is responsible for closing the popup
        // if needed.
        this.gameObject.SetActive(true);
    }

    private void init() {
        shareBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    public void hide() {
        // Clears listeners before deactivating so the buttons carry nothing into the next
        // setUpAndShow.
        init();
        this.gameObject.SetActive(false);
    }
}
