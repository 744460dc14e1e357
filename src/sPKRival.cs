/*
 * Holds one PK rival's slot index, level, warrior, evolution level, fight value, activity score
 * and name.
 */
using System;
public struct sPKRival
{
	public Byte	Idx;
	public UInt16	Level;
	public UInt16	WarriorID;
	public Byte	EvoLv;
	public UInt32	Fight;
	public UInt32	ActScore;
	[myatt( 16 )]
	public String	Name;

	public sPKRival( Boolean flag )
	{
		Idx = 0;
		Level = 0;
		WarriorID = 0;
		EvoLv = 0;
		Fight = 0;
		ActScore = 0;
		Name = String.Empty;
	}
}
