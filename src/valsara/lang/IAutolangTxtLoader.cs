using UnityEngine;
using Valsara.lang;
using UnityEngine.UI;
namespace valsara.lang {
	/// <summary>
	/// txt load
	/// </summary>
	public interface IAutolangTxtLoader {

		/// <summary>
		/// translate meta
		/// </summary>
		langMeta Meta { get;  }

		/// <summary>
		/// change language
		/// </summary>
		void changeLang( SystemLanguage lang , string txt ); 
	}
}
