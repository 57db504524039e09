/*
 * Story panel icon type; inherits all behaviour from menuPanelIcons unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class storyPanelIcons : menuPanelIcons {

}
