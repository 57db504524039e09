using System.Collections;
using UnityEngine;

/// <summary>
/// チラシをまくと、しばらくの間ねこがやってくる。来たねこは field_itemManager が遊び場所に連れて行く
/// </summary>
public class clickAddChara : MonoBehaviour
{
    [SerializeField]
    private field_itemManager itemManager;
    [SerializeField]
    private GameObject charaPrefab;
    [SerializeField]
    private Transform spawnPos;
    // 部屋に入ってくる道
    [SerializeField]
    private GameObject[] goItemTransitPos;

    // ねこが来る秒数(チラシの種類ごと)と間隔
    [SerializeField]
    private float freeSpawnSeconds = 30f;
    [SerializeField]
    private float buySpawnSeconds = 60f;
    [SerializeField]
    private float spawnInterval = 5f;

    public bool isStartAutoSpown { get; private set; }

    private Coroutine spawnCoroutine;
    private int orderLayer;
    private static readonly System.Random random = new System.Random();

    public void startCountDown(flyerType type)
    {
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
        }
        spawnCoroutine = StartCoroutine(spawn(type == flyerType.free ? freeSpawnSeconds : buySpawnSeconds));
    }

    IEnumerator spawn(float seconds)
    {
        isStartAutoSpown = true;
        var wait = new WaitForSeconds(spawnInterval);

        for (float time = 0; time < seconds; time += spawnInterval)
        {
            addChara();
            yield return wait;
        }

        isStartAutoSpown = false;
        spawnCoroutine = null;
    }

    /// <summary>
    /// 呼べるねこ(setPositionCanDoCharaID)から一匹。まだ持っていないねこは来た時に仲間になる
    /// </summary>
    void addChara()
    {
        var canDo = dataManager.instance.saveObj.setPositionCanDoCharaID;
        int charaID = canDo[random.Next(canDo.Count)];

        GameObject obj = Instantiate(charaPrefab, spawnPos.position, Quaternion.identity);
        obj.GetComponent<chara>().CharaID = charaID;

        dataManager.instance.addItemData(contentsType.chara, charaID);

        StartCoroutine(itemManager.setCharaAndMoveToPosition(obj, charaID.ToString("00"), orderLayer++, goItemTransitPos));
    }
}
