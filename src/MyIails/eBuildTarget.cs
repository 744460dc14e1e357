namespace MyIails
{
	/// <summary>
	/// T core type data.
	/// </summary>
	///	
	#region T type
	public enum eBuildTarget
	{
		/// <summary>
		/// These values match UnityEditor.BuildTarget: StandaloneWindows is 5, iOS is 9 and Android
		/// is 13.
		/// </summary>
		StandaloneWindows = 5,

		iOS = 9,
		Android = 13,
	}
	#endregion
}
