/// <summary>
/// 音の種類。SE_PRELOAD は一度読んだら持っておく
/// </summary>
public enum soundManger_clipState
{
    SE,
    SE_PRELOAD,
    BGM,
}
