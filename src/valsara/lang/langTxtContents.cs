/*
 * Asset pairing text ids with strings for one language; languageManager.getTxt scans contents by
 * id.
 */
using System.Collections.Generic;
using UnityEngine;
using valsara.lang;

namespace valsara.lang
{
	[System.Serializable]
	public class langTxtContent
	{
		public langMeta meta;
		public string txt = null;
	}
	public class langTxtContents : ScriptableObject
	{
		public List<langTxtContent> contents;

	}
}
