/*
 * Level-2 item table in which each row has a sprite number, the numeric type described above, a
 * count, name, description, price and two image names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム(レベル2)のデータ表。type 1:テーブル 2:部屋 3:全部のキャラを見せる
/// </summary>
public class status_itemFor2 : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public int type;
        public int count;
        public string name;
        public string disc;
        public int price;
        public string spriteImg;
        public string spriteImgIcon;
    }
}
