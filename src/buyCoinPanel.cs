/*
 * Shows one row per coin pack sold through in-app purchase, fills each row's name and price from
 * the purchase manager's item tables, and sends that row's purchase request when its button is
 * clicked. Awake wires each row to ClickBuyBtn and subscribes IAPEvent, so a purchase runs as:
 * click, request sent with every button disabled, then an updateUI event that hides that row's
 * loading marker and re-enables the buttons. Rows map to purchase keys through myIAPKeys, and
 * MyCoin caches the coin amount parsed from each row's item name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class buyCoinPanel : menuPanel {

    [SerializeField]
    buyCoinContent[] buyCoinContents;

    /// <summary>
    /// Coin amount per row, parsed from the store item name; a positive entry marks a row whose
    /// texts are already filled.
    /// </summary>
    private int[] MyCoin;

    /// <summary>
    /// Row i sells purchase entry myIAPKeys[i], which indexes BuyItemsIAP, itemNames and
    /// itemPrices.
    /// </summary>
    private int[] myIAPKeys = { 1, 2, 3 };

    /// <summary>
    /// Matches every non-digit character, so removing the matches leaves only the digits of a name.
    /// </summary>
    Regex regexInt = new Regex("[^0-9]");

    public override void Awake()
    {
        base.Awake();

        if (gameManager.USE_IAP) {
            MyCoin = new int[buyCoinContents.Length];
            for (int i = 0; i < buyCoinContents.Length; ++i) {
                // The row reports this index back through btnClickAction, so ClickBuyBtn receives
                // the row index, not the purchase key.
                buyCoinContents[i].myID = i;
                MyCoin[i] = 0;
                buyCoinContents[i].btnClickAction = ClickBuyBtn;
            }
            IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        }
    }

    private void OnEnable()
    {
        // When offline, only an alert is shown and the rows keep whatever state they had.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NativeMessenger.ShowAlert(nekoLangs.ERRO_CANT_CONNECT.load(), () => {
                return;
            });
        }
        else if (gameManager.USE_IAP) {
            showContentTxt();
        }
    }

    private void ClickBuyBtn(int id)
    {
        // The request is sent when the item is usable or the row has a coin amount; the row's
        // loading marker is shown in either case.
        if (IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKeys[id]]) || MyCoin[id] != 0) {
            IAPManager.instance.IAPClickBuyBtnEvent.Invoke(myIAPKeys[id]);
            btnAllInteractable(false);
        }
        nowLoadingSetActive(true, id);
    }

    void IAPEvent(IAPType type, string itemName) {
        // A failed store initialisation shows loading on every row.
        if (type == IAPType.initFail) {
            nowLoadingSetActive(true);
        }
        if (type != IAPType.updateUI) return;

        int id = itemNameCombertToMyKey(itemName);
        // A name that belongs to no row is ignored; an empty name passes on, the lookup gives -1,
        // so the per-row call only logs while every button is re-enabled.
        if (itemName != string.Empty && id < 0) return;

        nowLoadingSetActive(false, id);
        btnAllInteractable(true);

    } 

    void showContentTxt() {
        for (int i = 0; i < buyCoinContents.Length; ++i) {
            int gameKey = myIAPKeys[i];
            // Rows whose item is not yet usable keep the loading marker and a disabled button.
            if (!IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[gameKey])) { 
                nowLoadingSetActive(true,i);
            }
            else {
                nowLoadingSetActive(false,i);
            }

            // Rows that already have a coin amount skip this step, so each row's texts are written
            // once.
            if (MyCoin[i] > 0) continue;
            if(IAPManager.instance.itemNames == null || IAPManager.instance.itemPrices == null) continue;
            // A row stays hidden until both its name and its price are known.
            if (IAPManager.instance.itemNames[gameKey] != string.Empty && IAPManager.instance.itemPrices[gameKey] != string.Empty) {
                MyCoin[i] = combertIAPString(IAPManager.instance.itemNames[gameKey]);
                buyCoinContents[i].gameObject.SetActive(true);
                string itemName = IAPManager.instance.itemNames[gameKey];
                string[] split = new string[] { "(", "（" };
                // Cuts the name at the first ASCII or full-width opening bracket, so "100 Coins
                // (Shop)" shows as "100 Coins ".
                string[] strAry = itemName.Split(split, System.StringSplitOptions.RemoveEmptyEntries);
                buyCoinContents[i].itemNameTxt.text = strAry[0];
                string price = IAPManager.instance.itemPrices[gameKey];
                if (SingletonMonoBehaviour<languageManager>.Instance.langage == SystemLanguage.Japanese) {
                    // In Japanese, a price with neither yen marker gets the yen suffix, so "120"
                    // becomes "120円".
                    if (price.IndexOf("円") < 0 && price.IndexOf("¥") < 0) {
                        price = price + "円";
                    }
                }
                buyCoinContents[i].itemPriceTxt.text = price;
            }
            else {
                buyCoinContents[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the cached coin amount for a purchase item name, or -1 with an error log when the
    /// name is empty or is sold on no row.
    /// </summary>
    public int getCoin(string itemName) {
        if (itemName == string.Empty) {
            Debug.LogError("itemNameが空だよ");
            return -1;
        }
        int id = itemNameCombertToMyKey(itemName);
        if (id >= 0) {
            return MyCoin[id];
        }
        else {
            Debug.LogError("gameManager.instance.BuyItemsIAP内にitemNameに合うものが無いよ");
            return -1;
        }
    }

    //形成されたbuyCoinContents内のitemNameからIDを割り出し、MyCoinのKeyにする
    int itemNameCombertToMyKey(string itemName) {
        if (itemName == string.Empty) {
            Debug.LogError("itemNameが空だよ");
            return -1;
        }
        // Linear scan over the rows; the first row whose purchase key names this item wins.
        for (int i = 0; i < buyCoinContents.Length; ++i) {
            if (itemName == gameManager.instance.BuyItemsIAP[myIAPKeys[i]]) return i;
        }
        return -1;
    }

    void nowLoadingSetActive(bool isShow) {
        for (int i = 0; i < buyCoinContents.Length; ++i) {
            nowLoadingSetActive(true, i);
        }
    }
    void nowLoadingSetActive(bool isShow, int buyCoinContentScriptKey) {
        // Negative keys, such as the -1 from a failed lookup, are logged and ignored.
        if (buyCoinContentScriptKey < 0 || buyCoinContentScriptKey > this.buyCoinContents.Length) {
            Debug.LogError("そんなkeyはないよ");
            return;
        }
        this.buyCoinContents[buyCoinContentScriptKey].loading.SetActive(isShow);
        // The loading marker and the button are opposites: showing the marker disables the button.
        this.buyCoinContents[buyCoinContentScriptKey].btn.interactable = !isShow;
    }

    void btnAllInteractable(bool isActive) {
        for (int i = 0; i < buyCoinContents.Length; ++i) {
            this.buyCoinContents[i].btn.interactable = isActive;
        }
    }

    int combertIAPString(string txt) {
        // Keeps only the digits before parsing, so "1,200 Coins" gives 1200 and "Pack 2: 500"
        // gives 2500; a name with no digits leaves an empty string, which int.Parse rejects with a
        // FormatException.
        return int.Parse(regexInt.Replace(txt, string.Empty));
    }
}
