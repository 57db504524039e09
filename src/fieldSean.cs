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

    void Awake()
    {
        instance = this;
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
