/*
 * Interior data table in which each row holds a sprite number, name, description, price and an
 * icon image name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// インテリアのデータ表
/// </summary>
public class status_interior : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public int price;
        public string spriteImgIcon;
    }
}
