/*
 * Sets a Text component's string for its langMeta id and picks its font and scale per language.
 * Awake registers it with languageManager, which calls changeLang with fresh text on each switch,
 * and Start applies the current language once. Font choice prefers a uniqFontSetting entry for the
 * active language and falls back to the manager's langageSetting.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using valsara.lang;

[RequireComponent(typeof(Text))]
public class langTxtLoader : MonoBehaviour, IAutolangTxtLoader{

	[SerializeField]
	private langMeta meta = null;
	[SerializeField]
	private langFontData[] uniqFontSetting = null;

	private Text txtRender;
    /// <summary>
    /// Read in Awake before any change, so repeated switches scale from the designed size rather
    /// than from an already scaled one.
    /// </summary>
    private int originalFontSize;
	public langMeta Meta{
	    get{ return this.meta; }
	}
	void Awake(){
		this.txtRender = this.GetComponent<Text>();
	    this.originalFontSize = this.txtRender.fontSize;
	    SingletonMonoBehaviour<languageManager>.Instance.setLoader(this);
	}

	// Use this for initialization
	void Start () {
		this.changeLang(SingletonMonoBehaviour<languageManager>.Instance.langage, SingletonMonoBehaviour<languageManager>.Instance.getTxt(this.meta));
	}
	public void changeLang(SystemLanguage lang, string txt)
	{
		this.txtRender.text = txt;
		this.changeFont();
	}
	private void changeFont()
	{
	    Font finalFont = null;
	    var size = 1f;
		if (this.uniqFontSetting != null && this.uniqFontSetting.Length > 0)
		{
		    var settingData = this.uniqFontSetting.Where(x => x.targetLang == SingletonMonoBehaviour<languageManager>.Instance.langage).FirstOrDefault();
		    if (settingData != null)
		    {
				finalFont = settingData.font;
				size = settingData.size;
		    }
		}
		// Exactly 1 means unset, so an explicit 1 is replaced by defaultSize; with defaultSize 0.8
		// and an original size of 25 the result is FloorToInt(20.0) = 20.
		if (size == 1)
		{//サイズ設定がなければ、全テキスト共通設定を初期値に
		    size = SingletonMonoBehaviour<languageManager>.Instance.langageSetting.defaultSize;
		}

		if (finalFont == null)
		{
		    finalFont = SingletonMonoBehaviour<languageManager>.Instance.langageSetting.defaultFont;
		}
        this.txtRender.font = finalFont;
        this.txtRender.fontSize = Mathf.FloorToInt(this.originalFontSize * size);
	}
}
