using UnityEngine;
namespace valsara.lang {
	/// <summary>
	/// sprite load
	/// </summary>
	public interface IAutolangSpriteLoader {

		/// <summary>
		/// change language
		/// </summary>
		void changeLang( SystemLanguage lang , Sprite sprite );

		/// <summary>
		/// sprite name to load
		/// </summary>
		string spriteName { get; }
	}
}
