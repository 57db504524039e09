// Stand-in for the analytics service: each event becomes a log line.
using UnityEngine;

namespace valsara.common
{
    public static class Analytics
    {
        public static void levelUp(int level) { Debug.Log("Analytics: levelUp " + level); }
        public static void unlockItem(string goal, string content) { Debug.Log("Analytics: unlockItem " + goal + " " + content); }
        public static void firstStorySkip() { Debug.Log("Analytics: firstStorySkip"); }
    }
}
