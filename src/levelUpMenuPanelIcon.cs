using UnityEngine;

/// <summary>
/// レベルアップのメニューのアイコン(インスペクターで levelUpMenuContents に渡されるだけ)
/// </summary>
public class levelUpMenuPanelIcon : MonoBehaviour
{
}
