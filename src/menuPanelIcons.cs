/*
 * A single menu icon. Its button raises tapIcon with the icon itself, so one listener can serve
 * many icons and tell them apart by myID.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// メニューのアイコン一つ。item は持っている(解放された)時に出す中身
/// </summary>
public class menuPanelIcons : MonoBehaviour
{
    public int myID;
    public GameObject item;
    public Button btn;
    public Image ItemSprite;
    public Text price;
    public GameObject completeObj;

    public UnityEvent<menuPanelIcons> tapIcon = new UnityEvent<menuPanelIcons>();

    void Awake()
    {
        btn.onClick.AddListener(() => tapIcon.Invoke(this));
    }
}
