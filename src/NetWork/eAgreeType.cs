namespace NetWork
{
	/// <summary>
	/// Whether an applicant is accepted (AgreeJoin) or turned down (Sign).
	/// </summary>
	public enum eAgreeType : byte
	{
		Agree = 1,
	}
}
