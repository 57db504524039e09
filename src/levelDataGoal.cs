/// <summary>
/// レベルの条件と解放するものの種類
/// </summary>
public enum levelDataGoal
{
    complete,
    table,
    reaChara,
    chara,
    /// <summary>
    /// gameManager.tutorial advances this goal by one for each item bought.
    /// </summary>
    item,
    food,
    field,
    room,
    story,
    subStory,
    money,
    interior,
    empty,
}
