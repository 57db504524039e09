/*
 * Exercises the room: food bowls, the item positions where cats play, interiors reached by a ghost
 * carrier, coins, and tables and rooms. Helpers set state directly on the singletons and then
 * drive the scene through Game.Run, where wait advances scene time so that coroutines and movement
 * can finish. StartRoom shortens both play times to 2 seconds so that a visit fits into a few
 * seconds of waiting. Cat spawns a cat at a fixed point and walks it in through the entrance. A
 * cat's place is checked by comparing its position with the named play and wait points of each
 * item position.
 */
using System;
using System.Linq;
using UnityEngine;
using valsara.itemState;
using Xunit;

public class RoomTests
{
    /// <summary>
    /// Most waits below are sized against these two-second play times plus walking time.
    /// </summary>
    static Scene StartRoom()
    {
        var scene = Game.Start(Game.NewDataDir());
        fieldSean.instance.PlayTime = 2;
        fieldSean.instance.PlayInteriorTime = 2;
        return scene;
    }

    /// <summary>
    /// Marks the item as bought, asks the item manager to offer positions for it, and taps the
    /// chosen position.
    /// </summary>
    static void Place(Scene scene, int itemID, int position)
    {
        dataManager.instance.saveObj.itemSituation[itemID] = itemSituation.BUY;
        scene.Find<field_itemManager>("itemManager").showCanDoSetItemPos(itemID);
        Game.Run(scene, "tap itemPos" + position);
    }

    /// <summary>
    /// The cat starts at (6, -2) and its id is formatted with two digits, so id 1 becomes "01". The
    /// coroutine runs on the item manager and leads the cat in from the entrance.
    /// </summary>
    static GameObject Cat(Scene scene, int charaID)
    {
        var cat = UnityEngine.Object.Instantiate(scene.prefabs.transform.Find("chara").gameObject, new Vector3(6, -2, 0), Quaternion.identity);
        cat.GetComponent<chara>().CharaID = charaID;
        var itemManager = scene.Find<field_itemManager>("itemManager");
        itemManager.StartCoroutine(itemManager.setCharaAndMoveToPosition(cat, charaID.ToString("00"), 0, new[] { scene.Find<Transform>("entrance").gameObject }));
        return cat;
    }

    /// <summary>
    /// The null-conditional gives null when a renderer has no sprite, which is how an emptied
    /// position is detected.
    /// </summary>
    static string Sprite(Scene scene, string name) { return scene.Find<SpriteRenderer>(name).sprite?.name; }

    [Fact]
    public void BowlsRefillOnTapEmptyAfterEatingAndRefillThemselvesWhileTheHelperFeeds()
    {
        var scene = StartRoom();
        var bowl = scene.Find<field_food>("bowl1_1");
        var setFood = fieldSean.instance.SetFoodManager;
        // A bowl shows its empty sprite until it is tapped, and a tap fills it to two servings.
        Assert.Equal("food_01_empty", Sprite(scene, "bowl1_1"));

        Game.Run(scene, "tap bowl1_1");
        Assert.Equal(2, bowl.getEatCount());
        Assert.Equal("food_01", Sprite(scene, "bowl1_1"));
        // countion1_1 hides once the bowl is filled and comes back when the bowl runs empty.
        Assert.False(scene.Find<Transform>("countion1_1").gameObject.activeSelf);
        // eat returns non-null while some bowl has food and null once every bowl is empty, as
        // checked further down.
        Assert.NotNull(setFood.eat());
        // Tapping a partly eaten bowl does not top it up: it stays at one serving.
        Game.Run(scene, "tap bowl1_1");
        Assert.Equal(1, bowl.getEatCount());

        setFood.eat();
        Assert.Equal("food_01_empty", Sprite(scene, "bowl1_1"));
        Assert.True(scene.Find<Transform>("countion1_1").gameObject.activeSelf);
        // Emptying the bowl counts one toward the food goal and shows the COMENT_HINT_GOHAN1 hint.
        Assert.Equal(1, dataManager.instance.saveObj.levelGoalCount[(int)levelDataGoal.food]);
        Assert.Contains("commentTxt: " + nekoLangs.COMENT_HINT_GOHAN1.load(), Game.Run(scene, "show"));
        Assert.Null(setFood.eat());

        // setFood(1) changes the food, and the bowls take that food's sprites: id 1 uses
        // food_02_empty.
        setFood.setFood(1);
        Assert.Equal(1, setFood.FoodID);
        Assert.Equal("food_02_empty", Sprite(scene, "bowl1_2"));
        // setTable(2, true) shows table2 and stores a table count of 2 in the save.
        setFood.setTable(2, true);
        Assert.True(scene.Find<Transform>("table2").gameObject.activeSelf);
        Assert.Equal(2, dataManager.instance.saveObj.tableCount);

        // While the helper runs, all four bowls fill to two. After two eats and a short wait,
        // bowl1_1 is back at 2.
        setFood.ifNotHasFoodAdd();
        Assert.All(new[] { "bowl1_1", "bowl1_2", "bowl2_1", "bowl2_2" }, n => Assert.Equal(2, scene.Find<field_food>(n).getEatCount()));
        setFood.eat();
        setFood.eat();
        Game.Run(scene, "wait 0.1");
        Assert.Equal(2, bowl.getEatCount());
        // After stopping the helper, the same two eats leave bowl1_1 at 0 with nothing refilling
        // it.
        setFood.stopIfNotHasFoodAdd();
        setFood.eat();
        setFood.eat();
        Game.Run(scene, "wait 0.1");
        Assert.Equal(0, bowl.getEatCount());
    }

