/*
 * Shows one character's sprite animation at a fixed spot inside an interior, then reports when
 * that character's time there is over. setUp stores the interior and side (left, right or bottom).
 * It then builds a map from character ID to the index of that character's entry, taken from the
 * entries on that side whose localPosition equals this spot's serialized ID. A caller checks
 * canDoSetChara, assigns a character with setCharaID, then calls startAnimation. That looks up the
 * entry, plays its sprites through the base class and starts a one-second countdown that raises
 * OnEndAnime. The game-wide stop-time event pauses and resumes that countdown, and resetChara
 * clears everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class field_interior_position : paraparaAnime
{
    public event System.Action<field_interior_position> OnEndAnime = (a) => { };

    private interiorType interiorType;
    private interiorPositionType positionType;

    [SerializeField]
    private int localPositonID;

    /// <summary>
    /// -1 marks the spot as empty; any ID of 0 or more counts as occupied.
    /// </summary>
    private int hasChara = -1;
    public bool HasChara { get { return hasChara >= 0; } }
    public void setCharaID(int charaID)
    {
        hasChara = charaID;
    }

    private Coroutine moveCharaCorutine;
    /// <summary>
    /// The enumerator is kept apart from the handle so stopTime can stop and restart the same
    /// iterator, which continues the countdown from where it paused instead of starting over.
    /// </summary>
    private System.Collections.IEnumerator moveCharaIenumrator;

    /// <summary>
    /// One cached one-second wait, reused on every tick of playChara.
    /// </summary>
    private WaitForSeconds waitTime = new WaitForSeconds(1);

    /// <summary>
    /// Index into interiorCharaPlaySprite.contents for this interior, set by setIdxAndCharaID and
    /// read by getData.
    /// </summary>
    private int interiorDataIdx;

    /// <summary>
    /// Key is the character ID, value is the index into the side's entry list. It stays empty until
    /// setUp runs.
    /// </summary>
    private Dictionary<int, int> idxAndCharaID = new Dictionary<int, int>();

    public bool canDoSetChara(int charaID)
    {
        // True only when the spot is empty, setUp found entries for it, and this character has one
        // of them.
        return hasChara == -1 && idxAndCharaID.Count > 0 && idxAndCharaID.ContainsKey(charaID);
    }

    public void setUp(interiorType interiorType, interiorPositionType positionType)
    {
        this.interiorType = interiorType;
        this.positionType = positionType;

        // setIdxAndCharaID switches on the positionType field, not a parameter, so the field must
        // be assigned first.
        idxAndCharaID = setIdxAndCharaID(this.interiorType, localPositonID);
    }

    public void destroyMe()
    {
        if (hasChara == -1)
        {
            return;
        }

        resetChara();
    }

    void Start()
    {
        // Registered here and removed in OnDestroy, so a destroyed spot gets no more stop-time
        // calls.
        gameManager.instance.stopTimeEvent.AddListener(stopTime);
    }

    void OnDestroy()
    {
        resetChara();
        gameManager.instance.stopTimeEvent.RemoveListener(stopTime);
    }

    public void resetChara()
    {
        hasChara = -1;

        render.sprite = null;

        // Removes every subscriber, including the empty default handler; playChara checks for null
        // before raising.
        OnEndAnime = null;

        StopAllCoroutines();
        // Clearing both fields makes stopTime ignore later stop and resume events.
        moveCharaIenumrator = null;
        moveCharaCorutine = null;
    }

    public void startAnimation()
    {
        // Needs hasChara to have been set by setCharaID to an ID present in idxAndCharaID, since
        // getData indexes the map with it.
        charaPlayInterirorScriptContent data = getData(hasChara);

        string[] spriteImgs = data.spriteImgName;
        if (data != null)
        {
            _startAnime(dataManager.instance.loadSprites(contentsType.chara, spriteImgs),
                data.playAnimeSpeed,
                data.playMaxIntervalCount,
                data.playInterval);

            moveCharaCorutine = StartCoroutine(moveCharaIenumrator = playChara());
        }
        else
        {
            Debug.LogError("利用できないキャラIDを指定しているよ");
        }
    }

    /// <summary>
    /// Plays the sprites without starting the countdown, so OnEndAnime is never raised from here.
    /// </summary>
    public void startAnimation_ForTest(int charaID)
    {
        hasChara = charaID;


        charaPlayInterirorScriptContent data = getData(charaID);

        string[] spriteImgs = data.spriteImgName;
        if (data != null)
        {
            _startAnime(dataManager.instance.loadSprites(contentsType.chara, spriteImgs),
                data.playAnimeSpeed,
                data.playMaxIntervalCount,
                data.playInterval);
        }
        else
        {
            Debug.LogError("利用できないキャラIDを指定しているよ");
        }
    }

    IEnumerator playChara()
    {
        // Counts down by one each second and fires on the first tick at or below zero. For
        // example, 3 goes 3→2→1→0 and fires on the fourth tick, about four seconds in; 0 fires
        // after one second.
        float waitSecons = fieldSean.instance.PlayInteriorTime;

        for (;;)
        {
            yield return waitTime;

            if (waitSecons > 0)
            {
                waitSecons -= 1;
            }
            else
            {
                if (OnEndAnime != null)
                {
                    OnEndAnime(this);
                }

                break;
            }
        }
    }

    void stopTime(bool isStop)
    {
        // Nothing is counting down, so there is nothing to pause or resume.
        if (moveCharaIenumrator == null || moveCharaCorutine == null)
        {
            return;
        }

        if (isStop)
        {
            StopCoroutine(moveCharaIenumrator);
        }
        else
        {
            StartCoroutine(moveCharaIenumrator);
        }
    }

    /// <summary>
    /// Uses LINQ First, which throws if no contents entry has this interior ID. If a character
    /// appears twice at this local position, the later index overwrites the earlier one. A side
    /// other than the three cases returns an empty map.
    /// </summary>
    Dictionary<int, int> setIdxAndCharaID(interiorType itenriorType, int localPositonID)
    {
        Dictionary<int, int> resultAry = new Dictionary<int, int>();

        switch (positionType)
        {
            case interiorPositionType.left:

                interiorDataIdx = dataManager.instance.interiorCharaPlaySprite.contents
                    .Select((p, i) => new { Content = p, Index = i })
                    .First(x => x.Content.interiorID == (int)itenriorType).Index;

                dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].left
                    .Select((p, i) => new { Content = p, Index = i })
                    .Where(ano => ano.Content.localPosition == localPositonID)
                    .ToList()
                    .ForEach(x => resultAry[x.Content.charaID] = x.Index);

                break;
            case interiorPositionType.right:

                interiorDataIdx = dataManager.instance.interiorCharaPlaySprite.contents
                    .Select((p, i) => new { Content = p, Index = i })
                    .First(x => x.Content.interiorID == (int)itenriorType).Index;

                dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].right
                    .Select((p, i) => new { Content = p, Index = i })
                    .Where(ano => ano.Content.localPosition == localPositonID)
                    .ToList()
                    .ForEach(x => resultAry[x.Content.charaID] = x.Index);

                break;
            case interiorPositionType.bottom:

                interiorDataIdx = dataManager.instance.interiorCharaPlaySprite.contents
                    .Select((p, i) => new { Content = p, Index = i })
                    .First(x => x.Content.interiorID == (int)itenriorType).Index;
                    

                dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].bottom
                    .Select((p, i) => new { Content = p, Index = i })
                    .Where(ano => ano.Content.localPosition == localPositonID)
                    .ToList()
                    .ForEach(x => resultAry[x.Content.charaID] = x.Index);

                break;
        }

        return resultAry;
    }

    charaPlayInterirorScriptContent getData(int charaID)
    {
        switch (positionType)
        {
            case interiorPositionType.left:
                
                // The dictionary indexer throws if charaID has no entry, so canDoSetChara should
                // pass first.
                return dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].left[idxAndCharaID[charaID]];

            case interiorPositionType.right:

                return dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].right[idxAndCharaID[charaID]];

            case interiorPositionType.bottom:

                return dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].bottom[idxAndCharaID[charaID]];

            default:

                Debug.LogError("interiorID/positionID/localPositonID のどちらかが間違ってるよ");

                return null;
        }
    }
}
