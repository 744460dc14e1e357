/*
 * Keeps, per scene ID, the missions whose steps point at NPCs in that scene, and turns those NPCs'
 * mission markers in the loaded scene to match the player's mission progress. AddMission builds
 * the per-scene index. Dynamic flag, flag, level and scene-load notifications then lead to
 * SetMissionDirection, which picks a step from the mission's dynamic flag Status and calls
 * NpcManager.NpcChangeDirection. Init registers for four notification types, and OnDestroyInst
 * unregisters them only while the NotifyManager singleton still exists. A scene with no index
 * entry is skipped, so missions must be added before its directions can update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public class MissionManager : Singleton<MissionManager>, IWatcher<ESceneStatus>, IWatcher<sDynamicNotify>, IWatcher<sFlagNotify>, IWatcher<sLv2nExp4>
{
	/// <summary>
	/// Scratch map from dynamic flag ID to flag entry, cleared and refilled on each call of
	/// UpdateMissionDirection(sceneID); only IDs that GetMissionData resolves are kept.
	/// </summary>
	private Dictionary<UInt16, sDynamicFlag> tempDynDic;

	/// <summary>
	/// Scene ID to missions with a step NPC in that scene; a mission appears at most once per list
	/// but can sit in several scenes' lists.
	/// </summary>
	private Dictionary<UInt16, List<Mission>> mSceneMissionList;

	/// <summary>
	/// Holds CompareNone and CompareLevel in that order; Action(type) hands one of them to
	/// List.Sort.
	/// </summary>
	private EnumerateDelegate<EMissionSortType, Comparison<Mission>> mSortFunc;

	private int CompareNone(Mission a, Mission b)
	{
		return 0;
	}

	private int CompareLevel(Mission a, Mission b)
	{
		return 0;
	}

	protected override void Init()
	{
		this.tempDynDic = new Dictionary<UInt16, sDynamicFlag>();
		this.mSceneMissionList = new Dictionary<UInt16, List<Mission>>();
		this.mSortFunc = new EnumerateDelegate<EMissionSortType, Comparison<Mission>>(new Comparison<Mission>[]
		{
			new Comparison<Mission>(this.CompareNone),
			new Comparison<Mission>(this.CompareLevel)
		});
		Singleton<NotifyManager>.Inst.Register((IWatcher<sDynamicNotify>)this);
		Singleton<NotifyManager>.Inst.Register((IWatcher<sFlagNotify>)this);
		Singleton<NotifyManager>.Inst.Register((IWatcher<sLv2nExp4>)this);
		Singleton<NotifyManager>.Inst.Register((IWatcher<ESceneStatus>)this);
	}

	protected override void OnDestroyInst()
	{
		if (Singleton<NotifyManager>.IsExist)
		{
			Singleton<NotifyManager>.Inst.UnRegister((IWatcher<ESceneStatus>)this);
			Singleton<NotifyManager>.Inst.UnRegister((IWatcher<sLv2nExp4>)this);
			Singleton<NotifyManager>.Inst.UnRegister((IWatcher<sFlagNotify>)this);
			Singleton<NotifyManager>.Inst.UnRegister((IWatcher<sDynamicNotify>)this);
		}
	}

	/// <summary>
	/// Returns the stored list itself, so a non-None sort reorders it in place for every later
	/// caller; null when the scene was never indexed.
	/// </summary>
	public List<Mission> GetSceneMissionList(UInt16 sceneID, EMissionSortType type = EMissionSortType.None)
	{
		if (this.mSceneMissionList.ContainsKey(sceneID))
		{
			if (type != EMissionSortType.None)
			{
				this.mSceneMissionList[sceneID].Sort(this.mSortFunc.Action(type));
			}
			return this.mSceneMissionList[sceneID];
		}
		return null;
	}

	/// <summary>
	/// Indexes the mission under the SceneID of every path-find NPC of every step. Example: step
	/// NPCs in scenes 3, 3 and 5 add the mission once to scene 3's list, thanks to the Contains
	/// check, and once to scene 5's.
	/// </summary>
	public void AddMission(Mission data)
	{
		UInt16 num = 0;
		List<Mission> list = null;
		for (int i = 0; i < data.StepAy.Length; i++)
		{
			if (data.StepAy[i].PathFindNpcAy != null)
			{
				for (int j = 0; j < data.StepAy[i].PathFindNpcAy.Length; j++)
				{
					num = data.StepAy[i].PathFindNpcAy[j].SceneID;
					// Scene ID 0 is skipped and never gets a list.
					if (num != 0)
					{
						if (this.mSceneMissionList.ContainsKey(num))
						{
							list = this.mSceneMissionList[num];
							if (!list.Contains(data))
							{
								list.Add(data);
							}
						}
						else
						{
							this.mSceneMissionList.Add(num, new List<Mission>());
							this.mSceneMissionList[num].Add(data);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles one changed dynamic flag: acts only when the flag's ID resolves to mission data that
	/// is also indexed for the scene.
	/// </summary>
	private void UpdateMissionDirection(UInt16 sceneID, ref sDynamicFlag dyn)
	{
		Mission missionData = Singleton<GData>.Inst.GetMissionData(dyn.ID);
		if (missionData == null)
		{
			return;
		}
		List<Mission> sceneMissionList = this.GetSceneMissionList(sceneID, EMissionSortType.None);
		if (sceneMissionList == null || sceneMissionList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < sceneMissionList.Count; i++)
		{
			if (sceneMissionList[i] == missionData)
			{
				this.SetMissionDirection(missionData, dyn);
				return;
			}
		}
	}

	/// <summary>
	/// Rebuilds tempDynDic from all player dynamic flags, then applies each scene mission's entry
	/// keyed by its conditionData.FlagID. Dictionary.Add throws on a repeated key, so GetDynFlagAy
	/// must hold each mission ID at most once.
	/// </summary>
	public void UpdateMissionDirection(UInt16 sceneID)
	{
		List<Mission> sceneMissionList = this.GetSceneMissionList(sceneID, EMissionSortType.None);
		if (sceneMissionList == null || sceneMissionList.Count == 0)
		{
			return;
		}
		sDynamicFlag[] dynFlagAy = Singleton<GPlayerData>.Inst.GetDynFlagAy();
		this.tempDynDic.Clear();
		Mission mission = null;
		if (dynFlagAy != null)
		{
			for (int i = 0; i < dynFlagAy.Length; i++)
			{
				mission = Singleton<GData>.Inst.GetMissionData(dynFlagAy[i].ID);
				if (mission != null)
				{
					this.tempDynDic.Add(dynFlagAy[i].ID, dynFlagAy[i]);
				}
			}
		}
		for (int j = 0; j < sceneMissionList.Count; j++)
		{
			mission = sceneMissionList[j];
			if (this.tempDynDic.ContainsKey(mission.conditionData.FlagID))
			{
				this.SetMissionDirection(mission, this.tempDynDic[mission.conditionData.FlagID]);
			}
		}
	}

	/// <summary>
	/// Gates first: a PresetFlag in 1..65534 must be set, and a nonzero level condition must pass.
	/// Status 0 or a set CompleteFlag clears the last step's NPCs to None. Otherwise, with 4 steps
	/// and Status 2, step 1's NPCs are cleared and step 2's NPCs get their Direction. A Status of 4
	/// or more changes nothing.
	/// </summary>
	private void SetMissionDirection(Mission mission, sDynamicFlag dyn)
	{
		if (mission.conditionData.PresetFlag > 0 && mission.conditionData.PresetFlag < 65535 && !Singleton<GPlayerData>.Inst.CheckFlagAy(mission.conditionData.PresetFlag))
		{
			return;
		}
		if (mission.conditionData.Lv > 0)
		{
			if (!mission.isLevel(Singleton<GPlayerData>.Inst.Level.Lv))
			{
				return;
			}
		}
		sPathFindNpc sPathFindNpc = default(sPathFindNpc);
		int num = 0;
		if (dyn.Status == 0 || Singleton<GPlayerData>.Inst.CheckFlagAy(mission.conditionData.CompleteFlag))
		{
			num = mission.StepAy.Length - 1;
			if (mission.StepAy[num].PathFindNpcAy == null)
			{
				return;
			}
			for (int i = 0; i < mission.StepAy[num].PathFindNpcAy.Length; i++)
			{
				sPathFindNpc = mission.StepAy[num].PathFindNpcAy[i];
				// Only NPCs in the currently loaded scene with SearchKind 1 are turned.
				if (sPathFindNpc.SceneID == MonoSingleton<SceneSys>.Inst.SceneID && sPathFindNpc.SearchKind == 1)
				{
					MonoSingleton<NpcManager>.Inst.NpcChangeDirection(sPathFindNpc.SceneIndex, EMissionHUD.None);
				}
			}
		}
		else
		{
			if ((int)dyn.Status < mission.StepAy.Length)
			{
				// Status is at least 1 in this branch, because 0 took the other one, so Status - 1
				// stays in range.
				num = (int)(dyn.Status - 1);
				if (mission.StepAy[num].PathFindNpcAy != null)
				{
					for (int j = 0; j < mission.StepAy[num].PathFindNpcAy.Length; j++)
					{
						sPathFindNpc = mission.StepAy[num].PathFindNpcAy[j];
						if (sPathFindNpc.SceneID == MonoSingleton<SceneSys>.Inst.SceneID && sPathFindNpc.SearchKind == 1)
						{
							MonoSingleton<NpcManager>.Inst.NpcChangeDirection(sPathFindNpc.SceneIndex, EMissionHUD.None);
						}
					}
				}
				num = (int)dyn.Status;
				if (mission.StepAy[num].PathFindNpcAy != null)
				{
					for (int k = 0; k < mission.StepAy[num].PathFindNpcAy.Length; k++)
					{
						sPathFindNpc = mission.StepAy[num].PathFindNpcAy[k];
						if (sPathFindNpc.SceneID == MonoSingleton<SceneSys>.Inst.SceneID && sPathFindNpc.SearchKind == 1)
						{
							MonoSingleton<NpcManager>.Inst.NpcChangeDirection(sPathFindNpc.SceneIndex, sPathFindNpc.Direction);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the flag carried by the notification rather than rereading every player flag.
	/// </summary>
	public void OnStateChange(sDynamicNotify state)
	{
		this.UpdateMissionDirection(MonoSingleton<SceneSys>.Inst.SceneID, ref state.sDyn);
	}

	public void OnStateChange(sFlagNotify state)
	{
		this.UpdateMissionDirection(MonoSingleton<SceneSys>.Inst.SceneID);
	}

	public void OnStateChange(sLv2nExp4 state)
	{
		this.UpdateMissionDirection(MonoSingleton<SceneSys>.Inst.SceneID);
	}

	public void OnStateChange(ESceneStatus state)
	{
		// Other scene statuses are ignored; once loading finishes, the whole scene is refreshed.
		if (state == ESceneStatus.FinishLoadingScene)
		{
			this.UpdateMissionDirection(MonoSingleton<SceneSys>.Inst.SceneID);
		}
	}
}
