/// <summary>
/// インテリアの種類。値はインテリアのID
/// </summary>
public enum interiorType
{
    shelf = 0,
    window = 1,
    sofa = 2,
}
