/*
 * Scene-wide yes/no message box. Callers set the text, then optionally attach callbacks with
 * setEvent, then show it with setActive(true). Every button also gets a listener that hides the
 * box. When setEvent is used, those hide listeners are added after the callbacks, so the callbacks
 * run first.
 */
using valsara.common;
using UnityEngine;
using UnityEngine.UI;

public class yesNobox : MonoBehaviour {

    [SerializeField]
    public GameObject wrap;
    [SerializeField]
    public Text mainTxt;
    [SerializeField]
    public Text YbtnTxt;
    [SerializeField]
    public Text NbtnTxt;
    [SerializeField]
    public Button Ybtn;
    [SerializeField]
    public Button NBtn;

    /// <summary>
    /// シングルトン
    /// </summary>
    public static yesNobox instance { get; private set; }

    /// <summary>
    /// True only when the box exists and is visible in the hierarchy.
    /// </summary>
    public bool isUse {
        get {
            return (wrap != null) && (wrap.activeInHierarchy);
        }
    }

    private void Awake() {

        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            // Only the first instance survives, and later copies destroy their GameObject.
            Destroy(this.gameObject);
        }

        wrap.SetActive(false);
        // The No button stays hidden until setText is given a non-null noTxt.
        NBtn.gameObject.SetActive(false);
    }


    void OnEnable() {
        androidBackBtnHandler.OnClickBackBtn += tapAndroidBtnEvent;
    }

    void OnDisable() {
        androidBackBtnHandler.OnClickBackBtn -= tapAndroidBtnEvent;
    }

    void tapAndroidBtnEvent() {
        // The back button dismisses the box without running any callback and drops the listeners.
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();
        wrap.SetActive(false);
    }

    public void setText(string mainTxt, string yesTxt = null, string noTxt = null) {
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();
        // Close listeners are re-added before the empty check, so even an early return leaves
        // buttons that only hide the box.
        setUpCloseEvent();

        if (mainTxt == string.Empty) {
            Debug.LogError("mainTxtが空だよ");
            return;
        }

        this.mainTxt.text = mainTxt;
        this.mainTxt.alignment = TextAnchor.MiddleCenter;
        YbtnTxt.text = yesTxt;
        NbtnTxt.text = noTxt;
        // A null noTxt gives a single-button box.
        NBtn.gameObject.SetActive(noTxt != null);
    }

    public void setText_autoCentering(string mainTxt, string yesTxt = null, string noTxt = null) {

        setText(mainTxt, yesTxt, noTxt);

        // Short messages stay centered, and longer ones are left-aligned. For example, 16
        // characters stays MiddleCenter and 20 characters becomes MiddleLeft.
        if (mainTxt.Length <= 16) {
            this.mainTxt.alignment = TextAnchor.MiddleCenter;
        } else {
            this.mainTxt.alignment = TextAnchor.MiddleLeft;
        }
    }


    public void setEvent(UnityEngine.Events.UnityAction yesBtnCallBack = null, UnityEngine.Events.UnityAction noBtnCallBack = null) {
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();
        Ybtn.onClick.AddListener(() => {

            if (yesBtnCallBack != null) {
                yesBtnCallBack();
            }
        });

        // The No callback is attached only when the No label has text, so a No label set to null
        // or empty never gets the callback.
        if (!string.IsNullOrEmpty(NbtnTxt.text)) {
            NBtn.onClick.AddListener(() => {

                if (noBtnCallBack != null) {
                    noBtnCallBack();
                }
            });
        }

        // Adding the hide listeners last means a callback still runs while the box is visible.
        setUpCloseEvent();
    }

    public void setActive(bool isShow) {
        wrap.SetActive(isShow);
    }

    void setUpCloseEvent() {

        Ybtn.onClick.AddListener(() => {
            wrap.SetActive(false);
        });
        NBtn.onClick.AddListener(() => {
            wrap.SetActive(false);
        });

    }

}