    [Fact]
    public void ItemsArePlacedTakenOffCancelledByTheStoreButtonAndComeBackAfterARestart()
    {
        var dir = Game.NewDataDir();
        var scene = Game.Start(dir);
        var itemManager = scene.Find<field_itemManager>("itemManager");
        // Placing item 0 on position 1 records position 1 → item 0, sets the item to SET, shows
        // item_01 and clears the manager's selected itemID to -1.
        Place(scene, 0, 1);
        Assert.Equal(0, dataManager.instance.saveObj.hasItemPos[1]);
        Assert.Equal(itemSituation.SET, dataManager.instance.saveObj.itemSituation[0]);
        Assert.Equal("item_01", Sprite(scene, "itemPos1"));
        Assert.Equal(-1, itemManager.itemID);
        // The placement also adds chara 1 to setPositionCanDoCharaID.
        Assert.Contains(1, dataManager.instance.saveObj.setPositionCanDoCharaID);

        // a placement in progress: only free positions are offered; the store button cancels it
        dataManager.instance.saveObj.itemSituation[1] = itemSituation.BUY;
        itemManager.showCanDoSetItemPos(1);
        // Position 1 is taken, so only free position 0 gets a mark.
        Assert.False(scene.Find<Transform>("itemPos1Mark").gameObject.activeSelf);
        Assert.True(scene.Find<Transform>("itemPos0Mark").gameObject.activeSelf);
        Game.Run(scene, "tap storeBtn");
        // Cancelling puts the item at DISABLE, not BUY, and hides the marks.
        Assert.Equal(itemSituation.DISABLE, dataManager.instance.saveObj.itemSituation[1]);
        Assert.False(scene.Find<Transform>("itemPos0Mark").gameObject.activeSelf);

        // Pause writes the save, and the restart has to rebuild the item_01 sprite from
        // hasItemPos.
        Game.Run(scene, "pause");
        scene = Game.Start(dir);
        Assert.Equal("item_01", Sprite(scene, "itemPos1"));
        // disableItemPos is given the item id, not the position: item 0 is taken off position 1.
        scene.Find<field_itemManager>("itemManager").disableItemPos(0);
        Assert.Empty(dataManager.instance.saveObj.hasItemPos);
        Assert.Equal(itemSituation.DISABLE, dataManager.instance.saveObj.itemSituation[0]);
        Assert.Null(Sprite(scene, "itemPos1"));
    }

