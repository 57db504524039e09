/*
 * Shows the level-up pop-up, listing what the reached level unlocks and offering the unlocked
 * story. init or setContents fills the goal rows from a status_level.Param, pauses time and calls
 * show, which hides the banner and starts the open animation after a delay. endStartAnime reveals
 * the close button. Closing hides everything, resumes time and restores the banner. hidePopUp may
 * then call shareSpecialPopUp or hyoukaSpecialPopUp depending on storyID.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelUpPopUp : MonoBehaviour {
    /// <summary>
    /// 現在のレベルの目標
    /// </summary>
    [SerializeField] public Text clearGoalTxt;

    /// <summary>
    /// 次のレベルの目標表示用
    /// </summary>
    [SerializeField] public GameObject[] showGoalObj;
    [SerializeField] public Text[] showGoalTxt;

    [SerializeField] private Animator anim;

	[SerializeField] public Button close;

	[SerializeField] public GameObject bg;

	[SerializeField] public Button storyBtn;
	[SerializeField] public Text storyBtnTxt;

	[SerializeField] public animateMenuPanels panels;

	/// <summary>
	/// Hashed once so that SetTrigger avoids hashing the string on every call.
	/// </summary>
	private readonly int anim_showPopUp = Animator.StringToHash("showPopUp");

	/// <summary>
	/// Reset to 0 by each setContents and set only by a story unlock. It is read by clickStoryBtn
	/// and by the follow-up checks in hidePopUp.
	/// </summary>
	private int storyID = 0;

	private string shareTxt = string.Empty;

	private void Awake() {
        close.onClick.AddListener(()=> {
			hidePopUp();

			gameManager.instance.stopTime(false);
			admobManager.instance.bannerSetActive(true);
        });

		storyBtn.onClick.AddListener(clickStoryBtn);

		// The close button stays hidden until endStartAnime is called.
		close.gameObject.SetActive(false);
	}

	/// <summary>
	/// level is used as an index into levelState.param, not as a level number.
	/// </summary>
	public void init(int level) {
		setContents(dataManager.instance.levelState.param[level]);
	}

	public void setContents(status_level.Param content) {
		storyID = 0;

		// It is the last story when the saved current level equals the level field of the final
		// param entry.
		bool isLastStory = dataManager.instance.saveObj.nowLevel == dataManager.instance.levelState.param[dataManager.instance.levelState.param.Count - 1].level;

		if (isLastStory) {
			shareTxt = nekoLangs.LEVEL_LEVEL_ALL_CLEAR.load();
		}
		else {
			// The level is padded to two digits, so 5 becomes "05".
			shareTxt = $"{nekoLangs.LEVEL_LEVEL_BEFORE.load()}{content.level:00}{nekoLangs.LEVEL_LEVEL_AFTER.load()}";
		}

		clearGoalTxt.text = shareTxt;
		storyBtn.gameObject.SetActive(false);

		// Loops over showGoalTxt, so content.release, release_count and showGoalObj need at least
		// that many entries. Every row starts hidden and shows only if it gets text.
		for (int i = 0; i < showGoalTxt.Length; ++i) {
			showGoalObj[i].SetActive(false);

			if (content.release[i] == levelDataGoal.empty) {
				continue;
			}

			string goalTxt = string.Empty;

			switch (content.release[i]) {
				case levelDataGoal.item:
					goalTxt = nekoLangs.LEVEL_UNLOCK_ITEM.load();
					break;
				case levelDataGoal.table:
					goalTxt = nekoLangs.LEVEL_UNLOCK_TABLE.load();
					break;
				case levelDataGoal.food:
					goalTxt = nekoLangs.LEVEL_UNLOCK_FOOD.load();
					break;
				case levelDataGoal.field:
					goalTxt = nekoLangs.LEVEL_UNLOCK_LAST_ITEM.load();
					break;
				case levelDataGoal.interior:
					goalTxt = nekoLangs.LEVEL_UNLOCK_INTERIOR.load();
					break;
				case levelDataGoal.room:
					goalTxt = nekoLangs.LEVEL_UNLOCK_ROOM.load();
					break;
				case levelDataGoal.subStory:
					goalTxt = nekoLangs.LEVEL_UNLOCK_SUB_STORY.load();
					break;
				case levelDataGoal.story:
					goalTxt = nekoLangs.LEVEL_UNLOCK_STORY.load();
					storyBtnTxt.text = isLastStory ? nekoLangs.LEVEL_UNLOCK_LAST_STORY.load() : nekoLangs.SHOW_STORY.load();
					storyBtn.gameObject.SetActive(true);
					storyID = content.release_count[i];
					// For sharaServiceSecondStoryID not yet in hasStory, the row and story button
					// stay hidden, while storyID keeps the value.
					if (storyID == gameManager.instance.sharaServiceSecondStoryID && !dataManager.instance.saveObj.hasStory[gameManager.instance.sharaServiceSecondStoryID]) {
						showGoalObj[i].SetActive(false);
						storyBtn.gameObject.SetActive(false);
						goalTxt = string.Empty;
					}
					break;
				case levelDataGoal.money:
					goalTxt = $"{content.release_count[i]}{nekoLangs.COIN.load()}{nekoLangs.PRESENT_GET_COIN.load()}";
					break;
			}

			// Release values without a matching case leave goalTxt empty, so their row stays
			// hidden.
			if (goalTxt != string.Empty) {
				showGoalObj[i].SetActive(true);
				showGoalTxt[i].text = goalTxt;
			}
		}

		soundManager.instance.PlaySe("complete_goal", soundManger_clipState.SE);
		// Time is paused here and resumed by the close button listener set up in Awake.
		gameManager.instance.stopTime(true);

		show();

		commentManager.instance.showEvent(commentEvent.levelUp, contentsType.level);
    }

	public void clickStoryBtn() {
		gameManager.instance.showStory(storyID);
		hidePopUp();
	}

	public void show() {
		admobManager.instance.bannerSetActive(false);
		bg.SetActive(true);
		gameObject.SetActive(true);
		// The trigger fires 0.3 seconds later through fieldSean's delay coroutine; StartCoroutine
		// needs this object active, so SetActive comes first.
		StartCoroutine(fieldSean.instance.delay(0.3f, () => {
			anim.SetTrigger(anim_showPopUp);
		}));
	}

	public void endStartAnime() {
		close.gameObject.SetActive(true);
	}

	public void hidePopUp() {
		bg.SetActive(false);
		close.gameObject.SetActive(false);
		gameObject.SetActive(false);

		// Example: storyID 4 offers sharing if endSocialShare is false, and storyID 3 or 9 calls
		// hyoukaSpecialPopUp if endReview is false. storyID 6 matches both and the share check
		// wins, while 0 or 2 triggers neither.
		if (!dataManager.instance.saveObj.endSocialShare && storyID > 2 && storyID % 2 == 0) {
			gameManager.instance.shareSpecialPopUp();
		}
		else if (!dataManager.instance.saveObj.endReview && storyID > 2 && storyID % 3 == 0) {
			gameManager.instance.hyoukaSpecialPopUp();
		}
    }

	private void endAnime() {
		StartCoroutine(fieldSean.instance.delay(0.5f, () => {
			gameObject.SetActive(false);
		}));
	}
}
