/*
 * Base class for menu panels. Awake wires closeBtn to close, which deactivates the panel, so a
 * subclass overriding Awake must call base.Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューのパネル(ショップ、ねこ図鑑、チラシ、コイン)の共通部分
/// </summary>
public class menuPanel : MonoBehaviour
{
    public animateMenuPanels animateMenuPanels;

    [SerializeField]
    private Button closeBtn;

    public virtual void Awake()
    {
        closeBtn.onClick.AddListener(close);
    }

    public void close()
    {
        gameObject.SetActive(false);
    }
}
