/*
 * Shows an interior item and runs its buy, place and remove cycle. createContents resolves
 * interiorID from the param's sprite field and reads its saved situation, defaulting to SALE. Each
 * clickBuyBtn moves mySituation from SALE to BUY when affordable, BUY to SET, SET to DISABLE and
 * DISABLE back to SET. It then writes the result to interiorSituation and raises tapBuyBtn. Every
 * step closes the pop-up.
 */
using System.Linq;
using UnityEngine;
using valsara.itemState;
using UnityEngine.UI;
using valsara.inDirectoryCreateScriptable;

public class createInteriorPopUp : popUpContents {
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text discTxt;
    [SerializeField] private Text priceTxt;
    [SerializeField] private Image sprite;
    [SerializeField] private Sprite[] mySituationSprite;
    [SerializeField] private Image buyBtnSprite;

    public UnityEngine.Events.UnityEvent tapBuyBtn;

    public Button buyBtn;

    private langSpriteLoaderAry langLoader;

    public int interiorID { get; private set; }
    /// <summary>
    /// Holds the state loaded by createContents; clickBuyBtn advances it and saves it.
    /// </summary>
    public itemSituation mySituation { get; private set; }

    protected override void Awake() {
        base.Awake();
        buyBtn.onClick.AddListener(clickBuyBtn);
    }

    private void clickBuyBtn() {
        // A price of 0 stops the click before any state change, save or event.
        if (dataManager.instance.interiorState.param[interiorID].price == 0) {
            return;
        }

        switch (mySituation) {
        case itemSituation.SALE:
            // Without enough money mySituation stays SALE, but the pop-up still closes, SALE is
            // saved and tapBuyBtn is raised.
            if (dataManager.instance.interiorState.param[interiorID].price <= gameManager.instance.money) {
                mySituation = itemSituation.BUY;
                buyBtnSprite.sprite = mySituationSprite[(int)mySituation];
                gameManager.instance.addAndShowMoney(-dataManager.instance.interiorState.param[interiorID].price);
            }
            closePopUp();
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

        // Saved under interiorID, the same key createContents reads, so the next opening starts
        // from this state.
        dataManager.instance.saveObj.interiorSituation[interiorID] = mySituation;

        tapBuyBtn.Invoke();
    }

    public void createContents(int itemKey) {
        if (langLoader == null) {
            langLoader = new langSpriteLoaderAry();
            langLoader.initarize(ref mySituationSprite);
        }


        sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance
                                                                  .loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.interior, "icon");
        nameTxt.text = dataManager.instance.interiorState.param[itemKey].name;
        discTxt.text = dataManager.instance.interiorState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.interiorState.param[itemKey].price.ToString("#,0");
        // First throws if no icon sprite has the name given in spriteImgIcon.
        sprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.interiorState.param[itemKey].spriteImgIcon);


        interiorID = dataManager.instance.interiorState.param[itemKey].sprite;

        mySituation = dataManager.instance.saveObj.interiorSituation.ContainsKey(interiorID) ? dataManager.instance.saveObj.interiorSituation[interiorID] : itemSituation.SALE;

        // DISABLE has no image of its own here and reuses the BUY image, so a removed interior
        // shows the same button as a bought one.
        int imageIndex = mySituation == itemSituation.DISABLE ? (int)itemSituation.BUY : (int)mySituation;

        buyBtnSprite.sprite = mySituationSprite[imageIndex];
        // The button is non-interactive while the interior is SET.
        buyBtn.interactable = mySituation != itemSituation.SET;

        // The second argument is true only while the interior is still for sale.
        popUp.init(gameObject, mySituation == itemSituation.SALE);
    }

    public void showContents() {
        popUp.show();
    }
}
