/*
 * Holds game-wide state behind the static instance: the coin balance (kept in dataManager's save
 * object and shown in moneyTxt), the events other components subscribe to, a per-frame myUpdate
 * hook, the free-flyer countdown, and the share and review reward popups. Awake measures how long
 * the app was closed. Start then shows the balance and resumes the countdown with that gap
 * subtracted, so Awake must come first. On pause the close time is stored as a round-trip string
 * and the system save is written. On resume the gap is measured again and the countdown resumed.
 * Share and review requests both end in thanks, which pays CharaSharePrice coins.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// ゲーム全体の進行。お金、イベント、時間の停止、チュートリアル
/// </summary>
public class gameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check for an existing instance.
    /// </summary>
    public static gameManager instance { get; private set; }

    // イベント=====
    public NewEvent newEvent = new NewEvent();
    public BuyEvent buyEvent = new BuyEvent();
    public LevelUpEvent levelUpEvent = new LevelUpEvent();
    public LevelStateEvent levelStateEvent = new LevelStateEvent();
    public StopTimeEvent stopTimeEvent = new StopTimeEvent();
    // 毎フレーム呼ばれる
    public UnityEvent myUpdate = new UnityEvent();

    // 2周目シェアサービスに使っているお話の番号
    public int sharaServiceSecondStoryID;

    [SerializeField]
    private levelUpPopUp levelUpPopUp;
    [SerializeField]
    private storyBord storyBord;
    [SerializeField]
    private sherePopUp sherePopUp;
    // シェアするアプリを選ぶ箱
    [SerializeField]
    private GameObject shareChooseBoxPrefab;

    // ねこをシェアした時にもらえるコイン
    public int CharaSharePrice = 100;

    /// <summary>
    /// One socialShare serves every share request, so the per-app contents set for one share are
    /// cleared when it is sent.
    /// </summary>
    public socialShare shareManger = new socialShare();

    // 課金=====
    public static bool USE_IAP = true;
    // ストアの商品ID。0はチラシ、1から3はコイン
    public string[] BuyItemsIAP = new string[] { "neko.flyer3", "neko.coin500", "neko.coin1200", "neko.coin3000" };
    // 一回買うともらえるチラシの数
    public int BuyFliyerMaxCount = 3;
    // 無料のチラシが次に使えるまでの秒数
    public int MaxFreeFlayerTime = 300;

    // UIを触っている(スクロール中など)
    public bool isShowUI;

    private Coroutine flyerCountDownCoroutine;

    // 所持コインの表示
    [SerializeField]
    private Text moneyTxt;

    // 前回アプリを閉じてから開くまでの秒数
    public int closeToOpenSeconds { get; private set; }

    /// <summary>
    /// Read from the save object on each access, so a change made through addAndShowMoney is seen
    /// at once.
    /// </summary>
    public int money
    {
        get { return dataManager.instance.saveObj.money; }
    }

    void Awake()
    {
        instance = this;
        // Has to run before Start, because resumeFlyerCountDown subtracts closeToOpenSeconds.
        setCloseToOpenSeconds();
        // Every level-up opens the popup with the new level, whatever its state.
        levelUpEvent.AddListener((state, level) => levelUpPopUp.init(level));
    }

    void Start()
    {
        showMoney();
        resumeFlyerCountDown();
    }

    // 無料チラシの待ち時間の続き(閉じていた間の分は進める)
    void resumeFlyerCountDown()
    {
        var flyerTime = dataManager.instance.systemSaveObj.freeFlayerTime;
        // Zero or below means no wait is pending, so no countdown is restarted.
        if (flyerTime > 0)
        {
            // Example: 120 seconds left and 50 seconds closed resumes at 70, while 200 seconds
            // closed clamps to 0.
            flyerCountDown(Math.Max(0, flyerTime - closeToOpenSeconds));
        }
    }

    void Update()
    {
        myUpdate.Invoke();
    }

    /// <summary>
    /// お金を増やして(減らして)、残高を表示する
    /// </summary>
    public void addAndShowMoney(int add, bool isShow = true)
    {
        // A negative add spends coins. With isShow false the saved value changes but moneyTxt is
        // not refreshed until showMoney runs again.
        dataManager.instance.saveObj.money += add;

        if (isShow)
        {
            showMoney();
        }
    }

    void showMoney()
    {
        // The "#,0" format adds group separators and no decimals, so 12345 is shown as 12,345 in
        // the current culture.
        moneyTxt.text = money.ToString("#,0");
    }

    /// <summary>
    /// 時間を止める(お話やポップアップの間)
    /// </summary>
    public void stopTime(bool isStop)
    {
        // Only raises stopTimeEvent; the pausing itself is done by its listeners.
        stopTimeEvent.Invoke(isStop);
    }

    /// <summary>
    /// チュートリアルの段階をセーブデータに記録する
    /// </summary>
    public void tutorial(tutorialType type, int id)
    {
        var save = dataManager.instance.saveObj;

        switch (type)
        {
            case tutorialType.buyItem:
                // アイテムを買ったらレベルの条件を進める
                dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
                break;

            case tutorialType.noGohan:
                // ご飯が空になった時のヒントは最初の2回だけ
                save.noGohan++;
                // The counter keeps rising past 2, so later empty bowls show no hint.
                if (save.noGohan == 1)
                {
                    commentManager.instance.showComment(nekoLangs.COMENT_HINT_GOHAN1.load());
                }
                else if (save.noGohan == 2)
                {
                    commentManager.instance.showComment(nekoLangs.COMENT_HINT_GOHAN2.load());
                }
                break;

            case tutorialType.endTutorial:
                save.hasTutorial = false;
                break;

            case tutorialType.finishFirstStory:
                save.finishFirstStory = true;
                break;
        }
    }

    public void showStory(int id)
    {
        storyBord.setStoryAndShow(id, contentsType.story);
    }

    public void showSubStory(int id)
    {
        storyBord.setStoryAndShow(id, contentsType.subStory);
    }

    /// <summary>
    /// シェアするアプリを選んでもらって、まんがをシェアする。シェアできたら記録して callBack
    /// </summary>
    public void socialShareChoser(Action callBack)
    {
        var box = Instantiate(shareChooseBoxPrefab).GetComponent<shareChooseBox>();
        var save = dataManager.instance.saveObj;
        // The text and the image both use the manga at save.mangaIndex[0], and the image path is
        // built for the current language under StreamingAssets.
        string text = dataManager.instance.shareCharaTxt[save.mangaIndex[0]];
        string photoPath = $"{Application.streamingAssetsPath}/{languageManager.Instance.langage}/chara/share_{save.mangaIndex[0]}.png";

        // Each app choice stores its content and opens the share sheet. A failed share leaves the
        // box open for another choice, and only success records endSocialShare and runs callBack.
        box.clickEvent += (type) =>
        {
            box.nowLoading(true);
            shareManger.setDifferentContents(type, text, photoPath);
            shareManger.share(text, photoPath, result =>
            {
                box.nowLoading(false);
                if (result.IsSucceeded)
                {
                    save.endSocialShare = true;
                    box.destroyBox();
                    callBack();
                }
            });
        };
    }

    /// <summary>
    /// 評価のお願い(RateMyAppAdvanced に聞いてから出す)。出せたら記録して callBack
    /// </summary>
    public void hyoukaChoser(Action callBack)
    {
        // When AskForReview returns false nothing is recorded and callBack is not run, so no coins
        // are paid.
        if (NPBinding.Utility.RateMyApp.AskForReview())
        {
            dataManager.instance.saveObj.endReview = true;
            callBack();
        }
    }

    /// <summary>
    /// シェアしてコインをもらうお願い
    /// </summary>
    public void shareSpecialPopUp()
    {
        sherePopUp.setUpAndShow(nekoLangs.SHARE_GET_COIN_TITLE.load() + "\n" + string.Format(nekoLangs.SHARE_GET_COIN_CONTENT.load(), CharaSharePrice),
            nekoLangs.SHARE_BTN_TITLE.load(), () =>
            {
                sherePopUp.hide();
                socialShareChoser(() => thanks(nekoLangs.LANG_SHARE_GET_COIN_END.load()));
            });
    }

    /// <summary>
    /// 評価してコインをもらうお願い
    /// </summary>
    public void hyoukaSpecialPopUp()
    {
        // Uses CharaSharePrice as well, so the review reward equals the share reward.
        sherePopUp.setUpAndShow(nekoLangs.HYOUKA_GET_COIN_TITLE.load() + "\n" + string.Format(nekoLangs.HYOUKA_GET_COIN_CONTENT.load(), CharaSharePrice),
            nekoLangs.HYOUKA_BTN_TITLE.load(), () =>
            {
                sherePopUp.hide();
                hyoukaChoser(() => thanks(nekoLangs.HYOUKA_GET_COIN_END.load()));
            });
    }

    void thanks(string txt)
    {
        // The reward is paid before the thank-you box is shown.
        addAndShowMoney(CharaSharePrice);
        yesNobox.instance.setText(txt, nekoLangs.COMMON_CLOSE.load());
        yesNobox.instance.setActive(true);
    }

    /// <summary>
    /// 秒を mm:ss に
    /// </summary>
    public string secondToTimeFormat(int seconds)
    {
        // Negative input shows 00:00, and minutes are not folded into hours: 3725 seconds gives
        // 62:05.
        seconds = Math.Max(0, seconds);
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// 無料チラシの待ち時間を1秒ずつ -1 まで減らす。マイナスを渡すと最初(MaxFreeFlayerTime)から
    /// </summary>
    public void flyerCountDown(int seconds)
    {
        // Any negative argument restarts from MaxFreeFlayerTime (300 by default), while 0 or more
        // resumes from that value.
        dataManager.instance.systemSaveObj.freeFlayerTime = seconds < 0 ? MaxFreeFlayerTime : seconds;

        // Stopping the previous coroutine first leaves a single countdown decrementing the shared
        // value.
        if (flyerCountDownCoroutine != null)
        {
            StopCoroutine(flyerCountDownCoroutine);
        }
        flyerCountDownCoroutine = StartCoroutine(countDown());
    }

    IEnumerator countDown()
    {
        var wait = new WaitForSeconds(1f);

        // Counts down to -1. Starting at 3, each one-second wait lowers it to 2, 1, 0 and then -1,
        // where the loop ends after four seconds.
        while (dataManager.instance.systemSaveObj.freeFlayerTime > -1)
        {
            yield return wait;
            dataManager.instance.systemSaveObj.freeFlayerTime--;
        }
        flyerCountDownCoroutine = null;
    }

    /// <summary>
    /// 2周目のお話ボタンはもう出さない
    /// </summary>
    public void uCanWatchSecondStoryBtn_neverShow()
    {
        dataManager.instance.saveObj.showSecondStoryBtn = false;
    }

    void setCloseToOpenSeconds()
    {
        var closeTime = dataManager.instance.systemSaveObj.closeAppTime;
        // Reset first, so an empty or null close time leaves the gap at zero.
        closeToOpenSeconds = 0;

        if (!string.IsNullOrEmpty(closeTime))
        {
            // RoundtripKind keeps the offset written by the "o" format. A clock set backwards
            // gives a negative span, which is clamped to 0.
            var span = DateTime.Now - DateTime.Parse(closeTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            closeToOpenSeconds = Math.Max(0, (int)span.TotalSeconds);
        }
    }

    /// <summary>
    /// 閉じた時刻を書いておいて、開いた時に離れていた時間を数える
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            // Written to disk right away instead of waiting for another save.
            dataManager.instance.systemSaveObj.closeAppTime = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            dataManager.instance.saveSystemData();
        }
        else
        {
            setCloseToOpenSeconds();
            resumeFlyerCountDown();
        }
    }
}
