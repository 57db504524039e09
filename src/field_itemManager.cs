/*
 * Keeps the field's item positions and sends each arriving character either to one of them, to the
 * interior, or off screen. Awake numbers the positions and restores saved items from
 * saveObj.hasItemPos, whose keys are position indexes. Start and load share CTP_playItemCount
 * among the item positions. On resume, load first uses the seconds the app was closed to call
 * destroyChara across those positions. setCharaAndMoveToPosition lets one placement run at a time
 * through the nowChooseChara flag. Item choosing goes through showCanDoSetItemPos, setItemComplete
 * and the store button, which report results through OnSetItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using valsara.itemState;

public class field_itemManager : MonoBehaviour {

    public event System.Action<bool, int> OnSetItem = (bool isSetOK, int _itemID) => { };

    public int itemID { get; set; }

    [SerializeField] private field_itemPosition[] positions;
    [SerializeField] private GameObject[] noPosition;
    public GameObject item;

    [SerializeField]
    private interiorManager interiorManager;

    [SerializeField]
    private mainBtns mainBtn;

    /// <summary>
    /// Saved position indexes, used only for the start-up share in Start and cleared afterward.
    /// </summary>
    private List<int> hasItems;

    private Vector3 startMoveOffset = new Vector3(-1, 0.5f);

    /// <summary>
    /// Counts characters sent elsewhere since the last interior placement; see
    /// setCharaAndMoveToPosition.
    /// </summary>
    private int nextInterior;

    /// <summary>
    /// True while a placement is running; later calls wait in waitForChooseChara until it clears.
    /// </summary>
    private bool nowChooseChara;

    void Awake()
    {
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].positionID = i;
        }

        itemID = -1;

        hasItems = new List<int>(dataManager.instance.saveObj.hasItemPos.Keys);
        for (int i = 0; i < hasItems.Count; i++)
        {
            positions[hasItems[i]].setItem(dataManager.instance.saveObj.hasItemPos[hasItems[i]]);
        }

        // Starts as the identity order 0..n-1 over positions.
        positionsIndexList = positions.Select((p, i) => new { Content = p, Index = i }).Select(ano => ano.Index).ToArray();
        
    }

    IEnumerator Start()
    {
        if (fieldSean.instance.CTP_playItemCount > 0)
        {
            // Splits CTP_playItemCount across item positions and gives the remainder to the first
            // one. For example, 10 over 3 items gives remainder 1 and perPosition 3, so the shares
            // are 4, 3, 3.
            int remainder = fieldSean.instance.CTP_playItemCount % dataManager.instance.saveObj.hasItemPos.Count;
            int perPosition = (fieldSean.instance.CTP_playItemCount - remainder) / dataManager.instance.saveObj.hasItemPos.Count;

            for (int i = 0; i < hasItems.Count; i++)
            {
                if (i == 0 && remainder > 0)
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(perPosition + remainder);
                }
                else
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(perPosition);
                }

                yield return null;
            }
        }

        hasItems.Clear();

        // Subscribed once the start-up share is done.
        mainBtn.OnClickStoreBtn += clickStoreBtnEvent;
    }

    void OnApplicationPause(bool isPause)
    {
        // Each return from pause reruns load.
        if (!isPause) StartCoroutine(load());
    }

    public IEnumerator load()
    {
        //オフラインの場合
        if (gameManager.instance.closeToOpenSeconds > 0 && dataManager.instance.saveObj.hasItemPos.Count > 0)
        {
            // Closed seconds converted into a count of plays. For example, 100 seconds with
            // PlayTime 30 gives 3. Each position's destroyChara returns how many it used, which is
            // taken off the total until none are left.
            int totalCount = Mathf.FloorToInt(gameManager.instance.closeToOpenSeconds / fieldSean.instance.PlayTime);

            foreach (var item in dataManager.instance.saveObj.hasItemPos.Keys)
            {
                if (totalCount <= 0)
                {
                    break;
                }

                totalCount -= positions[item].destroyChara(totalCount);

                yield return null;
            }
        }

        if (fieldSean.instance.CTP_playItemCount > 0)
        {
            // A local list, because the field list was cleared in Start.
            List<int> hasItems = new List<int>(dataManager.instance.saveObj.hasItemPos.Keys);

            int remainder = fieldSean.instance.CTP_playItemCount % dataManager.instance.saveObj.hasItemPos.Count;
            int perPosition = (fieldSean.instance.CTP_playItemCount - remainder) / dataManager.instance.saveObj.hasItemPos.Count;

            for (int i = 0; i < hasItems.Count; i++)
            {
                if (i == 0)
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(perPosition + remainder);
                }
                else
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(perPosition);
                }

                yield return null;
            }

        }
    }

    IEnumerator waitForChooseChara()
    {
        for (;;)
        {
            if (nowChooseChara)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    private int[] positionsIndexList;

    public IEnumerator setCharaAndMoveToPosition(GameObject chara, string charaID, int orderLayer, GameObject[] goItemTransitPos)
    {
        // Coroutines run on the main thread, so the check and the set below cannot be split by
        // another call except at a yield. Every exit path below clears the flag again.
        if (nowChooseChara)
        {
            yield return StartCoroutine(waitForChooseChara());
        }

        nowChooseChara = true;

        if (chara == null)
        {
            nowChooseChara = false;
            yield break;
        }

        global::chara script = chara.GetComponent<global::chara>();

        // nextInterior rises by one for each character not sent to the interior here. The first
        // two calls skip this; the third (nextInterior 2) tries the interior first, and success
        // resets the count to 0.
        if (nextInterior > 1 && interiorManager.setChara(script))
        {
            nextInterior = 0;
            nowChooseChara = false;
            yield break;
        }

        nextInterior++;

        if (positionsIndexList.Length != positions.Length)
        {
            positionsIndexList =
                positions.Select((p, i) => new { Content = p, Index = i })
                .Select(ano => ano.Index)
                .ToArray();
        }

        if (script.CharaID == 0)
        {
            // Shuffles by ordering on random GUIDs. The shuffled order is stored back in the
            // field, so later characters of any ID also use it.
            positionsIndexList = 
                positionsIndexList.OrderBy(i => System.Guid.NewGuid()).ToArray();
        }

        for (int i = 0; i < positions.Length; i++)
        {
            if (!positions[positionsIndexList[i]].canDoSetChara(script.CharaID))
            {
                continue;
            }

            // First pass: the first position in list order that can take this character and has a
            // free spot gets it.
            if (positions[positionsIndexList[i]].notHasChara(script.CharaID))
            {
                positions[positionsIndexList[i]].setAndStartMoveChara(chara, charaID, goItemTransitPos);

                nowChooseChara = false;
                yield break;
            }
        }

        // Second pass, in plain index order, looks for a position that can take the character in
        // its waiting slot.
        for (int i = 0; i < positions.Length; i++)
        {
            if (!positions[i].canDoSetChara(script.CharaID))
            {
                continue;
            }

            if (positions[i].notHasCharaWaiting(script.CharaID))
            {
                positions[i].setAndStartMoveCharaWaiting(chara, charaID, goItemTransitPos);

                nowChooseChara = false;
                yield break;
            }
        }

        // When no item position has room, the interior is tried; success also resets the count.
        if (interiorManager.setChara(script))
        {
            nextInterior = 0;
            nowChooseChara = false;
            yield break;
        }

        // Last resort: the character walks the transit points, starting offset from the first by
        // startMoveOffset, then the noPosition points, and is destroyed once off screen.
        // goItemTransitPos must have at least one element.
        script.startMove(goItemTransitPos[0].transform.position + startMoveOffset);

        for (int i = 1; i < goItemTransitPos.Length; i++)
        {
            script.addNextPosition(goItemTransitPos[i].transform.position);
        }

        for (int i = 0; i < noPosition.Length; i++)
        {
            script.addNextPosition(noPosition[i].transform.position);
        }

        script.outOfScreenDestroyChara();

        nowChooseChara = false;

        yield break;
    }

    public void goFinishPosition(GameObject _chara, int positionID, bool isMoveFinish)
    {
        chara charaScript = _chara.GetComponent<chara>();

        // With isMoveFinish the whole queued route is dropped and the walk restarts at the first
        // finish point. Otherwise only the first finish point goes through
        // clearNextLastAndAddPosition and the rest are appended.
        if (isMoveFinish)
        {
            charaScript.clearAllNextPosition();

            for (int i = 0; i < positions[positionID].finishTransitPos.Length; i++)
            {
                if (i == 0)
                {
                    charaScript.startMove(positions[positionID].finishTransitPos[i].transform.position);
                }
                else
                {
                    charaScript.addNextPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
            }
        }
        else
        {
            for (int i = 0; i < positions[positionID].finishTransitPos.Length; i++)
            {
                if (i == 0)
                {
                    charaScript.clearNextLastAndAddPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
                else
                {
                    charaScript.addNextPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
            }
        }

        charaScript.outOfScreenDestroyChara();
    }

    public void showCanDoSetItemPos(int _itemID)
    {
        itemID = _itemID;

        // itemID is already -1 here, so no position is shown.
        if (itemID == -1)
        {
            Debug.LogError("field_itemManager itemIDが-1だよ。");
            return;
        }

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].showEnablePosition();
        }
    }

    public void hideCanDoSetItemPos()
    {
        itemID = -1;

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].hideEnablePosition();
        }
    }

    public void disableItemPos(int _itemID)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            // Only the first position holding the item is disabled, with OnSetItem reporting it as
            // not set.
            if (positions[i].hasItemID(_itemID))
            {
                OnSetItem(false, _itemID);

                positions[i].disableItem(_itemID);

                soundManager.instance.PlaySe("disable_item", soundManger_clipState.SE);
                break;
            }
        }
    }

    public void setItemComplete(bool isSet, int itemID)
    {
        if (OnSetItem != null)
        {
            OnSetItem(isSet, itemID);
        }

        if (isSet)
        {
            hideCanDoSetItemPos();
        }
    }

    public void clickStoreBtnEvent()
    {
        // Runs only while an item is being placed: reports it as not set, marks it DISABLE in the
        // save and hides the markers.
        if (itemID > -1 && OnSetItem != null)
        {
            OnSetItem(false, itemID);

            dataManager.instance.saveObj.itemSituation[itemID] = itemSituation.DISABLE;

            hideCanDoSetItemPos();
        }
    }
}