    [Fact]
    public void CatsArriveAfterAFlyerPlayEatPayLeaveAndTimeAwayIsPlayedOut()
    {
        var scene = StartRoom();
        Place(scene, 0, 0);
        dataManager.instance.saveObj.setPositionCanDoCharaID.Remove(0);
        Game.Run(scene, "tap bowl1_1");
        int joined = -1;
        // newEvent reports the id of a chara that joins, and the flyer is expected to bring chara
        // 1.
        gameManager.instance.newEvent.AddListener((type, id, isNew) => joined = id);

        // A free flyer starts automatic spawning and adds chara 1 to hasChara at once, before any
        // wait.
        scene.Find<clickAddChara>("clickAddChara").startCountDown(flyerType.free);
        Assert.True(scene.Find<clickAddChara>("clickAddChara").isStartAutoSpown);
        Assert.Equal(1, joined);
        Assert.True(dataManager.instance.saveObj.hasChara[1]);
        // 3.5 seconds is enough for the cat to walk in and reach the play point of position 0.
        Game.Run(scene, "wait 3.5");
        var cat = GameObject.FindWithTag("chara");
        Assert.Equal(scene.Find<Transform>("itemPos0Play").position, cat.transform.position);

        // After two more seconds the visit is paid: money equals food 0's money value, and bowl1_1
        // is down one serving.
        Game.Run(scene, "wait 2.5");
        int visit = dataManager.instance.foodState.param[0].money;
        Assert.Equal(visit, gameManager.instance.money);
        Assert.Equal(1, scene.Find<field_food>("bowl1_1").getEatCount());
        // A destroyed Unity object tests false, so the cat has left, and the coin on position 0 is
        // hidden again.
        Game.Run(scene, "wait 2");
        Assert.False(cat);
        Assert.False(scene.Find<Transform>("itemPos0Coin").gameObject.activeSelf);

        // the next cat is playing when the app goes away: on return its visit is paid
        Game.Run(scene, "pause");
        // Moving closeAppTime back 60 seconds makes the resume count a minute away, more than one
        // two-second visit, so the visit is played out at once.
        dataManager.instance.systemSaveObj.closeAppTime = DateTime.Now.AddSeconds(-60).ToString("o");
        Game.Run(scene, "resume", "wait 0.1");
        // A second visit's pay arrives and no cat remains after the catch-up.
        Assert.Equal(2 * visit, gameManager.instance.money);
        Assert.Empty(GameObject.FindGameObjectsWithTag("chara"));
    }

    [Fact]
    public void TimeAwayForOneVisitPaysThePlayingCatAndTheWaitingCatMovesUp()
    {
        var scene = StartRoom();
        // A 20-second play keeps the first cat busy, so the second cat has to stand at the wait
        // point.
        fieldSean.instance.PlayTime = 20;
        Place(scene, 0, 0);
        var cats = new[] { Cat(scene, 1), Cat(scene, 1) };
        Game.Run(scene, "wait 4");
        Assert.Equal(scene.Find<Transform>("itemPos0Wait").position, cats[1].transform.position);

        Game.Run(scene, "pause");
        // 30 seconds away covers the first cat's 20-second visit but not a full second one. The
        // first cat leaves, and cats[1] moves to the play point instead of leaving.
        dataManager.instance.systemSaveObj.closeAppTime = DateTime.Now.AddSeconds(-30).ToString("o");
        Game.Run(scene, "resume", "wait 1");
        Assert.False(cats[0]);
        Assert.Equal(scene.Find<Transform>("itemPos0Play").position, cats[1].transform.position);
    }

    [Fact]
    public void ACatTakesAFreePositionThenAWaitingSlotThenAnInteriorElseWalksOff()
    {
        var scene = StartRoom();
        // Item 0 is placed on both positions. Place sets it back to BUY each time, so the same id
        // can be put down twice.
        Place(scene, 0, 0);
        Place(scene, 0, 1);
        var cats = Enumerable.Range(0, 4).Select(i => Cat(scene, 1)).ToList();
        // Four cats take both play points first and then both wait points, in spawn order.
        Game.Run(scene, "wait 3.5");
        Assert.Equal(scene.Find<Transform>("itemPos0Play").position, cats[0].transform.position);
        Assert.Equal(scene.Find<Transform>("itemPos1Play").position, cats[1].transform.position);
        Assert.Equal(scene.Find<Transform>("itemPos0Wait").position, cats[2].transform.position);
        Assert.Equal(scene.Find<Transform>("itemPos1Wait").position, cats[3].transform.position);

        // setAction(0) opens interior 0, which gives the fifth cat a spot to go to.
        scene.Find<interiorManager>("interiorManager").setAction(0);
        var toInterior = Cat(scene, 1);
        var walker = Cat(scene, 1);
        Game.Run(scene, "wait 0.6");
        // The cat object is gone within 0.6 seconds while interior0Left reports a chara; the next
        // test shows a ghost carries it.
        Assert.False(toInterior);
        Assert.True(scene.Find<field_interior_position>("interior0Left").HasChara);
        // The sixth cat finds no play, wait or interior spot and is gone after walking off.
        Game.Run(scene, "wait 4");
        Assert.False(walker);
    }

