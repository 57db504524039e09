/*
 * Gathers the game's fixed text entries as shared static loaders, each bound to one text id, plus
 * a helper that builds paths under the XML language-data folder. Each field is created when the
 * class is first used, but its constructor only stores the id, so languageManager is not touched
 * until a field's load() runs. After its first load() a field subscribes to language changes and
 * returns the cached string for the current language. IAP_LANG_SETTING is instead a bare id array
 * in the shape langTxtLoaderAry.initarize takes.
 */
using valsara.lang;
using UnityEngine;
using System.IO;

public static class nekoLangs
{
    /// <summary>
    /// Project-relative folder ending in a slash, so Path.Combine appends the next segment without
    /// adding another separator.
    /// </summary>
    public static readonly string XML_ROOT_LANG_PATH = "Assets/6_xml/Resources/languageData/";
    /// <summary>
    /// Joins the root, the subfolder held in dataManager.resoucePath at the enum's integer value,
    /// and afterAddStg. Example: with a subfolder entry such as "txt" and afterAddStg "a.xml", the
    /// result is the root, then "txt", then the platform separator, then "a.xml", which is a
    /// backslash on Windows. The enum value must be a valid index into resoucePath, and an absolute
    /// afterAddStg makes Path.Combine return it alone.
    /// </summary>
    public static string getXmlSavePath(contentsType type, string afterAddStg)
    {
        var resPath = Path.Combine(XML_ROOT_LANG_PATH, dataManager.resoucePath[(int)type]);
        return Path.Combine(resPath, afterAddStg);
    }

    /// <summary>
    /// Each field owns its own cache and subscription, so two fields with the same id still
    /// subscribe and fetch separately.
    /// </summary>
    public static readonly langTxtLoaderInScript SHARE_BTN_TITLE = new langTxtLoaderInScript(new langMeta(91));
    public static readonly langTxtLoaderInScript SHARE_GET_COIN_TITLE = new langTxtLoaderInScript(new langMeta(87));
    public static readonly langTxtLoaderInScript SHARE_GET_COIN_CONTENT = new langTxtLoaderInScript(new langMeta(88));
    public static readonly langTxtLoaderInScript LANG_SHARE_GET_COIN_END = new langTxtLoaderInScript(new langMeta(89));

    /// <summary>
    /// Ids need not follow field order or be contiguous; getTxt matches by equality only, so the
    /// title can use 95 after 92 to 94.
    /// </summary>
    public static readonly langTxtLoaderInScript HYOUKA_BTN_TITLE = new langTxtLoaderInScript(new langMeta(95));
    public static readonly langTxtLoaderInScript HYOUKA_GET_COIN_TITLE = new langTxtLoaderInScript(new langMeta(92));
    public static readonly langTxtLoaderInScript HYOUKA_GET_COIN_CONTENT = new langTxtLoaderInScript(new langMeta(93));
    public static readonly langTxtLoaderInScript HYOUKA_GET_COIN_END = new langTxtLoaderInScript(new langMeta(94));

    /// <summary>
    /// Field order here runs 20, 18, 19; only the id decides which text is fetched.
    /// </summary>
    public static readonly langTxtLoaderInScript FLAYER_BUY_BTN_AFTER = new langTxtLoaderInScript(new langMeta(20));
    public static readonly langTxtLoaderInScript FLAYER_BUY_BTN_BUY_BEFORE = new langTxtLoaderInScript(new langMeta(18));
    public static readonly langTxtLoaderInScript FLAYER_BUY_BTN_BUY_AFTER = new langTxtLoaderInScript(new langMeta(19));
    public static readonly langTxtLoaderInScript FLAYER_EMPTY_ITEM = new langTxtLoaderInScript(new langMeta(61));
    public static readonly langTxtLoaderInScript FLAYER_SOON_MAX_CHARA = new langTxtLoaderInScript(new langMeta(64));
    public static readonly langTxtLoaderInScript FLAYER_SOON_MAX_CHARA_YES = new langTxtLoaderInScript(new langMeta(65));
    public static readonly langTxtLoaderInScript FLAYER_SOON_MAX_CHARA_NO = new langTxtLoaderInScript(new langMeta(66));
    public static readonly langTxtLoaderInScript FLAYER_3_TIME_FREE = new langTxtLoaderInScript(new langMeta(67));
    public static readonly langTxtLoaderInScript FLAYER_3_TIME_FREE_YES = new langTxtLoaderInScript(new langMeta(68));
    public static readonly langTxtLoaderInScript FLAYER_3_TIME_FREE_NO = new langTxtLoaderInScript(new langMeta(69));

    public static readonly langTxtLoaderInScript INFO_GAME_VERSION = new langTxtLoaderInScript(new langMeta(27));

    /// <summary>
    /// An id absent from the loaded langTxtContents makes load() cache null rather than
    /// string.Empty, so the field returns null until a language change brings a value.
    /// </summary>
    public static readonly langTxtLoaderInScript FOOD = new langTxtLoaderInScript(new langMeta(3));
    public static readonly langTxtLoaderInScript ITEM = new langTxtLoaderInScript(new langMeta(1));
    public static readonly langTxtLoaderInScript STORY = new langTxtLoaderInScript(new langMeta(9));
    public static readonly langTxtLoaderInScript SUB_STORY = new langTxtLoaderInScript(new langMeta(10));

