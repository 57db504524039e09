/*
 * Defines the serialized data for language text: an id wrapper, per-language font overrides, and a
 * per-language asset with a default font and scale.
 */
using UnityEngine;
using valsara.lang;

namespace valsara.lang
{
	[System.Serializable]
	public class langMeta
	{
		public int id = 0;

		public langMeta(int id = 0)
		{
			this.id = id;
		}

		/// <summary>
		/// Equal when the ids match; a null argument throws NullReferenceException.
		/// </summary>
		public bool isSameObj(langMeta meta)
		{
			if (this.id != meta.id) return false;
			return true;
		}
	}

	[System.Serializable]
	public class langFontData
	{
		public SystemLanguage targetLang;
		public Font font = null;
		public float size = 1f;
	}

	[System.Serializable]
	public class langSetting : ScriptableObject
	{
		public SystemLanguage lang;
		public Font defaultFont = null;
		public float defaultSize = 1f;
	}
}
