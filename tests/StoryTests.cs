/*
 * Plays the story, gallery and share features end to end on a freshly started game and checks the
 * visible UI, audio, save flags and coin balance after each scripted tap or wait. Each test begins
 * from `Game.Start` on a new data directory, then drives the scene through `Game.Run` step strings
 * and reads objects back by name. The singletons `gameManager.instance` and `dataManager.instance`
 * are shared by every step, so the tests change save fields directly to set up the next case.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// `GameObject.Find` returns only active objects, so false means the object is missing or
    /// hidden.
    /// </summary>
    static bool Active(string name) { var go = GameObject.Find(name); return go != null; }
    /// <summary>
    /// Casting a `Transform` enumerates its direct children, so this counts the children of the
    /// icon tagged "new", i.e. its visible badges.
    /// </summary>
    static int Badges(Scene scene, string icon) { return scene.Find<Transform>(icon).Cast<Transform>().Count(t => t.tag == "new"); }

    [Fact]
    public void AStoryStopsTimePagesThroughNarrationAndBalloonsAndClosingResumes()
    {
        // A new data directory per test gives an empty save, so flags and money set by other tests
        // can't leak in.
        var scene = Game.Start(Game.NewDataDir());
        bool? stopped = null;
        gameManager.instance.stopTimeEvent.AddListener(isStop => stopped = isStop);
        // Three goal reports are fed in before the scene runs; after a one-second wait the
        // level-up story button is expected to be tappable.
        dataManager.instance.checkLevelUp(levelDataGoal.food, 2);
        dataManager.instance.checkLevelUp(levelDataGoal.chara, 10);
        dataManager.instance.checkLevelUp(levelDataGoal.item, 1);
        Game.Run(scene, "wait 1", "tap levelUpStoryBtn");

        Assert.True(stopped);
        Assert.True(scene.Find<AudioSource>("soundManager").GetComponents<AudioSource>()[1].isPlaying);
        Assert.Equal("main_1_0", scene.Find<Image>("storyImg").sprite.name);
        Assert.Equal("ごはんの時間。", scene.Find<Text>("narrationLabel").text);
        Assert.False(Active("storyBackWrap"));
        Assert.True(Active("afterReadBtn(Clone)"));

        // The first view tap leaves the narration page for the balloon page; the two balloons sit
        // mirrored at y = 120 and y = -120.
        Game.Run(scene, "tap storyView");
        Assert.False(Active("narration"));
        Assert.Equal("いただきます", scene.Find<Text>("balloon6TxtLabel").text);
        Assert.Equal(120, scene.Find<Transform>("balloon6").localPosition.y);
        // Tapping the first balloon's text and then the view reaches the last page, which is where
        // the back wrap and share-button animation appear.
        Game.Run(scene, "tap balloon6Txt", "tap storyView");
        Assert.Equal("おいしい", scene.Find<Text>("balloon7TxtLabel").text);
        Assert.Equal(-120, scene.Find<Transform>("balloon7").localPosition.y);
        Assert.True(Active("storyBackWrap"));
        Assert.True(scene.Find<Animator>("storyShareBtn").GetBool("showShareBtn"));

        Game.Run(scene, "tap storyBackBtn");
        Assert.False(stopped);
        Assert.False(Active("storyBord"));
        Assert.False(scene.Find<AudioSource>("soundManager").GetComponents<AudioSource>()[1].isPlaying);
        // Closing the first story sets `finishFirstStory` in the save as well as resuming time.
        Assert.True(dataManager.instance.saveObj.finishFirstStory);

        gameManager.instance.showStory(0);
        // Exactly one object with this tag must exist after reopening, so showing a story again
        // must not leave a second after-read button.
        Assert.Single(GameObject.FindGameObjectsWithTag("afterReadBtn"));
        // story 0 is still unread: no back button until its last page
        Assert.False(Active("storyBackWrap"));
    }

    [Fact]
    public void TheGalleryShowsUnlockedStoriesWithNewBadgesUntilOpenedAndItsPagesSwap()
    {
        var scene = Game.Start(Game.NewDataDir());
        // Grants sub story 1 so the gallery has an unlocked sub story with a fresh badge; locked
        // main story 1 stays non-interactable.
        dataManager.instance.addItemData(contentsType.subStory, 1);
        Game.Run(scene, "tap storyBtn");
        Assert.Equal("11", scene.Find<Text>("totalStoryCount").text);
        Assert.Equal("1", scene.Find<Image>("storyIcon0").sprite.name);
        Assert.Equal(1, Badges(scene, "storyIcon0"));
        Assert.Equal("2", scene.Find<Image>("subStoryIcon1").sprite.name);
        Assert.Equal(1, Badges(scene, "subStoryIcon1"));
        Assert.False(scene.Find<Button>("storyIcon1").interactable);

        // a first read from the gallery: no back button until the last page
        Game.Run(scene, "tap subStoryIcon1");
        Assert.Equal(0, Badges(scene, "subStoryIcon1"));
        // Opening the story clears `hasSubStory[1]` together with the badge.
        Assert.False(dataManager.instance.saveObj.hasSubStory[1]);
        Assert.Equal("sub_1_0", scene.Find<Image>("storyImg").sprite.name);
        Assert.False(Active("storyBackWrap"));
        // Sub story 1 ends after one view tap, while main story 0 below needs two before its back
        // button can be tapped.
        Game.Run(scene, "tap storyView", "tap storyBackBtn");
        Game.Run(scene, "tap storyIcon0");
        Assert.False(Active("storyBackWrap"));
        Game.Run(scene, "tap storyView", "tap storyView", "tap storyBackBtn");

        // the main page starts in front; each tab or depth tap sends a page back in turn
        Assert.True(scene.Find<Transform>("mainStoryPage").GetSiblingIndex() > scene.Find<Transform>("subStoryPage").GetSiblingIndex());
        // Unity draws later siblings on top, so index 0 is the hindmost page.
        Game.Run(scene, "tap mainStoryTab");
        Assert.Equal(0, scene.Find<Transform>("mainStoryPage").GetSiblingIndex());
        Game.Run(scene, "tap subStoryTab");
        Assert.Equal(0, scene.Find<Transform>("subStoryPage").GetSiblingIndex());
        Game.Run(scene, "tap subDepthBtn");
        Assert.Equal(0, scene.Find<Transform>("mainStoryPage").GetSiblingIndex());
        Game.Run(scene, "tap mainDepthBtn");
        Assert.Equal(0, scene.Find<Transform>("subStoryPage").GetSiblingIndex());
    }

    [Fact]
    public void TheCatGalleryCountsOwnedCatsAndASuccessfulShareOfACatPaysOnce()
    {
        var scene = Game.Start(Game.NewDataDir());
        Game.Run(scene, "tap charaBtn");
        // A new save owns one cat out of eleven.
        Assert.Equal("1", scene.Find<Text>("getCharaCount").text);
        Assert.Equal("11", scene.Find<Text>("totalCharaCount").text);
        Assert.Equal("01_02_01", scene.Find<Image>("charaIcon0").sprite.name);
        Assert.Equal(1, Badges(scene, "charaIcon0"));
        // Adding a cat while the gallery is open updates the count and the next icon without
        // reopening it.
        dataManager.instance.addItemData(contentsType.chara, 1);
        Assert.Equal("2", scene.Find<Text>("getCharaCount").text);
        Assert.Equal("02_02_01", scene.Find<Image>("charaIcon1").sprite.name);

        Game.Run(scene, "tap charaIcon0");
        Assert.Equal(0, Badges(scene, "charaIcon0"));
        Assert.Equal("しろ", scene.Find<Text>("charaPopUpNameTxt").text);
        // The buy button here is the share action; after 1.1 seconds the reward has been paid and
        // the cat's share flag saved.
        Game.Run(scene, "tap charaPopUpBuy", "wait 1.1");
        Assert.Equal(gameManager.instance.CharaSharePrice, gameManager.instance.money);
        Assert.True(dataManager.instance.saveObj.endShareChara[0]);
        Assert.False(Active("charaPopUpBuy"));
        Assert.False(Active("charaPopUpShareBtnTxt"));
        // A successful share leaves an image file under the persistent data path's "shared"
        // folder.
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "shared")));

        // a failed share (its image is missing) pays nothing
        var assets = Application.streamingAssetsPath;
        // An empty streaming-assets folder makes the cat image missing; the path is restored
        // before the asserts so later steps read the real assets.
        Application.streamingAssetsPath = Game.NewDataDir();
        Game.Run(scene, "tap popUpCloseBtn", "tap charaIcon1", "tap charaPopUpBuy", "wait 1.1");
        Application.streamingAssetsPath = assets;
        Assert.Equal(gameManager.instance.CharaSharePrice, gameManager.instance.money);
        Assert.False(dataManager.instance.saveObj.endShareChara[1]);

        // an icon already shown at the first opening is skipped; later cats still appear
        scene = Game.Start(Game.NewDataDir());
        // Activating the first icon's item before the gallery's first opening makes that icon
        // count as already shown.
        scene.Find<Transform>("charaIcon0Item").gameObject.SetActive(true);
        Game.Run(scene, "tap charaBtn");
        dataManager.instance.addItemData(contentsType.chara, 1);
        Assert.Equal("02_02_01", scene.Find<Image>("charaIcon1").sprite.name);
    }

    [Fact]
    public void TheBoardAsksForAShareThenAReviewAndLevelUpsOfferThemWithCoins()
    {
        var scene = Game.Start(Game.NewDataDir());
        var save = dataManager.instance.saveObj;
        gameManager.instance.showStory(0);
        // One read through the after-read button marks story 0 read, so the reopened story offers
        // a share.
        Game.Run(scene, "tap afterReadBtn(Clone)");
        gameManager.instance.showStory(0);
        Assert.Equal("シェア\nお願いします", scene.Find<Text>("storyShareBtnTxt").text);
        Game.Run(scene, "tap storyView", "tap storyView", "tap storyShareBtn", "tap twitterBtn", "tap shareCloseBtn");
        Assert.True(Active("shareChooseBox(Clone)"));
        // The choose box stays open until the 1.1-second wait finishes the share.
        Game.Run(scene, "wait 1.1");
        Assert.True(save.endSocialShare);
        Assert.False(Active("shareChooseBox(Clone)"));

        gameManager.instance.showStory(0);
        Assert.Equal("評価\nお願いします", scene.Find<Text>("storyShareBtnTxt").text);
        Game.Run(scene, "tap storyView", "tap storyView", "tap storyShareBtn");
        Assert.True(save.endReview);
        Assert.Equal("My own localised message", VoxelBusters.NativePlugins.NPSettings.Utility.RateMyApp.Message);

        // closing the level-up of story 4 (row 15) brings the share pop-up, of story 3 (row 12) the review
        // pop-up: each pays once done
        save.endSocialShare = save.endReview = false;
        var levelUp = scene.Find<levelUpPopUp>("levelUpPopUp");
        levelUp.init(15);
        Game.Run(scene, "wait 1", "tap levelUpClose");
        Assert.Contains(string.Format(nekoLangs.SHARE_GET_COIN_CONTENT.load(), 100), scene.Find<Text>("sharePopUpMsg").text);
        Game.Run(scene, "tap sharePopUpShare", "tap lineBtn", "wait 1.1");
        Assert.Equal(100, gameManager.instance.money);
        Assert.Equal(nekoLangs.LANG_SHARE_GET_COIN_END.load(), yesNobox.instance.mainTxt.text);

        levelUp.init(12);
        Game.Run(scene, "wait 1", "tap levelUpClose");
        Assert.Contains(string.Format(nekoLangs.HYOUKA_GET_COIN_CONTENT.load(), 100), scene.Find<Text>("sharePopUpMsg").text);
        Game.Run(scene, "tap sharePopUpShare");
        Assert.Equal(200, gameManager.instance.money);
        Assert.True(save.endReview);

        // level 3 (row 9) offers story 2, the share story, in no row once it has been read
        save.hasStory[2] = false;
        levelUp.init(9);
        Assert.False(Active("levelUpUnlock0"));
        Assert.True(Active("levelUpUnlock1"));
    }
}
