using System;

/// <summary>
/// A team's formation: the formation in use (-1 for none) and its places.
/// </summary>
public struct sBattlePosAy
{
	public int Use;
	public sBattlePosMan[] batMan;
}
