namespace valsara.lang {

	/// <summary>
	/// resorses type
	/// </summary>
	public enum langContentType {
		/// <summary>
		/// setting file
		/// </summary>
		setting ,

		/// <summary>
		/// txt file
		/// </summary>
		txt ,

		/// <summary>
		/// sprite file
		/// </summary>
		sprite ,
	}
}
