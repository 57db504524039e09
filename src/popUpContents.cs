/*
 * Base behaviour for popup content. Its own close button, closePopUpEvent and the Android back
 * button all route to the owning popUp's hidePopUp.
 */
using valsara.common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class popUpContents : MonoBehaviour {

    [SerializeField]
    public popUp popUp;
    [SerializeField]
    public Button btn;

    public UnityEvent closePopUpEvent;

    /// <summary>
    /// Awake is virtual. An override that skips base.Awake leaves the close button and the event
    /// unwired.
    /// </summary>
    protected virtual void Awake() {

        if (btn != null) {
            btn.onClick.AddListener(this.popUp.hidePopUp);
        }

        closePopUpEvent.AddListener(this.popUp.hidePopUp);
    }

    void OnEnable() {
        // The back button is subscribed only while enabled, so hidden content does not react to
        // it.
        androidBackBtnHandler.OnClickBackBtn += tapAndroidBtnEvent;
    }
    void OnDisable() {
        androidBackBtnHandler.OnClickBackBtn -= tapAndroidBtnEvent;
    }

    void tapAndroidBtnEvent() {
        closePopUp();
    }

    protected void closePopUp() {
        closePopUpEvent.Invoke();
    }

}
