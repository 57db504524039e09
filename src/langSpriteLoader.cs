/*
 * Swaps the sprite on an Image, or on a SpriteRenderer when there is no Image, for the current
 * language's version. Awake registers with languageManager so that changeLanguage pushes new
 * sprites, and Start applies the current language's sprite once.
 */
using UnityEngine;
using UnityEngine.UI;
using valsara.lang;

public class langSpriteLoader : MonoBehaviour, IAutolangSpriteLoader{

	private SpriteRenderer sRender = null;
	private Image imgRender = null;

	public string spriteName{
	    get
	    {
			if(this.imgRender != null) return this.imgRender.sprite.name;
			return this.sRender.sprite.name;
	    }
	}

	void Awake(){
		this.imgRender = this.GetComponent<Image>();
		if (this.imgRender == null)
		{
			this.sRender = this.GetComponent<SpriteRenderer>();
		}
		SingletonMonoBehaviour<languageManager>.Instance.setLoader(this);
	}

	// Use this for initialization
	void Start () {
		this.changeLang(SingletonMonoBehaviour<languageManager>.Instance.langage, SingletonMonoBehaviour<languageManager>.Instance.getSprite(this.spriteName));
	}

	public void changeLang(SystemLanguage lang, Sprite sprite)
	{
		// A name with no match in the language's sprite list keeps the sprite already shown.
		if(sprite == null) return;
		if (this.imgRender != null)
		{
			this.imgRender.sprite = sprite;
		}
		else
		{
			this.sRender.sprite = sprite;
		}
	}
}
