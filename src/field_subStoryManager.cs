/*
 * Announces and records sub stories that unlock when a character is newly shown or a character,
 * item or interior is bought. Awake subscribes both game events to one handler, which looks the
 * pair up in a fixed table and, on a match, starts a coroutine that shows a popup and then saves
 * the story id.
 */
using UnityEngine;
using System.Collections.Generic;

public class field_subStoryManager : MonoBehaviour
{
    private class subStory
    {
        public contentsType contentsType;
        public int id;
        public int subStoryID;

        public subStory(contentsType contentsType, int id, int subStoryID)
        {
            this.contentsType = contentsType;
            this.id = id;
            this.subStoryID = subStoryID;
        }
    }

    [SerializeField]
    private showSubStoryPopUp showSubStoryPopUp;

    /// <summary>
    /// Maps a contents type and id to a sub story id; pairs not listed unlock nothing. For example,
    /// buying item 8 unlocks sub story 3. FindIndex takes the first match, so a repeated pair would
    /// only ever yield its first entry.
    /// </summary>
    private readonly List<subStory> SUB_STORY_IDX = new List<subStory>()
    {
        new subStory(contentsType.item, 3, 1),
        new subStory(contentsType.interior, 2, 2),
        new subStory(contentsType.item, 8, 3),
        new subStory(contentsType.chara, 10, 5),
        new subStory(contentsType.item, 11, 6),
        new subStory(contentsType.item, 12, 8),
        new subStory(contentsType.item, 20, 9),
        new subStory(contentsType.chara, 12, 10),
        new subStory(contentsType.chara, 14, 11),
        new subStory(contentsType.item, 17, 12),
    };

    void Awake()
    {
        // newEvent only forwards characters being shown, while buyEvent forwards every purchase
        // unfiltered.
        gameManager.instance.newEvent.AddListener(delegate(contentsType type, int id, bool isShow)
        {
            if (isShow && type == contentsType.chara)
            {
                subStoryEvent(type, id);
            }
        });

        gameManager.instance.buyEvent.AddListener(subStoryEvent);
    }

    private void subStoryEvent(contentsType type, int id)
    {
        if (type == contentsType.chara || type == contentsType.item || type == contentsType.interior) { } else { return; }

        int resultIdx = SUB_STORY_IDX.FindIndex(x => x.contentsType == type && x.id == id);
        if (resultIdx > -1)
        {
            StartCoroutine(_subStoryEvent(resultIdx));
        }
    }

    private System.Collections.IEnumerator _subStoryEvent(int resultIdx)
    {
        _showSubStoryPopUp(SUB_STORY_IDX[resultIdx].subStoryID);
        yield return new WaitForEndOfFrame(); // NOTE: 入手演出と重ならないように伸ばした（２重ポップアップだけでなく音も重なることを避ける）
        // The save runs after the end-of-frame wait, so the popup is already up when the data
        // changes.
        dataManager.instance.addItemData(contentsType.subStory, SUB_STORY_IDX[resultIdx].subStoryID);
    }

    private void _showSubStoryPopUp(int storyID)
    {
        // The number shown is storyID + 1, so sub story 3 reads as 4.
        showSubStoryPopUp.setUpAndShow(
        nekoLangs.COMENT_UNLOCK_SUB_STORY.load() + (storyID + 1) + nekoLangs.COMENT_UNLOCK_STORY_END.load(),
        () =>
        {
            gameManager.instance.showSubStory(storyID);
            showSubStoryPopUp.hide();
        },
        null);
    }
}
