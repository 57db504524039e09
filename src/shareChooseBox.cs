/*
 * Shows a share-target picker whose four share buttons all raise one clickEvent, tagged with a
 * shareType, so a caller subscribes once instead of once per button. While nowLoading(true) is in
 * effect, the share buttons are disabled, a loading image is shown, and presses of the close
 * button are ignored. destroyBox removes the button listeners, drops subscribers and destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class shareChooseBox : MonoBehaviour
{
    public enum shareType
    {
        TWITTER,
        FACEBOOK,
        LINE,
        OTHER,
    };

    public Button twitterBtn, lineBtn, facebookBtn, otherBtn;
    [SerializeField]
    public Image nowLoadingRender;
    [SerializeField]
    public Button closeBtn;

    bool isNowLoading = false;

    /// <summary>
    /// Starts as an empty lambda, so the button handlers can invoke it without a null check until
    /// destroyBox sets it to null.
    /// </summary>
    public event Action<shareType> clickEvent = (a) => { };

    // Use this for initialization
    void Awake ()
    {
        nowLoadingRender.gameObject.SetActive(false);
        closeBtn.onClick.AddListener(closeClickBtn);
        // Keeps the box alive across scene loads, so it only goes away through destroyBox.
        DontDestroyOnLoad(gameObject);

        //各タイプのClickをまとめる
        twitterBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.TWITTER);
        });

        lineBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.LINE);
        });

        facebookBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.FACEBOOK);
        });

        otherBtn.onClick.AddListener(() =>
        {
            clickEvent(shareType.OTHER);
        });
    }

    public void nowLoading(bool isStart)
    {
        isNowLoading = isStart;
        //UIをすべて押せなくする
        setAllBtnIntaractive(!isStart);
        //ロード中描画だす
        nowLoadingRender.gameObject.SetActive(isStart);
    }

    public void setAllBtnIntaractive(bool isActive)
    {
        twitterBtn.interactable = isActive;
        lineBtn.interactable = isActive;
        facebookBtn.interactable = isActive;
        otherBtn.interactable = isActive;
    }

    private void closeClickBtn()
    {
        // Closing is blocked here while loading, because setAllBtnIntaractive never makes the
        // close button non-interactable.
        if(isNowLoading) { return; }

        destroyBox();
    }

    public void destroyBox()
    {
        twitterBtn.onClick.RemoveAllListeners();
        lineBtn.onClick.RemoveAllListeners();
        facebookBtn.onClick.RemoveAllListeners();
        otherBtn.onClick.RemoveAllListeners();

        clickEvent = null;
        Destroy(gameObject);
    }
}
