/*
 * Runs the flyer panel, which starts a flyer either for free after an ad or by spending a bought
 * flyer, and shows the free flyer's cooldown timer. The free path runs freeBtnClick, an optional
 * confirm box, then freeShowVideo; ad callbacks set succsessVideReword and endVideoAd, and once
 * Update sees both, _finishVideoAd starts the countdown and closes the panel. The buy path spends
 * buyFlyerCount, or sends a purchase request whose updateUI event refreshes the label through
 * showBuyTxt. The inner panel's myOnEnable and myUpdate hooks drive ad preloading and the timer
 * text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Text;

public class flyerPanel : menuPanel {

    [SerializeField]
    clickAddChara clickAddCharaBtn;
    [SerializeField]
    Button freeBtn;
    [SerializeField]
    GameObject freeBtnNowLoading;
    [SerializeField]
    Button buyBtn;
    [SerializeField]
    Text buyBtnTxt;
    [SerializeField]
    GameObject buyBtnNowLoading;

    [SerializeField]
    Text timeTxt;
    [SerializeField]
    GameObject countDownGameObj;


    [SerializeField]
    flyerPanelInner inner;

    [SerializeField]
    flyerAnime flyerAnime;

    /// <summary>
    /// Last freeFlayerTime that was shown, so the timer text is rebuilt only when the saved value
    /// changes.
    /// </summary>
    int currentFlyerTime;
    /// <summary>
    /// Key into BuyItemsIAP and itemPrices for the flyer pack.
    /// </summary>
    int myIAPKey;

    /// <summary>
    /// Both flags are set by ad callbacks and consumed together in Update, so the free flyer is
    /// granted only after the ad has also closed.
    /// </summary>
    bool succsessVideReword;
    bool endVideoAd;

    /// <summary>
    /// Mirrors whether the countdown is shown, so the loading marker cannot override the free
    /// button that the countdown has disabled.
    /// </summary>
    bool countDownObjActive;

    /// <summary>
    /// PlayerPrefs key recording that the notice shown on the first spend of a bought flyer was
    /// accepted.
    /// </summary>
    static readonly string buyFriyerFirstPrfx = "flyerPanel_first_buy_flyer";

    public override void Awake()
    {
        base.Awake();
        freeBtn.onClick.AddListener(freeBtnClick);

        if (gameManager.USE_IAP) {
            buyBtn.onClick.AddListener(buyBtnClick);
            // The buy button shows loading until the purchase manager reports the item.
            buyBtnNowLoading.SetActive(true);
            IAPManager.instance.IAPEvent.AddListener(IAPEvent);

        }else {
            buyBtn.gameObject.SetActive(false);
        }
        

        inner.myOnEnable += innerOnEnable;
        inner.myUpdate += innerUpdate;

		admobManager.instance.loadVideo ();

    }


    void Start()
    {

        // A positive saved cooldown restores the countdown display on start.
        if (dataManager.instance.systemSaveObj.freeFlayerTime > 0)
        {
            countDownObjEnable(true);
        }

    }


    void innerOnEnable()
    {

        admobManager.instance.loadVideo();
        // The free button is readied only when no cooldown is running; if no video is loaded yet,
        // any running poll is restarted.
        if (dataManager.instance.systemSaveObj.freeFlayerTime <= 0)
        {
            nowLoadingSetActiveFreeBtn(false);
            countDownObjEnable(false);
            if (!admobManager.instance.isloadedVideo())
            {
                if(nowCheckVideoAdCorutine != null)
                {
                    StopCoroutine(nowCheckVideoAdCorutine);
                }
                nowCheckVideoAdCorutine = StartCoroutine(checkLoadVideoAd());
            }
        }

        showBuyTxt();

        succsessVideReword = false;
        endVideoAd = false;
    }

    void Update()
    {
        // Both a reward and a closed ad are needed; closing early sets only endVideoAd, which
        // innerOnEnable clears next time.
        if(endVideoAd && succsessVideReword)
        {
            endVideoAd = false;
            succsessVideReword = false;
            finishVideoAd();
        }
    }

    void innerUpdate()
    {
        // A saved value of -2 leaves the timer untouched.
        if(dataManager.instance.systemSaveObj.freeFlayerTime == -2)
        {
            return;
        }
        if(currentFlyerTime == dataManager.instance.systemSaveObj.freeFlayerTime)
        {
            return;
        }
        currentFlyerTime = dataManager.instance.systemSaveObj.freeFlayerTime;
        timeTxt.text = gameManager.instance.secondToTimeFormat(dataManager.instance.systemSaveObj.freeFlayerTime);
        // A value of -1 or below hides the countdown, which also resets the saved time to 0 and
        // re-enables the free button.
        if(currentFlyerTime <= -1){
            countDownObjEnable(false);
        }
    }

    void freeBtnClick()
    {
        // Clicks are ignored while auto-spawning runs.
        if (clickAddCharaBtn.isStartAutoSpown)
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NativeMessenger.ShowAlert(nekoLangs.ERRO_CANT_CONNECT.load(), () => { return; });
            return;
        }

        // With exactly one placeable character while items are held, or with the character count
        // near its maximum, the player must confirm before the ad plays.
        if (dataManager.instance.saveObj.setPositionCanDoCharaID.Count == 1 && dataManager.instance.saveObj.hasItem.Count > 0)
        {
            yesNobox.instance.setText(
                nekoLangs.FLAYER_EMPTY_ITEM.load(),
                nekoLangs.COMMON_YES.load(), nekoLangs.COMMON_NO.load()
            );
            yesNobox.instance.setEvent(freeShowVideo, null);
            yesNobox.instance.setActive(true);
        }
        else if(fieldSean.instance.isSoonMaxChara())
        {
            yesNobox.instance.setText(
                nekoLangs.FLAYER_SOON_MAX_CHARA.load(),
                nekoLangs.FLAYER_SOON_MAX_CHARA_YES.load(), nekoLangs.FLAYER_SOON_MAX_CHARA_NO.load()
            );
            yesNobox.instance.setEvent(freeShowVideo, null);
            yesNobox.instance.setActive(true);
        }
        else
        {
            freeShowVideo();
        }

    }

    void freeShowVideo()
    {
        endVideoAd = false;
        succsessVideReword = false;
        freeBtn.interactable = false;

        // Any failed poll since the last successful video check switches to an interstitial; a
        // loaded video resets the count to 0.
        if (videoFailLoadCount > 0)
        {
            admobManager.instance.admobEvent.AddListener(admobEventForInterSticial);
            admobManager.instance.showInterstitial();
            return;
        }

        admobManager.instance.admobEvent.AddListener(admobEvent);
        admobManager.instance.showVideo();
    }

    void finishVideoAd()
    {
        StartCoroutine(_finishVideoAd());
    }

    /// <summary>
    /// Waits 0.3 s, then removes both ad listeners, resets the fail count and grants the free
    /// flyer.
    /// </summary>
    IEnumerator _finishVideoAd()
    {
        yield return new WaitForSeconds(0.3f);

        admobManager.instance.admobEvent.RemoveListener(admobEvent);
        admobManager.instance.admobEvent.RemoveListener(admobEventForInterSticial);
        videoFailLoadCount = 0;
        freeBtn.interactable = true;

        startCountDown(flyerType.free);
        flyerAnime.startAnime(flyerType.free, true);
        commentManager.instance.showEvent(commentEvent.flyerStart, contentsType.flyer);
        close();
    }

    /// <summary>
    /// With a poll every 0.5 s, the count passes 15 after 16 waits, about 8 s, and the interstitial
    /// fallback starts.
    /// </summary>
    static readonly int VIDEO_FAIL_WAIT_MAX_COUNT = 15;
    WaitForSeconds nowCheckVideoAdWaitTime = new WaitForSeconds(0.5f);
    Coroutine nowCheckVideoAdCorutine;
    int videoFailLoadCount = 0;
    IEnumerator checkLoadVideoAd()
    {
        nowLoadingSetActiveFreeBtn(true);
        bool loadIntersticial = false;
        while (true)
        {
            if (admobManager.instance.isloadedVideo())
            {
                nowLoadingSetActiveFreeBtn(false);
                nowCheckVideoAdCorutine = null;
                videoFailLoadCount = 0;
                yield break;
            }
            // The interstitial is requested once per poll run and then checked on each poll
            // alongside the video until either one has loaded.
            if (videoFailLoadCount > VIDEO_FAIL_WAIT_MAX_COUNT)
            {
                if (!loadIntersticial)
                {
                    admobManager.instance.loadInterstitial();
                    loadIntersticial = true;
                }
                if (admobManager.instance.isLoadedIntersticial())
                {
                    nowLoadingSetActiveFreeBtn(false);
                    nowCheckVideoAdCorutine = null;
                    yield break;
                }
            }
            yield return nowCheckVideoAdWaitTime;
            videoFailLoadCount++;
        }
    }

    void admobEventForInterSticial(admob_type type, admob_state state)
    {
        // An interstitial counts as rewarded as soon as it opens, whereas a video needs its reward
        // state.
        if (type == admob_type.interstitial && state == admob_state.opened)
        {
            succsessVideReword = true;
        }
        if (type == admob_type.interstitial && state == admob_state.closed)
        {
            endVideoAd = true;
            freeBtn.interactable = true;
            // Each listener removes itself on close, so repeated showings do not stack handlers.
            admobManager.instance.admobEvent.RemoveListener(admobEventForInterSticial);
        }

    }

    void admobEvent(admob_type type, admob_state state) {
        if(type == admob_type.video && state == admob_state.reword)
        {
            succsessVideReword = true;
        }
        if (type == admob_type.video && state == admob_state.closed)
        {
            endVideoAd = true;
            freeBtn.interactable = true;
            admobManager.instance.admobEvent.RemoveListener(admobEvent);
        }
    }

    void buyBtnClick() {
        if (clickAddCharaBtn.isStartAutoSpown) return;

        // Bought flyers in stock are spent without a purchase; the first such spend shows a
        // notice, and accepting it stores the PlayerPrefs key so later spends skip the notice.
        if (dataManager.instance.saveObj.buyFlyerCount > 0) {
            if (!PlayerPrefs.HasKey(buyFriyerFirstPrfx))
            {
                yesNobox.instance.setText(
                    nekoLangs.FLAYER_3_TIME_FREE.load(),
                    nekoLangs.FLAYER_3_TIME_FREE_YES.load(), nekoLangs.FLAYER_3_TIME_FREE_NO.load()
                );
                yesNobox.instance.setEvent(() =>
                    {
                        buyClickStartCountDown();
                        PlayerPrefs.SetInt(buyFriyerFirstPrfx, 1);
                    }, null);
                yesNobox.instance.setActive(true);
            }
            else if (dataManager.instance.saveObj.setPositionCanDoCharaID.Count == 1 && dataManager.instance.saveObj.hasItem.Count > 0)
            {
                yesNobox.instance.setText(
                    nekoLangs.FLAYER_EMPTY_ITEM.load(),
                    nekoLangs.COMMON_YES.load(), nekoLangs.COMMON_NO.load()
                );
                yesNobox.instance.setEvent(buyClickStartCountDown, null);
                yesNobox.instance.setActive(true);
            }
            else if (fieldSean.instance.isSoonMaxChara())
            {
                yesNobox.instance.setText(
                    nekoLangs.FLAYER_SOON_MAX_CHARA.load(),
                    nekoLangs.FLAYER_SOON_MAX_CHARA_YES.load(), nekoLangs.FLAYER_SOON_MAX_CHARA_NO.load()
                );
                yesNobox.instance.setEvent(buyClickStartCountDown, null);
                yesNobox.instance.setActive(true);
            }
            else
            {
                buyClickStartCountDown();
            }
        }
        else {
            // With no stock, an unusable item only shows loading; otherwise the purchase request
            // is sent and loading stays until an updateUI event arrives.
            if (!IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKey])) {
                nowLoadingSetActiveBuyBtn(true);
                return;
            }
            else {
                IAPManager.instance.IAPClickBuyBtnEvent.Invoke(myIAPKey);
                nowLoadingSetActiveBuyBtn(true);
            }
        }
    }
    void buyClickStartCountDown() {
        // One stocked flyer is consumed before the panel closes and the buy countdown starts.
        dataManager.instance.saveObj.buyFlyerCount--;
        close();
        startCountDown(flyerType.buy);
        flyerAnime.startAnime(flyerType.buy, true);
        commentManager.instance.showEvent(commentEvent.flyerStart, contentsType.flyer);
    }

    void IAPEvent(IAPType type, string itemName) {
        if (type == IAPType.initFail) {
            nowLoadingSetActiveBuyBtn(true);
        }
        if (type != IAPType.updateUI) return;

        // An empty item name refreshes the label for any item; otherwise only this panel's item
        // does.
        if (itemName == string.Empty || itemName == gameManager.instance.BuyItemsIAP[myIAPKey]) {
            showBuyTxt();
        }

    }

     void startCountDown(flyerType type)
    {
        // Only the free flyer shows the on-panel cooldown and calls flyerCountDown; both types
        // start clickAddCharaBtn's countdown.
        if(type == flyerType.free)
        {
            countDownObjEnable(true);
            gameManager.instance.flyerCountDown(-1);
        }
        clickAddCharaBtn.startCountDown(type);
    }


    void countDownObjEnable(bool isEnable)
    {
        countDownObjActive = isEnable;
        if (isEnable)
        {
            freeBtn.interactable = false;
            countDownGameObj.SetActive(true);
            // The timer shows the full MaxFreeFlayerTime until innerUpdate sees a new saved value.
            timeTxt.text = gameManager.instance.secondToTimeFormat(gameManager.instance.MaxFreeFlayerTime);
        }
        else
        {
            countDownGameObj.SetActive(false);
            freeBtn.interactable = true;
            // Disabling clears the saved cooldown, so hiding the timer also ends it.
            dataManager.instance.systemSaveObj.freeFlayerTime = 0;
        }
    }

    /// <summary>
    /// Shared builder, emptied after each label is written.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    public void showBuyTxt() {
        // With no stock and no usable item, the label stays hidden behind the loading marker.
        if (dataManager.instance.saveObj.buyFlyerCount == 0 && !IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKey])) {
            nowLoadingSetActiveBuyBtn(true);
            return;
        }
        else {
            nowLoadingSetActiveBuyBtn(false);
        }
        // With stock, the label reads the stored count between two localised strings; otherwise it
        // shows the price, a space, BuyFliyerMaxCount and a localised suffix.
        if (dataManager.instance.saveObj.buyFlyerCount > 0) {
            sb.Append(nekoLangs.FLAYER_BUY_BTN_BUY_BEFORE.load());
            sb.Append(dataManager.instance.saveObj.buyFlyerCount);
            sb.Append(nekoLangs.FLAYER_BUY_BTN_BUY_AFTER.load());
        }
        else {
            // A missing price produces an empty label.
            if (IAPManager.instance.itemPrices == null || IAPManager.instance.itemPrices[myIAPKey] == string.Empty) {
                sb.Append(string.Empty);
            }
            else {
                string price = IAPManager.instance.itemPrices[myIAPKey];
                if (SingletonMonoBehaviour<languageManager>.Instance.langage == SystemLanguage.Japanese) {
                    if (price.IndexOf("円") < 0 && price.IndexOf("¥") < 0) {
                        price = price + "円";
                    }
                }
                sb.Append(price);
                sb.Append(" ");
                sb.Append(gameManager.instance.BuyFliyerMaxCount);
                sb.Append(nekoLangs.FLAYER_BUY_BTN_AFTER.load());
            }
        }
        buyBtnTxt.text = sb.ToString();
        // Resetting the length lets the next call start from an empty builder.
        sb.Length = 0;
    }

    void nowLoadingSetActiveBuyBtn(bool isShow) {
        this.buyBtnNowLoading.SetActive(isShow);
        this.buyBtnTxt.gameObject.SetActive(!isShow);
        this.buyBtn.interactable = !isShow;
    }

    void nowLoadingSetActiveFreeBtn(bool isShow) {
        // Showing loading is skipped during the countdown, so the marker stays hidden and the
        // button stays disabled by the countdown.
        if (isShow && countDownObjActive)
        {
            return;
        }
        this.freeBtnNowLoading.SetActive(isShow);
        this.freeBtn.interactable = !isShow;
    }

}
