/*
 * Level-1 item table in which each row has display data, a price, an image name and the character
 * IDs that play with the item.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム(レベル1)のデータ表
/// </summary>
public class status_item : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public int price;
        public string spriteImg;
        public int[] playCharaID;           // このアイテムで遊ぶキャラ
    }
}
