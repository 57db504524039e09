/*
 * Language constants: ALL_LANGAGE lists the supported languages in order, and all Resources paths
 * are built from one root, so RESOUCES_TXT_DIR becomes "languageData/txt".
 */
using UnityEngine;

namespace valsara.lang
{
	/// <summary>
	/// 言語まわりの共通設定。ALL_LANGAGE の0番目が対応外の言語のときの既定
	/// </summary>
	public static class langGrobalSetting
	{
		public static readonly SystemLanguage[] ALL_LANGAGE = new SystemLanguage[]
		{
			SystemLanguage.Japanese,
			SystemLanguage.English,
		};

		public const string UNITY_DEFAULT_FONT_NAME = "Arial.ttf";

		// Resources/languageData 以下に置く
		public const string RESOUCES_ROOT_DIR_NAME = "languageData";
		public const string RESOUCES_SETTING_DIR = RESOUCES_ROOT_DIR_NAME + "/setting";
		public const string RESOUCES_TXT_DIR = RESOUCES_ROOT_DIR_NAME + "/txt";
		public const string RESOUCES_SPRITE_DIR = RESOUCES_ROOT_DIR_NAME + "/sprite";
	}
}
