/*
 * Fills a caller's string array with the text for each langMeta in setting, index by index, at
 * initarize and after each language change. The array must be at least as long as setting; null
 * metas and ids without text leave their slot as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using valsara.lang;

public class langTxtLoaderAry{

    private string[] souces;
    private langMeta[] setting;

	// Use this for initialization
	public void initarize(langMeta[] setting, ref string[] souces) {
		this.setting = setting;
		this.souces = souces;
	    this.change(SingletonMonoBehaviour<languageManager>.Instance.langage, SingletonMonoBehaviour<languageManager>.Instance.langageIdx);
	    SingletonMonoBehaviour<languageManager>.Instance.OnChangeLangage += this.change;
	}

	private void change(SystemLanguage lang, int langIdx)
	{
		for (var i = 0; i < this.setting.Length; i++)
		{
		    if (this.setting[i] == null) continue;
			var txt = SingletonMonoBehaviour<languageManager>.Instance.getTxt(this.setting[i]);
			if (txt != null)
			{
			    this.souces[i] = txt;
			}
		}
	}
}
