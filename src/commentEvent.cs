/// <summary>
/// 部屋の吹き出しコメントを出すきっかけ
/// </summary>
public enum commentEvent
{
    buyItem,
    flyerStart,
    levelUp,
    thanksShare,
}
