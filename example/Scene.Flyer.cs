/*
 * Builds the flyer panel, the coin panel and the helper with its pop-up and status, and completes
 * the menu's open buttons and panel list. The menu must be built first, because Panel stores menu
 * in each panel and the chara, story and store panels are fetched here by name. The field must
 * exist too, since its Field object parents the helper and its clickAddChara and flyerAnime feed
 * the flyer panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flyers, coin packs and the helper: the flyer panel (free and buy buttons, countdown), the coin
/// panel with three packs, the helper on the field with its pop-up and status, and a scroll area.
/// </summary>
public partial class Scene
{
    void BuildFlyerAndCoins(GameObject canvas, mainBtns main)
    {
        var iap = Find<IAPManager>("adsAndAssets");
        iap.productIds = game.BuyItemsIAP;

        var flyer = Panel<flyerPanel>("flyerPanel", canvas);
        Set(flyer, "clickAddCharaBtn", Find<clickAddChara>("clickAddChara"));
        Set(flyer, "flyerAnime", Find<flyerAnime>("flyerAnime"));
        Set(flyer, "freeBtn", Make("freeFlyerBtn", flyer.transform, typeof(Button)).GetComponent<Button>());
        // The loading marks and the countdown start hidden, and the countdown's time label is a
        // child of it, so the label shows only with the countdown.
        Set(flyer, "freeBtnNowLoading", Hidden("freeFlyerLoading", flyer.gameObject));
        var buy = Make("buyFlyerBtn", flyer.transform, typeof(Button));
        Set(flyer, "buyBtn", buy.GetComponent<Button>());
        Set(flyer, "buyBtnTxt", Label("buyFlyerTxt", buy, ""));
        Set(flyer, "buyBtnNowLoading", Hidden("buyFlyerLoading", flyer.gameObject));
        var countDown = Hidden("flyerCountDown", flyer.gameObject);
        Set(flyer, "countDownGameObj", countDown);
        Set(flyer, "timeTxt", Label("flyerTime", countDown, ""));
        Set(flyer, "inner", Make("flyerInner", flyer.transform, typeof(flyerPanelInner)).GetComponent<flyerPanelInner>());

        var coins = Panel<buyCoinPanel>("coinPanel", canvas);
        // Three packs, coinPack0 to coinPack2, each with name and price labels, a hidden loading
        // object and its own button.
        Set(coins, "buyCoinContents", Enumerable.Range(0, 3).Select(i =>
        {
            var pack = Make("coinPack" + i, coins.transform, typeof(buyCoinContent)).GetComponent<buyCoinContent>();
            pack.itemNameTxt = Label("coinPack" + i + "Name", pack.gameObject, "");
            pack.itemPriceTxt = Label("coinPack" + i + "Price", pack.gameObject, "");
            pack.loading = Hidden("coinPack" + i + "Loading", pack.gameObject);
            pack.btn = Make("coinPack" + i + "Btn", pack.transform, typeof(Button)).GetComponent<Button>();
            return pack;
        }).ToArray());

        Set(menu, "coinPanel", coins);
        // The four buttons are made under the main buttons in the same order as the first four
        // panels; storePanel is fifth and has no button in this list.
        Set(menu, "openBtns", new[] { "charaBtn", "storyBtn", "flyerBtn", "coinBtn" }.Select(n => Make(n, main.transform, typeof(Button)).GetComponent<Button>()).ToArray());
        Set(menu, "panels", new menuPanel[] { Find<charaPanel>("charaPanel"), Find<storyPanel>("storyPanel"), flyer, coins, Find<storePanel>("storePanel") });

        // the helper on the field: a tap opens its pop-up with three time buttons
        var ojisan = Make("ojisan", Find<Transform>("Field"), typeof(field_ojisan), typeof(Animator)).GetComponent<field_ojisan>();
        Set(ojisan, "anim", ojisan.GetComponent<Animator>());
        var popUp = Make("ojisanPopUp", canvas.transform, typeof(ojisanPopUp)).GetComponent<ojisanPopUp>();
        var page = Hidden("ojisanPage", popUp.gameObject);
        Set(popUp, "fieldOjisan", ojisan);
        Set(popUp, "objWrap", page);
        Set(popUp, "closeBtn", Make("ojisanClose", page.transform, typeof(Button)).GetComponent<Button>());
        Set(popUp, "menu", menu);
        // Each plan is a price followed by a time, so button 1 gets price 80 and time 15.
        int[][] plans = { new[] { 30, 5 }, new[] { 80, 15 }, new[] { 150, 30 } };
        Set(popUp, "btns", Enumerable.Range(0, 3).Select(i =>
        {
            var btn = Make("ojisanBtn" + i, page.transform, typeof(Button));
            return new ojisanPopUp.btnStatus { price = plans[i][0], time = plans[i][1], btn = btn.GetComponent<Button>(), txtRender = Label("ojisanBtn" + i + "Txt", btn, "") };
        }).ToArray());
        var status = Make("ojisanStatus", canvas.transform, typeof(ojisanStatusUI)).GetComponent<ojisanStatusUI>();
        // The status wrap starts hidden and holds the time label; the pop-up and the status UI
        // refer to this one instance.
        var statusWrap = Hidden("ojisanStatusWrap", status.gameObject);
        Set(status, "wrap", statusWrap);
        Set(status, "timeTxt", Label("ojisanTime", statusWrap, ""));
        Set(popUp, "statusUI", status);

        Make("scrollArea", canvas.transform, typeof(ScrollRect), typeof(scrollRectCheckDrug));
    }
}
