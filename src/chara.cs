using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 部屋にやってくるねこ。道順(fieldPosManager)に沿って歩く
/// </summary>
public class chara : MonoBehaviour
{
    // 目的地に着いた時(道順を歩ききった時)
    public event Action OnEndMove = () => { };

    [SerializeField]
    private SpriteRenderer render;
    [SerializeField]
    private float speed = 3f;

    public int CharaID { get; set; }

    private List<Vector2> nextPositions = new List<Vector2>();
    private bool isOutOfScreenDestroy;

    void Awake()
    {
        gameManager.instance.myUpdate.AddListener(myUpdate);
    }

    void Start()
    {
        render.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[CharaID].walkImgName[0]);
    }

    void OnDestroy()
    {
        gameManager.instance.myUpdate.RemoveListener(myUpdate);
    }

    /// <summary>
    /// 歩き直す。今の道順は捨てる
    /// </summary>
    public void startMove(Vector3 pos)
    {
        nextPositions.Clear();
        nextPositions.AddRange(fieldPosManager.instance.getNextPoss(transform.position, pos, Vector2.zero));
    }

    /// <summary>
    /// 道順の最後に足す
    /// </summary>
    public void addNextPosition(Vector3 pos)
    {
        Vector2 from = nextPositions.Count > 0 ? nextPositions[nextPositions.Count - 1] : (Vector2)transform.position;
        nextPositions.AddRange(fieldPosManager.instance.getNextPoss(from, pos, Vector2.zero));
    }

    public void clearAllNextPosition()
    {
        nextPositions.Clear();
    }

    /// <summary>
    /// 道順の最後(今の目的地)を差し替える
    /// </summary>
    public void clearNextLastAndAddPosition(Vector3 pos)
    {
        if (nextPositions.Count > 0)
        {
            nextPositions.RemoveAt(nextPositions.Count - 1);
        }
        addNextPosition(pos);
    }

    /// <summary>
    /// 道順を歩ききって、画面の外にいたら消える
    /// </summary>
    public void outOfScreenDestroyChara()
    {
        isOutOfScreenDestroy = true;
    }

    void myUpdate()
    {
        if (nextPositions.Count == 0)
        {
            return;
        }

        Vector2 target = nextPositions[0];
        Vector2 now = transform.position;
        float step = speed * Time.deltaTime;

        if (Vector2.Distance(now, target) > step)
        {
            transform.position = now + (target - now) / Vector2.Distance(now, target) * step;
            return;
        }

        transform.position = target;
        nextPositions.RemoveAt(0);

        if (nextPositions.Count > 0)
        {
            return;
        }

        if (isOutOfScreenDestroy)
        {
            Vector3 view = Camera.main.WorldToViewportPoint(transform.position);
            if (view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1)
            {
                Destroy(gameObject);
                return;
            }
        }

        OnEndMove();
    }
}
