/*
 * Shows an item with its price and the characters linked to it, plus the buy, place and remove
 * cycle. createContents fills the text and icon and lays out one CharaIcon slot per listed
 * character. Owned characters show their sprite, others a default frame, and unused slots are
 * hidden. It also loads itemID, itemPrice and the saved situation. clickBuyBtn advances
 * mySituation, saves it to itemSituation under itemID and raises tapBuyBtn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using valsara.itemState;
using UnityEngine.UI;
using valsara.inDirectoryCreateScriptable;

public class createItemPopUp : popUpContents {
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text discTxt;
    [SerializeField] private Text priceTxt;
    [SerializeField] private Image sprite;
    [SerializeField] private Sprite[] mySituationSprite;

    [SerializeField] private CharaIcon[] chara;
    [SerializeField] private ScrollRect charaRect;
    [SerializeField] private Sprite iconSprite;

    public Button buyBtn;

    public UnityEngine.Events.UnityEvent tapBuyBtn;
    [SerializeField] private Image buyBtnSprite;

    [SerializeField] private Sprite charaDefaultSprite;

    private langSpriteLoaderAry langLoader;

    public int itemID { get; private set; }
    public itemSituation mySituation { get; private set; }

    protected override void Awake() {
        base.Awake();
        buyBtn.onClick.AddListener(clickBuyBtn);
    }

    private void clickBuyBtn() {
        switch (mySituation) {
        case itemSituation.SALE:
            // itemPrice is cached by createContents, and a price of 0 or one above the player's
            // money closes the pop-up and keeps SALE. On a purchase the pop-up stays open and
            // popUp.showMoney refreshes the money display, unlike every other step.
            if (itemPrice > 0 && itemPrice <= gameManager.instance.money) {
                mySituation = itemSituation.BUY;
                buyBtnSprite.sprite = mySituationSprite[(int)mySituation];
                gameManager.instance.addAndShowMoney(-itemPrice);
				popUp.showMoney();
			}
			else {
				closePopUp();
			}
			break;
        case itemSituation.BUY:
            mySituation = itemSituation.SET;
			closePopUp();
			break;
        case itemSituation.SET:
			mySituation = itemSituation.DISABLE;
			closePopUp();
			break;
        case itemSituation.DISABLE:
            mySituation = itemSituation.SET;
			closePopUp();
            break;
        }

        // Written on every click, including a refused purchase, so SALE becomes a stored entry.
        dataManager.instance.saveObj.itemSituation[itemID] = mySituation;

        tapBuyBtn.Invoke();
    }

    /// <summary>
    /// Price of the current item, set in createContents and read by clickBuyBtn.
    /// </summary>
    private int itemPrice;

    public void createContents(int itemKey) {
        if (langLoader == null) {
            langLoader = new langSpriteLoaderAry();
            langLoader.initarize(ref mySituationSprite);
        }
        

        nameTxt.text = dataManager.instance.itemState.param[itemKey].name;
        discTxt.text = dataManager.instance.itemState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.itemState.param[itemKey].price.ToString("#,0");

        sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance
                                                                  .loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item, "icon");
        sprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.itemState.param[itemKey].spriteImg);

        // Scrolls back to the left edge so a reused pop-up does not keep the previous item's
        // position.
        charaRect.horizontalNormalizedPosition = 0;

        // Snapshot of the owned character keys, used only for the membership tests below.
        List<int> keys = new List<int>(dataManager.instance.saveObj.hasChara.Keys);
        int nowItemCount = 0;
        for (int j = 0; j < dataManager.instance.itemState.param[itemKey].playCharaID.Length; ++j) {
	        int character = dataManager.instance.itemState.param[itemKey].playCharaID[j];
	        // A zero after the first entry is skipped and takes no slot, while a zero in first
	        // position still gets one. Example: {4, 0, 0} fills one slot and {0, 7} fills two.
	        if (character == 0 && j > 0) {
		        continue;
	        }
	        // Owned characters show their first walk image over iconSprite; others show
	        // charaDefaultSprite with the character image hidden.
	        if (keys.Contains(character)) {
		        chara[nowItemCount].wrap.sprite = iconSprite;
		        chara[nowItemCount].chara.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[character].walkImgName[0]);
		        chara[nowItemCount].chara.gameObject.SetActive(true);
	        }
	        else {
		        chara[nowItemCount].wrap.sprite = charaDefaultSprite;
		        chara[nowItemCount].chara.gameObject.SetActive(false);
	        }
	        chara[nowItemCount].wrap.gameObject.SetActive(true);
	        ++nowItemCount;
        }

        // Slots past the filled count are hidden so a previous item's icons do not linger. chara
        // needs at least as many slots as the longest playCharaID list after skipping.
        for (int j = nowItemCount; j < chara.Length; ++j) {
	        chara[j].wrap.gameObject.SetActive(false);
        }

        // Scrolling is enabled only for more than three icons, so four icons scroll and three do
        // not.
        charaRect.horizontal = nowItemCount > 3;

        itemID = dataManager.instance.itemState.param[itemKey].sprite;
        itemPrice = dataManager.instance.itemState.param[itemKey].price;

        mySituation = dataManager.instance.saveObj.itemSituation.ContainsKey(itemID) ? dataManager.instance.saveObj.itemSituation[itemID] : itemSituation.SALE;

        // DISABLE reuses the BUY image, as it has no button image of its own here.
        int imageIndex = mySituation == itemSituation.DISABLE ? (int)itemSituation.BUY : (int)mySituation;

        buyBtnSprite.sprite = mySituationSprite[imageIndex];

        popUp.init(gameObject, mySituation == itemSituation.SALE);
    }

    public void showContents() {
        popUp.show();
    }

    /// <summary>
    /// One character slot, where wrap is the frame and chara is the character image inside it.
    /// </summary>
    [System.Serializable]
    public class CharaIcon {
        public Image wrap;
        public Image chara;
    }
}
