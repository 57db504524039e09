/*
 * Fills and shows a character detail pop-up, and pays a one-time coin reward when that character
 * is shared. createContents stores the key and fills the text, sprite and share-button visibility
 * from dataManager, then showContents opens the pop-up. clickShareBtn uses the stored key to build
 * an image path and share text. A successful share runs callBack, which pays CharaSharePrice and
 * records the share in saveObj.endShareChara so the button stays hidden afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class createCharaPopUp : popUpContents {
	[SerializeField] private Text nameTxt;
	[SerializeField] private Text discTxt;
	[SerializeField] private Image sprite;
	[SerializeField] private Button shareBtn;
	[SerializeField] private Text shareBtnTxt;

	/// <summary>
	/// -1 means createContents has not run yet, so clickShareBtn does nothing until a key is
	/// stored.
	/// </summary>
	private int charaKey = -1;

	protected override void Awake() {
		base.Awake();
		// The label is built once in Awake, so it shows the CharaSharePrice value at that moment.
		shareBtnTxt.text = $"{nekoLangs.CHARA_POP_UP_SHARE.load()}{gameManager.instance.CharaSharePrice}{nekoLangs.COIN.load()}";
		shareBtn.onClick.AddListener(clickShareBtn);
	}

	public void createContents(int charaKey) {
		this.charaKey = charaKey;
		nameTxt.text = dataManager.instance.charaState.param[charaKey].name;
		discTxt.text = dataManager.instance.charaState.param[charaKey].disc;
		sprite.sprite =
			dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaKey].sprite].walkImgName[0]);

		popUp.init(gameObject, false);

		// The share button shows only when the key is present in endShareChara with the value
		// false; a missing key or true hides it.
		if (dataManager.instance.saveObj.endShareChara.ContainsKey(charaKey)) {
            shareBtn.gameObject.SetActive(!dataManager.instance.saveObj.endShareChara[charaKey]);
		}
        else {
			shareBtn.gameObject.SetActive(false);
		}
	}

	public void showContents() {
		popUp.show();
	}

	public void clickShareBtn() {
		if (charaKey == -1) {
			return;
		}
		// The image file and the share text are both picked by saveObj.mangaIndex for this
		// character, not by charaKey directly, inside the current language folder.
		string photoPath = $"{Application.streamingAssetsPath}/{languageManager.Instance.langage}/chara/share_{dataManager.instance.saveObj.mangaIndex[charaKey]}.png";
		gameManager.instance.shareManger.setDifferentContents(shareChooseBox.shareType.FACEBOOK, null, photoPath);
		gameManager.instance.shareManger.share($"{dataManager.instance.shareCharaTxt[dataManager.instance.saveObj.mangaIndex[charaKey]]}", photoPath, result => {
			if (result.IsSucceeded) {
				callBack();
			}
		});
	}

	private void callBack() {
		yesNobox.instance.setText($"<size=22>{gameManager.instance.CharaSharePrice}{nekoLangs.COIN.load()}</size>\n{nekoLangs.PRESENT_GET_COIN.load()}", nekoLangs.COMMON_CLOSE.load());
		yesNobox.instance.setActive(true);

		gameManager.instance.addAndShowMoney(gameManager.instance.CharaSharePrice);
		// Marking true keeps the share button hidden on later createContents calls for this
		// character.
		dataManager.instance.saveObj.endShareChara[charaKey] = true;
		shareBtn.gameObject.SetActive(false);

		commentManager.instance.showEvent(commentEvent.thanksShare, contentsType.empty, 0);
        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
	}
}
