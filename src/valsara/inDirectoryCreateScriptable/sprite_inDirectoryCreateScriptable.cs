/*
 * Holds a list of sprites, which storyPanel searches by sprite name to find icons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace valsara.inDirectoryCreateScriptable
{
    /// <summary>
    /// フォルダの中のスプライトをまとめたもの(アイコンやキャラごとのスプライト)
    /// </summary>
    public class sprite_inDirectoryCreateScriptable : ScriptableObject
    {
        public List<Sprite> sprites;
    }
}
