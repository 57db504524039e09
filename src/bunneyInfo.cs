using UnityEngine;

/// <summary>
/// ショップに出すお知らせ(自社広告)の一覧
/// </summary>
public class bunneyInfo : ScriptableObject
{
    public content[] cotents;

    [System.Serializable]
    public class content
    {
        public string url_Android;
        public Sprite sprite;
    }
}
