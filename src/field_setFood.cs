using System.Linq;
using UnityEngine;
using valsara.itemState;

/// <summary>
/// テーブルとお皿(field_food)の管理。ごはんの種類、テーブルの数、おじさんの自動ごはん
/// </summary>
public class field_setFood : MonoBehaviour
{
    // tables[i] がテーブル i+1 個目。お皿はその子
    [SerializeField]
    private GameObject[] tables;

    private field_food[] foods;

    // 自動でごはんを足すか
    private bool isAutoAdd;

    public int FoodID { get; private set; }

    void Awake()
    {
        // Passing true also collects plates on hidden tables. This must fill foods before setFood
        // below loops over it.
        foods = tables.SelectMany(x => x.GetComponentsInChildren<field_food>(true)).ToArray();

        for (int i = 0; i < foods.Length; i++)
        {
            var food = foods[i];
            food.myposition = i;
            // food is a fresh local on each pass, so each listener refills its own plate.
            food.emptyFoodEvent.AddListener(() => addIfAuto(food));
        }

        // 最後に買ったごはん(持っている中で一番大きいID)を出す
        setFood(dataManager.instance.saveObj.foodSituation.Where(x => x.Value != itemSituation.SALE).Select(x => x.Key).DefaultIfEmpty(0).Max());
        setTable(dataManager.instance.saveObj.tableCount, false);
    }

    /// <summary>
    /// テーブルの数を変える。買った時はレベルの条件も進める
    /// </summary>
    public void setTable(int count, bool isBuy)
    {
        for (int i = 0; i < tables.Length; i++)
        {
            // For example, count 2 shows tables[0] and tables[1]. A count above tables.Length
            // shows them all.
            tables[i].SetActive(i < count);
        }

        dataManager.instance.saveObj.tableCount = count;

        if (isBuy)
        {
            dataManager.instance.checkLevelUp(levelDataGoal.table, count, false);
        }
    }

    /// <summary>
    /// 全部のお皿のごはんを変える
    /// </summary>
    public void setFood(int foodID)
    {
        FoodID = foodID;

        for (int i = 0; i < foods.Length; i++)
        {
            foods[i].setFoodID(foodID);
        }
    }

    /// <summary>
    /// ねこが一口食べる。ごはんのあるお皿を返す(なければnull)
    /// </summary>
    public field_food eat()
    {
        foreach (var food in foods)
        {
            // Plates on hidden tables and empty plates are skipped. The first remaining plate in
            // array order is eaten from.
            if (!food.gameObject.activeInHierarchy || !food.hasFood)
            {
                continue;
            }

            // A plate that eat() reports as empty is still returned, so the chara still pays for
            // this bite.
            if (!food.eat())
            {
                food.showEmptyFood();
            }
            return food;
        }
        return null;
    }

    /// <summary>
    /// 今から空いたお皿にごはんを足し続ける(今空いているお皿にも)
    /// </summary>
    public void ifNotHasFoodAdd()
    {
        // The flag is set before the loop, so plates that empty from now on are refilled by
        // addIfAuto as well.
        isAutoAdd = true;

        foreach (var food in foods)
        {
            if (food.gameObject.activeInHierarchy && !food.hasFood)
            {
                food.setFoodCount(2);
            }
        }
    }

    public void stopIfNotHasFoodAdd()
    {
        isAutoAdd = false;
    }

    void addIfAuto(field_food food)
    {
        if (!isAutoAdd || !food.gameObject.activeInHierarchy)
        {
            return;
        }

        // 空になった処理が終わってから足す
        StartCoroutine(fieldSean.instance.delay(0, () =>
        {
            // The flag is checked again because stopIfNotHasFoodAdd may run before the delayed
            // refill does.
            if (isAutoAdd)
            {
                food.setFoodCount(2);
            }
        }));
    }
}
