/*
 * Replaces each sprite in a caller's array with the same-named sprite for the current language, at
 * initarize and after every language change. Only the array object is kept, so element writes
 * appear in the caller's array; null slots and names without a match stay unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using valsara.lang;

public class langSpriteLoaderAry{

    private Sprite[] souces;

	// Use this for initialization
	public void initarize(ref Sprite[] souces) {
		this.souces = souces;
	    this.change(SingletonMonoBehaviour<languageManager>.Instance.langage, SingletonMonoBehaviour<languageManager>.Instance.langageIdx);
	    SingletonMonoBehaviour<languageManager>.Instance.OnChangeLangage += this.change;
	}

	private void change(SystemLanguage lang, int langIdx)
	{
		for (var i = 0; i < this.souces.Length; i++)
		{
		    if (this.souces[i] == null) continue;
			var sprite = SingletonMonoBehaviour<languageManager>.Instance.getSprite(this.souces[i].name);
			if (sprite != null)
			{
			    this.souces[i] = sprite;
			}
		}
	}
}
