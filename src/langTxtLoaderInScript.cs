/*
 * Fetches one text id on demand for code that builds strings itself, caching it and refreshing the
 * cache on every language change.
 */
using UnityEngine;
using valsara.lang;
public class langTxtLoaderInScript {

	private langMeta meta;
	private string txt = string.Empty;

	public langTxtLoaderInScript(langMeta meta){
		this.meta = meta;
	}

	public string load()
	{
		// string.Empty marks not yet loaded, so the first call subscribes and fills the cache.
		if (this.txt == string.Empty)
		{
			SingletonMonoBehaviour<languageManager>.Instance.OnChangeLangage += this.change;
			this.change(SingletonMonoBehaviour<languageManager>.Instance.langage, SingletonMonoBehaviour<languageManager>.Instance.langageIdx);
		}
	    return this.txt;
	}
	
	private void change(SystemLanguage lang, int langIdx)
	{
		this.txt = SingletonMonoBehaviour<languageManager>.Instance.getTxt(this.meta);
	}
}
