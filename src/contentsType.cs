/// <summary>
/// コンテンツの種類。dataManager.resoucePath のキー
/// </summary>
public enum contentsType
{
    story,
    subStory,
    chara,
    food,
    item,
    item2,
    level,
    chikuwa,
    omochi,
    flyer,
    interior,
    other,
    ghost,
    money,
    empty,
}
