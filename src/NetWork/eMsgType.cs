namespace NetWork
{
	/// <summary>
	/// Message box kinds: MB_OK_CANCEL, the two-button box, is 1 as in the usual message box
	/// numbering.
	/// </summary>
	public enum eMsgType : byte
	{
		MB_OK_CANCEL = 1,
	}
}
