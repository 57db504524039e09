/*
 * Applies the current language's font and scale to a Text component without changing its string,
 * at Start and again on every OnChangeLangage event. A uniqFontSetting entry for the active
 * language wins; otherwise the manager's langageSetting supplies the font and the scale.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using valsara.lang;

public class langDefaultTxtLoader : MonoBehaviour{

	[SerializeField]
	private langFontData[] uniqFontSetting = null;

	private Text txtRender;
    /// <summary>
    /// Captured once in Awake, so each change scales from the designed size instead of compounding
    /// earlier scaling.
    /// </summary>
    private int originalFontSize;

	void Awake(){
		this.txtRender = this.GetComponent<Text>();
	    this.originalFontSize = this.txtRender.fontSize;
	}

	// Use this for initialization
	void Start () {
		SingletonMonoBehaviour<languageManager>.Instance.OnChangeLangage += this.changeLang;
		this.changeFont();
	}
	public void changeLang(SystemLanguage lang, int langIdx)
	{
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
		// Exactly 1 counts as unset, so an entry that asks for 1 still takes defaultSize. Example:
		// originalFontSize 30 with size 1.25 gives FloorToInt(37.5) = 37.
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
