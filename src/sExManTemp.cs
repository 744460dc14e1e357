using System;
using MyIails;

/// <summary>
/// The working form of sManTemp while a warrior's values are computed: signed base values and
/// attributes (a bonus may lower them before they are clamped back), the run speed, and what
/// carries over from the warrior (equipment bag indexes, ties shown as newly opened).
/// </summary>
public struct sExManTemp
{
	public sExProperty BaseValue;
	public sExAtrr BatAttr;
	public uint BattlePoint;
	public ushort[] ItemAy;
	public int RunSpd;
	public bool[] TiesFirstOpen;
}
