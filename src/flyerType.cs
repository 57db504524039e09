/// <summary>
/// チラシの種類。free は動画を見てもらえるもの、buy は買ったもの
/// </summary>
public enum flyerType
{
    free,
    buy,
}
