/*
 * Groups random base values under an ID; the array length comes from GConst.MAX_RANDOMVALUE_NUM.
 */
using System;
using MyIails;

[Serializable]
public struct sRandomValue
{
	public UInt16	ID;		// 组编号
	[myatt( 12 )]
	public sBaseValue[] Value;

	public sRandomValue( Boolean flag )
	{
		ID = 0;
		Value = new sBaseValue[ (Int32)GConst.MAX_RANDOMVALUE_NUM ];
	}
}
