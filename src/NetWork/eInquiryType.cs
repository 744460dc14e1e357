namespace NetWork
{
	/// <summary>
	/// Guild search: 1 by ID, any other value by name (SendInquiryFaction).
	/// </summary>
	public enum eInquiryType : byte
	{
		ID = 1,
	}
}
