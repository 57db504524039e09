using UnityEngine;

/// <summary>
/// はじめのキャラのいつものスプライトデータ(インスペクターで設定)
/// </summary>
public class defaultCharaPlaySprite : ScriptableObject
{
}
