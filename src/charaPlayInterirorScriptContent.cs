/// <summary>
/// インテリアの一つの場所で一匹のキャラが遊ぶときのデータ
/// </summary>
[System.Serializable]
public class charaPlayInterirorScriptContent
{
    public int localPosition;
    public int charaID;
    public string[] spriteImgName;
    public float playAnimeSpeed;
    public int playMaxIntervalCount;
    public float playInterval;
}
