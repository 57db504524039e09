/*
 * Checks start-up and the shared UI of the cat room by booting the scene through Game.Start on a
 * fresh temporary data folder and then reading the singletons it leaves behind, such as
 * dataManager.instance, gameManager.instance and yesNobox.instance. The scene is driven with text
 * commands through Game.Run (tap, back, pause, lang, show), and the output of show is searched for
 * the expected lines. Persistence is checked by restarting on the same folder, so that the next
 * Game.Start reads back what pause or a version change wrote. Because these singletons are shared,
 * the tests rely on the assembly setting in Game.cs that turns off parallel runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using valsara.itemState;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void FirstLaunchMakesTheDefaultSaveANewVersionIsNoticedOnceAndResetStartsOver()
    {
        // A new temporary folder holds no save file, so this start is a real first launch and has
        // to build the default save.
        var dir = Game.NewDataDir();
        Game.Start(dir);
        var save = dataManager.instance.saveObj;
        // A first launch reports isFirstAcessApp but not isNewVersion, so a fresh install is not
        // treated as an update.
        Assert.True(dataManager.instance.isFirstAcessApp);
        Assert.False(dataManager.instance.isNewVersion);
        Assert.Equal(1, save.tableCount);
        Assert.True(save.hasChara[0]);
        Assert.Equal(new[] { 0 }, save.setPositionCanDoCharaID);
        // Entry 2 of itemSituationFor2 starts as SET, together with the room_01 sprite. RoomTests
        // later sets entry 3, which gives room_02 and turns this entry back to DISABLE.
        Assert.Equal(itemSituation.SET, save.itemSituationFor2[2]);
        Assert.Equal("room_01", save.roomSpriteName);
        Assert.True(save.hasStory[0]);
        Assert.Equal(3, save.buyFlyerCount);
        // The keys are sorted before comparing, so the order the collection returns them in does
        // not matter.
        Assert.Equal(new[] { 0, 1 }, save.mangaIndex.OrderBy(x => x));
        Assert.Equal(new[] { 0, 1 }, save.endShareChara.Keys.OrderBy(x => x));
        // level 1: the food, chara and item goals, then its complete row
        Assert.Equal(3, save.levelAryIndex[(int)levelDataGoal.complete]);
        // levelGoalCount starts with exactly these three keys, one counter for each of level 1's
        // goals.
        Assert.Equal(new[] { (int)levelDataGoal.chara, (int)levelDataGoal.item, (int)levelDataGoal.food }, save.levelGoalCount.Keys.OrderBy(x => x));

        // a new version is noticed once, and update_firstFixed writes the loaded save back
        Game.Start(dir, "--version", "1.1");
        // Flags are appended after Game.Start's defaults, so this run carries both --version 1.0
        // and 1.1, and the test expects the later one to count.
        Assert.True(dataManager.instance.isNewVersion);
        // The save file is on disk after this version-change start even though pause was never
        // called.
        Assert.True(File.Exists(Path.Combine(dir, "saveData.dat")));
        var scene = Game.Start(dir, "--version", "1.1");
        // A second start with the same version no longer reports a new version, so the previous
        // start stored 1.1.
        Assert.False(dataManager.instance.isNewVersion);
        Assert.False(dataManager.instance.isFirstAcessApp);

        // These 50 coins are written by pause. Money of 0 after --reset therefore shows that the
        // reset throws away a saved state, not one that never reached disk.
        gameManager.instance.addAndShowMoney(50);
        Game.Run(scene, "pause");
        Game.Start(dir, "--version", "1.1", "--reset");
        Assert.True(dataManager.instance.isFirstAcessApp);
        Assert.Equal(0, gameManager.instance.money);
        // the start makes a data folder that isn't there yet, as the device has one before any script runs
        Game.Start(Path.Combine(dir, "not-made"), "--reset");
        Assert.True(dataManager.instance.isFirstAcessApp);
    }

    [Fact]
    public void LanguageSwitchChangesLabelsSpritesFontsTextsAndTables()
    {
        var scene = Game.Start(Game.NewDataDir());
        Assert.Equal("とじる", nekoLangs.COMMON_CLOSE.load());
        // The Japanese logo is kept so that the test can show the switch replaced it.
        var japaneseLogo = scene.Find<Image>("titleLogo").sprite;
        // a label whose id the texts don't hold keeps its text
        Scene.Set(scene.Find<langTxtLoader>("titleLabel"), "meta", new valsara.lang.langMeta(999));

        // Switching takes two commands: lang picks the index and tapping langBtn applies it.
        Game.Run(scene, "lang 1", "tap langBtn");

        var close = scene.Find<Text>("closeLabel");
        Assert.Equal("Close", close.text);
        // The close label and the version label get different fonts and sizes in English
        // (RoundedEn at 36, Roboto at 16), so fonts are chosen per label.
        Assert.Equal("RoundedEn", close.font.name);
        Assert.Equal(36, close.fontSize);
        var version = scene.Find<Text>("versionLabel");
        Assert.Equal("Roboto", version.font.name);
        Assert.Equal(16, version.fontSize);
        Assert.Equal("ねこの部屋", scene.Find<Text>("titleLabel").text);
        var logo = scene.Find<Image>("titleLogo").sprite;
        Assert.NotSame(japaneseLogo, logo);
        // Assert.Same requires the very sprite instance that languageManager hands out, not just
        // one with a matching name.
        Assert.Same(languageManager.Instance.getSprite("title_logo"), logo);
        Assert.Same(languageManager.Instance.getSprite("btn_lang"), scene.Find<SpriteRenderer>("langBtnIcon").sprite);
        Assert.Equal("Close", nekoLangs.COMMON_CLOSE.load());
        // The switch also reloads data tables, so share texts and item names come back in the new
        // language.
        Assert.Equal("Cat owner bingo", dataManager.instance.shareCharaTxt[0]);
        Assert.Equal("Cushion", dataManager.instance.itemState.param[0].name);

        // the same index again does nothing
        close.text = "kept";
        Game.Run(scene, "tap langBtn");
        Assert.Equal("kept", close.text);

        Game.Run(scene, "lang 0", "tap langBtn");
        Assert.Equal("とじる", close.text);
        Assert.Equal("ざぶとん", dataManager.instance.itemState.param[0].name);

        // started in English, the version label has the English font and size from the start
        scene = Game.Start(Game.NewDataDir(), "--lang", "English");
        Assert.Equal("Roboto", scene.Find<Text>("versionLabel").font.name);
        Assert.Equal(16, scene.Find<Text>("versionLabel").fontSize);
    }

    [Fact]
    public void PauseSavesAndTheNextStartShowsTheSameMoney()
    {
        var dir = Game.NewDataDir();
        var scene = Game.Start(dir);
        gameManager.instance.addAndShowMoney(1200);
        // Money is shown with a thousands separator: 1200 becomes "1,200".
        Assert.Equal("1,200", scene.Find<Text>("coinBalance").text);
        Game.Run(scene, "pause");
        // Pause writes closeAppTime into the system save, and the restart below reads it back.
        Assert.NotEmpty(dataManager.instance.systemSaveObj.closeAppTime);

        scene = Game.Start(dir);
        Assert.Equal(1200, gameManager.instance.money);
        Assert.Equal("1,200", scene.Find<Text>("coinBalance").text);
        Assert.NotEmpty(dataManager.instance.systemSaveObj.closeAppTime);
        // closeToOpenSeconds spans from the stored close time to this start. The range of 0 to 5
        // allows for the time the test itself takes.
        Assert.InRange(gameManager.instance.closeToOpenSeconds, 0, 5);
    }

    [Fact]
    public void YesNoBoxRunsTheRightCallbackRefusesAnEmptyMessageAndClosesOnBack()
    {
        var scene = Game.Start(Game.NewDataDir());
        var box = yesNobox.instance;
        int yes = 0, no = 0;
        // ask fills and opens the box the same way every time, so yes and no count how often each
        // callback ran.
        void ask(string msg)
        {
            box.setText(msg, "はい", "いいえ");
            box.setEvent(() => yes++, () => no++);
            box.setActive(true);
        }

        ask("買いますか");
        // show prints every visible text with its scene path, which is how the message is found.
        Assert.Contains("Scene/Canvas/yesNobox/yesNoWrap/yesNoMsg: 買いますか", Game.Run(scene, "show"));
        Game.Run(scene, "tap yesBtn");
        Assert.Equal((1, 0), (yes, no));
        // isUse drops as soon as an answer is tapped, so the box closes itself after the callback.
        Assert.False(box.isUse);
        ask("やめますか");
        Game.Run(scene, "tap noBtn");
        Assert.Equal((1, 1), (yes, no));

        ask("もどりますか");
        // Back closes the box without running either callback, and both counts stay at 1.
        Game.Run(scene, "back");
        Assert.False(box.isUse);
        Assert.Equal((1, 1), (yes, no));

        // An empty message is refused, and the previous text stays in place.
        box.setText(string.Empty, "はい");
        Assert.Equal("もどりますか", box.mainTxt.text);

        // the pop-up frame shows the coin balance and gives its contents back to the pool
        gameManager.instance.addAndShowMoney(3000);
        var frame = scene.Find<popUp>("popUp");
        // The contents start under popUpPool. The Assert.Same at the end shows they are parented
        // to the same pool again after closing.
        var contents = Scene.Make("contents", scene.Find<Transform>("popUpPool"));
        frame.init(contents, true);
        frame.show();
        // The frame's coin line formats money the same way as the counter: 3000 becomes "3,000".
        Assert.Contains("popUpCoins: 所持コイン 3,000", Game.Run(scene, "show"));
        Game.Run(scene, "tap popUpCloseBtn");
        Assert.False(frame.gameObject.activeSelf);
        Assert.Same(scene.Find<Transform>("popUpPool"), contents.transform.parent);
    }
}
