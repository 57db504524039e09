/*
 * An image button that opens the URL given by setUrl. The listener reads the field on each click,
 * so setUrl may be called after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップの中のお知らせ(自社広告)。タップでURLを開く
/// </summary>
public class menuPanelAdIcon : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Button btn;

    private string url;

    void Awake()
    {
        btn.onClick.AddListener(() => Application.OpenURL(url));
    }

    public void setUrl(string url)
    {
        this.url = url;
    }

    public void setSprite(Sprite sprite)
    {
        image.sprite = sprite;
    }
}
