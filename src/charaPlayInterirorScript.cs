using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// インテリアの場所ごとに、キャラが遊ぶときのスプライトとアニメの表
/// </summary>
public class charaPlayInterirorScript : ScriptableObject
{
    public interiorContents[] contents;

    [System.Serializable]
    public class interiorContents
    {
        public int interiorID;
        public List<charaPlayInterirorScriptContent> left;
        public List<charaPlayInterirorScriptContent> right;
        public List<charaPlayInterirorScriptContent> bottom;
    }
}
