/*
 * Reusable popup that shows balloon text with a share button and a close button. Each setUpAndShow
 * clears the previous listeners before wiring new ones, and hide clears them again before
 * deactivating the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class showSubStoryPopUp : MonoBehaviour
{
    [SerializeField]
    Button closeBtn;
    [SerializeField]
    Button shareBtn;
    [SerializeField]
    Text showStoryBtnTxt;
    [SerializeField]
    Text balloonTxtRender;


    void Start()
    {
        showStoryBtnTxt.text = nekoLangs.SHOW_STORY.load();
    }

    public void setUpAndShow(string balloonTxt, UnityEngine.Events.UnityAction btnCallBack = null,UnityEngine.Events.UnityAction closeCallBack = null)
    {

        balloonTxtRender.text = balloonTxt;
        init();

        //中身をセットする
        if (btnCallBack != null)
        {
            //共有ボタンを押した時はこれを呼んでください
            shareBtn.onClick.AddListener(btnCallBack);
        }

        if(closeCallBack != null)
        {
            closeBtn.onClick.AddListener(closeCallBack);
        }

        // Added after closeCallBack, so the caller's close handler runs before the popup hides and
        // drops its listeners.
        closeBtn.onClick.AddListener(hide);

        gameObject.SetActive(true);
        // Set again here because Start runs only once, on the first activation.
        showStoryBtnTxt.text = nekoLangs.SHOW_STORY.load();
    }

    void init()
    {
        //前のボタンに登録されてるイベント削除
        shareBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
        
    }

    public void hide()
    {
        init();
        gameObject.SetActive(false);
    }
}
