using System;
using System.Collections.Generic;

/// <summary>
/// Timing of one animator's actions: the time of each action (and of each pair of actions played
/// back to back, keyed first*10+second) and the number of hits each attack action lands.
/// </summary>
public struct sAniDataInfo
{
	public struct sAniTime
	{
		public float time;
	}

	public struct sAniHit
	{
		public int Num;
	}

	public int ID;
	public Dictionary<byte, sAniTime> TrTime;
	public Dictionary<byte, sAniHit> HitNum;
}
