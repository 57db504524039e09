using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using valsara.itemState;

/// <summary>
/// アイテムを置く場所。ねこが一匹遊んで、もう一匹が待てる。遊び終わるとごはんを一口食べてコインを置いていく
/// </summary>
public class field_itemPosition : MonoBehaviour, IPointerClickHandler
{
    public int positionID { get; set; }

    [SerializeField]
    private field_itemManager itemManager;
    [SerializeField]
    private SpriteRenderer itemRender;
    // アイテムを置ける場所の印
    [SerializeField]
    private GameObject enableMark;
    [SerializeField]
    private Transform playPos;
    [SerializeField]
    private Transform waitPos;
    [SerializeField]
    private field_itemPosCoin coin;
    // コインが飛んでいく先(ビューポート座標)
    [SerializeField]
    private Vector2 scorePos = new Vector2(0.1f, 0.95f);

    // 帰り道
    public GameObject[] finishTransitPos;

    /// <summary>
    /// -1 means no item is placed here. hasItemID, showEnablePosition and canDoSetChara all test
    /// against it.
    /// </summary>
    private int itemID = -1;
    private GameObject playChara;
    private GameObject waitChara;
    private Coroutine playCoroutine;

    public void setItem(int itemID)
    {
        this.itemID = itemID;
        itemRender.sprite = dataManager.instance.loadSprite(contentsType.item, dataManager.instance.itemState.param[itemID].spriteImg);

        var save = dataManager.instance.saveObj;
        // hasItemPos is keyed by position. disableItem removes this key again.
        save.hasItemPos[positionID] = itemID;
        save.itemSituation[itemID] = itemSituation.SET;

        // このアイテムで遊ぶねこが呼べるようになる
        foreach (var charaID in dataManager.instance.itemState.param[itemID].playCharaID)
        {
            // The Contains check keeps each chara ID only once, even when several placed items
            // list the same chara.
            if (!save.setPositionCanDoCharaID.Contains(charaID))
            {
                save.setPositionCanDoCharaID.Add(charaID);
            }
        }
    }

    public bool hasItemID(int itemID)
    {
        // The > -1 test keeps an empty position from matching a call with -1, so disableItem(-1)
        // does nothing.
        return this.itemID > -1 && this.itemID == itemID;
    }

    /// <summary>
    /// アイテムをしまう。ここにいるねこは帰る
    /// </summary>
    public void disableItem(int itemID)
    {
        if (!hasItemID(itemID))
        {
            return;
        }

        this.itemID = -1;
        itemRender.sprite = null;
        dataManager.instance.saveObj.hasItemPos.Remove(positionID);
        dataManager.instance.saveObj.itemSituation[itemID] = itemSituation.DISABLE;

        // The play coroutine is stopped before the charas are sent home. Otherwise play() would
        // later send the same chara away again and pay coins for it.
        if (playCoroutine != null)
        {
            StopCoroutine(playCoroutine);
            playCoroutine = null;
        }
        // Both slots are sent home before being cleared, so no chara is left standing at an empty
        // position.
        foreach (var chara in new[] { playChara, waitChara })
        {
            if (chara != null)
            {
                itemManager.goFinishPosition(chara, positionID, false);
            }
        }
        playChara = null;
        waitChara = null;
    }

    public void showEnablePosition()
    {
        enableMark.SetActive(itemID == -1);
    }

    public void hideEnablePosition()
    {
        enableMark.SetActive(false);
    }

    // 置ける印が出ている時にタップしたら、ここに置く
    public void OnPointerClick(PointerEventData eventData)
    {
        // A tap counts only while the mark is shown. An itemManager.itemID of -1 means no item is
        // being held for placing.
        if (!enableMark.activeSelf || itemManager.itemID == -1)
        {
            return;
        }

        int setItemID = itemManager.itemID;
        setItem(setItemID);
        itemManager.setItemComplete(true, setItemID);
    }

    public bool canDoSetChara(int charaID)
    {
        return itemID > -1 && dataManager.instance.itemState.param[itemID].playCharaID.Contains(charaID);
    }

    /// <summary>
    /// The charaID argument is not used. The result depends only on whether the play slot is free.
    /// </summary>
    public bool notHasChara(int charaID)
    {
        return playChara == null;
    }

    public bool notHasCharaWaiting(int charaID)
    {
        return waitChara == null;
    }

