/*
 * Flip-book animation for subclasses: each sprite is shown for speed seconds and the cycle loops
 * forever. After every maxIntervalCount full loops it rests for interval seconds. Example: 4
 * sprites at 0.1 with count 3 and interval 2 gives 1.2 seconds of frames, then a 2-second rest. A
 * count of 0 or less never rests.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// パラパラ漫画のアニメ。スプライトを順番に出して、何周かしたら少し休む
/// </summary>
public class paraparaAnime : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer render;

    /// <summary>
    /// speed 秒ごとに次の絵。maxIntervalCount 周ごとに interval 秒休む(0なら休まない)
    /// </summary>
    protected void _startAnime(Sprite[] sprites, float speed, int maxIntervalCount, float interval)
    {
        StartCoroutine(anime(sprites, speed, maxIntervalCount, interval));
    }

    IEnumerator anime(Sprite[] sprites, float speed, int maxIntervalCount, float interval)
    {
        var wait = new WaitForSeconds(speed);
        int loopCount = 0;

        for (;;)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                render.sprite = sprites[i];
                yield return wait;
            }

            loopCount++;
            if (maxIntervalCount > 0 && loopCount >= maxIntervalCount)
            {
                loopCount = 0;
                yield return new WaitForSeconds(interval);
            }
        }
    }
}
