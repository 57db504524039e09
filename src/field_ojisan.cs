using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 部屋のおじさん。タップでおじさんのポップアップ、ごはんを配っている間は働くアニメ
/// </summary>
public class field_ojisan : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Starting with an empty delegate means OnClick() does not throw when nothing is subscribed.
    /// </summary>
    public event Action OnClick = () => { };

    [SerializeField]
    private Animator anim;

    /// <summary>
    /// The hash is computed once instead of on every SetBool.
    /// </summary>
    private readonly int anim_isWork = Animator.StringToHash("isWork");

    public bool isAnimate { get; private set; }

    public void animate(bool isAnimate)
    {
        this.isAnimate = isAnimate;
        anim.SetBool(anim_isWork, isAnimate);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }
}
