/*
 * Level table in which each row gives the goal and count needed at a level, plus release and
 * release_count arrays describing what gets unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レベルの条件と解放の表。最後の行は goal が complete
/// </summary>
public class status_level : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int level;
        public levelDataGoal goal;
        public int count;
        public levelDataGoal[] release;
        public int[] release_count;
    }
}
