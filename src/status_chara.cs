/*
 * Character data table in which each row holds a sprite number, a name and a description.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラのデータ表
/// </summary>
public class status_chara : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
    }
}
