/*
 * Covers the store and the goal system: unlocking rows, buying and placing items, interiors,
 * tables, rooms and food, level-up rewards, sub story pop-ups and ad slots. StartWith boots a
 * fresh data folder with some coins. Rows are unlocked with addItemData and bought by tapping the
 * store button, an icon and then its pop-up's buy button. Repeated taps of the same buy button
 * move a row through BUY, SET and DISABLE. When coins are short the row stays at SALE and the
 * yes/no box shows the balance. Active reads activeInHierarchy, so a child of a hidden panel
 * counts as hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using valsara.itemState;
using Xunit;

public class ShopTests
{
    static Scene StartWith(int money)
    {
        var scene = Game.Start(Game.NewDataDir());
        gameManager.instance.addAndShowMoney(money);
        return scene;
    }

    static bool Active(Scene scene, string name) { return scene.Find<Transform>(name).gameObject.activeInHierarchy; }
    /// <summary>
    /// Enumerating a Transform yields only its direct children, so only badges tagged new that sit
    /// directly under the icon are counted.
    /// </summary>
    static int Badges(Scene scene, string icon) { return scene.Find<Transform>(icon).Cast<Transform>().Count(t => t.tag == "new"); }

    [Fact]
    public void TheStoreShowsUnlockedRowsWithPriceOrCheckMarkAndANewBadgeUntilOpened()
    {
        var scene = StartWith(0);
        // Only item 3 is unlocked here, so item 0's row stays hidden.
        dataManager.instance.addItemData(contentsType.item, 3);
        Game.Run(scene, "tap storeBtn");
        Assert.True(Active(scene, "itemIcon3Item"));
        // Item 3 costs 1200, shown as "1,200", and its sprite is item_04, one past its id.
        Assert.Equal("1,200", scene.Find<Text>("itemIcon3Price").text);
        Assert.Equal("item_04", scene.Find<Image>("itemIcon3").sprite.name);
        Assert.Equal(1, Badges(scene, "itemIcon3"));
        Assert.False(Active(scene, "itemIcon0Item"));
        // the starting table is owned: a check mark instead of its price
        Assert.True(Active(scene, "item2Icon0Done"));
        Assert.False(Active(scene, "item2Icon0Price"));

        // Opening the row clears its new badge but does not buy the item.
        Game.Run(scene, "tap itemIcon3");
        Assert.Equal(0, Badges(scene, "itemIcon3"));
        Assert.False(dataManager.instance.saveObj.hasItem[3]);

        // Unlocking while the store is open updates the interior row and its badge straight away.
        dataManager.instance.addItemData(contentsType.interior, 1);
        Assert.True(Active(scene, "interiorIcon1Item"));
        Assert.Equal(1, Badges(scene, "interiorIcon1"));
    }

    [Fact]
    public void AnItemIsBoughtPlacedTakenOffAndRefusedWhenCoinsAreShort()
    {
        var scene = StartWith(100);
        var save = dataManager.instance.saveObj;
        dataManager.instance.addItemData(contentsType.item, 0);
        // Item 0 costs 10: 100 becomes 90, both on the counter and in the pop-up's coin line.
        Game.Run(scene, "tap storeBtn", "tap itemIcon0", "tap itemPopUpBuy");
        Assert.Equal(itemSituation.BUY, save.itemSituation[0]);
        Assert.Equal("90", scene.Find<Text>("coinBalance").text);
        Assert.Contains("popUpCoins: 所持コイン 90", Game.Run(scene, "show"));
        Assert.Equal("アイテムを買ったよ", scene.Find<Text>("commentTxt").text);
        // the tutorial step counts the purchase toward the item goal, which unlocks sub story 0
        Assert.True(save.hasSubStory.ContainsKey(0));

        // A second tap of the same buy button sets the item out: the store closes and position 0
        // is offered with its mark.
        Game.Run(scene, "tap itemPopUpBuy");
        Assert.Equal(itemSituation.SET, save.itemSituation[0]);
        Assert.False(Active(scene, "storePanel"));
        Assert.True(Active(scene, "itemPos0Mark"));
        Game.Run(scene, "tap itemPos0");
        Assert.Equal(0, save.hasItemPos[0]);

        // A third tap takes the item off: it goes to DISABLE and its position is cleared.
        Game.Run(scene, "tap storeBtn", "tap itemIcon0", "tap itemPopUpBuy");
        Assert.Equal(itemSituation.DISABLE, save.itemSituation[0]);
        Assert.Empty(save.hasItemPos);

        dataManager.instance.addItemData(contentsType.item, 3);
        // Item 3 costs 1200, more than the 90 held. It stays at SALE, money is unchanged, the
        // pop-up closes and the yes/no box opens with YOU_HAVE_COINS_1 followed by the balance.
        Game.Run(scene, "tap storeBtn", "tap itemIcon3", "tap itemPopUpBuy");
        Assert.Equal(itemSituation.SALE, save.itemSituation[3]);
        Assert.Equal(90, gameManager.instance.money);
        Assert.False(scene.Find<popUp>("popUp").gameObject.activeSelf);
        Assert.StartsWith(nekoLangs.YOU_HAVE_COINS_1.load() + "90", yesNobox.instance.mainTxt.text);
        Assert.True(yesNobox.instance.isUse);
    }

    [Fact]
    public void AnInteriorIsPlacedOnPurchasePlacedAgainWhenOwnedAndAFreeOneDoesNothing()
    {
        var scene = StartWith(100);
        dataManager.instance.addItemData(contentsType.interior, 1);
        // Interior 1 costs 80, leaving 20 of 100. Buying it places it at once and closes the store
        // while its state is BUY.
        Game.Run(scene, "tap storeBtn", "tap interiorIcon1", "tap interiorPopUpBuy");
        Assert.Equal(20, gameManager.instance.money);
        Assert.True(Active(scene, "interior1"));
        Assert.False(Active(scene, "storePanel"));
        Assert.Equal(itemSituation.BUY, dataManager.instance.saveObj.interiorSituation[1]);

        // Buying an owned interior again sets it to SET.
        Game.Run(scene, "tap storeBtn", "tap interiorIcon1", "tap interiorPopUpBuy");
        Assert.Equal(itemSituation.SET, dataManager.instance.saveObj.interiorSituation[1]);
        Assert.False(Active(scene, "storePanel"));

        dataManager.instance.addItemData(contentsType.interior, 0);
        // Tapping buy on interior 0 leaves it at SALE, keeps its pop-up open and does not show
        // interior0.
        Game.Run(scene, "tap storeBtn", "tap interiorIcon0", "tap interiorPopUpBuy");
        Assert.Equal(itemSituation.SALE, dataManager.instance.saveObj.interiorSituation[0]);
        Assert.True(Active(scene, "interiorPopUp"));
        Assert.False(Active(scene, "interior0"));
    }

    [Fact]
    public void TablesAreBoughtOnceAndInOrderAndRoomsCycleLikeItems()
    {
        var scene = StartWith(1000);
        var save = dataManager.instance.saveObj;
        dataManager.instance.addItemData(contentsType.item2, 5);
        // Table 5 cannot be bought ahead of the tables before it. The box shows
        // ITEM_POP2_CANT_BUY_THIS_TABLE, no coins are taken and table3 stays hidden.
        Game.Run(scene, "tap storeBtn", "tap item2Icon5", "tap item2PopUpBuy");
        Assert.Equal(nekoLangs.ITEM_POP2_CANT_BUY_THIS_TABLE.load(), yesNobox.instance.mainTxt.text);
        Assert.Equal(1000, gameManager.instance.money);
        Assert.Equal(itemSituation.SALE, save.itemSituationFor2[5]);
        Assert.False(Active(scene, "table3"));
        Game.Run(scene, "tap yesBtn", "tap popUpCloseBtn");

        dataManager.instance.addItemData(contentsType.item2, 1);
        // Table 1 costs 100 (1000 to 900). A table goes straight to DISABLE, raises tableCount to
        // 2 and shows table2.
        Game.Run(scene, "tap item2Icon1", "tap item2PopUpBuy");
        Assert.Equal(itemSituation.DISABLE, save.itemSituationFor2[1]);
        Assert.Equal(2, save.tableCount);
        Assert.True(Active(scene, "table2"));
        Assert.Equal(900, gameManager.instance.money);
        Game.Run(scene, "tap storeBtn", "tap item2Icon1");
        // An owned table's buy button is no longer interactable, so a table is bought only once.
        Assert.False(scene.Find<Button>("item2PopUpBuy").interactable);
        Game.Run(scene, "tap popUpCloseBtn");

        dataManager.instance.addItemData(contentsType.item2, 3);
        // Room 3 takes two taps: the first buys it and the second sets it. Setting it turns room 2
        // to DISABLE, and the whole step costs 150 (900 to 750).
        Game.Run(scene, "tap item2Icon3", "tap item2PopUpBuy", "tap item2Icon3", "tap item2PopUpBuy");
        Assert.Equal(itemSituation.SET, save.itemSituationFor2[3]);
        Assert.Equal(itemSituation.DISABLE, save.itemSituationFor2[2]);
        Assert.Equal("room_02", scene.Find<SpriteRenderer>("room").sprite.name);
        Assert.Equal(750, gameManager.instance.money);
        // the room purchase counted toward the item goal, which unlocks sub story 0
        Assert.True(save.hasSubStory.ContainsKey(0));

        // table 3 after table 2: its bowls come out and are filled by a tap
        Game.Run(scene, "tap popUpCloseBtn", "tap storeBtn", "tap item2Icon5", "tap item2PopUpBuy", "tap bowl3_2");
        // Table 5 is now the third table, so it is allowed: tableCount becomes 3 and its new bowl
        // fills to two servings on a tap.
        Assert.Equal(3, save.tableCount);
        Assert.Equal(2, scene.Find<field_food>("bowl3_2").getEatCount());
    }

    [Fact]
    public void FoodIsBoughtOnceSetOnEveryBowlAndRefusedWhenCoinsAreShort()
    {
        var scene = StartWith(50);
        var save = dataManager.instance.saveObj;
        dataManager.instance.addItemData(contentsType.food, 1);
        // Setting itemState.param[1].sprite to 0 does not change the food pop-up, which still
        // shows food_02 for food 1.
        dataManager.instance.itemState.param[1].sprite = 0;
        Game.Run(scene, "tap storeBtn", "tap foodIcon1");
        Assert.Equal("food_02", scene.Find<Image>("foodPopUpSprite").sprite.name);
        // Food 1 costs 80 (100 drops to 20 below), more than the 50 held, so it stays at SALE and
        // the pop-up closes.
        Game.Run(scene, "tap foodPopUpBuy");
        Assert.Equal(itemSituation.SALE, save.foodSituation[1]);
        Assert.Equal(50, gameManager.instance.money);
        Assert.False(scene.Find<popUp>("popUp").gameObject.activeSelf);

        gameManager.instance.addAndShowMoney(50);
        Game.Run(scene, "tap storeBtn", "tap foodIcon1", "tap foodPopUpBuy");
        // Food goes straight to DISABLE once bought, and bowl1_1 takes its empty sprite.
        Assert.Equal(itemSituation.DISABLE, save.foodSituation[1]);
        Assert.Equal(20, gameManager.instance.money);
        Assert.Equal("food_02_empty", scene.Find<SpriteRenderer>("bowl1_1").sprite.name);
        Assert.True(save.hasSubStory.ContainsKey(0));
        Game.Run(scene, "tap storeBtn", "tap foodIcon1");
        // The food is bought only once: its buy button is no longer interactable.
        Assert.False(scene.Find<Button>("foodPopUpBuy").interactable);
    }

    [Fact]
    public void GoalsGrantTheirRewardLevelUpShowsItsUnlocksAndTheLastLevelCompletes()
    {
        var scene = StartWith(0);
        var data = dataManager.instance;
        bool? stopped = null;
        // stopTimeEvent reports whether time is stopped. The level-up pop-up stops time and
        // closing the pop-up resumes it.
        gameManager.instance.stopTimeEvent.AddListener(isStop => stopped = isStop);

        // one goal met: its first reward only, no level-up
        data.checkLevelUp(levelDataGoal.food, 2);
        Assert.True(data.saveObj.hasItem.ContainsKey(0));
        Assert.Equal(0, data.saveObj.nowLevel);
        Assert.False(Active(scene, "levelUpPopUp"));
        // The chara goal's reward is 20 coins.
        data.checkLevelUp(levelDataGoal.chara, 10);
        Assert.Equal(20, gameManager.instance.money);

        // the last goal: the complete row's unlocks; level 1's complete row (row 3) ends the tutorial
        data.checkLevelUp(levelDataGoal.item, 1);
        Assert.Equal(1, data.saveObj.nowLevel);
        Assert.True(data.saveObj.hasItem.ContainsKey(1));
        Assert.True(data.saveObj.hasStory[1]);
        // Level 1's complete row clears hasTutorial.
        Assert.False(data.saveObj.hasTutorial);
        Assert.True(stopped);
        // The pop-up fills in after a second. Level numbers are two digits, so level 1 reads "01".
        Game.Run(scene, "wait 1");
        var shown = Game.Run(scene, "show");
        Assert.Contains("levelUpGoal: " + nekoLangs.LEVEL_LEVEL_BEFORE.load() + "01" + nekoLangs.LEVEL_LEVEL_AFTER.load(), shown);
        Assert.Contains("levelUpUnlock0Txt: " + nekoLangs.LEVEL_UNLOCK_ITEM.load(), shown);
        Assert.Contains("levelUpStoryBtnTxt: " + nekoLangs.SHOW_STORY.load(), shown);
        Game.Run(scene, "tap levelUpClose");
        Assert.False(stopped);
        Assert.False(Active(scene, "levelUpPopUp"));

        // These two goals reach level 2, whose unlock adds entry 1 to hasItemFor2.
        data.checkLevelUp(levelDataGoal.item, 1);
        data.checkLevelUp(levelDataGoal.chara, 6);
        Assert.Equal(2, data.saveObj.nowLevel);
        Assert.True(data.saveObj.hasItemFor2.ContainsKey(1));
        Game.Run(scene, "wait 1", "tap levelUpClose");
        // The table goal is checked with false as its third argument and still pays: money goes
        // from 20 to 70.
        data.checkLevelUp(levelDataGoal.table, 2, false);
        Assert.Equal(70, gameManager.instance.money);
        data.checkLevelUp(levelDataGoal.chara, 10);
        Assert.Equal(3, data.saveObj.nowLevel);
        Game.Run(scene, "wait 1", "tap levelUpClose");
        data.checkLevelUp(levelDataGoal.chara, 15);
        data.checkLevelUp(levelDataGoal.item, 1);
        Assert.Equal(4, data.saveObj.nowLevel);
        // Level 4 also opens a share pop-up, which has to be closed before continuing.
        Game.Run(scene, "wait 1", "tap levelUpClose", "tap sharePopUpClose");
        data.checkLevelUp(levelDataGoal.food, 8);
        data.checkLevelUp(levelDataGoal.chara, 20);
        Assert.Equal(5, data.saveObj.nowLevel);
        Assert.True(data.saveObj.hasInterior.ContainsKey(0));
        Game.Run(scene, "wait 1");
        // At the last level the goal line shows LEVEL_LEVEL_ALL_CLEAR instead of a number.
        Assert.Equal(nekoLangs.LEVEL_LEVEL_ALL_CLEAR.load(), scene.Find<Text>("levelUpGoal").text);
        // The completion message is delayed: it is not showing 3 seconds after closing but is by
        // 4.5.
        Game.Run(scene, "tap levelUpClose", "wait 3");
        Assert.False(yesNobox.instance.isUse && yesNobox.instance.mainTxt.text == nekoLangs.COMPLETE_MSG.load());
        Game.Run(scene, "wait 1.5");
        Assert.Equal(nekoLangs.COMPLETE_MSG.load(), yesNobox.instance.mainTxt.text);
        Assert.True(yesNobox.instance.isUse);
    }

    [Fact]
    public void ListedPurchasesAndCatsUnlockTheirSubStoryThroughItsPopUp()
    {
        var scene = StartWith(5000);
        var save = dataManager.instance.saveObj;
        dataManager.instance.addItemData(contentsType.item, 3);
        dataManager.instance.addItemData(contentsType.interior, 2);
        // Buying item 3 unlocks sub story 1, and the pop-up shows the number one higher, "2".
        Game.Run(scene, "tap storeBtn", "tap itemIcon3", "tap itemPopUpBuy");
        Assert.Equal(nekoLangs.COMENT_UNLOCK_SUB_STORY.load() + "2" + nekoLangs.COMENT_UNLOCK_STORY_END.load(), scene.Find<Text>("subStoryPopUpMsg").text);
        Assert.True(save.hasSubStory[1]);
        Game.Run(scene, "tap subStoryPopUpClose", "tap popUpCloseBtn", "tap interiorIcon2", "tap interiorPopUpBuy");
        Assert.True(save.hasSubStory[2]);

        Game.Run(scene, "tap subStoryPopUpClose");
        // Unlocking chara 10 unlocks sub story 5 after a short wait and opens its pop-up.
        dataManager.instance.addItemData(contentsType.chara, 10);
        Game.Run(scene, "wait 0.1");
        Assert.True(save.hasSubStory[5]);
        Assert.True(Active(scene, "subStoryPopUp"));

        // Buying item 3 again and unlocking chara 4 unlock nothing new, so no pop-up appears.
        Game.Run(scene, "tap subStoryPopUpClose", "tap storeBtn", "tap itemIcon3", "tap itemPopUpBuy");
        dataManager.instance.addItemData(contentsType.chara, 4);
        Game.Run(scene, "wait 0.1");
        Assert.False(Active(scene, "subStoryPopUp"));
        // sub story 0 came from level 1's item goal (the purchase of item 3)
        Assert.Equal(new[] { 0, 1, 2, 5 }, save.hasSubStory.Keys.OrderBy(x => x));
    }

    [Fact]
    public void HouseAdsFillTheStoreSlotsInOrderAndStayHiddenWhenThereAreNone()
    {
        var scene = StartWith(0);
        // The ad list arrives after a short wait. Two entries fill adIcon0 and adIcon1 in order,
        // and the third slot stays hidden.
        Game.Run(scene, "tap storeBtn", "wait 0.1");
        Assert.True(Active(scene, "adWrap"));
        Assert.Equal("ad_01", scene.Find<Image>("adIcon0").sprite.name);
        Assert.Equal("ad_02", scene.Find<Image>("adIcon1").sprite.name);
        Assert.False(Active(scene, "adIcon2"));

        // no entries: the ad area stays hidden
        scene = StartWith(0);
        Game.Run(scene, "tap storeBtn");
        var root = Resources.root;
        // Resources.root points at a folder whose bunneyInfo.json has an empty cotents list while
        // the store loads. It is then restored so that later tests read the usual folder.
        Resources.root = Game.NewDataDir();
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Resources.root, "bunney"));
        System.IO.File.WriteAllText(System.IO.Path.Combine(Resources.root, "bunney", "bunneyInfo.json"), "{\"cotents\": []}");
        Game.Run(scene, "wait 0.1");
        Resources.root = root;
        Assert.False(Active(scene, "adWrap"));
        Assert.False(Active(scene, "adIcon0"));
    }
}
