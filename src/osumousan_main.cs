/*
 * Story page table in which each Param is one page. storyBord_view gathers the rows with the same
 * id, in list order, as one story.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// おすもうさんのお話(本編・番外編)のページの表
/// </summary>
public class osumousan_main : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int id;              // お話の番号
        public string txt;
        public string img;
        public int who;             // 0ならナレーション
        public string balloonType;
        public float speed;
    }
}
