/*
 * Shows a food item's details and lets the player buy it once with coins. createContents fills the
 * view from foodState and the saved foodSituation and stores foodID. clickBuyBtn then reads the
 * price and situation at foodID, deducts money, marks the food DISABLE and raises tapBuyBtn for
 * listeners.
 */
using UnityEngine;
using valsara.itemState;
using UnityEngine.UI;

public class createFoodPopUp : popUpContents {
	[SerializeField] private Text nameTxt;
    [SerializeField] private Text discTxt;
    [SerializeField] private Text priceTxt;
    [SerializeField] private Image sprite;
    [SerializeField] private Sprite[] mySituationSprite;
    [SerializeField] private Image buyBtnSprite;

    public UnityEngine.Events.UnityEvent tapBuyBtn;

    private langSpriteLoaderAry langLoader;

    /// <summary>
    /// Taken from the param's sprite field, and used as the index into foodState and foodSituation
    /// when buying.
    /// </summary>
    public int foodID { get; private set; }

    protected override void Awake() {
        base.Awake();
        btn.onClick.AddListener(clickBuyBtn);
    }

    private void clickBuyBtn() {
        // Free foods and foods not in SALE are ignored entirely, so tapBuyBtn is not raised for
        // them.
        if (dataManager.instance.foodState.param[foodID].price == 0 || dataManager.instance.saveObj.foodSituation[foodID] != itemSituation.SALE) {
            return;
        }

        // Example: a price of 300 with 500 coins buys the food and leaves 200; with 200 coins the
        // pop-up closes instead and nothing is saved.
        if (dataManager.instance.foodState.param[foodID].price <= gameManager.instance.money) {
            dataManager.instance.saveObj.foodSituation[foodID] = itemSituation.DISABLE;
            buyBtnSprite.sprite = mySituationSprite[(int)itemSituation.DISABLE];
            btn.interactable = false;
            gameManager.instance.addAndShowMoney(-dataManager.instance.foodState.param[foodID].price);
            popUp.showMoney();
        }
        else if (dataManager.instance.foodState.param[foodID].price > gameManager.instance.money) {
            closePopUp();
        }

        tapBuyBtn.Invoke();
    }

    public void createContents(int itemKey) {
        // The sprite array is handed to the language loader once, on the first call, and reused
        // after that.
        if (langLoader == null) {
            langLoader = new langSpriteLoaderAry();
            langLoader.initarize(ref mySituationSprite);
        }


        nameTxt.text = dataManager.instance.foodState.param[itemKey].name;
        discTxt.text = dataManager.instance.foodState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.foodState.param[itemKey].price.ToString("#,0");
        sprite.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[itemKey].foodImgName);

        foodID = dataManager.instance.foodState.param[itemKey].sprite;
        // The image index is the saved situation cast to int, so mySituationSprite needs an entry
        // for every itemSituation value stored.
        buyBtnSprite.sprite = mySituationSprite[(int)dataManager.instance.saveObj.foodSituation[itemKey]];
        btn.interactable = dataManager.instance.saveObj.foodSituation[itemKey] == itemSituation.SALE;

        popUp.init(gameObject, btn.interactable);
    }

    public void showContents() {
        popUp.show();
    }
}