    /// <summary>
    /// Adding an entry needs a langTxtContent with the same id in every language's text asset;
    /// otherwise that language yields null for it.
    /// </summary>
    public static readonly langTxtLoaderInScript NEW_ITEM = new langTxtLoaderInScript(new langMeta(31));
    public static readonly langTxtLoaderInScript NEW_TABLE = new langTxtLoaderInScript(new langMeta(32));
    public static readonly langTxtLoaderInScript NEW_FOOD = new langTxtLoaderInScript(new langMeta(33));
    public static readonly langTxtLoaderInScript NEW_INTERIOR = new langTxtLoaderInScript(new langMeta(34));
    public static readonly langTxtLoaderInScript LAST_ITEM = new langTxtLoaderInScript(new langMeta(35));
    public static readonly langTxtLoaderInScript NEW_ROOM = new langTxtLoaderInScript(new langMeta(36));
    public static readonly langTxtLoaderInScript NEW_STORY = new langTxtLoaderInScript(new langMeta(37));
    public static readonly langTxtLoaderInScript NEW_SUB_STORY = new langTxtLoaderInScript(new langMeta(38));

    public static readonly langTxtLoaderInScript CAT = new langTxtLoaderInScript(new langMeta(39));
    public static readonly langTxtLoaderInScript GET_CAT = new langTxtLoaderInScript(new langMeta(40));

    public static readonly langTxtLoaderInScript GET_FOOD = new langTxtLoaderInScript(new langMeta(42));

    public static readonly langTxtLoaderInScript REA_CAT = new langTxtLoaderInScript(new langMeta(43));

    public static readonly langTxtLoaderInScript GET_ITEM = new langTxtLoaderInScript(new langMeta(46));

    public static readonly langTxtLoaderInScript TABLE = new langTxtLoaderInScript(new langMeta(47));
    public static readonly langTxtLoaderInScript GET_TABLE = new langTxtLoaderInScript(new langMeta(48));

    public static readonly langTxtLoaderInScript GET_STORY = new langTxtLoaderInScript(new langMeta(50));

    /// <summary>
    /// Fields in this run share no state; each caches only its own id's text.
    /// </summary>
    public static readonly langTxtLoaderInScript ALL_CAT = new langTxtLoaderInScript(new langMeta(53));
    public static readonly langTxtLoaderInScript GET_ALL_CAT = new langTxtLoaderInScript(new langMeta(54));

    public static readonly langTxtLoaderInScript GET_NEW_ROOM = new langTxtLoaderInScript(new langMeta(56));

    public static readonly langTxtLoaderInScript FLAYER = new langTxtLoaderInScript(new langMeta(57));
    public static readonly langTxtLoaderInScript GET_FLAYER = new langTxtLoaderInScript(new langMeta(58));
    public static readonly langTxtLoaderInScript COIN = new langTxtLoaderInScript(new langMeta(59));
    
    /// <summary>
    /// Ids 74 to 86 make up this group, with SHOW_STORY (132) placed among them; placement has no
    /// effect on lookup.
    /// </summary>
    public static readonly langTxtLoaderInScript LEVEL_LEVEL_BEFORE = new langTxtLoaderInScript(new langMeta(74));
    public static readonly langTxtLoaderInScript LEVEL_LEVEL_AFTER = new langTxtLoaderInScript(new langMeta(75));
    public static readonly langTxtLoaderInScript LEVEL_LEVEL_ALL_CLEAR = new langTxtLoaderInScript(new langMeta(76));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_ITEM = new langTxtLoaderInScript(new langMeta(77));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_TABLE = new langTxtLoaderInScript(new langMeta(78));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_FOOD = new langTxtLoaderInScript(new langMeta(79));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_LAST_ITEM = new langTxtLoaderInScript(new langMeta(80));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_INTERIOR = new langTxtLoaderInScript(new langMeta(81));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_ROOM = new langTxtLoaderInScript(new langMeta(82));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_SUB_STORY = new langTxtLoaderInScript(new langMeta(83));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_STORY = new langTxtLoaderInScript(new langMeta(84));
    public static readonly langTxtLoaderInScript SHOW_STORY = new langTxtLoaderInScript(new langMeta(132));
    public static readonly langTxtLoaderInScript LEVEL_UNLOCK_LAST_STORY = new langTxtLoaderInScript(new langMeta(85));
    public static readonly langTxtLoaderInScript LEVEL_GET_COIN = new langTxtLoaderInScript(new langMeta(86));

