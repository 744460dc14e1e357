/*
 * Caches count records for activities and achievements in one dictionary, keyed by composite
 * integers whose formula depends on the overload. Activity skill-point counts come from the
 * server: the requested role IDs are queued in m_UpdateList, and each reply callback stores one
 * result and requests the next queued role. The other counts are computed locally from player data
 * and stored on request. SetRoleCount(int, ...) lets outside code write a record under a key it
 * builds itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoType;

public class RoleCountInfo
{
	private Dictionary<int, sRoleDWordCountInfo>	m_RoleCountInfo = new Dictionary<int, sRoleDWordCountInfo>();
	/// <summary>
	/// Role IDs with a server request still outstanding; IsUpdataWaitServer reports whether any
	/// remain.
	/// </summary>
	private List<byte>								m_UpdateList = new List<byte>();
	

	//是否还有数量还没获取到
	public bool IsUpdataWaitServer
	{
		get
		{
			return m_UpdateList.Count > 0;
		}
	}

	/// <summary>
	/// 活动用
	/// </summary>
	/// <param name="Kind">ECheckRoleCountKind</param>
	/// <param name="Type">1: 3%, 2: uint, 3: ulong</param>
	/// <param name="RoleID">英雄ID</param>
	/// <param name="Update">是否更新</param>
	public sRoleDWordCountInfo GetRoleCount(byte Kind, byte Type, byte RoleID, bool Update)
	{
		if (Kind == (byte)ECheckRoleCountKind.SkillLvPt)
		{
			// For example, RoleID 12 with Type 2 gives the key 12000 + SkillLvPt*10 + 2, the same
			// key the word-count callback writes.
			int RoleKey = RoleID * 1000 + Kind * 10 + Type;
			// The request is sent asynchronously, so this call still returns the cached record
			// from before, or the 255 placeholder.
			if (Update)
			{
				if(m_UpdateList.IndexOf(RoleID) < 0)
				{
					m_UpdateList.Add(RoleID);
				}
				
				if(Type == 2)
				{
					Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(RoleID, SetRoleCount);
				}
				else if(Type == 3)
				{
					Singleton<RoleCountSys>.Inst.Send_RoleDWordCountInfo(RoleID, SetRoleCount);
				}
			}
			
			if(m_RoleCountInfo.ContainsKey(RoleKey))
			{
				return m_RoleCountInfo[RoleKey];
			}
			
			return new sRoleDWordCountInfo(255, 0);
		}
		else
		{			
			// Kinds other than SkillLvPt are only read here, under the bare Kind as key, and an
			// uncached kind returns a default record.
			if(m_RoleCountInfo.ContainsKey(Kind))
			{
				return m_RoleCountInfo[Kind];
			}
			
			return new sRoleDWordCountInfo();
		}
	}




	/// <summary>
	/// 成就用
	/// </summary>
	/// <param name="Kind">ECheckRoleCountKind</param>
	/// <param name="RoleID">英雄ID</param>
	public sRoleDWordCountInfo GetRoleCount(byte Kind, ushort RoleID)
	{
        // flag stays true when CountInfo was computed here and must be stored; it is false when a
        // cached server record should be returned unchanged.
        bool flag = true;
		// For example, RoleID 7 and Kind 3 give key 703; Level and kind 10 replace this key below.
		int RoleKey = RoleID * 100 + Kind;
		sRoleDWordCountInfo CountInfo = new sRoleDWordCountInfo(Kind, 0);
		if(Kind == (byte)EAchievementKind.Stage)
		{
			bool Value = Singleton<GPlayerData>.Inst.CheckStageAchieve(RoleID);
			if(Value)
			{
				CountInfo.Now = 1;
			}
			else
			{
				CountInfo.Now = 0;
			}
		}
		else if(Kind == 10)
		{
			ushort BossID = 18;//2只 手动发送
			RoleKey = BossID * 100 + Kind;
			// Kind 10 uses BossID instead of RoleID in the key; until that key is cached, a check
			// is sent and the 255 placeholder is returned.
			if(m_RoleCountInfo.ContainsKey(RoleKey))
			{
                flag = false;
			}
			else
			{
				Singleton<CelebrationEventSys>.Inst.SendArenaPlacesCheck(BossID, 2);
				return new sRoleDWordCountInfo(255, 0);
			}
		}
		else if(Kind == (byte)EAchievementKind.Level)
		{
			// Level is player-wide, so its key is the bare Kind.
			RoleKey = Kind;
			CountInfo.Now = Singleton<GPlayerData>.Inst.Lv;
		}
		else if(Kind == (byte)EAchievementKind.CollectCard)
		{
			bool Value = Singleton<GPlayerData>.Inst.CheckFlagAy(RoleID);
			if(Value)
			{
				CountInfo.Now = 1;
			}
			else
			{
				CountInfo.Now = 0;
			}
		}


		{
            if (flag)
            {
                if (m_RoleCountInfo.ContainsKey(RoleKey))
                {
                	m_RoleCountInfo[RoleKey] = CountInfo;
                }
                else
                {
                    m_RoleCountInfo.Add(RoleKey, CountInfo);
                }
            }
		}
		
		// Safe to index here: the key was either just stored or was found cached in the kind-10
		// branch.
		return m_RoleCountInfo[RoleKey];
	}

	public sRoleDWordCountInfo GetRoleCount(byte Kind, byte Type, bool Update)
	{
		// For example, Type 5 and Kind 2 give key 502. Without Update, the indexer throws
		// KeyNotFoundException unless an earlier call with Update true stored this key.
		int RoleKey = Type * 100 + Kind;		
		if(Update)
		{
			sRoleDWordCountInfo CountInfo = new sRoleDWordCountInfo(Kind, 0);
			// Kinds not listed below are stored with Now 0.
			if(Kind == (byte)ECheckRoleCountKind.UpgradeRoleNum)
			{
				CountInfo.Now = GFunction.GetAboveGrowLvItemCount(Type);
			}
			else if(Kind == (byte)ECheckRoleCountKind.HeroRarity)
			{
				CountInfo.Now = Singleton<GPlayerData>.Inst.GetWarriorRarityCount(Type, true);
			}
			else if(Kind == (byte)ECheckRoleCountKind.NRoleNum)
			{
				CountInfo.Now = Singleton<GPlayerData>.Inst.GetWarriorOfficerCount(Type, true);
			}
			else if(Kind == (byte)ECheckRoleCountKind.HeroLv)
			{
				CountInfo.Now = Singleton<GPlayerData>.Inst.GetWarriorLevelCount(Type);
			}
			
			if(m_RoleCountInfo.ContainsKey(RoleKey))
			{
				m_RoleCountInfo[RoleKey] = CountInfo;
			}
			else
			{
				m_RoleCountInfo.Add(RoleKey, CountInfo);
			}			
		}
		
		return m_RoleCountInfo[RoleKey];
	}



	/// <summary>
	/// Reply for Type 2: handles only the first queued role found in the reply, stores it under the
	/// Type 2 key, dequeues it and requests the next queued role; a failed reply leaves the queue
	/// unchanged.
	/// </summary>
	private void SetRoleCount(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
	{
		if(success)
		{
			sRoleWordCountInfo CountInfo;
			for(int i = 0; i < m_UpdateList.Count; ++i)
			{
				if(infoAy.TryGetValue(m_UpdateList[i], out CountInfo))
				{
					int RoleKey = CountInfo.Idx * 1000 + (byte)ECheckRoleCountKind.SkillLvPt * 10 + 2;
					sRoleDWordCountInfo Info = new sRoleDWordCountInfo(CountInfo.Idx, CountInfo.Now);
					if(m_RoleCountInfo.ContainsKey(RoleKey))
					{
						m_RoleCountInfo[RoleKey] = Info;
					}
					else
					{
						m_RoleCountInfo.Add(RoleKey, Info);
					}
					
					if(m_UpdateList[i] == CountInfo.Idx)
					{
						m_UpdateList.RemoveAt(i);
					}
					
					// Requests go one at a time, each reply triggering the next, until the queue
					// is empty.
					if(m_UpdateList.Count > 0)
					{
						Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(m_UpdateList[0], SetRoleCount);
					}
					
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reply for Type 3: same flow as the Type 2 handler, but the record goes under the Type 3 key
	/// and the next request uses the dword call.
	/// </summary>
	private void SetRoleCount(bool success, Dictionary<byte, sRoleDWordCountInfo> infoAy)
	{
		if(success)
		{
			sRoleDWordCountInfo CountInfo;
			for(int i = 0; i < m_UpdateList.Count; ++i)
			{
				if(infoAy.TryGetValue(m_UpdateList[i], out CountInfo))
				{
					int RoleKey = CountInfo.Idx * 1000 + (byte)ECheckRoleCountKind.SkillLvPt * 10 + 3;
					sRoleDWordCountInfo Info = new sRoleDWordCountInfo(CountInfo.Idx, CountInfo.Now);
					if(m_RoleCountInfo.ContainsKey(RoleKey))
					{
						m_RoleCountInfo[RoleKey] = Info;
					}
					else
					{
						m_RoleCountInfo.Add(RoleKey, Info);
					}
					
					if(m_UpdateList[i] == CountInfo.Idx)
					{
						m_UpdateList.RemoveAt(i);
					}
					
					if(m_UpdateList.Count > 0)
					{
						Singleton<RoleCountSys>.Inst.Send_RoleDWordCountInfo(m_UpdateList[0], SetRoleCount);
					}
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Inserts or overwrites; the caller must build Key with the same formula the matching
	/// GetRoleCount overload reads.
	/// </summary>
	public void SetRoleCount(int Key, sRoleDWordCountInfo RoleCount)
	{
		if(m_RoleCountInfo.ContainsKey(Key))
		{
			m_RoleCountInfo[Key] = RoleCount;
		}
		else
		{
			m_RoleCountInfo.Add(Key, RoleCount);
		}
	}
}
