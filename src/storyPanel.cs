/*
 * Main-story list panel built on menuPanel. Awake numbers each icon by its array position and
 * listens to newEvent. Start shows an icon for each story in the saved hasStory map, where true
 * means unread. Opening an unread story raises newEvent with false. For main stories, newIconEvent
 * then clears the flag and removes child objects tagged "new", while newEvent with true reveals an
 * icon with a new badge.
 */
using System.Linq;
using UnityEngine;
using valsara.inDirectoryCreateScriptable;

/// <summary>
/// お話の一覧(本編)。番外編のページ(subStoryPanel)と重ねて出す
/// </summary>
public class storyPanel : menuPanel
{
    public storyPanelIcons[] storyPrefab;

    public override void Awake()
    {
        base.Awake();

        for (int i = 0; i < storyPrefab.Length; ++i)
        {
            // myID has to equal the story id, because hasStory keys and showIcon both index this
            // array by id.
            storyPrefab[i].myID = i;
            storyPrefab[i].tapIcon.AddListener(clickIcon);
        }

        gameManager.instance.newEvent.AddListener(newIconEvent);
    }

    void Start()
    {
        foreach (int itemKey in dataManager.instance.saveObj.hasStory.Keys)
        {
            showIcon(itemKey, dataManager.instance.saveObj.hasStory[itemKey]);
        }
    }

    // 解放されたお話のアイコン。まだ読んでいなければ new を付ける
    void showIcon(int id, bool isNew)
    {
        sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.story, "iconMain");
        // Icon sprites are named by id plus one, so story 0 uses the sprite "1". First throws if
        // that name is missing.
        storyPrefab[id].ItemSprite.sprite = iconSprites.sprites.First(x => x.name == (id + 1).ToString());
        storyPrefab[id].btn.interactable = true;

        if (isNew)
        {
            Instantiate(fieldSean.instance.newIconPanel, storyPrefab[id].gameObject.transform, false);
        }
    }

    void clickIcon(menuPanelIcons icon)
    {
        admobManager.instance.bannerSetActive(false);

        gameManager.instance.showStory(icon.myID);
        if (dataManager.instance.saveObj.hasStory[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.story, icon.myID, false);
        }
    }

    /// <summary>
    /// 番外編を開く。まだ読んでいなければ new を外す
    /// </summary>
    public void showSubStory(int id)
    {
        gameManager.instance.showSubStory(id);
        if (dataManager.instance.saveObj.hasSubStory[id])
        {
            gameManager.instance.newEvent.Invoke(contentsType.subStory, id, false);
        }
    }

    void newIconEvent(contentsType type, int id, bool isShow)
    {
        if (type != contentsType.story)
        {
            return;
        }

        if (isShow)
        {
            showIcon(id, true);
            return;
        }

        dataManager.instance.saveObj.hasStory[id] = false;
        foreach (Transform child in storyPrefab[id].gameObject.transform)
        {
            if (child.tag == "new")
            {
                Destroy(child.gameObject);
            }
        }
    }
}
