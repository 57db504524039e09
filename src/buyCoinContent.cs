using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コインのパックを一つ。ボタンを押すと自分の番号を知らせる
/// </summary>
public class buyCoinContent : MonoBehaviour
{
    public int myID;
    public Action<int> btnClickAction = (id) => { };
    public Text itemNameTxt;
    public Text itemPriceTxt;
    public GameObject loading;
    public Button btn;

    void Awake()
    {
        btn.onClick.AddListener(() => btnClickAction(myID));
    }
}