    /// <summary>
    /// ERR_SCREENSHOT_UNKONW_MSG uses 130, outside the 119 to 122 run of its neighbours.
    /// </summary>
    public static readonly langTxtLoaderInScript SCREENSHOT_MSG = new langTxtLoaderInScript(new langMeta(119));
    public static readonly langTxtLoaderInScript SCREENSHOT_BTN_YES = new langTxtLoaderInScript(new langMeta(120));
    public static readonly langTxtLoaderInScript SCREENSHOT_BTN_NO = new langTxtLoaderInScript(new langMeta(121));
    public static readonly langTxtLoaderInScript ERR_SCREENSHOT_MSG = new langTxtLoaderInScript(new langMeta(122));
    public static readonly langTxtLoaderInScript ERR_SCREENSHOT_UNKONW_MSG = new langTxtLoaderInScript(new langMeta(130));

    /// <summary>
    /// A contiguous run of ids, 123 to 127.
    /// </summary>
    public static readonly langTxtLoaderInScript PRESENT_MSG_BEFORE = new langTxtLoaderInScript(new langMeta(123));
    public static readonly langTxtLoaderInScript PRESENT_MSG_AFTER = new langTxtLoaderInScript(new langMeta(124));
    public static readonly langTxtLoaderInScript PRESENT_BTN_YES = new langTxtLoaderInScript(new langMeta(125));
    public static readonly langTxtLoaderInScript PRESENT_BTN_NO = new langTxtLoaderInScript(new langMeta(126));
    public static readonly langTxtLoaderInScript PRESENT_GET_COIN = new langTxtLoaderInScript(new langMeta(127));
    
    public static readonly langTxtLoaderInScript CHARA_POP_UP_SHARE = new langTxtLoaderInScript(new langMeta(98));
    public static readonly langTxtLoaderInScript CHARA_ADD_CANT_MORE = new langTxtLoaderInScript(new langMeta(102));
    public static readonly langTxtLoaderInScript ITEM_POP2_CANT_BUY_THIS_TABLE = new langTxtLoaderInScript(new langMeta(99));
    
    /// <summary>
    /// COMENT_UNLOCK_STORY_END (106) is declared after 107; field order carries no meaning.
    /// </summary>
    public static readonly langTxtLoaderInScript COMENT_HINT_GOHAN1 = new langTxtLoaderInScript(new langMeta(103));
    public static readonly langTxtLoaderInScript COMENT_HINT_GOHAN2 = new langTxtLoaderInScript(new langMeta(104));
    public static readonly langTxtLoaderInScript COMENT_UNLOCK_STORY = new langTxtLoaderInScript(new langMeta(105));
    public static readonly langTxtLoaderInScript COMENT_UNLOCK_SUB_STORY = new langTxtLoaderInScript(new langMeta(107));
    public static readonly langTxtLoaderInScript COMENT_UNLOCK_STORY_END = new langTxtLoaderInScript(new langMeta(106));
    


    /// <summary>
    /// A field that is never loaded never performs a lookup or subscribes to language changes.
    /// </summary>
    public static readonly langTxtLoaderInScript COMMON_CLOSE = new langTxtLoaderInScript(new langMeta(90));
    public static readonly langTxtLoaderInScript COMMON_YES = new langTxtLoaderInScript(new langMeta(62));
    public static readonly langTxtLoaderInScript COMMON_NO = new langTxtLoaderInScript(new langMeta(63));

    /// <summary>
    /// Id 60 also opens IAP_LANG_SETTING; both resolve to the same langTxtContent, the first in the
    /// list with that id.
    /// </summary>
    public static readonly langTxtLoaderInScript ERRO_CANT_CONNECT = new langTxtLoaderInScript(new langMeta(60));

    /// <summary>
    /// A plain langMeta array rather than loaders: langTxtLoaderAry.initarize writes the text for
    /// index i into the caller's string array at i, so that array needs at least these eight slots.
    /// </summary>
    public static readonly langMeta[] IAP_LANG_SETTING = new [] 
    {
        new langMeta(60),
        new langMeta(111),
        new langMeta(112),
        new langMeta(113),
        new langMeta(114),
        new langMeta(115),
        new langMeta(116),
        new langMeta(117),
    }; 
    /// <summary>
    /// Reuses id 117, the last entry of IAP_LANG_SETTING, as a standalone loader with its own
    /// cache.
    /// </summary>
    public static readonly langTxtLoaderInScript IAP_THANK_YOU = new langTxtLoaderInScript(new langMeta(117));
    public static readonly langTxtLoaderInScript COMPLETE_MSG = new langTxtLoaderInScript(new langMeta(131));

    /// <summary>
    /// The YOU_HAVE_COINS entries and QUIT_GAME take consecutive ids 133 to 137.
    /// </summary>
    public static readonly langTxtLoaderInScript YOU_HAVE_COINS_1 = new langTxtLoaderInScript(new langMeta(133));
    public static readonly langTxtLoaderInScript YOU_HAVE_COINS_2 = new langTxtLoaderInScript(new langMeta(134));
    public static readonly langTxtLoaderInScript YOU_HAVE_COINS_YES = new langTxtLoaderInScript(new langMeta(135));
    public static readonly langTxtLoaderInScript YOU_HAVE_COINS_NO = new langTxtLoaderInScript(new langMeta(136));
    public static readonly langTxtLoaderInScript QUIT_GAME = new langTxtLoaderInScript(new langMeta(137));
}
