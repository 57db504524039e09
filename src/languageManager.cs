/*
 * Holds the active language and the text, sprite and setting assets loaded for it, and pushes
 * replacements to the UI. Awake resolves the start language from the device language, loads the
 * assets and keeps the object across scene loads. changeLanguage switches to nextTargetLangIdx,
 * reloads the assets, updates registered text loaders, then sprite loaders, then raises
 * OnChangeLangage for subscribers that fetch their own data through getTxt or getSprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 言語・地方の切り替え用のクラス
/// 対応言語追加はBuildのProjectSettingの言語項目追加と、Setting処理追加
/// </summary>
public class languageManager : SingletonMonoBehaviour<languageManager> 
{
    /// <summary>
    /// Inspectorチェック用
    /// </summary>
    [HideInInspector]
    public int nextTargetLangIdx = 0;
    private valsara.lang.langTxtContents txtContents = null;
    private valsara.lang.langSpritesInDir spriteContents = null;

	/// <summary>
	/// Starts with an empty handler so it can be raised with no subscribers; handlers added with +=
	/// run after the registered loaders on each change.
	/// </summary>
	public event System.Action<SystemLanguage, int> OnChangeLangage = (a, b) => { };

	public SystemLanguage langage { get; private set; }
	public int langageIdx { get; private set; }
	public valsara.lang.langSetting langageSetting { get; private set; }
	private List<valsara.lang.IAutolangTxtLoader> autoTxtLoaders = new List<valsara.lang.IAutolangTxtLoader>();
	private List<valsara.lang.IAutolangSpriteLoader> autoSpriteLoaders = new List<valsara.lang.IAutolangSpriteLoader>();

	//自動変更対象のコンポーネントを追加登録
	//初期化のタイミングなどでこっちが変更時のタイミングになるため、登録は必ずAwake or onEnable でする
	public void setLoader(valsara.lang.IAutolangTxtLoader loader)
	{
	    // Registration order is the order in which changeLanguage updates loaders.
	    autoTxtLoaders.Add(loader);
	}
	public void setLoader(valsara.lang.IAutolangSpriteLoader loader)
	{
	    autoSpriteLoaders.Add(loader);
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(this.gameObject);

		// Text and sprite data are chosen by langage, so initarize must run before both loads.
		initarize(-1);
		loadTxtData();
		loadSpriteData();
	}
	/// <summary>
	/// Resolves idx: -1 means the device language, a language missing from ALL_LANGAGE falls back
	/// to entry 0, and a device language that is listed gets its index looked up. Example: a device
	/// language not in the list gives langageIdx 0 and the first listed language. nextTargetLangIdx
	/// is reset so that changeLanguage does nothing until it is set to another index.
	/// </summary>
	private void initarize(int idx)
	{
		this.langageIdx = idx;
		this.langage = (this.langageIdx == -1)? Application.systemLanguage: valsara.lang.langGrobalSetting.ALL_LANGAGE[this.langageIdx];
		if (valsara.lang.langGrobalSetting.ALL_LANGAGE.Any(x => x == this.langage) == false)
		{
		    this.langageIdx = 0;
		    this.langage = valsara.lang.langGrobalSetting.ALL_LANGAGE[this.langageIdx];
		}
		if (this.langageIdx == -1)
		{
		    this.langageIdx = getLangageIdx(this.langage);
		}
		nextTargetLangIdx = this.langageIdx;

	}

	public void changeLanguage()
	{
		// A switch happens only for a non-negative index that differs from the current one, and
		// that index must lie inside ALL_LANGAGE.
		if (this.nextTargetLangIdx > -1 && this.langageIdx != this.nextTargetLangIdx)
		{
			//読み込み
			this.initarize(this.nextTargetLangIdx);
			this.loadTxtData();
			this.loadSpriteData();
		    //名簿順に変更
		    foreach (var loader in this.autoTxtLoaders)
		    {
		        var txt = this.getTxt(loader.Meta);
		        // Loaders whose id has null or empty text keep their previous string.
		        if (string.IsNullOrEmpty(txt) == true) continue;
		        loader.changeLang(this.langage, txt);
		    }
		    foreach (var loader in this.autoSpriteLoaders)
		    {
		        var sprite = this.getSprite(loader.spriteName);
		        if (sprite == null) continue;
		        loader.changeLang(this.langage, sprite);
		    }
			//他の余計なアクションが必要なら.
			if (this.OnChangeLangage != null) this.OnChangeLangage(this.langage, this.langageIdx);

			// Runs last, after every reference has moved to the new assets, so the previous
			// language's assets can be released.
			Resources.UnloadUnusedAssets();
		}
	}

	public string getTxt(valsara.lang.langMeta meta)
	{
	    // Linear search by id; the first match wins, and null comes back when the id is absent.
	    return this.txtContents.contents.Where(x => x.meta.isSameObj(meta)).Select(x => x.txt).FirstOrDefault();
	}
	private void loadTxtData()
	{
	    var titleRes = valsara.lang.SystemLanguageEx.getResoucesPath(this.langage, valsara.lang.langContentType.txt);
		this.txtContents = Resources.Load<valsara.lang.langTxtContents>(titleRes);

	    var settingRes = valsara.lang.SystemLanguageEx.getResoucesPath(this.langage, valsara.lang.langContentType.setting);
	    this.langageSetting = Resources.Load<valsara.lang.langSetting>(settingRes);
		// A missing default font is filled with Unity's built-in font and written into the loaded
		// settings asset, so font fallbacks in the loaders receive a font.
		if (this.langageSetting.defaultFont == null)
		{
		    this.langageSetting.defaultFont = Resources.GetBuiltinResource(typeof(Font), valsara.lang.langGrobalSetting.UNITY_DEFAULT_FONT_NAME) as Font;
		}
	}

	public Sprite getSprite(string spriteName)
	{
	    return this.spriteContents.sprites.Where(x => x.name == spriteName).FirstOrDefault();
	}
	private void loadSpriteData()
	{
	    var res = valsara.lang.SystemLanguageEx.getResoucesPath(this.langage, valsara.lang.langContentType.sprite);
		this.spriteContents = Resources.Load<valsara.lang.langSpritesInDir>(res);
	}

	private int getLangageIdx(SystemLanguage lang)
	{
	    // First() throws when lang is absent; initarize calls this only after confirming that lang
	    // is listed.
	    return valsara.lang.langGrobalSetting.ALL_LANGAGE.Select((p, i) => new { Content = p, Index = i }).Where(ano => ano.Content == lang).Select(ano => ano.Index).First();
	}
	private SystemLanguage getLangageType(int idx)
	{
		return valsara.lang.langGrobalSetting.ALL_LANGAGE[idx];
	}


}
