/*
 * Manages the sub-story icon grid alongside the main story panel. Awake numbers the icons, wires
 * taps to storyPanel.showSubStory and subscribes to gameManager.newEvent. Start unlocks an icon
 * for each key in hasSubStory and adds a new badge where the saved flag is true. newIconEvent
 * unlocks and badges an icon when isShow is true, and otherwise clears the flag and the badge.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using valsara.inDirectoryCreateScriptable;

public class subStoryPanel : MonoBehaviour {
	[SerializeField] private storyPanel storyPanel;

	[SerializeField] private Button[] changePanelBtns;
	[SerializeField] private GameObject[] changePanelWraps;
	public Text totalStoryCount;

	public storyPanelIcons[] storyPrefab;

	private bool isMainPanel;

	private void Awake() {
		// The total counts both the main story icons and these sub-story icons.
		totalStoryCount.text = (storyPanel.storyPrefab.Length + storyPrefab.Length).ToString();

		for (int i = 0; i < storyPrefab.Length; ++i) {
			// myID equals the array index, and clickIcon passes it to showSubStory.
			storyPrefab[i].myID = i;

			storyPrefab[i].tapIcon.AddListener(clickIcon);
		}

		gameManager.instance.newEvent.AddListener(newIconEvent);
	}

	private void Start() {
		sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance
		                                                          .loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.story, "iconSub");

		foreach (int itemKey in dataManager.instance.saveObj.hasSubStory.Keys) {
			// Icons already active in the hierarchy are left untouched.
			if (storyPrefab[itemKey].item.activeInHierarchy) {
				continue;
			}

			// Icon sprites are named by a one-based number, so key 0 uses "1"; First throws if the
			// name is missing.
			storyPrefab[itemKey].ItemSprite.sprite = iconSprites.sprites.First(x => x.name == (itemKey + 1)
			                                                                       .ToString());

			storyPrefab[itemKey].btn.interactable = true;
			// A true flag gets a badge instance; newIconEvent with isShow false later sets the
			// flag false.
			if (dataManager.instance.saveObj.hasSubStory[itemKey]) {
				Instantiate(fieldSean.instance.newIconPanel, storyPrefab[itemKey].gameObject.transform, false);
			}
		}

		for (int i = 0; i < changePanelBtns.Length; ++i) {
			changePanelBtns[i].onClick.AddListener(clickPanel);
		}
	}

	private void clickPanel() {
        isMainPanel = !isMainPanel;
        // Each click toggles which wrap is moved to the first sibling position, so it draws
        // beneath the other.
        changePanelWraps[isMainPanel ? 0 : 1].transform.SetAsFirstSibling();
	}

    private void clickIcon(menuPanelIcons icon) {
		admobManager.instance.bannerSetActive(false);

		storyPanel.showSubStory(icon.myID);
	}

	private void newIconEvent(contentsType type, int id, bool isShow) {
		if (type != contentsType.subStory) {
			return;
		}

		if (isShow) {
			var child = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
			child.transform.SetParent(storyPrefab[id].gameObject.transform, false);

			sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance
			                                                          .loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.story, "iconSub");
			
			storyPrefab[id].ItemSprite.sprite = iconSprites.sprites.First(x => x.name == (id + 1)
			                                                             .ToString());
			storyPrefab[id].btn.interactable = true;
			return;
		}
		// Clearing the flag stops Start from re-adding a badge next time, and only children tagged
		// new are then destroyed.
		dataManager.instance.saveObj.hasSubStory[id] = false;

		foreach (Transform child in storyPrefab[id].gameObject.transform) {
			if (child.tag == "new") {
				Destroy(child.gameObject);
			}
		}
	}
}
