/*
 * Pairs a string kind with a base string ID, both zeroed at first.
 */
using System;

public struct sBstring
{
	public EBstringKind Kind;
	public UInt32 StringBaseId;


	public sBstring(Boolean bol)
	{
		Kind = EBstringKind.None;
		StringBaseId = 0;
	}
}
