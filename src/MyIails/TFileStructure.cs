/*
 * Serializable date and time structs for activity schedules: an activity's start and end dates,
 * repeat type, open days and open time periods.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using LitJson;
using MyIails;
using static SmallMap.GameMap;

namespace MyIails
{
	#region ▇ 外掛 DataBase 用戶端資料結構 ← TCore_ClientXXX

	#region TCore_ClientActTime 活動時間
	[Serializable]
	public struct sActTime
	{
		public byte Idx;
		public ushort ActID;
		public sDateForm StartDate;
		public sDateForm EndDate;
		public byte RepeatType;
		[myatt(3)] public byte[] OpenDay;
		[myatt(4)] public sTimePeriod[] OpenPeriod;
	}

	#region ▇ TDateTime 年月日 ← TDateForm

	/// <summary>
	/// Year is a ushort, and Month and Day are bytes, with no validation of their ranges.
	/// </summary>
	[Serializable]
	public struct sDateForm
	{
		public ushort Year;
		public byte Month;
		public byte Day;
	}
	#endregion

	#region ▇ TDateTime 時分 ← TTimePeriod

	/// <summary>
	/// Start and end are split into hour and minute bytes, so one period reads from
	/// StartHour:StartMinute to EndHour:EndMinute.
	/// </summary>
	[Serializable]
	public struct sTimePeriod
	{
		public byte StartHour;
		public byte StartMinute;
		public byte EndHour;
		public byte EndMinute;
	}
	#endregion
	#endregion

	#endregion
}
