using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FlyerTests
{
    static bool Active(string name) { return GameObject.Find(name) != null; }

    static Scene StartFlyer()
    {
        var scene = Game.Start(Game.NewDataDir());
        Scene.Set(scene.Find<clickAddChara>("clickAddChara"), "freeSpawnSeconds", 1f);
        Scene.Set(scene.Find<clickAddChara>("clickAddChara"), "buySpawnSeconds", 1f);
        Scene.Set(scene.Find<clickAddChara>("clickAddChara"), "spawnInterval", 1f);
        // lastAlert is static, so an alert raised in an earlier test would otherwise satisfy the
        // alert checks here.
        NativeMessenger.lastAlert = null;
        return scene;
    }

    [Fact]
    public void AFreeFlyerShowsAVideoStartsTheFlyerAndCountsDownUntilFreeAgain()
    {
        var scene = StartFlyer();
        Game.Run(scene, "tap flyerBtn");
        // The stub ad network takes loadSeconds (1 s by default) to load a video, so the loading
        // mark is up at first and the 1.5 s wait lets the video become ready.
        Assert.True(Active("freeFlyerLoading"));
        Game.Run(scene, "wait 1.5", "tap freeFlyerBtn");
        Assert.False(Active("freeFlyerLoading"));
        // The stub video runs adSeconds (2 s) before raising reword and closed, so 2.5 s covers
        // the whole ad and the flyer start it triggers.
        Game.Run(scene, "wait 2.5");
        Assert.False(Active("flyerPanel"));
        Assert.True(scene.Find<clickAddChara>("clickAddChara").isStartAutoSpown);
        Assert.Single(GameObject.FindGameObjectsWithTag("chara"));
        Assert.Contains("chara(Clone): at the scene's top", Game.Run(scene, "show chara(Clone)"));
        // The free flyer then cools down for about 300 s; the range allows the seconds that have
        // ticked since the reward.
        Assert.InRange(dataManager.instance.systemSaveObj.freeFlayerTime, 298, 300);

        Game.Run(scene, "wait 1", "tap flyerBtn");
        // One more second leaves between 4:50 and 4:59 on the countdown.
        Assert.Contains("flyerTime: 04:5", Game.Run(scene, "show"));
        Assert.False(scene.Find<Button>("freeFlyerBtn").interactable);
        // time away counts down the cooldown on resume
        Game.Run(scene, "pause");
        // closeAppTime is back-dated 35 s in round-trip format, so on resume roughly 298 − 35 =
        // 263 s remain, inside 260 to 265.
        dataManager.instance.systemSaveObj.closeAppTime = DateTime.Now.AddSeconds(-35).ToString("o");
        Game.Run(scene, "resume");
        Assert.InRange(dataManager.instance.systemSaveObj.freeFlayerTime, 260, 265);
        // With 1 s left, a 2.1 s wait runs the cooldown out: it stops at 0 and the countdown
        // hides.
        dataManager.instance.systemSaveObj.freeFlayerTime = 1;
        Game.Run(scene, "wait 2.1");
        Assert.False(Active("flyerCountDown"));
        Assert.Equal(0, dataManager.instance.systemSaveObj.freeFlayerTime);

        // offline: the no-connection alert; one callable cat with items held: asked first
        Application.internetReachability = NetworkReachability.NotReachable;
        Game.Run(scene, "tap freeFlyerBtn");
        Assert.Equal(nekoLangs.ERRO_CANT_CONNECT.load(), NativeMessenger.lastAlert);
        // Reachability is put back before the next tap, so that tap reaches the item question
        // rather than the offline alert.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        dataManager.instance.addItemData(contentsType.item, 0);
        Game.Run(scene, "tap freeFlyerBtn");
        Assert.Equal(nekoLangs.FLAYER_EMPTY_ITEM.load(), yesNobox.instance.mainTxt.text);
        Assert.True(yesNobox.instance.isUse);
    }

    [Fact]
    public void WithoutAVideoTheButtonWaitsThenAnInterstitialTakesItsPlace()
    {
        var scene = StartFlyer();
        // With no video fill the stub never loads a video. At 5 s the button still waits disabled,
        // and by 10 s it has given up on the video.
        admobManager.instance.hasVideoFill = false;
        Game.Run(scene, "tap flyerBtn", "wait 5");
        Assert.True(Active("freeFlyerLoading"));
        Assert.False(scene.Find<Button>("freeFlyerBtn").interactable);
        Game.Run(scene, "wait 5");
        Assert.False(Active("freeFlyerLoading"));
        // The stub raises no reword for an interstitial, only opened and then closed after 2 s, so
        // the flyer starting here follows those two events alone.
        Game.Run(scene, "tap freeFlyerBtn", "wait 2.5");
        Assert.True(scene.Find<clickAddChara>("clickAddChara").isStartAutoSpown);
        Assert.False(Active("flyerPanel"));
    }

    [Fact]
    public void BoughtFlyersAskOnceThenSpendOneAndWhenNoneAreLeftTheStoreAnswersUnpaid()
    {
        var scene = StartFlyer();
        var save = dataManager.instance.saveObj;
        Game.Run(scene, "wait 0.1", "tap flyerBtn");
        // A fresh save holds 3 bought flyers, and the first use falls to 2 after the confirmation.
        Assert.Contains("buyFlyerTxt: チラシをまく(のこり3枚)", Game.Run(scene, "show"));
        Game.Run(scene, "tap buyFlyerBtn");
        Assert.Equal(nekoLangs.FLAYER_3_TIME_FREE.load(), yesNobox.instance.mainTxt.text);
        Game.Run(scene, "tap yesBtn");
        Assert.Equal(2, save.buyFlyerCount);
        Assert.True(scene.Find<clickAddChara>("clickAddChara").isStartAutoSpown);

        // A second use spends one flyer without asking again, since no question box is in use.
        Game.Run(scene, "wait 1.5", "tap flyerBtn", "tap buyFlyerBtn");
        Assert.Equal(1, save.buyFlyerCount);
        Assert.False(yesNobox.instance.isUse);

        save.buyFlyerCount = 0;
        Game.Run(scene, "wait 1.5", "tap flyerBtn");
        Assert.Contains("buyFlyerTxt: 120円 3枚買う", Game.Run(scene, "show"));
        // With none left, the button starts a store purchase. Its loading mark clears by 1.1 s and
        // the count stays 0, so nothing was granted.
        Game.Run(scene, "tap buyFlyerBtn");
        Assert.True(Active("buyFlyerLoading"));
        Game.Run(scene, "wait 1.1");
        Assert.Equal(0, save.buyFlyerCount);
        Assert.False(Active("buyFlyerLoading"));
    }

    [Fact]
    public void CoinPacksListTheStoreProductsAndAPurchaseLocksTheButtonsUntilItIsAnsweredUnpaid()
    {
        var scene = StartFlyer();
        Game.Run(scene, "wait 0.1", "tap coinBtn");
        var shown = Game.Run(scene, "show");
        Assert.Contains("coinPack0Name: 500コイン ", shown);
        Assert.Contains("coinPack0Price: ¥120", shown);
        // Appending a newline lets the check require pack 1's name to end its line, while pack 0's
        // name is followed by a space.
        Assert.Contains("coinPack1Name: 1,200コイン\n", shown + "\n");
        Assert.Contains("coinPack1Price: 250円", shown);
        Assert.Contains("coinPack2Price: 600円", shown);

        Game.Run(scene, "tap coinPack1Btn");
        // While a purchase is pending every pack button is locked; the unpaid answer unlocks them
        // and leaves money at 0.
        Assert.False(scene.Find<Button>("coinPack0Btn").interactable);
        Game.Run(scene, "wait 1.1");
        Assert.True(scene.Find<Button>("coinPack0Btn").interactable);
        Assert.Equal(0, gameManager.instance.money);

        Application.internetReachability = NetworkReachability.NotReachable;
        Game.Run(scene, "tap coinPanelClose", "tap coinBtn");
        Assert.Equal(nekoLangs.ERRO_CANT_CONNECT.load(), NativeMessenger.lastAlert);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // with IAP turned off the panel opens empty
        gameManager.USE_IAP = false;
        // finally restores the static USE_IAP even if the run throws; the only check is that
        // opening the panel does not throw.
        try { Game.Run(StartFlyer(), "tap coinBtn"); }
        finally { gameManager.USE_IAP = true; }
    }

    [Fact]
    public void TheHelperFeedsForBoughtTimeRefusesASecondPurchaseAndReportsTimeAway()
    {
        var scene = Game.Start(Game.NewDataDir());
        var system = dataManager.instance.systemSaveObj;
        fieldSean.instance.SetFoodManager.setTable(2, false);
        Game.Run(scene, "tap ojisan");
        Assert.Equal("5分 60コイン", scene.Find<Text>("ojisanBtn0Txt").text);
        Game.Run(scene, "tap ojisanBtn0");
        Assert.StartsWith(nekoLangs.YOU_HAVE_COINS_1.load(), yesNobox.instance.mainTxt.text);

        gameManager.instance.addAndShowMoney(100);
        Game.Run(scene, "tap noBtn", "tap ojisanBtn0");
        // 100 coins added, minus the 60-coin five-minute option, leaves 40; the helper also fills
        // bowl2_2 with 2 servings.
        Assert.Equal(40, gameManager.instance.money);
        Assert.Equal(2, scene.Find<field_food>("bowl2_2").getEatCount());
        Assert.Contains("ojisanTime: 05:00", Game.Run(scene, "show"));
        Game.Run(scene, "wait 2");
        // Two seconds take 300 down to 298, and a further 2 s under stopTime(true) leave it
        // unchanged.
        Assert.Equal(298, system.autoSetFoodTime);
        gameManager.instance.stopTime(true);
        Game.Run(scene, "wait 2");
        Assert.Equal(298, system.autoSetFoodTime);
        gameManager.instance.stopTime(false);
        Game.Run(scene, "tap ojisan", "tap ojisanBtn1");
        // A second purchase while one is running is refused, so money stays 40.
        Assert.Equal(40, gameManager.instance.money);

        // time away: 100 s at 30 s a plate is 3 plates of 2 servings, each paying half the food's 3 coins, rounded down
        Game.Run(scene, "pause");
        system.closeAppTime = DateTime.Now.AddSeconds(-100).ToString("o");
        Game.Run(scene, "resume");
        // 40 + 3 plates × 2 servings × 1 coin (3 / 2 rounded down) = 46, and the food goal counts
        // one per plate, giving 3.
        Assert.Equal(46, gameManager.instance.money);
        Assert.Contains("3", yesNobox.instance.mainTxt.text);
        Assert.Equal(3, dataManager.instance.saveObj.levelGoalCount[(int)levelDataGoal.food]);

        system.autoSetFoodTime = 1;
        // With 1 s left, 1.5 s ends the bought time: the helper stops animating and its status
        // hides.
        Game.Run(scene, "wait 1.5");
        Assert.False(scene.Find<field_ojisan>("ojisan").isAnimate);
        Assert.False(Active("ojisanStatusWrap"));
    }

    [Fact]
    public void DraggingTheScrollAreaMarksTheUiShownUntilTheDragEnds()
    {
        var scene = Game.Start(Game.NewDataDir());
        // OnBeginDrag is called directly to set isShowUI; after the scripted drag, isShowUI is
        // false again.
        scene.Find<scrollRectCheckDrug>("scrollArea").OnBeginDrag(new PointerEventData());
        Assert.True(gameManager.instance.isShowUI);
        Game.Run(scene, "drag scrollArea");
        Assert.False(gameManager.instance.isShowUI);
    }
}
