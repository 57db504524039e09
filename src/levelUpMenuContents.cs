/*
 * Holds scene references for one level-up menu panel's parts.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelUpMenuContents : MonoBehaviour {
	public GameObject inner;
	public Image innerBg;
	public Text[] completeTxt;
	public levelUpMenuPanelIcon[] contetns;
	public Image[] numSprite;
}
