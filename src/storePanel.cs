/*
 * Runs the store menu panel for four shop categories: items, interior, a second item set and food.
 * Each category has its own icon array, popup and manager. Awake fills the icons from the
 * category's param list and connects icon taps to popups and buy-button taps to purchase handlers.
 * OnEnable reveals the icons whose ids are keys in the save data's has-dictionaries, marks owned
 * entries and attaches "new" badges. newIconEvent, reached through gameManager's newEvent, adds or
 * removes those badges later. Start loads ad info asynchronously and fills the ad icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using valsara;
using valsara.itemState;
using inDirectoryCreateScriptable = valsara.inDirectoryCreateScriptable;

public class storePanel : menuPanel
{
    /// <summary>
    /// Item popup; clickIcon fills it by id, and clickBuyBtn reads its itemID and mySituation.
    /// </summary>
    [SerializeField] protected createItemPopUp popUp;
    [SerializeField] protected field_itemManager itemManager;
    /// <summary>
    /// Item icons; OnEnable, newIconEvent and the buy handlers index this array directly by
    /// save-data keys and popup ids, so each id must be a valid position here.
    /// </summary>
    public menuPanelIcons[] itemPrefab;

    [SerializeField] protected createInteriorPopUp interiorPopUp;
    [SerializeField] protected interiorManager interiorManager;
    public menuPanelIcons[] interiorPrefab;

    [Space(15f)]
    [SerializeField] protected createFoodPopUp popUpFood;
    [SerializeField] protected field_setFood foodManager;
    public menuPanelIcons[] foodPrefab;

    [Space(15f)]
    [SerializeField] protected createItemPopUpFor2 popUp2;
    [SerializeField] protected field_itemManagerFor2 itemManager2;
    public menuPanelIcons[] itemPrefab2;

    [Space(15f)]
    [SerializeField] protected GameObject adSepareter;
    [SerializeField] protected GameObject adPrefabWrap;
    public menuPanelAdIcon[] adPrefab;

    /// <summary>
    /// Assigned by the loader callback in Start; stays null if loading yields nothing.
    /// </summary>
    bunneyInfo info;

    public override void Awake()
    {
        base.Awake();

        // Shared icon sprite collection, reloaded for the interior and item2 categories below;
        // food uses loadSprite instead.
        var iconSprites = dataManager.instance.loadScriptableObject<inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.item, "icon");

        //アイテム
        for (int i = 0; i < itemPrefab.Length; i++)
        {
            // Icons beyond the param count are skipped, so they get no id, sprite, price or tap
            // listener.
            if (i >= dataManager.instance.itemState.param.Count) continue;

            // myID is the entry's sprite value, and the lines below use it as an index back into
            // param. For example, if param[3].sprite is 5, icon 3 shows param[5]'s image and
            // price.
            itemPrefab[i].myID = dataManager.instance.itemState.param[i].sprite;
            // First throws InvalidOperationException when no sprite in the collection has the
            // matching name, which aborts the rest of Awake.
            itemPrefab[i].ItemSprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.itemState.param[itemPrefab[i].myID].spriteImg);
            // "#,0" prints a grouped whole number with no decimals, e.g. 12000 becomes "12,000"
            // where the culture groups with commas.
            itemPrefab[i].price.text = dataManager.instance.itemState.param[itemPrefab[i].myID].price.ToString("#,0");
            itemPrefab[i].tapIcon.AddListener(clickIcon);
        }
        // One listener on the popup serves every item icon; the handler identifies the item
        // through popUp.itemID.
        popUp.tapBuyBtn.AddListener(clickBuyBtn);

        iconSprites = dataManager.instance.loadScriptableObject<inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.interior, "icon");

        for (int i = 0; i < interiorPrefab.Length; i++)
        {
            if (i >= dataManager.instance.interiorState.param.Count) continue;

            interiorPrefab[i].myID = dataManager.instance.interiorState.param[i].sprite;
            interiorPrefab[i].ItemSprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.interiorState.param[interiorPrefab[i].myID].spriteImgIcon);
            interiorPrefab[i].price.text = dataManager.instance.interiorState.param[interiorPrefab[i].myID].price.ToString("#,0");
            interiorPrefab[i].tapIcon.AddListener(clickInteriorIcon);
        }
        interiorPopUp.tapBuyBtn.AddListener(clickBuyInterior);

        iconSprites = dataManager.instance.loadScriptableObject<inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.item2, "icon");

        for (int i = 0; i < itemPrefab2.Length; i++)
        {
            if (i >= dataManager.instance.itemStateFor2.param.Count) continue;

            itemPrefab2[i].myID = dataManager.instance.itemStateFor2.param[i].sprite;
            itemPrefab2[i].ItemSprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.itemStateFor2.param[itemPrefab2[i].myID].spriteImgIcon);
            itemPrefab2[i].price.text = dataManager.instance.itemStateFor2.param[itemPrefab2[i].myID].price.ToString("#,0");
            itemPrefab2[i].tapIcon.AddListener(clickIconFor2);
        }
        popUp2.tapBuyBtn.AddListener(clickBuyBtn2);

        for (int i = 0; i < foodPrefab.Length; i++)
        {
            if (i >= dataManager.instance.foodState.param.Count) continue;

            foodPrefab[i].myID = dataManager.instance.foodState.param[i].sprite;
            // Food sprites are loaded one at a time by image name; OnEnable later calls
            // unloadSprite on the dataManager.
            foodPrefab[i].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodPrefab[i].myID].foodImgName);
            foodPrefab[i].price.text = dataManager.instance.foodState.param[foodPrefab[i].myID].price.ToString("#,0");
            foodPrefab[i].tapIcon.AddListener(clickIconFood);
        }
        //ポップアップ
        popUpFood.tapBuyBtn.AddListener(clickBuyBtnFood);

        // The click handlers below raise this same event, so the panel both sends and receives
        // newEvent.
        gameManager.instance.newEvent.AddListener(newIconEvent);
    }

    private void OnEnable()
    {
        // Keys are ids that have been unlocked; a true value means the entry is still flagged as
        // new.
        foreach (var item in dataManager.instance.saveObj.hasItem.Keys)
        {
            // An icon that is already active is skipped, so enabling the panel again neither
            // stacks badges nor refreshes that icon.
            if (itemPrefab[item].item.activeInHierarchy) continue;

            itemPrefab[item].item.SetActive(true);
            itemPrefab[item].btn.interactable = true;
            // Any situation other than SALE counts as owned, so the complete marker is shown and
            // the price hidden.
            var isOwned = !(dataManager.instance.saveObj.itemSituation[item] == itemSituation.SALE);
            itemPrefab[item].completeObj.SetActive(isOwned);
            itemPrefab[item].price.gameObject.SetActive(!isOwned);

            if (dataManager.instance.saveObj.hasItem[item])
            {
                // The badge is copied at the template's position and then parented with
                // worldPositionStays false, so its local layout under the icon comes from the
                // template.
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                newIcon.transform.SetParent(itemPrefab[item].gameObject.transform, false);
            }
        }

        // Same reveal-and-badge pass as the item loop, for interior entries.
        foreach (var item in dataManager.instance.saveObj.hasInterior.Keys)
        {
            if (interiorPrefab[item].item.activeInHierarchy) continue;

            interiorPrefab[item].item.SetActive(true);
            interiorPrefab[item].btn.interactable = true;
            var isOwned = !(dataManager.instance.saveObj.interiorSituation[item] == itemSituation.SALE);
            interiorPrefab[item].completeObj.SetActive(isOwned);
            interiorPrefab[item].price.gameObject.SetActive(!isOwned);

            if (dataManager.instance.saveObj.hasInterior[item])
            {
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                newIcon.transform.SetParent(interiorPrefab[item].gameObject.transform, false);
            }
        }

        // Same pass for the second item set.
        foreach (var item in dataManager.instance.saveObj.hasItemFor2.Keys)
        {
            if (itemPrefab2[item].item.activeInHierarchy) continue;

            itemPrefab2[item].item.SetActive(true);
            itemPrefab2[item].btn.interactable = true;
            var isOwned = !(dataManager.instance.saveObj.itemSituationFor2[item] == itemSituation.SALE);
            itemPrefab2[item].completeObj.SetActive(isOwned);
            itemPrefab2[item].price.gameObject.SetActive(!isOwned);

            if (dataManager.instance.saveObj.hasItemFor2[item])
            {
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                newIcon.transform.SetParent(itemPrefab2[item].gameObject.transform, false);
            }
        }

        // Same pass for food.
        foreach (var item in dataManager.instance.saveObj.hasFood.Keys)
        {
            if (foodPrefab[item].item.activeInHierarchy) continue;

            foodPrefab[item].item.SetActive(true);
            foodPrefab[item].btn.interactable = true;
            var isOwned = !(dataManager.instance.saveObj.foodSituation[item] == itemSituation.SALE);
            foodPrefab[item].completeObj.SetActive(isOwned);
            foodPrefab[item].price.gameObject.SetActive(!isOwned);

            if (dataManager.instance.saveObj.hasFood[item])
            {
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                newIcon.transform.SetParent(foodPrefab[item].gameObject.transform, false);
            }
        }

        // Forces a full garbage collection after the badge instantiations and before the
        // dataManager releases its loaded sprites.
        System.GC.Collect();

        dataManager.instance.unloadSprite();
    }

    IEnumerator Start()
    {
        // Waits for the loader coroutine to finish; the callback stores its result in info.
        yield return StartCoroutine(assetLoader.instance.load<bunneyInfo>("bunney", "bunneyInfo", (a) => { info = a; }));
        // With no info or no contents, the method stops early and the ad separator and wrapper are
        // left unchanged.
        if (info == null || (info != null && info.cotents.Length == 0)) yield break;

        // Fills slots until it runs out of slots or contents. For example, with 2 contents and 4
        // slots, the break after i=1 leaves slots 2 and 3 untouched; extra contents beyond the
        // slot count are ignored.
        for (int i = 0; i < adPrefab.Length; i++)
        {
            // Only the Android URL is passed to the ad icon.
            adPrefab[i].setUrl(info.cotents[i].url_Android);
            adPrefab[i].setSprite(info.cotents[i].sprite);
            adPrefab[i].gameObject.SetActive(true);

            if (i >= (info.cotents.Length - 1)) break;
        }

        adSepareter.SetActive(true);
        adPrefabWrap.SetActive(true);
    }

    //new Event
    void newIconEvent(contentsType type, int id, bool isShow)
    {
        // isShow true reveals the icon, adds a badge, shows the price and enables the button.
        // isShow false clears the saved new flag and removes the badges. Types other than these
        // four are ignored.
        if (type == contentsType.item)
        {
            if (isShow)
            {
                // No check is made for an existing badge, so repeated show events add further
                // badges.
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(itemPrefab[id].gameObject.transform, false);

                itemPrefab[id].item.SetActive(true);
                // The price is shown on reveal without checking the saved situation.
                itemPrefab[id].price.gameObject.SetActive(true);
                itemPrefab[id].btn.interactable = true;
            }
            else
            {
                // Assigning through the indexer also adds the key if it is missing, so afterwards
                // OnEnable treats the id as unlocked.
                dataManager.instance.saveObj.hasItem[id] = false;

                foreach (Transform child in itemPrefab[id].gameObject.transform)
                {
                    // Removes every child tagged "new", whether it was added here or by OnEnable.
                    if (child.tag == "new") Destroy(child.gameObject);
                }
            }
        }
        else if (type == contentsType.interior)
        {
            if (isShow)
            {
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(interiorPrefab[id].gameObject.transform, false);

                interiorPrefab[id].item.SetActive(true);
                interiorPrefab[id].price.gameObject.SetActive(true);
                interiorPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasInterior[id] = false;

                foreach (Transform child in interiorPrefab[id].gameObject.transform)
                {
                    if (child.tag == "new") Destroy(child.gameObject);
                }
            }
        }
        else if (type == contentsType.item2)
        {
            if (isShow)
            {
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(itemPrefab2[id].gameObject.transform, false);

                itemPrefab2[id].item.SetActive(true);
                itemPrefab2[id].price.gameObject.SetActive(true);
                itemPrefab2[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasItemFor2[id] = false;

                foreach (Transform child in itemPrefab2[id].gameObject.transform)
                {
                    if (child.tag == "new") Destroy(child.gameObject);
                }
            }
        }
        else if (type == contentsType.food)
        {
            if (isShow)
            {
                var newIcon = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                newIcon.transform.SetParent(foodPrefab[id].gameObject.transform, false);

                foodPrefab[id].item.SetActive(true);
                foodPrefab[id].price.gameObject.SetActive(true);
                foodPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasFood[id] = false;

                foreach (Transform child in foodPrefab[id].gameObject.transform)
                {
                    if (child.tag == "new") Destroy(child.gameObject);
                }
            }
        }
    }

    //Click Event
    void clickIcon(menuPanelIcons icon)
    {
        // The popup must be filled for this id before it is shown.
        popUp.createContents(icon.myID);
        popUp.showContents();

        // The indexer throws KeyNotFoundException for an id that is not a key in hasItem. While
        // the flag is true, the event routes back to newIconEvent with false, which clears the
        // flag and the badge, so this fires only on the first tap after unlocking.
        if (dataManager.instance.saveObj.hasItem[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.item, icon.myID, false);
        }
    }

    void clickInteriorIcon(menuPanelIcons icon)
    {
        interiorPopUp.createContents(icon.myID);
        interiorPopUp.showContents();

        // Same first-tap badge clearing for interior entries.
        if (dataManager.instance.saveObj.hasInterior[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.interior, icon.myID, false);
        }
    }

    void clickIconFor2(menuPanelIcons icon)
    {
        popUp2.createContents(icon.myID);
        popUp2.showContents();

        // Same first-tap badge clearing for the second item set.
        if (dataManager.instance.saveObj.hasItemFor2[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.item2, icon.myID, false);
        }
    }

    void clickIconFood(menuPanelIcons icon)
    {
        popUpFood.createContents(icon.myID);
        popUpFood.showContents();

        // Same first-tap badge clearing for food.
        if (dataManager.instance.saveObj.hasFood[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.food, icon.myID, false);
        }
    }

    //Popup Event
    void clickBuyBtn()
    {
        // The branch comes from the situation the popup holds, not from the save data.
        switch (popUp.mySituation)
        {
            case itemSituation.SALE:
                animateMenuPanels.showMoneyRecommend();
                break;
            // This branch leaves the popup open and raises buyEvent for other listeners.
            case itemSituation.BUY:

                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                itemPrefab[popUp.itemID].completeObj.SetActive(true);
                itemPrefab[popUp.itemID].price.gameObject.SetActive(false);

                commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item, popUp.itemID);

                gameManager.instance.tutorial(tutorialType.buyItem, popUp.itemID);

                gameManager.instance.buyEvent.Invoke(contentsType.item, popUp.itemID);

                break;
            // SET and DISABLE hand the id to the field item manager and then close the panel. Any
            // other situation does nothing.
            case itemSituation.SET:
                itemManager.showCanDoSetItemPos(popUp.itemID);

                close();
                break;
            case itemSituation.DISABLE:
                itemManager.disableItemPos(popUp.itemID);

                close();
                break;
        }
    }

    void clickBuyInterior()
    {
        switch (interiorPopUp.mySituation)
        {
            case itemSituation.SALE:
                animateMenuPanels.showMoneyRecommend();
                break;
            case itemSituation.BUY:

                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                interiorPrefab[interiorPopUp.interiorID].completeObj.SetActive(true);
                interiorPrefab[interiorPopUp.interiorID].price.gameObject.SetActive(false);

                // Buying an interior also applies it at once through setAction, then closes the
                // panel.
                interiorManager.setAction(interiorPopUp.interiorID);

                commentManager.instance.showEvent(commentEvent.buyItem, contentsType.interior, interiorPopUp.interiorID);

                gameManager.instance.buyEvent.Invoke(contentsType.interior, interiorPopUp.interiorID);

                close();
                break;
            // Every non-SALE, non-BUY situation re-applies the interior with the set sound.
            default:
                interiorManager.setAction(interiorPopUp.interiorID);

                soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);

                close();
                break;
        }
    }

    void clickBuyBtn2()
    {
        // Entries whose type is not 2 are decided by the saved situation: SALE shows the money
        // prompt, and any other value runs the buy-and-apply path and closes the panel.
        if (dataManager.instance.itemStateFor2.param[popUp2.itemID].type != 2)
        {
            if (dataManager.instance.saveObj.itemSituationFor2[popUp2.itemID] == itemSituation.SALE)
            {
                animateMenuPanels.showMoneyRecommend();
            }
            else
            {
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                itemPrefab2[popUp2.itemID].completeObj.SetActive(true);
                itemPrefab2[popUp2.itemID].price.gameObject.SetActive(false);

                itemManager2.setAction(popUp2.itemID);

                commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item2, popUp2.itemID);

                close();
            }
        }
        else
        {
            // Type 2 entries follow the popup situation instead. BUY also runs a level-up check
            // with a count of 1 and leaves the popup open, while other situations re-apply the
            // item and close.
            switch (popUp2.mySituation)
            {
                case itemSituation.SALE:
                    animateMenuPanels.showMoneyRecommend();
                    break;
                case itemSituation.BUY:

                    soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                    itemPrefab2[popUp2.itemID].completeObj.SetActive(true);
                    itemPrefab2[popUp2.itemID].price.gameObject.SetActive(false);

                    itemManager2.setAction(popUp2.itemID);

                    commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item2, popUp2.itemID);

                    dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
                    break;
                default:
                    itemManager2.setAction(popUp2.itemID);

                    soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);

                    close();
                    break;
            }
        }
    }

    void clickBuyBtnFood()
    {
        // Decided by the saved food situation: anything other than SALE sets the food, runs the
        // level-up check and closes the panel.
        if (dataManager.instance.saveObj.foodSituation[popUpFood.foodID] == itemSituation.SALE)
        {
            animateMenuPanels.showMoneyRecommend();
        }
        else
        {
            soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

            foodPrefab[popUpFood.foodID].completeObj.SetActive(true);
            foodPrefab[popUpFood.foodID].price.gameObject.SetActive(false);

            foodManager.setFood(popUpFood.foodID);

            commentManager.instance.showEvent(commentEvent.buyItem, contentsType.food, popUpFood.foodID);

            dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);

            close();
        }
    }
}
