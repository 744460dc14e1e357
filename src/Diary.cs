/*
 * Keeps a chapter's main and country mission ID lists and reads flags from the first entry of the
 * chosen list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public struct Diary
{
	public Byte Chapter;		// 章节ID
	public List<UInt16> MainList;
	public List<UInt16> CountryList;
	public Diary(Boolean bol)
	{
		Chapter = 0;
		MainList = new List<ushort>();
		CountryList = new List<ushort>();
	}

	/// <summary>
	/// Looks up the mission data for the first ID of the chosen list and returns its completion
	/// flag; an empty list or any other kind gives 0.
	/// </summary>
	public ushort GetCompleteFlag( EMission kind )
	{
		switch( kind )
		{
			case EMission.Main:
				if( MainList.Count > 0 )
				{
					return Singleton<GData>.Inst.GetMissionData( MainList[0] ).conditionData.CompleteFlag;
				}
				return (ushort)0;
			case EMission.Country:
				if( CountryList.Count > 0 )
				{
					return Singleton<GData>.Inst.GetMissionData( CountryList[0] ).conditionData.CompleteFlag;
				}
				return (ushort)0;
			default:
				return (ushort)0;
		}
	}

	/// <summary>
	/// Returns the first ID of the chosen list itself, with no lookup; an empty list or any other
	/// kind gives 0.
	/// </summary>
	public ushort GetFirstDyFlagID( EMission kind )
	{
		switch( kind )
		{
			case EMission.Main:
				if( MainList.Count > 0 )
				{
					return MainList[0];
				}
				return (ushort)0;
			case EMission.Country:
				if( CountryList.Count > 0 )
				{
					return CountryList[0];
				}
				return (ushort)0;
			default:
				return (ushort)0;
		}
	}
}
