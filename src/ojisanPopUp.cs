/*
 * Runs the paid automatic feeding timer for the ojisan character. The timer is shown in a purchase
 * popup and also settles time that passed while the app was closed. Awake sizes the price cache
 * and fills the button labels, then Start wires the click handlers and calls loadTimer(true).
 * loadTimer pays out for whole plates served offline and restarts the countdown. A purchase goes
 * through startAutoSetFood, whose coroutine counts systemSaveObj.autoSetFoodTime down once per
 * second. The game's stop-time event pauses and resumes that same enumerator.
 */
using valsara.common;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ojisanPopUp : MonoBehaviour {

    [SerializeField]
    private btnStatus[] btns;
    /// <summary>
    /// Last price written to each button label. It starts all zero, so a button whose computed
    /// price is also zero never gets its label text set.
    /// </summary>
    private int[] btnPrices;
    [SerializeField]
    private field_ojisan fieldOjisan;
    [SerializeField]
    private GameObject objWrap;
    [SerializeField]
    [Space(10)]
    private Button closeBtn;
    [SerializeField]
    private animateMenuPanels menu;
    [SerializeField]
    private ojisanStatusUI statusUI;

    static readonly int ONCE_EAT_TIME = 15;

    private Coroutine moveCharaCorutine;
    /// <summary>
    /// Kept next to the Coroutine handle so stopTime can stop and later restart the same enumerator
    /// and continue from where it paused.
    /// </summary>
    IEnumerator moveCharaIenumrator;

    #region init

    void Awake() {
        btnPrices = new int[btns.Length];
        loadBtnTxt();
    }

    // Use this for initialization
    void Start () {

        fieldOjisan.OnClick += clickOjisan;
        closeBtn.onClick.AddListener(() => {
            pageSetActive(false);
        });
        for (int i=0;i< btns.Length;i++){
            int idx = i;
            btns[i].btn.onClick.AddListener(() => {
                clickBtn(idx);
            });
        }

        gameManager.instance.stopTimeEvent.AddListener(stopTime);
        loadTimer(true);
    }

    void OnApplicationPause(bool pause) {
        if (!pause) {
            // On resume, only time elapsed while paused is settled. The coroutine is not restarted
            // here, so it keeps counting from its own state.
            loadTimer(false);
        }
    }

    private void loadTimer(bool isFirstLoad = false) {

        if (dataManager.instance.systemSaveObj.autoSetFoodTime > 0) {

            // Elapsed seconds are capped at the remaining auto-feed time, so credit never exceeds
            // what was bought.
            int sec = Mathf.Clamp(gameManager.instance.closeToOpenSeconds, 0, dataManager.instance.systemSaveObj.autoSetFoodTime);
            // Plates served is the elapsed time divided by one full serve cycle. For example, 100
            // s with EatTime 5 gives 100 / (15 + 5) = 5 plates.
            int n = Mathf.RoundToInt(sec / (ONCE_EAT_TIME + fieldSean.instance.EatTime));

            if (n > 0) {

                yesNobox.instance.setText(string.Format("おじさんのエサやり報告\n<size=20>{0}</size>皿\nの料理を提供しました", n), "閉じる");
                yesNobox.instance.setActive(true);
                // For 5 plates and a food money value of 10, this gives 5 * 2 * (10 / 2) = 50
                // coins.
                int money = Mathf.RoundToInt(n * 2  * (dataManager.instance.foodState.param[fieldSean.instance.SetFoodManager.FoodID].money / 2));
                gameManager.instance.addAndShowMoney(money);

                dataManager.instance.systemSaveObj.autoSetFoodTime -= sec;
                dataManager.instance.checkLevelUp(levelDataGoal.chara, n*2, true);
                dataManager.instance.checkLevelUp(levelDataGoal.food, n, true);
            }

            if (isFirstLoad) {
                // Resumes with whatever time is left after settlement. If that is 0, the coroutine
                // skips its loop and finishes at once, stopping the animation and saving.
                startAutoSetFood(dataManager.instance.systemSaveObj.autoSetFoodTargetIdx, dataManager.instance.systemSaveObj.autoSetFoodTime);
            }
        }
    }

    private void clickOjisan() {
        pageSetActive(true);
    }

    private void clickBtn(int idx) {

        // Ignores purchases while feeding is already running.
        if (fieldOjisan.isAnimate) { return; }

        if (btnPrices[idx] > gameManager.instance.money) {
            menu.showMoneyRecommend();
            return;
        }

        soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
        gameManager.instance.addAndShowMoney(-btnPrices[idx]);
        // Button times are in minutes, and the countdown runs in seconds.
        startAutoSetFood(idx, btns[idx].time * 60);
    }

    public void startAutoSetFood(int idx, int time) {
        pageSetActive(false);
        fieldOjisan.animate(true);
        // Replaces any running countdown so two coroutines never decrement the same saved timer.
        if (moveCharaCorutine != null) {
            StopCoroutine(moveCharaCorutine);
        }
        moveCharaCorutine = StartCoroutine( moveCharaIenumrator = autoSetFood(idx,time));
    }

    IEnumerator autoSetFood(int idx, int time) {

        // Writes the target and time into save data first, so an offline settlement can pick up
        // this run later.
        dataManager.instance.systemSaveObj.autoSetFoodTargetIdx = idx;
        dataManager.instance.systemSaveObj.autoSetFoodTime = time;
        statusUI.startTimer();

        var secondInterval = new WaitForSeconds(1f);

        fieldSean.instance.SetFoodManager.ifNotHasFoodAdd();

        // The remaining time is read from save data on every pass, so loadTimer's subtraction also
        // shortens this loop.
        while (0 < dataManager.instance.systemSaveObj.autoSetFoodTime) {
            yield return secondInterval;
            dataManager.instance.systemSaveObj.autoSetFoodTime--;
        }

        fieldOjisan.animate(false);
        fieldSean.instance.SetFoodManager.stopIfNotHasFoodAdd();
        moveCharaCorutine = null;
        moveCharaIenumrator = null;
        dataManager.instance.saveSystemData();
        yield break;
    }

    void stopTime(bool isStop) {
        // Does nothing when no countdown is running. Otherwise it pauses or resumes by stopping or
        // restarting the stored enumerator.
        if ((moveCharaIenumrator == null) || (moveCharaCorutine == null)) {return;}
        if (isStop)
            StopCoroutine(moveCharaIenumrator);
        else
            StartCoroutine(moveCharaIenumrator);
    }

    public void pageSetActive(bool isActive) {

        if (isActive) {
            loadBtnTxt();
            objWrap.SetActive(true);
        } else {
            objWrap.SetActive(false);
        }
    }

    private void loadBtnTxt() {

        int[] newPrices = new int[btns.Length];

        for (int i = 0; i < btns.Length; i++){

            // Price scales with the table count. For example, a base price of 100 with 3 tables
            // costs 300.
            newPrices[i] = btns[i].price * dataManager.instance.saveObj.tableCount;

            // The label is rewritten only when the price actually changed.
            if (newPrices[i] != btnPrices[i]) {
                btnPrices[i] = newPrices[i];
                btns[i].txtRender.text = string.Format("{0}分 {1:#,0}コイン",btns[i].time, btnPrices[i]);
            }
        }
    }

    #endregion

    [Serializable]
    public struct btnStatus {
        public int price;
        public int time;
        [Space(10)]
        public Button btn;
        public Text txtRender;
    }

}
