/*
 * Builds the story board, the story and cat galleries, the share pop-up and the share chooser, and
 * hands the board, the share pop-up and the chooser to game. It is called from BuildMenu after
 * menu and the pop-up pool exist, since Panel and Contents need them. StoryText wraps a Label in a
 * storyBord_text and is used for the narration and each balloon.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stories and sharing: the story board with its balloons and narration, the story gallery (main and
/// sub pages), the cat gallery with its pop-up, the share pop-up, the share chooser and the
/// review delegate.
/// </summary>
public partial class Scene
{
    void BuildStories(GameObject canvas)
    {
        // story board: the view turns pages, the contents show a picture and narration or a balloon
        var bord = Make("storyBord", canvas.transform, typeof(storyBord)).GetComponent<storyBord>();
        var backWrap = Make("storyBackWrap", bord.transform);
        Set(bord, "backBtnObj", backWrap);
        Set(bord, "backBtn", Make("storyBackBtn", backWrap.transform, typeof(Button)).GetComponent<Button>());
        var share = Make("storyShareBtn", bord.transform, typeof(Button), typeof(Animator));
        Set(bord, "shareBtn", share.GetComponent<Button>());
        Set(bord, "shareBtnTxt", Label("storyShareBtnTxt", share, ""));
        Set(bord, "shareAnim", share.GetComponent<Animator>());
        // One object carries both storyBord_view and storyBord_contents; the view and the board
        // refer to each other.
        var view = Make("storyView", bord.transform, typeof(storyBord_view), typeof(storyBord_contents));
        Set(bord, "storyView", view.GetComponent<storyBord_view>());
        Set(view.GetComponent<storyBord_view>(), "bord", bord);
        var contents = view.GetComponent<storyBord_contents>();
        Set(view.GetComponent<storyBord_view>(), "contents", contents);
        // Made with a RectTransform directly and parented with worldPositionStays false, so it
        // keeps its local layout; its size is 600 by 400.
        var img = new GameObject("storyImg", typeof(RectTransform), typeof(Image));
        img.transform.SetParent(view.transform, false);
        img.GetComponent<Image>().sprite = new Sprite("story_frame");
        ((RectTransform)img.transform).sizeDelta = new Vector2(600, 400);
        Set(contents, "img", img.GetComponent<Image>());
        Set(contents, "imgTransform", img.transform);
        Set(contents, "narationTxt", StoryText("narration", view));
        // Eight balloons, balloon0 to balloon7, all at local (0, 120) and inactive, each with its
        // own story text.
        Set(contents, "balloons", Enumerable.Range(0, 8).Select(i =>
        {
            var wrap = new GameObject("balloon" + i, typeof(RectTransform));
            wrap.transform.SetParent(view.transform, false);
            wrap.transform.localPosition = new Vector3(0, 120, 0);
            wrap.SetActive(false);
            return new storyBord_contents.balloonStatus { wrap = (RectTransform)wrap.transform, txt = StoryText("balloon" + i + "Txt", wrap) };
        }).ToArray());
        bord.gameObject.SetActive(false);
        Set(game, "storyBord", bord);
        // Built under prefabs, tagged afterReadBtn and registered under
        // empty/tutorial/afterReadBtn.
        var skip = Make("afterReadBtn", prefabs.transform, typeof(Button));
        skip.tag = "afterReadBtn";
        Resources.RegisterPrefab("empty/tutorial/afterReadBtn", skip);

        // story gallery: the sub page, then the main page (storyPanel's icons) in front of it, with tabs and depth buttons
        var stories = Panel<storyPanel>("storyPanel", canvas);
        var subPage = Make("subStoryPage", stories.transform, typeof(subStoryPanel));
        var mainPage = Make("mainStoryPage", stories.transform);
        stories.storyPrefab = Icons<storyPanelIcons>("storyIcon", mainPage, 5);
        var sub = subPage.GetComponent<subStoryPanel>();
        Set(sub, "storyPanel", stories);
        sub.storyPrefab = Icons<storyPanelIcons>("subStoryIcon", subPage, 6);
        sub.totalStoryCount = Label("totalStoryCount", subPage, "");
        // Tabs and wraps share one order, main then sub; the main page holds 5 story icons and the
        // sub page 6, plus a total-count label.
        Set(sub, "changePanelBtns", new[] { "mainStoryTab", "subStoryTab" }.Select(n => Make(n, stories.transform, typeof(Button)).GetComponent<Button>()).ToArray());
        Set(sub, "changePanelWraps", new[] { mainPage, subPage });
        // changePanelDepth gets each page with a button inside it: mainDepthBtn in the main page
        // and subDepthBtn in the sub page.
        var depth = Make("storyDepth", stories.transform, typeof(changePanelDepth)).GetComponent<changePanelDepth>();
        Set(depth, "wrap1", mainPage);
        Set(depth, "wrap1Btn", Make("mainDepthBtn", mainPage.transform, typeof(Button)).GetComponent<Button>());
        Set(depth, "wrap2", subPage);
        Set(depth, "wrap2Btn", Make("subDepthBtn", subPage.transform, typeof(Button)).GetComponent<Button>());

        // cat gallery and its pop-up
        var cats = Panel<charaPanel>("charaPanel", canvas);
        // Eleven cat slots plus count labels; the cat pop-up comes from Contents, so it sits in
        // the hidden pool.
        cats.charaPrefab = Icons<menuPanelIcons>("charaIcon", cats.gameObject, 11);
        cats.getCharaCount = Label("getCharaCount", cats.gameObject, "");
        cats.totalCharaCount = Label("totalCharaCount", cats.gameObject, "");
        Set(cats, "popUp", Contents<createCharaPopUp>("charaPopUp"));

        var sharePopUp = Make("sharePopUp", canvas.transform, typeof(sherePopUp)).GetComponent<sherePopUp>();
        Set(sharePopUp, "closeBtn", Make("sharePopUpClose", sharePopUp.transform, typeof(Button)).GetComponent<Button>());
        Set(sharePopUp, "shareBtn", Make("sharePopUpShare", sharePopUp.transform, typeof(Button)).GetComponent<Button>());
        Set(sharePopUp, "shareTxtRender", Label("sharePopUpShareTxt", sharePopUp.gameObject, ""));
        Set(sharePopUp, "balloonTxtRender", Label("sharePopUpMsg", sharePopUp.gameObject, ""));
        sharePopUp.gameObject.SetActive(false);
        // Passed under the field name sherePopUp, spelled as the component type is.
        Set(game, "sherePopUp", sharePopUp);

        // Built under prefabs and handed to game as shareChooseBoxPrefab; its loading indicator is
        // an Image rather than a hidden object.
        var chooser = Make("shareChooseBox", prefabs.transform, typeof(shareChooseBox)).GetComponent<shareChooseBox>();
        chooser.twitterBtn = Make("twitterBtn", chooser.transform, typeof(Button)).GetComponent<Button>();
        chooser.lineBtn = Make("lineBtn", chooser.transform, typeof(Button)).GetComponent<Button>();
        chooser.facebookBtn = Make("facebookBtn", chooser.transform, typeof(Button)).GetComponent<Button>();
        chooser.otherBtn = Make("otherBtn", chooser.transform, typeof(Button)).GetComponent<Button>();
        chooser.nowLoadingRender = Make("shareLoading", chooser.transform, typeof(Image)).GetComponent<Image>();
        chooser.closeBtn = Make("shareCloseBtn", chooser.transform, typeof(Button)).GetComponent<Button>();
        Set(game, "shareChooseBoxPrefab", chooser.gameObject);
    }

    static storyBord_text StoryText(string name, GameObject parent)
    {
        // The label is a child named after the text plus Label, e.g. narrationLabel.
        var text = Make(name, parent.transform, typeof(storyBord_text)).GetComponent<storyBord_text>();
        Set(text, "storyTxt", Label(name + "Label", text.gameObject, ""));
        return text;
    }
}
