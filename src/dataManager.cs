/*
 * A single MonoBehaviour reachable through a static instance sets up the game's shared data. At
 * startup it loads master data from Resources through language loaders and reads or creates the
 * save objects. It then detects a first launch or a version change, repairs stray item states and
 * builds the goal tracking for the next level, and it autosaves every 25 seconds. Other code calls
 * it to load prefabs and sprites from the folder mapped to each contentsType, to grant content
 * through addItemData, and to advance progress through checkLevelUp. checkLevelUp depends on
 * levelGoalCount and levelAryIndex, which are filled either by Awake or by the previous level-up.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using valsara;
using valsara.itemState;
using valsara.lang;

/// <summary>
///  sceneLoaderを通じて、別シーンに移動しても破棄されないと、別シーン側に伝播させたいデータをもつクラスのオブジェクトを管理するクラス
///  継続的に保持しておくデータを、パブリックメンバーとして作る
/// </summary>
public class dataManager: MonoBehaviour
{
  /// <summary>
  /// Set by the first Awake to run; any later instance with a different reference destroys its own
  /// GameObject.
  /// </summary>
  public static dataManager instance
  {
    get;
    private set;
  }

  // ゲームのアイテムを管理したクラス

  // アイテムレベル1の状態
  public status_item itemState;

  // アイテムレベル2の状態
  public status_itemFor2 itemStateFor2;

  // インテリアのステータス
  public status_interior interiorState;

  // キャラ情報
  public status_chara charaState;

  // キャラ通常のスプライトデータ
  public chara_spriteData charaSprite;

  // ぺこはいつものスプライトデータ
  public defaultCharaPlaySprite defaultCharaPlaySprite;

  // 室内でのキャラスプライトデータ
  public charaPlayInterirorScript interiorCharaPlaySprite;

  /// <summary>
  /// Maps contentsType to the Resources subfolder used by every loader below. story and subStory
  /// share the "story" folder and are told apart by file name ("story/main" and "story/sub").
  /// </summary>
  public static readonly Dictionary<int, string> resoucePath = new Dictionary<int, string>()
  {
    {(int)contentsType.story,"story"},
    {(int)contentsType.subStory,"story"},
    {(int)contentsType.chara,"chara"},
    {(int)contentsType.food,"food"},
    {(int)contentsType.item,"item"},
    {(int)contentsType.item2,"item2"},
    {(int)contentsType.level,"level"},
    {(int)contentsType.chikuwa,"chikuwa"},
    {(int)contentsType.omochi,"omochi"},
    {(int)contentsType.flyer,"flyer"},

    {(int)contentsType.interior,"interior"},
    {(int)contentsType.other,"other"},
    {(int)contentsType.ghost,"ghost"},
    {(int)contentsType.empty,"empty"},
  };

  // ゲームで消費する食べ物
  public status_food foodState;

  // osumousanの本編情報
  public osumousan_main mainStory;

  // osumousanの番外編情報
  public osumousan_main subStory;

  // ゲームの条件情報
  public status_level levelState;

  // 最近起動したアプリバージョン番号
  public static readonly string versionNamePrfx = "app_version";

  // パス組み立て用
  private StringBuilder sb = new StringBuilder();

  // シェア用テキスト。起動時に言語データで上書きされる
  public string[] shareCharaTxt = new string[]
  {
    "ねこ飼いあるあるビンゴ",
    "猫が食べると危険な食べ物"
  };

  /// <summary>
  /// Set from the return value of setUpdefaultSaveData, so it is true only on the launch that found
  /// tableCount at 0 and wrote the default save contents.
  /// </summary>
  public bool isFirstAcessApp
  {
    get;
    private set;
  }

  /// <summary>
  /// Recomputed in every Awake by comparing the stored app_version key with Application.version.
  /// </summary>
  public bool isNewVersion
  {
    get;
    private set;
  }

  // データ関係=================
  [HideInInspector] public saveData saveObj;                   // 保存用オブジェクト
  /// <summary>
  /// Kept apart from saveObj. Autosave and pause only write saveObj, so this object reaches disk
  /// only through saveSystemData.
  /// </summary>
  [HideInInspector] public systemData systemSaveObj;           // 保存用オブジェクト

  // publicで設定するデータ=====
  public bool isResetSaveData = false;               // 実行時にセーブデータを初期化するかどうか

  public GameObject completeObjWrap;                // クリアの表示

//+++--------------------------------------------------------------------------------
/// <summary>
/// 初期化 一回だけ呼ぶ
/// </summary>============================================================================
  void Awake()
  {

    if(instance == null)
    {
        instance = this;
    }
    else if(instance != this)
    {
        Destroy(gameObject);
    }

    // --- 文字列すべて日本語で
    var mainStoryLoader = new langLoader<osumousan_main>();
    // Each loader hands its result to a callback that assigns the matching field. The two story
    // loaders use the same "story" folder with the file names "main" and "sub". These loaders run
    // before setUpdefaultSaveData because that method reads itemStateFor2 and charaState.
    mainStoryLoader.initarize(string.Format("{0}/main", resoucePath[(int)contentsType.story]),(obj)=>
    {
      mainStory = obj;
    });

    var subStoryLoader = new langLoader<osumousan_main>();
    subStoryLoader.initarize(string.Format("{0}/sub", resoucePath[(int)contentsType.story]),(obj)=>
    {
      subStory = obj;
    });
    // Item, item2, interior, chara and food data each come from the folder that resoucePath maps
    // to their contentsType.
    var itemLoader = new langLoader<status_item>();
    itemLoader.initarize(resoucePath[(int)contentsType.item], (obj)=>
    {
      itemState = obj;
    });

    var item2Loader = new langLoader<status_itemFor2>();
    item2Loader.initarize(resoucePath[(int)contentsType.item2], (obj)=>
    {
      itemStateFor2 = obj;
    });

    var interiorLoader = new langLoader<status_interior>();
    interiorLoader.initarize(resoucePath[(int)contentsType.interior], (obj)=>
    {
      interiorState = obj;
    });

    var charaLoader = new langLoader<status_chara>();
    charaLoader.initarize(resoucePath[(int)contentsType.chara], (obj)=>
    {
      charaState = obj;
    });

    var foodLoader = new langLoader<status_food>();
    foodLoader.initarize(resoucePath[(int)contentsType.food], (obj)=>
    {
      foodState = obj;
    });
   


    // shareCharaTxt is passed by ref, so the loader may replace the array. Its length later sets
    // how many characters get share flags and manga indices in setUpdefaultSaveData.
    var shareTxtLoader = new langTxtLoaderAry();
    shareTxtLoader.initarize(new langMeta[]
    {new langMeta(96),new langMeta(97),}
    , ref shareCharaTxt);


    // These loads come before the reset check and the default setup, because both work on saveObj
    // and systemSaveObj.
    saveObj = load<saveData>();
    systemSaveObj = load<systemData>();

    if(isResetSaveData)
    {
      // After a reset the reloaded save has tableCount 0, so the following setUpdefaultSaveData
      // call treats this launch as a first launch.
      resetSaveData();
    }

    // デフォルトのセーブデータのセットアップに走る
    isFirstAcessApp = setUpdefaultSaveData();
    // 新しく配信されたアプリかどうか
    isNewVersion = false;

    // 過去起動したデータがない時も、セーブしてるけど引っかかっちゃうので、引っかからないようにする
    if((!PlayerPrefs.HasKey(versionNamePrfx) && !isFirstAcessApp) || (PlayerPrefs.HasKey(versionNamePrfx) && PlayerPrefs.GetString(versionNamePrfx) != Application.version))
    {
      // Three cases. With no stored key on an existing save the result is true. With a stored key
      // that differs from the running version it is also true. With no key on a first launch it
      // stays false.
      isNewVersion = true;
    }

    // Written after the comparison on every launch, so the next launch compares against this
    // version.
    PlayerPrefs.SetString(versionNamePrfx,Application.version);

    if(isNewVersion)
    {
      // Called only on launches where isNewVersion came out true.
      updateManager.instantiate.update_firstFixed();
    }


    // Starts the endless autosave loop, which runs for as long as this component's coroutines run.
    StartCoroutine(autoSave());

    // アイテムセット状態になっているけど、場所にセットされていなくて、保存されていないものを確認して、場所になければdisable状態にする
    // これは本当にたまに起こる。原因はよくわからないし、直すのも手間だから。
    foreach(var item in saveObj.hasItem)
    {
      // Only entries whose hasItem value is false go on to the next checks.
      if(item.Value)
      {
        continue;
      }

      if(saveObj.itemSituation[item.Key] != valsara.itemState.itemSituation.SET)
      {
        continue;
      }

      // hasItemPos maps positions to item keys, so ContainsValue asks whether any position holds
      // this item. An entry marked SET that holds no position is downgraded to DISABLE.
      if(!saveObj.hasItemPos.ContainsValue(item.Key))
      {
        saveObj.itemSituation[item.Key] = valsara.itemState.itemSituation.DISABLE;
      }
    }
    // ここまで

    // レベルゴールのセーブデータが初めてのものだったら、今のレベルから最後までのデータを設定し直す
    if(saveObj.levelAryIndex.Count == 0 || saveObj.levelGoalCount.Count == 0)
    {
      // すでに最後に達している場合は処理を飛ばす
      if(saveObj.nowLevel == levelState.param[levelState.param.Count - 1].level)
      {
        // Goal tracking is the last step of Awake, so returning here only skips the rebuild once
        // the final level has been reached.
        return;
      }

      // 前のセーブデータの残りが気になったから
      saveObj.levelAryIndex.Clear();
      // Both maps are cleared together so that no partial entries from an older save survive
      // alongside the new ones.
      saveObj.levelGoalCount.Clear();

      // Rows at or below nowLevel are skipped, and the goal rows after them are recorded up to the
      // first complete row. For example, with nowLevel 2 and rows (3,table), (3,reaChara),
      // (3,complete), the maps get table and reaChara with their row indices, and complete gets
      // the index of the third row.
      for (var index = 0; index < levelState.param.Count; index++)
      {
        var level = levelState.param[index].level;
        var goal = levelState.param[index].goal;

        // 今のレベルより以降のものを格納
        if(level <= saveObj.nowLevel)
        {
          continue;
        }

        // 最後の場合は、格納して終了
        if(goal == levelDataGoal.complete)
        {
          // The complete entry goes only into levelAryIndex and never into levelGoalCount. It is
          // therefore left out of the all-goals check in checkLevelUp and serves only to find the
          // row whose release list is granted.
          saveObj.levelAryIndex[(int)levelDataGoal.complete] = index;
          break;
        }

        // 各レベルの条件を格納
        int nowCount = 0;

        // Goals of any other type start counting at 0, while table and reaChara start from current
        // progress. For example, owning three characters gives reaChara a start count of 2.
        switch(goal)
        {
          case levelDataGoal.table:       nowCount = saveObj.tableCount; break;
          case levelDataGoal.reaChara:    nowCount = saveObj.hasChara.Count - 1; break; // 最初ははじめにいるキャラ(0番目)の読者ページに行くと達成されるため、-1して世を補正をかける。
        }

        // 各条件のデータのキー値を作る。レベルアップ事に作っていく。
        saveObj.levelGoalCount[(int)goal] = nowCount;
        // Keyed by goal type, so each type holds at most one row per level; a later row with the
        // same type overwrites an earlier one.
        saveObj.levelAryIndex[(int)goal] = index;
      }
    }

  }

  /// <summary>
  /// デフォルトなセーブデータを設定する。初起動時に叩かれて、特殊なセーブデータを準備している。
  /// </summary>
  /// <returns>初起動時のセーブ形式か？</returns>
  public bool setUpdefaultSaveData()
  {
    // A default setup leaves tableCount at 1, so this branch runs once per save file. It sets
    // isFirstAcessApp directly, and Awake then assigns the same value again from the return value.
    if(saveObj.tableCount == 0)
    {
      isFirstAcessApp = true;

      // はじめは何も持っていない状態になっていない
      saveObj.tableCount = 1;
      // Key 0 of both food and item2 is registered as not owned and DISABLE.
      saveObj.hasFood[0] = false;
      saveObj.foodSituation[0] = itemSituation.DISABLE;

      saveObj.hasItemFor2[0] = false;
      saveObj.itemSituationFor2[0] = itemSituation.DISABLE;

      // はじめには畳を持っているようにする
      var firstRoom = itemStateFor2.param.First(x => x.type == 2 && x.count == 1);
      // The starting room is the first item2 row with type 2 and count 1. Its sprite value serves
      // as the item2 key, and First throws if no row matches.
      saveObj.hasItemFor2[firstRoom.sprite] = false;
      saveObj.itemSituationFor2[firstRoom.sprite] = itemSituation.SET;
      saveObj.roomSpriteName = firstRoom.spriteImg;

      // はじめにある初めてのテレ
      saveObj.hasStory[0] = true;

      // 最初に持っているキャラをセットする
      saveObj.hasChara[charaState.param[0].sprite] = true;

      // Runs once per entry in shareCharaTxt and indexes charaState.param with the same i.
      // mangaIndex receives 0 to n-1; with two texts it is [0,1] before shuffling.
      for (int i = 0; i < shareCharaTxt.Length; i++)
      {
        saveObj.endShareChara[charaState.param[i].sprite] = false;
        saveObj.mangaIndex.Add(i);
      }

      // utils.Shuffle reorders mangaIndex in place after it has been filled.
      utils.Shuffle(saveObj.mangaIndex);

      // buyアイテムの経済
      saveObj.buyFlyerCount = 3;

      // ネコを呼ぶやつで最初に呼べる猫
      saveObj.setPositionCanDoCharaID.Add(charaState.param[0].sprite);

      // The return value tells Awake whether defaults were written on this launch.
      return true;
    }
    return false;
  }

  /// <summary>
  /// セーブデータをリセットする
  /// </summary>
  public void resetSaveData()
  {
    // Both save types are cleared before reloading. The reload then gives back a newly constructed
    // object when load finds no file.
    saveMsgPack.clearData<saveData>();
    saveMsgPack.clearData<systemData>();
    
    // 改めてロードする
    saveObj = load<saveData>();
    systemSaveObj = load<systemData>();
  }

  // ファイルから読み込むライブラリ/////////////////////////////////////

  /// <summary>
  /// プレハブロード
  /// </summary>
  public GameObject loadPrefab(contentsType type,string name)
  {
    // The shared StringBuilder is emptied and then holds "<folder>/<name>". For example,
    // contentsType.item with "x" becomes "item/x".
    sb.Length = 0;
    sb.Append(resoucePath[(int)type]);
    sb.Append("/");
    sb.Append(name);

    var obj = Resources.Load<GameObject>(sb.ToString());

    // A missing prefab is logged and null is returned, so callers must handle null.
    if(obj == null)
    {
      Debug.LogError(name + "ってPrefabはないよ");
    }

    return obj;
  }

  /// <summary>
  /// 画像のロード
  /// </summary>
  public Sprite loadSprite(contentsType type,string name)
  {
    // キャラ画像だった場合は、2つの処理に分ける
    if(type == contentsType.chara)
    {
      // Character sprite names are split on '_' and the first part is read as a number. For
      // example, "01_02_01" gives 1. int.Parse throws if that part is not numeric.
      var splitName = name.Split('_');

      if(int.Parse(splitName[0]) == 1)
      {
        // キャラレベルが1の場合、デフォルトの画像は決まって者がなので、再度割り当てる
        switch(name)
        {
          // For ID 1, these listed names come from the fieldSean arrays instead of Resources. ID 1
          // names not listed here fall through to the normal path load below.
          case "01_01_01":
          return fieldSean.instance.defaultCharaIdle[0];
          
          case "01_01_02":
          return fieldSean.instance.defaultCharaIdle[1];

          case "01_01_03":
          return fieldSean.instance.defaultCharaIdle[2];

          case "01_01_04":
          return fieldSean.instance.defaultCharaIdle[3];

          case "01_02_01":
          return fieldSean.instance.defaultCharaWalk[0];

          case "01_02_02":
          return fieldSean.instance.defaultCharaWalk[1];

          case "01_03_01":
          return fieldSean.instance.defaultCharaWalkBack[0];

          case "01_03_02":
          return fieldSean.instance.defaultCharaWalkBack[1];

          case "01_04_01":
          return fieldSean.instance.defaultCharaEat[0];
        }
      }
      else
      {
        // For other IDs, the sprite collection named after the first part is loaded from the chara
        // folder, and the sprite whose name matches exactly is returned. First throws if none
        // matches.
        var scriptable = loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.chara,splitName[0]);

        return scriptable.sprites.First(x => name == x.name);
      }
    }
    else if(type == contentsType.food && name == "food_01_1")
    {
      // These two names are answered from fieldSean.instance.levelPanelSprite at indices 0 and 2
      // without touching Resources.
      return fieldSean.instance.levelPanelSprite[0];
    }
    else if(type == contentsType.item && name == "allItem_01")
    {
      return fieldSean.instance.levelPanelSprite[2];
    }
    
    // Every other case loads "<folder>/<name>" as a Sprite and logs when nothing is found.
    sb.Length = 0;
    sb.Append(resoucePath[(int)type]);
    sb.Append("/");
    sb.Append(name);

    // 通常のロード
    var obj = Resources.Load<Sprite>(sb.ToString());

    if(obj == null)
    {
      Debug.LogError(name + "って画像はないよ");
    }

    return obj;
  }

  /// <summary>
  /// 画像の複数ロード
  /// </summary>
  public Sprite[] loadSprites(contentsType type, string[] name)
  {
    // Starts as an array of nulls. The null in slot 0 is what later triggers loading one name at a
    // time.
    Sprite[] ary = new Sprite[name.Length];

    if(type == contentsType.chara)
    {
      // キャラの場合は、事前に保存したディレクトリから情報を一括で持ってくる
      // ディレクトリの取得コストがね。

      var splitName = name[0].Split('_');

      // Only the first name is parsed, so all names are taken to share one character ID and level.
      var charaID = int.Parse(splitName[0]);
      var charaLevel = int.Parse(splitName[1]);

      // A collection is used for IDs above 1 and for ID 1 above level 4. For example, "01_05_01"
      // reads "chara/defaultCharaPlay/01_05" and "03_01_01" reads "chara/03".
      if((charaID == 1 && charaLevel > 4) || (charaID > 1))
      {
        sb.Length = 0;

        // 名前が01から始まるのはデフォの奴だけだからフォルダを読み取りに行くからデフォルトスプライトのフォルダから持ってくるように名前を書き換える
        if(splitName[0] == "01")
        {
          sb.Append("defaultCharaPlay");
          sb.Append("/");
          sb.Append(splitName[0]);
          sb.Append("_");
          sb.Append(splitName[1]);
        }
        else
        {
          sb.Append(splitName[0]);
        }

        var obj = loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.chara, sb.ToString());
        
        // The result follows the bundle's order, not the order of the names. Names missing from
        // the bundle shorten the array; when none is there, each name is loaded below.
        ary = obj.sprites.Where(x => name.Any(y => y == x.name)).ToArray();
        if (ary.Length == 0) ary = new Sprite[name.Length];
      }
    }

    // 上の読み込みが失敗したらnullになっているので
    if(ary[0] == null)
    {
      // Reached for non-chara types, for ID 1 at levels 1 to 4, and for a collection with no
      // matching names. Each name goes through loadSprite, so its special cases still apply.
      for (int i = 0; i < ary.Length; i++)
      {
        ary[i] = loadSprite(type, name[i]);
      }
    }

    return ary;
  }

  /// <summary>
  /// リソースフォルダからスクリプタブルオブジェクトを取得する。
  /// </summary>
  public T loadScriptableObject<T>(contentsType type,string name) where T : UnityEngine.Object
  {
    // Builds the same "<folder>/<name>" path as the other loaders but logs nothing, so a missing
    // asset simply comes back as null.
    sb.Length = 0;
    sb.Append(resoucePath[(int)type]);
    sb.Append("/");
    sb.Append(name);

    return Resources.Load<T>(sb.ToString());
  }

  /// <summary>
  /// 切り分けた画像の再配列
  /// </summary>
  public Sprite[] loadSliceSprite(contentsType type,string name)
  {
    // LoadAll returns every Sprite stored at the path, for example all the slices of one sheet, in
    // the order Resources gives them.
    var sprites = Resources.LoadAll<Sprite>(resoucePath[(int)type] + "/" + name);

    if(sprites == null)
    {
      Debug.LogError(name + "って画像はないよ");
    }

    return sprites;
  }
  ////////////////////////////////////////////////////

  /// <summary>
  /// 完了時のオブジェクト表示
  /// </summary>
  public IEnumerator LoadCompleteObject()
  {
    // Started by checkLevelUp after the final level. The completion dialog appears five seconds
    // later.
    yield return new WaitForSeconds(5f);

    yesNobox.instance.setText_autoCentering(nekoLangs.COMPLETE_MSG.load(),nekoLangs.COMMON_CLOSE.load(),null);
    yesNobox.instance.setActive(true);
  }

  //---+++-------------------------------------------------------------------------------
  /// <summary>
  /// 不用なリソースの解放を行う
  /// </summary>                                                               
  //--========---------------------------------------------------------------------------
  public void unloadSprite()
  {
    // Resources.UnloadUnusedAssets releases every loaded asset with no remaining reference, not
    // only sprites.
    Resources.UnloadUnusedAssets();
  }

  //---+++-------------------------------------------------------------------------------
  /// <summary>
  /// アプリがポーズ状態になった時に呼ばれる
  /// </summary>
  /// <returns>無し</returns>
  /// <param name="isPause">ポーズ？</param>
  //--========---------------------------------------------------------------------------
  void OnApplicationPause(bool isPause)
  {
    // Saves only when the app goes into the paused state; resuming writes nothing.
    if(isPause)
    {
      save();
    }
  }

  /// <summary>
  /// データを保存
  /// </summary>
  public void save()
  {
    saveMsgPack.save<saveData>(saveObj);
  }

  /// <summary>
  /// システムの保存データを保存
  /// </summary>
  public void saveSystemData()
  {
    // The only place in this class that writes systemSaveObj, so callers must call it after
    // changing that object.
    saveMsgPack.save<systemData>(systemSaveObj);
  }

  /// <summary>
  /// コルーチンで書き込み
  /// </summary>
  IEnumerator saveAsync()
  {
    // The write happens in the coroutine's first step, which is the same frame as StartCoroutine,
    // and yield break then ends the coroutine.
    saveMsgPack.save<saveData>(saveObj);
    yield break;
  }

  /// <summary>
  /// 一定期間で自動セーブ
  /// </summary>
  IEnumerator autoSave()
  {
    // A single WaitForSeconds object is reused on every pass of the loop.
    WaitForSeconds saveTime = new WaitForSeconds(25.0f);

    while(true)
    {
      yield return saveTime;
      StartCoroutine(saveAsync());
    }
  }

  /// <summary>
  /// 読み込む
  /// </summary>
  T load<T>() where T : new()
  {
    // Returns the stored file when it exists and a default-constructed object otherwise. Field
    // initializers therefore set the values a new save starts with.
    return (saveMsgPack.hasFile<T>())? saveMsgPack.load<T>() : new T();
  }

  /// <summary>
  /// 達成状態のチェック
  /// </summary>
  public void checkLevelUp(levelDataGoal type,int count,bool isAdd = true)
  {
    // A goal type that is not tracked for the current level is ignored, and so are all calls after
    // the final level, once the maps stay empty.
    var goalKey = (int)type;

    // もし初期化していなかったらキャンセル
    if(!saveObj.levelGoalCount.ContainsKey(goalKey))
    {
      return;
    }

    // The row in levelState.param that holds this goal's target count and release list.
    var rowIndex = saveObj.levelAryIndex[goalKey];

    // すでに条件を達成していたらキャンセル
    if(saveObj.levelGoalCount[goalKey] >= levelState.param[rowIndex].count)
    {
      // Once a goal meets its target, further calls return early, so the goal's reward and
      // levelStateEvent fire only once.
      return;
    }
    
    // 数を変更する
    if(isAdd)
    {
      // isAdd adds to the stored progress, turning 4 plus 1 into 5. With isAdd false, count
      // replaces the progress as an absolute value.
      saveObj.levelGoalCount[goalKey] += count;
    }
    else
    {
      saveObj.levelGoalCount[goalKey] = count;
    }
    
    // 条件を達成したかチェック
    // 達成した
    var isSucceedGoal = false;
    if(saveObj.levelGoalCount[goalKey] >= levelState.param[rowIndex].count)
    {
      // On reaching the target the goal row's first release entry is granted, and levelStateEvent
      // receives the goal type and row index. For example, a target of 5 with progress moving from
      // 4 to 5 triggers this.
      comvertToContentsTypeAndAddItemData(levelState.param[rowIndex].release[0],levelState.param[rowIndex].release_count[0]);
      gameManager.instance.levelStateEvent.Invoke(levelState.param[rowIndex].goal,rowIndex);

      isSucceedGoal = true;
    }

    if(!isSucceedGoal)
    {
      return;
    }

    // 全ての条件を達成したかチェック
    // 達成していたらフラグをtrueでそうじゃなかったら飛ばす
    var checkLevelGoalCompleteAry = new bool[saveObj.levelGoalCount.Count];
    // One flag is kept per tracked goal, and any goal still below its row's count ends the method
    // before the level-up.
    var index = 0;

    foreach(var key in saveObj.levelGoalCount.Keys)
    {
      if(saveObj.levelGoalCount[key] >= levelState.param[saveObj.levelAryIndex[key]].count)
      {
        checkLevelGoalCompleteAry[index] = true;
      }

      index++;
    }

    // 最後に一つでも達してないものがあったら関係ないからここで弾き。
    for (var checkIndex = 0; checkIndex < checkLevelGoalCompleteAry.Length; checkIndex++)
    {
      if(!checkLevelGoalCompleteAry[checkIndex])
      {
        return;
      }
    }

    // ここ以降はレベルアップ確定

    // 最後のレベルかどうか
    var nowLevel = saveObj.levelAryIndex[(int)levelDataGoal.complete];
    // Here nowLevel is the row index of the complete row, not a level number. isExLevel is true
    // when that row is the last one in the table.
    var isExLevel = nowLevel == levelState.param.Count - 1;

    levelUpState levelupType = isExLevel? levelUpState.finish : levelUpState.levelUp;

    // 更新した情報をセーブデータに格納
    saveObj.nowLevel = levelState.param[nowLevel].level;

    // 各状態を開く
    for (var i = 0; i < levelState.param[nowLevel].release.Length; i++)
    {
      // Release entries on the complete row that are set to empty are skipped, and each other
      // entry is paired with release_count at the same index.
      if(levelState.param[nowLevel].release[i] == levelDataGoal.empty)
      {
        continue;
      }
      comvertToContentsTypeAndAddItemData(levelState.param[nowLevel].release[i],levelState.param[nowLevel].release_count[i]);
    }

    // レベルアップイベントを呼ぶ
    gameManager.instance.levelUpEvent.Invoke(levelupType,nowLevel);

    // Analytics receives the level number from the row, not the row index.
    valsara.common.Analytics.levelUp(levelState.param[nowLevel].level);

    if(nowLevel == 3)
    {
      gameManager.instance.tutorial(tutorialType.endTutorial,0);
    }

    // データを初期化
    saveObj.levelGoalCount.Clear();
    // Tracking is cleared before the next level is set up. After the final level it stays empty.
    saveObj.levelAryIndex.Clear();

    if(isExLevel)
    {
      // 完了の場合ははやめに抜ける
      StartCoroutine(LoadCompleteObject());
    }
    else
    {
      // まだ次に解放する条件が存在するので、それの初期値を突っ込む
      for (var nextRow = nowLevel + 1; nextRow < levelState.param.Count; nextRow++)
      {
        // Scans from the row after the complete row to the next complete row, filling the maps in
        // the same way Awake does.
        var goal = levelState.param[nextRow].goal;

        if(goal == levelDataGoal.complete)
        {
          saveObj.levelAryIndex[(int)levelDataGoal.complete] = nextRow;
          break;
        }

        int nowCount = 0;

        switch(goal)
        {
          case levelDataGoal.table:   nowCount = saveObj.tableCount; break;
          case levelDataGoal.reaChara:   nowCount = saveObj.hasChara.Count - 1; break; // 最初ははじめにいるキャラ(0番目)の読者ページに行くと達成されるため、-1して世を補正をかける。
        }

        // 各条件のデータのキー値を作る。レベルアップ事に作っていく。
        saveObj.levelGoalCount[(int)goal] = nowCount;
        saveObj.levelAryIndex[(int)goal] = nextRow;
      }
    }

  }

  /// <summary>
  /// 解放状態のタイプを任意のcontentsTypeに変更して、addDataに渡す
  /// </summary>
  public void comvertToContentsTypeAndAddItemData(levelDataGoal type,int contentID)
  {
    // table, field and room goals all map to item2, so their contentID is an item2 key. Any goal
    // without a mapping is logged and grants nothing.
    var contents_type = contentsType.empty;

    switch(type)
    {
      case levelDataGoal.item: contents_type = contentsType.item; break;
      case levelDataGoal.food: contents_type = contentsType.food; break;
      case levelDataGoal.table:
      case levelDataGoal.field:
      case levelDataGoal.room:
      contents_type = contentsType.item2; break; // 例外
      case levelDataGoal.story: contents_type = contentsType.story; break;
      case levelDataGoal.subStory: contents_type = contentsType.subStory; break;
      case levelDataGoal.money: contents_type = contentsType.money; break;
      case levelDataGoal.interior: contents_type = contentsType.interior; break;

      default: Debug.LogError("このcontentsTypeがなくてセーブできないよ"); break;
    }

    if(contents_type != contentsType.empty)
    {
      addItemData(contents_type,contentID);
    }

  }

  /// <summary>
  /// ショップで購入するアイテムを追加。一度だけ購入できるものをセットする。
  /// first = contentsType型 second = 対象キーid
  /// </summary>
  public bool addItemData(contentsType newType,int contentID)
  {    
    // Analytics is sent only when analyticsGoal was set. Interior and money never set it, so they
    // are not reported.
    var analyticsGoal = string.Empty;
    var analyticsContent = string.Empty;

    bool isGetNewItem = false;

    switch (newType)
    {
      case contentsType.chara:
        // Each one-time type is granted only when its key is absent. A repeat grant returns false
        // and fires no event.
        if(!saveObj.hasChara.ContainsKey(contentID))
        {
          saveObj.hasChara[contentID] = true;
          isGetNewItem = true;

          analyticsGoal = levelDataGoal.chara.ToString();
          // The contentID is also used as a row index into the master data for the analytics name.
          analyticsContent = charaState.param[contentID].name;
        }
      break;

      case contentsType.item:
        if(!saveObj.hasItem.ContainsKey(contentID))
        {
          saveObj.hasItem[contentID] = true;
          // A newly acquired item starts in the SALE state, and the same holds for item2, interior
          // and food.
          saveObj.itemSituation[contentID] = itemSituation.SALE;
          isGetNewItem = true;

          analyticsGoal = levelDataGoal.item.ToString();
          analyticsContent = itemState.param[contentID].name;
          
          // After each new item, item2, interior or food, the code checks whether the whole
          // collection is now complete.
          checkHasAllItem();
        }
      break;

      case contentsType.item2:
        if(!saveObj.hasItemFor2.ContainsKey(contentID))
        {
          saveObj.hasItemFor2[contentID] = true;
          saveObj.itemSituationFor2[contentID] = itemSituation.SALE;
          isGetNewItem = true;

          // Type 1 is reported as table, 2 as room and 3 as field; any other type leaves the goal
          // empty and sends no analytics.
          var nowType = itemStateFor2.param[contentID].type;
          
          if(nowType == 1)
          {
            analyticsGoal = levelDataGoal.table.ToString();
          }
          else if(nowType == 2)
          {
            analyticsGoal = levelDataGoal.room.ToString();
          }
          else if(nowType == 3)
          {
            analyticsGoal = levelDataGoal.field.ToString();
          }
          
          analyticsContent = itemStateFor2.param[contentID].name;
          
          checkHasAllItem();
        }
      break;

      case contentsType.interior:
        if(!saveObj.hasInterior.ContainsKey(contentID))
        {
          saveObj.hasInterior[contentID] = true;
          saveObj.interiorSituation[contentID] = itemSituation.SALE;
          isGetNewItem = true;
          analyticsContent = interiorState.param[contentID].name;
          
          checkHasAllItem();
        }
      break;

      case contentsType.food:
        if(!saveObj.hasFood.ContainsKey(contentID))
        {
          saveObj.hasFood[contentID] = true;
          saveObj.foodSituation[contentID] = itemSituation.SALE;
          isGetNewItem = true;

          analyticsGoal = levelDataGoal.food.ToString();
          analyticsContent = foodState.param[contentID].name;
          
          checkHasAllItem();
        }
      break;

      case contentsType.story:
        if(!saveObj.hasStory.ContainsKey(contentID))
        {
          saveObj.hasStory[contentID] = true;
          isGetNewItem = true;

          analyticsGoal = levelDataGoal.story.ToString();
          // 読むと+1するから+1して
          analyticsContent = (contentID + 1).ToString();
        }
        
        // 2周目シェアサービスに使ってる番号の時
        if(contentID == gameManager.instance.sharaServiceSecondStoryID && saveObj.showSecondStoryBtn)
        {
          // ボタンの表示を消してもらう
          gameManager.instance.uCanWatchSecondStoryBtn_neverShow();
        }

      break;

      case contentsType.subStory:
        if(!saveObj.hasSubStory.ContainsKey(contentID))
        {
          saveObj.hasSubStory[contentID] = true;
          isGetNewItem = true;

          analyticsGoal = levelDataGoal.subStory.ToString();
          // 読むと+1するから+1して
          analyticsContent = (contentID + 1).ToString();
        }
      break;
      
      case contentsType.money:
      // お金は何回でも貰える
      gameManager.instance.addAndShowMoney(contentID, false);
      isGetNewItem = true;
      break;

      default:
        // Resetting to empty keeps an unsupported type out of newEvent.
        newType = contentsType.empty;
        Debug.LogError("このcontentsTypeがなくてセーブできないよ");
      break;
    }
    
    // newEvent fires only for one-time content that was actually added on this call.
    if(newType != contentsType.empty && newType != contentsType.money && isGetNewItem)
    {
      gameManager.instance.newEvent.Invoke(newType,contentID,isGetNewItem);
    }

    if(isGetNewItem && analyticsGoal != string.Empty)
    {
      valsara.common.Analytics.unlockItem(analyticsGoal,analyticsContent);
    }

    return isGetNewItem;
  }

  /// <summary>
  /// 全部のアイテムを持っているかチェック
  /// </summary>
  void checkHasAllItem()
  {
    // The check compares only the sizes of the four situation maps with the master row counts, not
    // which keys are present. Once complete, the flag is written to disk at once.
    if(!saveObj.hasCompleteItems)
    {
      if(saveObj.itemSituation.Count == itemState.param.Count &&
      saveObj.foodSituation.Count == foodState.param.Count &&
      saveObj.itemSituationFor2.Count == itemStateFor2.param.Count &&
      saveObj.interiorSituation.Count == interiorState.param.Count)
      {
        saveObj.hasCompleteItems = true;
        save();
      }
    }
  }

  /// <summary>
  /// 広告視聴済みリストにある？
  /// </summary>
  public bool isHasKeyBuyFlyer(string id)
  {
    // A linear search with exact string matching over the tsd list.
    for (int i = 0; i < saveObj.tsd.Count; i++)
    {
      if(saveObj.tsd[i] == id)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// 広告視聴済みリストに追加
  /// </summary>
  public void addKeyBuyFlyer(string id)
  {
    // Null ids are not added, and duplicates are not checked, so the list can hold the same id
    // more than once.
    save();

    if(id != null)
    {
      saveObj.tsd.Add(id);
    }
  }

}

/// <summary>
/// データ保存用クラス
/// </summary>
[System.Serializable]
public class saveData
{
  // キャラの総数
  public int totalCharaCount;
  // 手持ちのお金
  public int money;

  // 現在のレベル
  public int nowLevel;

  // levelDataGoal -> 達成判定のカウント
  public Dictionary<int,int> levelGoalCount = new Dictionary<int,int>();

  // levelGoalCountから格納のオフセット番号を取得するキーデータ
  public Dictionary<int,int> levelAryIndex = new Dictionary<int,int>();

  // テーブルの数
  public int tableCount;

  // lvup自体
  public int showLevelUpStory = -1;

  // キャラ
  public Dictionary<int,bool> hasChara = new Dictionary<int,bool>();
  /// <summary>
  /// Keyed by character sprite value. A first launch sets it to false for the first n characters,
  /// where n is the length of shareCharaTxt.
  /// </summary>
  public Dictionary<int,bool> endShareChara = new Dictionary<int,bool>();
  /// <summary>
  /// Holds the shuffled indices 0 to n-1 written at first launch.
  /// </summary>
  public List<int> mangaIndex = new List<int>();

  // キャラ配置
  public Dictionary<int,int> hasCharaField = new Dictionary<int,int>();
  /// <summary>
  /// Starts with the sprite value of the first character row.
  /// </summary>
  public List<int> setPositionCanDoCharaID = new List<int>();

  // アイテム
  public Dictionary<int,bool> hasItem = new Dictionary<int,bool>();
  /// <summary>
  /// Keyed by item ID. addItemData sets SALE, and Awake may turn SET into DISABLE.
  /// </summary>
  public Dictionary<int,itemSituation> itemSituation = new Dictionary<int,itemSituation>();

  // アイテム2
  public Dictionary<int,bool> hasItemFor2 = new Dictionary<int,bool>();
  public Dictionary<int,itemSituation> itemSituationFor2 = new Dictionary<int,itemSituation>();

  /// <summary>
  /// Set at first launch from the starting room's spriteImg.
  /// </summary>
  public string roomSpriteName;                        // 部屋の背景

  public Dictionary<int,bool> hasInterior = new Dictionary<int,bool>();
  public Dictionary<int,itemSituation> interiorSituation = new Dictionary<int,itemSituation>();

  // フード
  public Dictionary<int,bool> hasFood = new Dictionary<int,bool>();
  public Dictionary<int,itemSituation> foodSituation = new Dictionary<int,itemSituation>();

  public int beforeHasFoodCount;                                     // ご飯追加方法１番目のチュートリアルでキャラを落ち着ける

  public Dictionary<int,bool> hasStory = new Dictionary<int,bool>();  // メイン
  public Dictionary<int,bool> hasSubStory = new Dictionary<int,bool>();  // サブ

  /// <summary>
  /// Values are item keys, which Awake's repair loop looks up with ContainsValue.
  /// </summary>
  public Dictionary<int,int> hasItemPos = new Dictionary<int,int>();                // 配置場所とアイテムのキーペアをセットするデータ

  public int moveAndZoom;                              // チュートリアルのやつ
  public int noGohan;                                  // ご飯がないやつに移動した時のチュートリアル


  // ショップ
  public int roomAddFlyerTime; // 部屋の種類を追加した数
  /// <summary>
  /// Set to 3 by the first-launch setup.
  /// </summary>
  public int buyFlyerCount; // buyFlyerを押した回数 お金の経済的に押せる数

  public Dictionary<int,int> beforeHasPosCount = new Dictionary<int,int>();
  // アイテムを全部持っているとtrue
  public bool hasCompleteItems;

  public bool buyShowAllChara;            // すべてのキャラを買っている

  public bool isOjisanUnlock;             // 猫のおじさん解放したか
  public bool finishFirstStory;           // 最初のテレビ終わっているか
  public Dictionary<int, int> hasInteriorPos = new Dictionary<int, int>(); // 家具のアイテムのセットの仕方
  public bool setCushionAfterHasChara;    // 初めて猫キャラを手に入れてから座布団をセットするとチュートリアルを表示するために日にちと現在の時刻から更新するか判定する変数
  public bool endSocialShare;             // シェアボタンを押し終わったか
  public bool endReview;                  // レビューを押すボタンみ押し終わったか
  public bool showSecondStoryBtn;         // 2周目メインボタンが表示されているか
  public bool showSecondStory;            // 追加シェアボタンが表示されているか

  public bool shareSpecialBtn;            // 応援されてから見れるかわいそうな本編
  public bool shareSpecial;
  public bool hyoukaSpecialBtn;           // 評価されてから見れるちゃんと世話をしてあげたキャラ
  public bool hyoukaSpecial;


  // チャートブースト////////////////////////////
  // 広告視聴のチャートブースト
  public List<string> tsd = new List<string>();


  public bool showFlyerBtn;      // チラシを増やすのとか

  public int presentTime;        // presentが出るまでの時間
  public int test;

  public int openCloseApp = 1;       // 2回目のアプリ起動のため、コールドスタートでの起動かどうかを判別する値
  public int algorithmCoreCount;     // hype用のアルゴリズムデータ内の順番が進んだ回数

  /// <summary>
  /// True for every new save, because load default-constructs this class when no file exists.
  /// </summary>
  public bool hasTutorial = true;    // チュートリアル中
}

/// <summary>
/// システムが期限付きアイテムなどの保存に使うよ
/// </summary>
[System.Serializable]
public class systemData
{
  // チャートブースト///////////////////////////
  public int freeFlayerTime;
  public int freeAddCharaTime;
  public int buyAddCharaTime;
  ////////////////////////////////////////////

  public int autoSetFoodTime;                     // 自動で食べ物を置く機能のボタンを押したカウント
  public int autoSetFoodTargetIdx;                // インデクッス指定したら位置とモノは受け取りたいので、予めセーブしておく

  public string closeAppTime = string.Empty; // 普通のセーブ領域が破壊されちゃうとリセットされるので、タイマー系ははこちらに書き出す

  // セーブに成功したか
  public bool isSaveSuccess = true;
}

/// <summary>
/// アイテム解放時に呼ぶイベント
/// </summary>
[System.Serializable]
public class NewEvent : UnityEvent<contentsType,int,bool>{}

/// <summary>
/// option復元時に呼ぶイベント
/// </summary>
[System.Serializable]
public class BuyEvent : UnityEvent<contentsType,int>{}

/// <summary>
/// checkLevelUp invokes it with finish or levelUp and the row index of the complete row.
/// </summary>
[System.Serializable]
public class LevelUpEvent : UnityEvent<levelUpState,int>{}

/// <summary>
/// checkLevelUp invokes it with the goal type that was reached and that goal's row index.
/// </summary>
[System.Serializable]
public class LevelStateEvent : UnityEvent<levelDataGoal,int>{}

[System.Serializable]
public class StopTimeEvent : UnityEvent<bool>
{
  public StopTimeEvent(){}
}
