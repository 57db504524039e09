/*
 * Shows one story page at a time. setStoryAndShow filters the main or sub story table to the rows
 * with the given id, keeping their order, and opens the first. Each tap advances one page until
 * the last, where the back and share buttons appear. Taps on the last page do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// お話のページめくり。タップで次のページ、最後のページで戻るボタンとシェアボタンを出す
/// </summary>
public class storyBord_view : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private storyBord bord;
    [SerializeField]
    private storyBord_contents contents;

    private List<osumousan_main.Param> pages = new List<osumousan_main.Param>();
    private int pageIdx;
    private contentsType storyType;

    public void setStoryAndShow(int id, contentsType storyType)
    {
        this.storyType = storyType;
        var story = storyType == contentsType.story ? dataManager.instance.mainStory : dataManager.instance.subStory;
        pages = story.param.Where(x => x.id == id).ToList();
        pageIdx = 0;
        showPage();
    }

    void showPage()
    {
        // Needs at least one row with that id, because an empty list puts pages[0] out of range.
        var page = pages[pageIdx];
        contents.setContents(page.txt, dataManager.instance.loadSprite(storyType, page.img), page.who, page.balloonType, page.speed);

        if (pageIdx == pages.Count - 1)
        {
            bord.backBtnShow();
            bord.shareBtnSetActive(true);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (pageIdx < pages.Count - 1)
        {
            pageIdx++;
            showPage();
        }
    }
}
