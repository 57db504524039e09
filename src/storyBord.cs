/*
 * Full-screen story reader. It pauses game time while open and undoes that state on close. It also
 * offers a share-or-review prompt. The share prompt is asked first; once sharing is done, the
 * review prompt is asked; when both are done, the prompt is hidden. Opening a story hands the id
 * and type to storyBord_view. The first story can also get a one-off skip button.
 */
using valsara.common;
using valsara.lang;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class storyBord : MonoBehaviour {

    [SerializeField]
    private GameObject backBtnObj;
    [SerializeField]
    private Button shareBtn;
    [SerializeField]
    private Text shareBtnTxt;
    [SerializeField]
    private Animator shareAnim;
    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private storyBord_view storyView;

    private static readonly int anim_showShareBtn = Animator.StringToHash("showShareBtn");
    private static string[] shareTxts = new string[]{
        "シェア\nお願いします",
        "評価\nお願いします",
    };

    private void Awake() {
        backBtn.onClick.AddListener(close);
        shareBtn.onClick.AddListener(clickShareBtn);

        // Replaces the default labels in place with localized strings for the two listed ids.
        // Index 0 is the share text and index 1 the review text.
        langTxtLoaderAry langLoader = new langTxtLoaderAry();
        langLoader.initarize(new langMeta[] {
            new langMeta(100),
            new langMeta(101),
        }, ref shareTxts);
    }

    void OnEnable() {

        // Picks the label for the next pending request. When both are done, the previous label is
        // left as it was.
        if (!dataManager.instance.saveObj.endSocialShare) {
            shareBtnTxt.text = shareTxts[0];
        } else if (!dataManager.instance.saveObj.endReview) {
            shareBtnTxt.text = shareTxts[1];
        }

        androidBackBtnHandler.OnClickBackBtn += tapAndroidBtnEvent;
        
    }

    void OnDisable() {
        androidBackBtnHandler.OnClickBackBtn -= tapAndroidBtnEvent;
    }

    void tapAndroidBtnEvent() {
        close();
    }

    public void setStoryAndShow(int id, contentsType storyType) {
        soundManager.instance.PlayBgm2("story_sound", soundManger_clipState.BGM);
        // The back button shows only for a story not yet owned. It is hidden once the matching
        // hasStory or hasSubStory entry is true.
        backBtnObj.SetActive((storyType == contentsType.story) ? !dataManager.instance.saveObj.hasStory[id] : !dataManager.instance.saveObj.hasSubStory[id]);

        this.gameObject.SetActive(true);
        gameManager.instance.stopTime(true);
        storyView.setStoryAndShow(id,storyType);

        // The skip button is created only before the first story is finished, and only if no
        // object tagged afterReadBtn already exists. This prevents duplicates when the board is
        // reopened.
        if (!dataManager.instance.saveObj.finishFirstStory && GameObject.FindWithTag("afterReadBtn") != true) {

            GameObject obj = dataManager.instance.loadPrefab(contentsType.empty,"tutorial/afterReadBtn");
            obj = GameObject.Instantiate(obj);
            obj.transform.SetParent(this.gameObject.transform, false);
            Button btn = obj.GetComponent<Button>();
            btn.onClick.AddListener(() => {
                Analytics.firstStorySkip();
                close();
                Destroy(obj);
                obj = null;
            });
        }
    }

    public void backBtnShow() {
        backBtnObj.SetActive(true);
    }

    /// <summary>
    /// Undoes what opening did: it frees sprites, resumes game time, hides the share prompt, stops
    /// the story music, restores the banner and advances the first-story tutorial step.
    /// </summary>
    public void close() {
        dataManager.instance.unloadSprite();
        gameManager.instance.stopTime(false);
        shareBtnSetActive(false);
        this.gameObject.SetActive(false);
        System.GC.Collect();
        soundManager.instance.StopBgm2();
        admobManager.instance.bannerSetActive(true);
        gameManager.instance.tutorial(tutorialType.finishFirstStory,0);
    }

    public void shareBtnSetActive(bool isShow) {

        // Shows the prompt only while sharing or reviewing is still pending. Otherwise it is
        // forced off whatever isShow says.
        if (!dataManager.instance.saveObj.endSocialShare || !dataManager.instance.saveObj.endReview) {
            shareAnim.SetBool(anim_showShareBtn, isShow);
        } else {
            shareAnim.SetBool(anim_showShareBtn, false);
        }

    }

    private void clickShareBtn() {

        if (!dataManager.instance.saveObj.endSocialShare) {
            gameManager.instance.socialShareChoser(() => {
                shareAnim.SetBool(anim_showShareBtn, false);
            });

        } else if (!dataManager.instance.saveObj.endReview) {
            gameManager.instance.hyoukaChoser(() => {
                shareAnim.SetBool(anim_showShareBtn, false);
            });
        }

        // The board closes right after the share or review chooser is opened.
        close();
    }
}
