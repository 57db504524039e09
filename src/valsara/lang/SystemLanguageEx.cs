/*
 * Maps a SystemLanguage to a display name and to resource folder paths built with Path.Combine,
 * with the enum's name as the last folder.
 */
using System;
using System.IO;
using UnityEngine;
namespace valsara.lang {
	/// <summary>
	/// SystemLanguage
	/// </summary>
	public static class SystemLanguageEx {

		/// <summary>
		/// Seven languages get a fixed native-script name; any other returns the enum name, so
		/// English gives "English".
		/// </summary>
		public static string getLangStg( this SystemLanguage lang ) {
			switch( lang ) {
				case SystemLanguage.Japanese:
					return "日本語";
				case SystemLanguage.ChineseSimplified:
					return "簡体中文";
				case SystemLanguage.ChineseTraditional:
					return "繁體中文";
				case SystemLanguage.Korean:
					return "한국어";
				case SystemLanguage.Thai:
					return "ภาษาไทย";
				case SystemLanguage.Spanish:
					return "español";
				case SystemLanguage.Russian:
					return "Русский";
				default:
					return lang.ToString();

			}
		}

		public static string getResoucesPath( this SystemLanguage lang , string targetPath ) {
			// Yields root/targetPath/lang, so targetPath "ui" with Japanese gives
			// root/ui/Japanese.
			string path = Path.Combine( langGrobalSetting.RESOUCES_ROOT_DIR_NAME , targetPath );
			return Path.Combine( path , lang.ToString() );
		}

		public static string getResoucesPath( this SystemLanguage lang , langContentType type ) {
			// Stays empty for a type outside the three cases, so Path.Combine returns only the
			// language name.
			string m_dir = String.Empty;
			switch( type ) {
				case langContentType.setting:
					m_dir = langGrobalSetting.RESOUCES_SETTING_DIR;
					break;
				case langContentType.txt:
					m_dir = langGrobalSetting.RESOUCES_TXT_DIR;
					break;
				case langContentType.sprite:
					m_dir = langGrobalSetting.RESOUCES_SPRITE_DIR;
					break;
			}

			return Path.Combine( m_dir , lang.ToString() );
		}
	}
}
