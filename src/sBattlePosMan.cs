using System;

/// <summary>
/// One place of a formation: the position on the field and the index of the warrior standing
/// there (GConst.Invalid_U8 for none).
/// </summary>
public struct sBattlePosMan
{
	public byte TeamPos;
	public byte WIdx;
}
