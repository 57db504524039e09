/*
 * Loads a per-language asset of type T from Resources by folder name, either once into a caller's
 * variable or repeatedly into a callback. initarize runs the callback at once and subscribes, so
 * it runs again after each language switch; initarizeOneTime does not subscribe.
 */
using UnityEngine;
using valsara.lang;

[System.Serializable]
public class langLoader<T> where T : Object{

	private string targetDirName;
	private System.Action<T> callBack;
   
	public void initarizeOneTime(string targetDirName, ref T target){
	    this.targetDirName = targetDirName;
	    target = this.getData();
	}
	public void initarize(string targetDirName, System.Action<T> callBack)
	{
		this.targetDirName = targetDirName;
		this.callBack =callBack;

	    this.callBack(this.getData());
	    SingletonMonoBehaviour<languageManager>.Instance.OnChangeLangage += this.changeTxt;
	}

    private void changeTxt(SystemLanguage lang, int langIdx)
    {
	    this.callBack(this.getData());
    }
    /// <summary>
    /// Resources.Load gives null when no T exists at the path, and that null is passed on
    /// unchanged.
    /// </summary>
    private T getData()
    {
		return Resources.Load<T>(SystemLanguageEx.getResoucesPath(SingletonMonoBehaviour<languageManager>.Instance.langage, this.targetDirName));
    }
}
