using UnityEngine;

/// <summary>
/// チラシをまく時のアニメ。終わりはアニメーションイベント(endAnime)で隠れる
/// </summary>
public class flyerAnime : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private SpriteRenderer render;
    // flyerType の順
    [SerializeField]
    private Sprite[] flyerSprites;

    private readonly int anim_startFlyer = Animator.StringToHash("startFlyer");

    public void startAnime(flyerType type, bool isShow)
    {
        gameObject.SetActive(isShow);

        if (isShow)
        {
            // The enum value is the index, so flyerSprites must follow flyerType order: free is 0,
            // buy is 1.
            render.sprite = flyerSprites[(int)type];
            anim.SetTrigger(anim_startFlyer);
        }
    }

    /// <summary>
    /// The animation event calls this by name, so renaming it breaks the hide.
    /// </summary>
    void endAnime()
    {
        gameObject.SetActive(false);
    }
}
