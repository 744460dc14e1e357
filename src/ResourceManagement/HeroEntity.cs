namespace ResourceManagement
{
	/// <summary>
	/// The player's hero as created in character creation.
	/// </summary>
	public class HeroEntity
	{
		/// <summary>
		/// Numbered as the creation screen sends it (UI102_CreateRole.GetSexKind: male 0, female 1).
		/// </summary>
		public enum SEX : byte
		{
			MALE = 0,
			FEMALE = 1,
		}
	}
}
