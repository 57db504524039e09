/*
 * Forwards the store button's click to OnClickStoreBtn. The event starts with an empty handler, so
 * raising it needs no null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メイン画面のボタン
/// </summary>
public class mainBtns : MonoBehaviour
{
    public event Action OnClickStoreBtn = () => { };

    [SerializeField]
    private Button storeBtn;

    void Awake()
    {
        storeBtn.onClick.AddListener(() => OnClickStoreBtn());
    }
}
