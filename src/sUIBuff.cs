using System;
using MyIails;

/// <summary>
/// A buff on the player as the buff screens show it: the buff and when it ends (a Delphi date,
/// 0 for no end).
/// </summary>
public struct sUIBuff
{
	public sBuffType Buff;
	public double EndingTime;

	public void Clear()
	{
		Buff = new sBuffType();
		EndingTime = 0;
	}
}
