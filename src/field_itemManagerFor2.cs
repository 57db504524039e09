/*
 * Applies purchased items from the itemStateFor2 table, branching on each item's type. Type 1 sets
 * the food table, type 2 swaps the room sprite and camera background, and type 3 unlocks showing
 * all characters. Awake restores the room sprite saved by an earlier type 2 item.
 */
using UnityEngine;
using System.Collections.Generic;
using valsara.itemState;

public class field_itemManagerFor2 : MonoBehaviour {
    
    [SerializeField]
    private field_setFood foodManager;

    [SerializeField]
    private SpriteRenderer room;
  
    [SerializeField]
    private field_cameraDandP zoomAndMoveManager;

    [SerializeField]
    private Color[] cameraBgColor;

    private int beforeRoomID;

    void Awake()
    {
        if (!string.IsNullOrEmpty(dataManager.instance.saveObj.roomSpriteName))
        {
            room.sprite = dataManager.instance.loadSprite(contentsType.item2, dataManager.instance.saveObj.roomSpriteName);

            int idx = dataManager.instance.itemStateFor2.param.FindIndex(x => x.spriteImg == dataManager.instance.saveObj.roomSpriteName);
            if (idx > -1)
            {
                // count is 1-based here: a count of 1 picks cameraBgColor[0].
                Camera.main.backgroundColor = cameraBgColor[dataManager.instance.itemStateFor2.param[idx].count - 1];
            }
        }
        else
        {
            room.sprite = null;
        }
    }

    public void setAction(int itemID)
    {
        // itemID is used directly as an index into param; types other than 1, 2 and 3 do nothing.
        switch (dataManager.instance.itemStateFor2.param[itemID].type)
        {
            case 1:

                foodManager.setTable(dataManager.instance.itemStateFor2.param[itemID].count, true);
                break;

            case 2:

                room.sprite = dataManager.instance.loadSprite(contentsType.item2, dataManager.instance.itemStateFor2.param[itemID].spriteImg);

                Camera.main.backgroundColor = cameraBgColor[dataManager.instance.itemStateFor2.param[itemID].count - 1];

                // Keys are copied so values can be written while looping. Every other SET room
                // item is set to DISABLE, so only the new room stays SET.
                List<int> keys = new List<int>(dataManager.instance.saveObj.itemSituationFor2.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    if (dataManager.instance.saveObj.itemSituationFor2[keys[i]] == itemSituation.SET &&
                        dataManager.instance.itemStateFor2.param[keys[i]].type == 2 &&
                        itemID != keys[i])
                    {
                        dataManager.instance.saveObj.itemSituationFor2[keys[i]] = itemSituation.DISABLE;
                    }
                }

                dataManager.instance.saveObj.roomSpriteName = dataManager.instance.itemStateFor2.param[itemID].spriteImg;

                break;

            case 3:

                // Only this branch saves right away.
                dataManager.instance.saveObj.buyShowAllChara = true;

                dataManager.instance.save();

                break;
        }
        
    }
}
