/*
 * Asset listing one language's sprites, searched by name in languageManager.getSprite.
 */
using System.Collections.Generic;
using UnityEngine;
using valsara.lang;

namespace valsara.lang
{
	public class langSpritesInDir : ScriptableObject
	{
		public List<Sprite> sprites;

	}
}
