/*
 * Shuffle swaps each position i, from the end down to 1, with a random j from 0 to i, using one
 * shared static Random.
 */
using System.Collections.Generic;

/// <summary>
/// 便利関数
/// </summary>
public static class utils
{
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// その場でシャッフル(Fisher-Yates)
    /// </summary>
    public static void Shuffle(List<int> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }
}