    [Fact]
    public void AGhostCarriesACatToAnInteriorSpotWhichPausesWithTimeThenCarriesItOut()
    {
        var scene = StartRoom();
        scene.Find<interiorManager>("interiorManager").setAction(0);
        Assert.True(scene.Find<Transform>("interior0").gameObject.activeSelf);
        var spot = scene.Find<field_interior_position>("interior0Left");
        var cat = Cat(scene, 1);
        Game.Run(scene, "wait 0.6");
        Assert.False(cat);
        // Single throws unless exactly one ghost is held in cacheObj.
        var ghost = field_interior_ghost.cacheObj.Single();
        Game.Run(scene, "wait 4");
        Assert.StartsWith("02_05_0", Sprite(scene, "interior0Left"));
        // names missing from the cat's bundle are loaded one by one
        Assert.Equal(2, dataManager.instance.loadSprites(contentsType.chara, new[] { "01_05_07", "01_05_08" }).Length);

        // With time stopped, the spot still holds the cat after 5 seconds, so the stay counts only
        // running time.
        gameManager.instance.stopTime(true);
        Game.Run(scene, "wait 5");
        Assert.True(spot.HasChara);
        gameManager.instance.stopTime(false);
        // 2.5 more seconds of running time end the stay.
        Game.Run(scene, "wait 2.5");
        Assert.False(spot.HasChara);
        // The ghost carrying the cat out is frozen as well while time is stopped.
        var x = ghost.transform.position.x;
        gameManager.instance.stopTime(true);
        Game.Run(scene, "wait 1");
        Assert.Equal(x, ghost.transform.position.x);
        gameManager.instance.stopTime(false);
        Game.Run(scene, "wait 1");
        // One second of running time moves the ghost about 4 units to the left. The range of 3.5
        // to 4.5 allows for frame steps.
        Assert.InRange(x - ghost.transform.position.x, 3.5f, 4.5f);
        Game.Run(scene, "wait 8");
        Assert.False(ghost.gameObject.activeSelf);
        // Once the ghost has finished, Create returns the same cached object instead of making a
        // new one.
        Assert.Same(ghost, field_interior_ghost.Create(1, Vector2.zero, Vector2.one));
    }

    [Fact]
    public void CoinsLandOnTheCoinBoxAndFlyToTheCounter()
    {
        var scene = StartRoom();
        var coin = scene.Find<field_coin>("coin");
        // Once activated, the coin falls under physics. After 3 seconds it rests near x 0 to 0.1
        // and y -3.6 to -3.2, with its body switched to Kinematic.
        coin.gameObject.SetActive(true);
        Game.Run(scene, "wait 3");
        Assert.Equal(RigidbodyType2D.Kinematic, coin.GetComponent<Rigidbody2D>().bodyType);
        Assert.InRange(coin.transform.position.y, -3.6f, -3.2f);
        Assert.InRange(coin.transform.position.x, 0f, 0.1f);
        // moveToPos sets isMove at once, and within a second the coin reaches the target and
        // deactivates itself.
        coin.moveToPos(new Vector2(0.1f, 0.95f));
        Assert.True(coin.isMove);
        Game.Run(scene, "wait 1");
        Assert.False(coin.gameObject.activeSelf);
    }

    [Fact]
    public void TablesRoomsAndShowAllCatsApplyAndTheRoomComesBackOnStart()
    {
        var dir = Game.NewDataDir();
        var scene = Game.Start(dir);
        var room = scene.Find<field_itemManagerFor2>("room");
        Assert.Equal("room_01", Sprite(scene, "room"));
        // setAction(1) adds table 2 directly, without the store, and shows table2.
        room.setAction(1);
        Assert.Equal(2, dataManager.instance.saveObj.tableCount);
        Assert.True(scene.Find<Transform>("table2").gameObject.activeSelf);

        // Entry 3 has to be SET before setAction(3) applies room_02, which turns entry 2 back to
        // DISABLE so the two rooms are not both set.
        dataManager.instance.saveObj.itemSituationFor2[3] = itemSituation.SET;
        room.setAction(3);
        Assert.Equal("room_02", Sprite(scene, "room"));
        Assert.Equal(itemSituation.DISABLE, dataManager.instance.saveObj.itemSituationFor2[2]);
        // The camera background colour goes with the room and is kept for comparison after the
        // restart.
        var colour = Camera.main.backgroundColor;

        // setAction(4) stores buyShowAllChara. The restart then checks that the room, the colour
        // and the flag all come back.
        room.setAction(4);
        Assert.True(dataManager.instance.saveObj.buyShowAllChara);
        scene = Game.Start(dir);
        Assert.Equal("room_02", Sprite(scene, "room"));
        Assert.Equal(colour, Camera.main.backgroundColor);
        Assert.True(dataManager.instance.saveObj.buyShowAllChara);
    }
}
