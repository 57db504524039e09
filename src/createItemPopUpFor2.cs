/*
 * Shows an item from itemStateFor2 and handles buying it in one of two ways, chosen by the item's
 * type. For types other than 2 it is a one-time purchase that stores DISABLE and locks the button.
 * Type 1 additionally requires the item's count to be at most tableCount + 1. Type 2 uses the
 * SALE, BUY, SET and DISABLE cycle of the interior pop-up. Clicks end by raising tapBuyBtn, except
 * when the table check refuses.
 */
using System.Linq;
using UnityEngine;
using valsara.itemState;
using UnityEngine.UI;
using valsara.inDirectoryCreateScriptable;

public class createItemPopUpFor2 : popUpContents {
    [SerializeField] private Text nameTxt;
    [SerializeField] private Text discTxt;
    [SerializeField] private Text priceTxt;
    [SerializeField] private Image sprite;
    [SerializeField] private Sprite[] mySituationSprite;
    [SerializeField] private Image buyBtnSprite;

    public UnityEngine.Events.UnityEvent tapBuyBtn;

    public Button buyBtn;

    private langSpriteLoaderAry langLoader;

    public int itemID { get; private set; }
    public itemSituation mySituation { get; private set; }

    protected override void Awake() {
        base.Awake();
        buyBtn.onClick.AddListener(clickBuyBtn);
    }

    private void clickBuyBtn() {
        // The type check and every lookup in this method use itemID, which createContents took
        // from the param's sprite field.
        if (dataManager.instance.itemStateFor2.param[itemID].type != 2) {
            if (dataManager.instance.saveObj.itemSituationFor2[itemID] == itemSituation.SALE && dataManager.instance.itemStateFor2.param[itemID].price <= gameManager.instance.money) {
                // Type 1 is refused when count exceeds tableCount + 1. Example: tableCount 2
                // allows a count up to 3, while count 4 shows a message and returns before any
                // state change or tapBuyBtn.
                if (dataManager.instance.itemStateFor2.param[itemID].type == 1 && dataManager.instance.itemStateFor2.param[itemID].count > dataManager.instance.saveObj.tableCount + 1) {
                    yesNobox.instance.setText(nekoLangs.ITEM_POP2_CANT_BUY_THIS_TABLE.load(), nekoLangs.COMMON_CLOSE.load());
                    yesNobox.instance.setActive(true);
                    return;
                }

                // Stored directly as DISABLE, skipping BUY, so this path has no later steps.
                dataManager.instance.saveObj.itemSituationFor2[itemID] = itemSituation.DISABLE;
                buyBtnSprite.sprite = mySituationSprite[(int)itemSituation.DISABLE];
                
                buyBtn.interactable = false;
                gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price);
                closePopUp();
            }
            else if (dataManager.instance.saveObj.itemSituationFor2[itemID] == itemSituation.SALE && dataManager.instance.itemStateFor2.param[itemID].price > gameManager.instance.money) {
                closePopUp();
            }
        }
        else {
            // mySituation was loaded by createContents; an unaffordable SALE stays SALE but still
            // closes and is saved.
            switch (mySituation) {
            case itemSituation.SALE:
                if (dataManager.instance.itemStateFor2.param[itemID].price <= gameManager.instance.money) {
                    mySituation = itemSituation.BUY;
                    buyBtnSprite.sprite = mySituationSprite[(int)mySituation];
                    gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price);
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

            // Saved on every click that takes this path.
            dataManager.instance.saveObj.itemSituationFor2[itemID] = mySituation;
        }

        tapBuyBtn.Invoke();
    }

    public void createContents(int itemKey) {
        if (langLoader == null) {
            langLoader = new langSpriteLoaderAry();
            langLoader.initarize(ref mySituationSprite);
        }


        sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance
                                                                  .loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item2, "icon");
        nameTxt.text = dataManager.instance.itemStateFor2.param[itemKey].name;
        discTxt.text = dataManager.instance.itemStateFor2.param[itemKey].disc;
        priceTxt.text = dataManager.instance.itemStateFor2.param[itemKey].price.ToString("#,0");
        sprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.itemStateFor2.param[itemKey].spriteImg);

        
        itemID = dataManager.instance.itemStateFor2.param[itemKey].sprite;

        // A missing key falls back to SALE for mySituation.
        mySituation = dataManager.instance.saveObj.itemSituationFor2.ContainsKey(itemID) ? dataManager.instance.saveObj.itemSituationFor2[itemID] : itemSituation.SALE;

        // For types other than 2, the button image and interactable flag are read straight from
        // the saved entry at itemKey.
        if (dataManager.instance.itemStateFor2.param[itemID].type != 2) {
            buyBtnSprite.sprite = mySituationSprite[(int)dataManager.instance.saveObj.itemSituationFor2[itemKey]];
            buyBtn.interactable = dataManager.instance.saveObj.itemSituationFor2[itemKey] == itemSituation.SALE;
        }
        else {
            // For type 2, DISABLE reuses the BUY image, and SET makes the button non-interactive.
            int imageIndex = mySituation == itemSituation.DISABLE ? (int)itemSituation.BUY : (int)mySituation;

            buyBtnSprite.sprite = mySituationSprite[imageIndex];
            buyBtn.interactable = mySituation != itemSituation.SET;
        }

        // The second argument is true only while the item is in SALE.
        popUp.init(gameObject, mySituation == itemSituation.SALE);
    }

    public void showContents() {
        popUp.show();
    }
}
