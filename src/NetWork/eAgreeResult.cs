namespace NetWork
{
	/// <summary>
	/// Answer to accepting an applicant: 1 success, 2 full, 3 request error.
	/// </summary>
	public enum eAgreeResult : byte
	{
		Success = 1,
	}
}
