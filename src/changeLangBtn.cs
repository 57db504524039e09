/*
 * Hooks the Button on this object so that each click asks languageManager to switch to its pending
 * nextTargetLangIdx.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class changeLangBtn : MonoBehaviour {

    private Button btn;

	// Use this for initialization
	void Start () {
	    this.btn = this.GetComponent<Button>();
	    this.btn.onClick.AddListener(this.clickBtn);
	}

	private void clickBtn()
	{
		SingletonMonoBehaviour<languageManager>.Instance.changeLanguage();
	}

}