    public void setAndStartMoveChara(GameObject chara, string charaID, GameObject[] transitPos)
    {
        playChara = chara;
        // Play starts only when the chara reaches playPos. The handle is kept so disableItem and
        // destroyChara can stop it.
        walk(chara, transitPos, playPos.position, () => playCoroutine = StartCoroutine(play()));
    }

    public void setAndStartMoveCharaWaiting(GameObject chara, string charaID, GameObject[] transitPos)
    {
        waitChara = chara;
        walk(chara, transitPos, waitPos.position, null);
    }

    void walk(GameObject chara, GameObject[] transitPos, Vector3 goal, Action onArrive)
    {
        var script = chara.GetComponent<chara>();
        // With no transit points the chara walks straight to the goal. With two it goes t0, then
        // t1, then the goal.
        script.startMove(transitPos.Length > 0 ? transitPos[0].transform.position : goal);
        for (int i = 1; i < transitPos.Length; i++)
        {
            script.addNextPosition(transitPos[i].transform.position);
        }
        if (transitPos.Length > 0)
        {
            script.addNextPosition(goal);
        }

        if (onArrive != null)
        {
            // The handler removes itself on the first OnEndMove, so onArrive runs once even if the
            // chara moves again later.
            Action arrive = null;
            arrive = () =>
            {
                script.OnEndMove -= arrive;
                onArrive();
            };
            script.OnEndMove += arrive;
        }
    }

    /// <summary>
    /// PlayTime 秒遊んだら、一口食べてコインを置いて帰る。待っているねこが次に遊ぶ
    /// </summary>
    IEnumerator play()
    {
        yield return new WaitForSeconds(fieldSean.instance.PlayTime);

        // If no plate has food, the chara still leaves but nothing is paid.
        var food = fieldSean.instance.SetFoodManager.eat();
        if (food != null)
        {
            pay(food.Money, 1);
        }

        itemManager.goFinishPosition(playChara, positionID, true);
        playChara = null;
        // The handle is cleared before the waiting chara moves up, because its arrival starts a
        // new play coroutine.
        playCoroutine = null;

        if (waitChara != null)
        {
            // The waiting chara already stands at waitPos, so an empty transit list walks it
            // straight to playPos.
            setAndStartMoveChara(waitChara, string.Empty, new GameObject[0]);
            waitChara = null;
        }
    }

    /// <summary>
    /// 閉じていた間(起動時)に遊んでいったねこの分のコイン
    /// </summary>
    public void beforeHasLoadCharaPriceCount(int count)
    {
        // Pays count times at the money of the current food. A count of 0 or less pays nothing.
        pay(nowFoodMoney(), count);
    }

    /// <summary>
    /// 閉じていた間にここのねこは帰った。その分のコインを払って、使った回数を返す
    /// </summary>
    public int destroyChara(int remaining)
    {
        // playChara comes before waitChara, so remaining 1 removes the playing chara and moves the
        // waiting one up. A negative remaining takes none.
        var charas = new[] { playChara, waitChara }.Where(x => x != null).Take(Math.Max(0, remaining)).ToArray();

        foreach (var chara in charas)
        {
            Destroy(chara);
        }
        // The coroutine is stopped before the reference is cleared, so play() never acts on a
        // destroyed chara.
        if (playCoroutine != null && charas.Contains(playChara))
        {
            StopCoroutine(playCoroutine);
            playCoroutine = null;
        }
        if (charas.Contains(playChara)) playChara = null;
        if (charas.Contains(waitChara)) waitChara = null;
        if (playChara == null && waitChara != null)
        {
            setAndStartMoveChara(waitChara, string.Empty, new GameObject[0]);
            waitChara = null;
        }

        if (charas.Length > 0)
        {
            pay(nowFoodMoney(), charas.Length);
        }
        // The returned count lets the caller take it off its remaining total.
        return charas.Length;
    }

    int nowFoodMoney()
    {
        return dataManager.instance.foodState.param[fieldSean.instance.SetFoodManager.FoodID].money;
    }

    void pay(int money, int count)
    {
        if (count <= 0)
        {
            return;
        }

        // One coin object is reused. Each payment moves it back here and flies it to scorePos.
        coin.transform.position = transform.position;
        coin.gameObject.SetActive(true);
        coin.moveToPos(scorePos);

        // For example, money 30 and count 3 adds 90 coins and advances the chara goal by 3.
        gameManager.instance.addAndShowMoney(money * count);
        dataManager.instance.checkLevelUp(levelDataGoal.chara, count, true);
    }
}
