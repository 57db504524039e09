/*
 * Swaps which of two overlapping panels is drawn on top: either button moves one panel to the
 * start of its sibling list, which draws it behind the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class changePanelDepth : MonoBehaviour {

    [SerializeField]
    GameObject wrap1;
    [SerializeField]
    Button wrap1Btn;
    [SerializeField]
    GameObject wrap2;
    
    [SerializeField]
    Button wrap2Btn;

    /// <summary>
    /// Tracks which panel is in front; it starts at 1, so the first click moves wrap1 back and
    /// reveals wrap2.
    /// </summary>
    int nowPanel = 1;


    void Awake()
    {
        wrap1Btn.onClick.AddListener(clickBtn);
        wrap2Btn.onClick.AddListener(clickBtn);
    }

    void clickBtn() {
        if (nowPanel == 2) {
            wrap2.transform.SetAsFirstSibling();
            nowPanel = 1;
        }
        else {
            wrap1.transform.SetAsFirstSibling();
            nowPanel = 2;
        }
    }


}
