using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューのパネルを開け閉めする。ショップはメインのショップボタンで開く
/// </summary>
public class animateMenuPanels : MonoBehaviour
{
    [SerializeField]
    private mainBtns mainBtn;
    [SerializeField]
    private menuPanel storePanel;
    // コインを買うパネル
    [SerializeField]
    private menuPanel coinPanel;
    // openBtns[i] で panels[i] を開く(ショップとコインのパネルも panels に入れる)
    [SerializeField]
    private Button[] openBtns;
    [SerializeField]
    private menuPanel[] panels;

    void Awake()
    {
        mainBtn.OnClickStoreBtn += () => open(storePanel);

        for (int i = 0; i < openBtns.Length; i++)
        {
            var panel = panels[i];
            openBtns[i].onClick.AddListener(() => open(panel));
        }
    }

    /// <summary>
    /// 一つだけ開く
    /// </summary>
    void open(menuPanel panel)
    {
        foreach (var other in panels)
        {
            if (other != panel) other.close();
        }

        panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// コインが足りない。持っているコインを知らせて、コインのパネルをすすめる
    /// </summary>
    public void showMoneyRecommend()
    {
        yesNobox.instance.setText(nekoLangs.YOU_HAVE_COINS_1.load() + gameManager.instance.money.ToString("#,0") + nekoLangs.YOU_HAVE_COINS_2.load(),
            nekoLangs.YOU_HAVE_COINS_YES.load(), nekoLangs.YOU_HAVE_COINS_NO.load());
        yesNobox.instance.setEvent(() => open(coinPanel));
        yesNobox.instance.setActive(true);
    }
}
