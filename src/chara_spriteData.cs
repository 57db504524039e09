using UnityEngine;

/// <summary>
/// キャラごとの歩きのスプライト名
/// </summary>
public class chara_spriteData : ScriptableObject
{
    public spriteNames[] chara;

    [System.Serializable]
    public class spriteNames
    {
        public string[] walkImgName;
    }
}
