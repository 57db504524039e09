/// <summary>
/// インテリアの中の場所
/// </summary>
public enum interiorPositionType
{
    left,
    right,
    bottom,
}
