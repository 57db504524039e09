/*
 * Food data table in which each row has a sprite number, name, description, price and money, plus
 * image names for the food and its empty state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 食べ物のデータ表
/// </summary>
public class status_food : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int sprite;
        public string name;
        public string disc;
        public int price;
        public int money;
        public string foodImgName;
        public string foodEmptyImg;
    }
}
