using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 部屋(フィールド)の設定と共通の素材
/// </summary>
public class fieldSean : MonoBehaviour
{
    public static fieldSean instance { get; private set; }

    // はじめのキャラのスプライト
    public Sprite[] defaultCharaIdle;
    public Sprite[] defaultCharaWalk;
    public Sprite[] defaultCharaWalkBack;
    public Sprite[] defaultCharaEat;

    // レベルパネルのスプライト
    public Sprite[] levelPanelSprite;

    // 「new」のバッジ(tag は new)
    public GameObject newIconPanel;

    // 部屋の設定=====
    public int CTP_playItemCount;           // 起動時に遊び終わっていたことにする回数
    public int PlayTime = 20;               // アイテムで遊ぶ秒数
    public int EatTime = 15;                // 一皿食べる秒数
    public int PlayInteriorTime = 10;       // インテリアで遊ぶ秒数
    public float GostMoveSpeed = 4f;        // おばけの速さ
    public int soonMaxCharaCount = 8;       // これ以上いると部屋がいっぱいになりそう

    public field_setFood SetFoodManager;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 部屋がねこでいっぱいになりそうか
    /// </summary>
    public bool isSoonMaxChara()
    {
        return GameObject.FindGameObjectsWithTag("chara").Length >= soonMaxCharaCount;
    }

    /// <summary>
    /// 秒数待ってから実行
    /// </summary>
    public IEnumerator delay(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
