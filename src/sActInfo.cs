/*
 * Carries one activity's index, state, day count, two pairs of start and end times, and a loop
 * kind with three loop-date bytes.
 */
using UnityEngine;
using System;

[Serializable]
public struct sActInfo
{
	public Byte Idx;
	public Byte State;
	public Byte ActDay;
	public DateTime StartTime;
	public DateTime EndTime;
    public DateTime ActStart;
    public DateTime ActEnd;
    public Byte LoopKind;
    public Byte[] sLoopDateAy; // 1 day 2 由—weekday 3 mouth
	public sActInfo( Boolean flag )
	{
		Idx = 0;
		State = 0;
        ActDay = 0;
        ActStart = new DateTime();
        ActEnd = new DateTime();
		StartTime = new DateTime();
		EndTime = new DateTime();
        LoopKind = 0;
        // The bool constructor always gives sLoopDateAy three zeroed bytes; a default struct
        // leaves it null.
        sLoopDateAy = new Byte[3];
        for (Int32 i = 0; i < this.sLoopDateAy.Length; i++ )
        {
            this.sLoopDateAy[i] = 0;
        }
	}
}
