/*
 * Builds the character collection grid. Awake tags each icon with its character's sprite ID,
 * reveals owned characters using their first walking frame, and adds a new badge to those still
 * flagged as unseen. It listens to gameManager's newEvent, so characters gained later are revealed
 * and badged, and opening a character's popup clears its badge. The value stored in hasChara acts
 * as the unseen marker: true means a badge is shown, false means the character was viewed.
 */
using UnityEngine;
using UnityEngine.UI;

public class charaPanel : menuPanel {

    [SerializeField]
    protected createCharaPopUp popUp;

    public menuPanelIcons[] charaPrefab;

    public Text getCharaCount;
    public Text totalCharaCount;


    public override void Awake()
    {
        base.Awake();

        totalCharaCount.text = charaPrefab.Length.ToString();
        getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();

        //全キャラ把握
        for (int i = 0; i < charaPrefab.Length; ++i)
        {
            // Icons beyond the length of the character table get no ID and no click listener.
            if (i >= dataManager.instance.charaState.param.Count) break;
            charaPrefab[i].myID = dataManager.instance.charaState.param[i].sprite;
            charaPrefab[i].tapIcon.AddListener(clickIcon);
        }

        //もっているキャラを歩行画像で表示される様に！
        foreach (int id in dataManager.instance.saveObj.hasChara.Keys) {
            // A character whose icon is already shown is skipped.
            if (charaPrefab[id].item.activeInHierarchy) continue;
            // The owned character key is used directly as both the icon index and the table row,
            // and walkImgName[0] supplies the grid image.
            charaPrefab[id].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[id].sprite].walkImgName[0]);
            charaPrefab[id].item.SetActive(true);
            charaPrefab[id].btn.interactable = true;
            // True means the character has not been viewed yet, so a copy of the shared new-icon
            // badge is parented under its icon.
            if (dataManager.instance.saveObj.hasChara[id] == true) {
                GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                // Passing false keeps the badge's local layout instead of its world position.
                newIcon.transform.SetParent(charaPrefab[id].gameObject.transform, false);
            }


        }
        //new icon用イベント登録
        gameManager.instance.newEvent.AddListener(newIconEvent);
    }



    void newIconEvent(contentsType type, int id, bool isShow) {
        if (type != contentsType.chara) return;
        // A newly gained character refreshes the owned count, gets a badge and is revealed the
        // same way as in Awake.
        if (isShow == true) {
            getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();
            GameObject newIcon = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
            newIcon.transform.SetParent(charaPrefab[id].gameObject.transform, false);
            charaPrefab[id].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[id].sprite].walkImgName[0]);
            charaPrefab[id].item.SetActive(true);
            charaPrefab[id].btn.interactable = true;
            getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();
        }
        else {
            // Hiding the badge marks the character as seen and destroys every child of its icon
            // tagged "new".
            dataManager.instance.saveObj.hasChara[id] = false;
            foreach (Transform child in charaPrefab[id].gameObject.transform) {
                if (child.tag == "new") {
                    Destroy(child.gameObject);
                }
            }
        }
    }


    void clickIcon(menuPanelIcons icon) {
        popUp.createContents(icon.myID);
        popUp.showContents();
        // The first open of an unseen character raises newEvent with false, and newIconEvent on
        // this panel then clears its badge.
        if (dataManager.instance.saveObj.hasChara[icon.myID] == true) {
            gameManager.instance.newEvent.Invoke(contentsType.chara, icon.myID, false);
        }
    }

}
