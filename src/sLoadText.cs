using System;
using MyIails;

/// <summary>
/// One text of the text table (GText): its id and the text.
/// </summary>
public struct sLoadText
{
	public uint stringID;
	public string Text;
}
