/*
 * Builds the menu root, the store with its catalogues and ads, the level-up and sub-story pop-ups,
 * then calls BuildStories. It also supplies helpers the other builders share. Panel makes a hidden
 * menuPanel with a close button, and Icons makes locked icon slots. Contents makes pop-up contents
 * inside the hidden pool and wires whichever shared fields the type declares, using Has to check,
 * while Hidden makes an inactive child. The frame, pool and menu fields set at the start are read
 * by these helpers, so BuildMenu has to run before BuildFlyerAndCoins.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu: the store with its four catalogues and purchase pop-ups, the level-up pop-up, the
/// sub-story pop-up, the story board, the story and cat galleries, the share pop-up and chooser.
/// </summary>
public partial class Scene
{
    popUp frame;
    Transform pool;
    animateMenuPanels menu;

    void BuildMenu(GameObject canvas, mainBtns main)
    {
        frame = Find<popUp>("popUp");
        pool = Find<Transform>("popUpPool");
        // While the pool is inactive, all pop-up contents made under it are inactive in the
        // hierarchy too.
        pool.gameObject.SetActive(false);

        menu = Make("menu", canvas.transform, typeof(animateMenuPanels)).GetComponent<animateMenuPanels>();
        Set(menu, "mainBtn", main);

        // store: one icon slot per catalogue row, and the house ads
        var store = Panel<storePanel>("storePanel", canvas);
        Set(store, "itemManager", itemManager);
        Set(store, "interiorManager", Find<interiorManager>("interiorManager"));
        Set(store, "foodManager", Find<field_setFood>("foodManager"));
        Set(store, "itemManager2", Find<field_itemManagerFor2>("room"));
        // Slot counts per catalogue are 4, 3, 2 and 6. itemManager comes from BuildField, which
        // must already have run.
        store.itemPrefab = Icons<menuPanelIcons>("itemIcon", store.gameObject, 4);
        store.interiorPrefab = Icons<menuPanelIcons>("interiorIcon", store.gameObject, 3);
        store.foodPrefab = Icons<menuPanelIcons>("foodIcon", store.gameObject, 2);
        store.itemPrefab2 = Icons<menuPanelIcons>("item2Icon", store.gameObject, 6);
        Set(store, "popUp", Contents<createItemPopUp>("itemPopUp"));
        Set(store, "interiorPopUp", Contents<createInteriorPopUp>("interiorPopUp"));
        Set(store, "popUpFood", Contents<createFoodPopUp>("foodPopUp"));
        Set(store, "popUp2", Contents<createItemPopUpFor2>("item2PopUp"));
        Set(store, "adSepareter", Hidden("adSepareter", store.gameObject));
        Set(store, "adPrefabWrap", Hidden("adWrap", store.gameObject));
        store.adPrefab = Enumerable.Range(0, 3).Select(i =>
        {
            // Three ad icons live under the hidden adWrap and are each switched off as well.
            var ad = Make("adIcon" + i, Find<Transform>("adWrap"), typeof(Image), typeof(Button), typeof(menuPanelAdIcon));
            Set(ad.GetComponent<menuPanelAdIcon>(), "image", ad.GetComponent<Image>());
            Set(ad.GetComponent<menuPanelAdIcon>(), "btn", ad.GetComponent<Button>());
            ad.SetActive(false);
            return ad.GetComponent<menuPanelAdIcon>();
        }).ToArray();

        // item pop-up: the strip of cats that play with the item
        var itemPopUp = Find<createItemPopUp>("itemPopUp");
        // Five cat slots, each a frame image (wrap) and a separate sprite image (chara), both
        // children of the pop-up.
        Set(itemPopUp, "chara", Enumerable.Range(0, 5).Select(i => new createItemPopUp.CharaIcon
        {
            wrap = Make("itemPopUpCat" + i, itemPopUp.transform, typeof(Image)).GetComponent<Image>(),
            chara = Make("itemPopUpCatSprite" + i, itemPopUp.transform, typeof(Image)).GetComponent<Image>(),
        }).ToArray());
        Set(itemPopUp, "charaRect", Make("itemPopUpCats", itemPopUp.transform, typeof(ScrollRect)).GetComponent<ScrollRect>());
        Set(itemPopUp, "iconSprite", new Sprite("chara_frame"));
        Set(itemPopUp, "charaDefaultSprite", new Sprite("chara_frame_empty"));

        // level-up pop-up: its Animator ends the opening with endStartAnime
        var levelUp = Make("levelUpPopUp", canvas.transform, typeof(levelUpPopUp), typeof(Animator)).GetComponent<levelUpPopUp>();
        levelUp.clearGoalTxt = Label("levelUpGoal", levelUp.gameObject, "");
        levelUp.showGoalObj = new[] { Make("levelUpUnlock0", levelUp.transform), Make("levelUpUnlock1", levelUp.transform) };
        levelUp.showGoalTxt = levelUp.showGoalObj.Select(o => Label(o.name + "Txt", o, "")).ToArray();
        Set(levelUp, "anim", levelUp.GetComponent<Animator>());
        // endStartAnime is placed at 0.5 in the showPopUp clip. The pop-up and its bg start
        // inactive, and bg is a child of the canvas rather than of the pop-up.
        levelUp.GetComponent<Animator>().AddEvent("showPopUp", "endStartAnime", 0.5f);
        levelUp.close = Make("levelUpClose", levelUp.transform, typeof(Button)).GetComponent<Button>();
        levelUp.bg = Hidden("levelUpBg", canvas);
        levelUp.storyBtn = Make("levelUpStoryBtn", levelUp.transform, typeof(Button)).GetComponent<Button>();
        levelUp.storyBtnTxt = Label("levelUpStoryBtnTxt", levelUp.storyBtn.gameObject, "");
        levelUp.panels = menu;
        levelUp.gameObject.SetActive(false);
        Set(game, "levelUpPopUp", levelUp);

        var subStoryPopUp = Make("subStoryPopUp", canvas.transform, typeof(showSubStoryPopUp)).GetComponent<showSubStoryPopUp>();
        Set(subStoryPopUp, "closeBtn", Make("subStoryPopUpClose", subStoryPopUp.transform, typeof(Button)).GetComponent<Button>());
        Set(subStoryPopUp, "shareBtn", Make("subStoryPopUpShow", subStoryPopUp.transform, typeof(Button)).GetComponent<Button>());
        Set(subStoryPopUp, "showStoryBtnTxt", Label("subStoryPopUpShowTxt", subStoryPopUp.gameObject, ""));
        Set(subStoryPopUp, "balloonTxtRender", Label("subStoryPopUpMsg", subStoryPopUp.gameObject, ""));
        subStoryPopUp.gameObject.SetActive(false);
        // The sub-story manager is made here just to receive the hidden pop-up under
        // showSubStoryPopUp.
        Set(Make("subStoryManager", canvas.transform, typeof(field_subStoryManager)).GetComponent<field_subStoryManager>(), "showSubStoryPopUp", subStoryPopUp);

        // Creates storyPanel and charaPanel, which BuildFlyerAndCoins later looks up by name.
        BuildStories(canvas);

        Set(menu, "storePanel", store);
    }

    // ---- menu building helpers ----

    T Panel<T>(string name, GameObject parent) where T : menuPanel
    {
        // Needs menu set already. The close button is named after the panel, e.g. storePanelClose,
        // and the panel starts inactive.
        var panel = Make(name, parent.transform, typeof(T)).GetComponent<T>();
        panel.animateMenuPanels = menu;
        Set(panel, "closeBtn", Make(name + "Close", panel.transform, typeof(Button)).GetComponent<Button>());
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>Icon slots: the button and its image, the hidden contents (price, done mark) shown once unlocked.</summary>
    static T[] Icons<T>(string name, GameObject parent, int count) where T : menuPanelIcons
    {
        // Slots are named name plus index, e.g. itemIcon0, with a hidden itemIcon0Item holding
        // itemIcon0Price and a hidden itemIcon0Done; every button starts non-interactable.
        return Enumerable.Range(0, count).Select(i =>
        {
            var go = Make(name + i, parent.transform, typeof(Button), typeof(Image), typeof(T));
            var icon = go.GetComponent<T>();
            icon.btn = go.GetComponent<Button>();
            icon.btn.interactable = false;
            icon.ItemSprite = go.GetComponent<Image>();
            icon.item = Hidden(name + i + "Item", go);
            icon.price = Label(name + i + "Price", icon.item, "");
            icon.completeObj = Hidden(name + i + "Done", icon.item);
            return icon;
        }).ToArray();
    }

    /// <summary>Pop-up contents waiting in the pop-up frame's pool, with the fields they share.</summary>
    T Contents<T>(string name) where T : popUpContents
    {
        // Built under the pool, so the contents start out inactive with it; popUp points at the
        // shared frame.
        var contents = Make(name, pool, typeof(T)).GetComponent<T>();
        contents.popUp = frame;
        var buy = Make(name + "Buy", contents.transform, typeof(Button)).GetComponent<Button>();
        foreach (var field in new[] { "nameTxt", "discTxt", "priceTxt", "shareBtnTxt" })
            if (Has(contents, field)) Set(contents, field, Label(name + field.Substring(0, 1).ToUpper() + field.Substring(1), field == "shareBtnTxt" ? buy.gameObject : contents.gameObject, ""));
        if (Has(contents, "sprite")) Set(contents, "sprite", Make(name + "Sprite", contents.transform, typeof(Image)).GetComponent<Image>());
        if (Has(contents, "buyBtnSprite")) Set(contents, "buyBtnSprite", Make(name + "BuySprite", contents.transform, typeof(Image)).GetComponent<Image>());
        // The four state sprites are ordered sale, buy, set, disable.
        if (Has(contents, "mySituationSprite")) Set(contents, "mySituationSprite", Sprites("btn_sale", "btn_buy", "btn_set", "btn_disable"));
        // The single buy button goes to buyBtn if the type has it, else to shareBtn, else to the
        // base btn field, and never to more than one of them.
        if (Has(contents, "buyBtn")) Set(contents, "buyBtn", buy);
        else if (Has(contents, "shareBtn")) Set(contents, "shareBtn", buy);
        else contents.btn = buy;
        return contents;
    }

    static bool Has(object target, string field)
    {
        // Walks up the base types with DeclaredOnly, because GetField does not return private
        // fields declared in a base class; a match anywhere in the chain counts.
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) return true;
        return false;
    }

    static GameObject Hidden(string name, GameObject parent)
    {
        var go = Make(name, parent.transform);
        go.SetActive(false);
        return go;
    }
}
