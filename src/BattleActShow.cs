/*
 * Runs the client-side show of a turn-based battle as a per-frame state machine on a singleton
 * MonoBehaviour. Show starts a coroutine that moves both camps into place and plays the opening
 * effects. Once the opening events finish, that coroutine calls BattleStart, which unlocks Update
 * and sets the status to Running. On each unlocked frame, Update either turns queued sFightInfo
 * results into BattleFight step lists for BattleFightManager, or acts on mBattleStatus: Running
 * lets the head of the speed-sorted action list act, SelectSkill counts down the selection timer,
 * and End plays the result and hands off to BattleSys. Actors move from mPriorityList or
 * mActionList into mWaitList as they act, and each new round rebuilds mActionList from the
 * BattleSys grid; InitShowData must run before the first unlocked Update, since those lists start
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// 由來回合制轉換過來的架構
/// </summary>
/// <remarks>
/// 這裡做回合制轉進度條的演出
///
/// ##故事##
/// 在輪到自己行動前，一律不動
/// </remarks>
public class BattleActShow : MonoSingleton<BattleActShow>
{
	#region 常數
	/// <summary>
	/// Default duration multiplier: mBattleSpeed starts at this value, and CameraEffect kind 3 uses
	/// it as its default shake length.
	/// </summary>
	public const float PRE_BATTLE_SPEED = 0.8f;

	/// <summary>
	/// 離完成戰鬥等待時間
	/// </summary>
	private const float WAIT_END_TIME = 2.5f;

	/// <summary>
	/// 遊戲模式-選技能的秒數
	/// </summary>
	private const int MAX_SELECT_TIME = 16;
	#endregion

	#region 私有變數
	/// <summary>
	/// Bodies queued by AddJoinShow; the list is created on first use and emptied by JoinShowPlay
	/// once each body's join show has started.
	/// </summary>
	private List<sBattleBodyShow> JoinShowList;
	/// <summary>
	/// Bodies queued by AddLeaveShow; created on first use and emptied by LeaveShowPlay.
	/// </summary>
	private List<sBattleBodyShow> mLeaveShowList;
	/// <summary>
	/// Fight results from BattleAction or CheckPriorityAction that are waiting to be staged;
	/// FightStep turns them into BattleFight objects and then clears the list.
	/// </summary>
	private List<sFightInfo> mFightList;
	/// <summary>
	/// 誰先動的順序
	/// </summary>
	private List<BattleManData> mActionList;
	/// <summary>
	/// 行動後，將角色丟入等待名單
	/// </summary>
	private List<BattleManData> mWaitList;
	/// <summary>
	/// 主動技造成的優先順序
	/// </summary>
	private List<BattleManData> mPriorityList;

	/// <summary>
	/// Death-event triggers queued by CheckDeathEvent; Update runs and clears them on the next
	/// frame that has no pending fights, before the status handler runs.
	/// </summary>
	private List<Action> mDeathEventList = new List<Action>();

	/// <summary>
	/// Byte values taken from NowSpeedIdx by AddUltReady; CheckUltReady treats an index found here
	/// as not ready, and FightEnd lowers every entry after a fight.
	/// </summary>
	private List<byte> mUltReadyList;

	/// <summary>
	/// True while the opening show runs; BattleStartShow waits for it to turn false before it
	/// starts the battle.
	/// </summary>
	private bool mIsPreShow;
	/// <summary>
	/// Set by BattleStart; DoEnd uses it so the post-battle event check runs only on the first End
	/// frame.
	/// </summary>
	private bool mIsOpen;
	/// <summary>
	/// Set by FightStep when any staged fight uses an ult skill, and cleared by FightEnd or
	/// BattleStart; while it is set, FightDmgHeal passes order 11 to the area effect.
	/// </summary>
	private bool mIsUlt;
	/// <summary>
	/// Guards ShowClose so BattleSys.BattleEnd is called once per show; InitShow clears it.
	/// </summary>
	private bool mIsEnd;
	/// <summary>
	/// Set by DoEnd once the End status is first handled; while it is set, CheckEnd runs the result
	/// countdown every frame.
	/// </summary>
	private bool mIsWaitEnd;
	/// <summary>
	/// One-shot request for CheckBattleEvent: callers set it, and the next CheckBattleEvent call
	/// fires the event and clears it.
	/// </summary>
	private bool mIsEvent;
	/// <summary>
	/// Tells whether the fight most recently staged by FightStep has a unite attacker; GetActionPos
	/// and FightEnd read it.
	/// </summary>
	private bool mIsUnite;
	/// <summary>
	/// True while the stage warning effect plays; the effect's completion callback clears it, and
	/// the start coroutine waits on it.
	/// </summary>
	private bool mIsWarning;
	/// <summary>
	/// While set, Update does nothing unless the battle is a server battle.
	/// </summary>
	private bool mIsPause;
	/// <summary>
	/// Starts true so Update stays idle until BattleStart; FightStep callers set it again while
	/// fights play.
	/// </summary>
	private bool mIsLock = true;

	/// <summary>
	/// Seconds left in the skill-selection countdown; ChangeSelectSkillStatus resets it to
	/// MAX_SELECT_TIME.
	/// </summary>
	private float mSelectTime;
	/// <summary>
	/// Countdown before WaveEnd. CheckEnd detects its first frame by the exact value WAIT_END_TIME,
	/// so every path that finishes a wave resets it to that value.
	/// </summary>
	private float mWaitEndTime = WAIT_END_TIME;
	/// <summary>
	/// Multiplier on show durations; a larger value means slower playback.
	/// </summary>
	private float mBattleSpeed = PRE_BATTLE_SPEED;

	/// <summary>
	/// Round counter shown in the UI; InitShow sets it to 0, RoundAdd increments it, and
	/// SetPriorityList uses it as the RoundSkillDic key.
	/// </summary>
	private byte mRound;
	/// <summary>
	/// Current state that ShowBattle acts on; it is always changed through ChangeBattleStatus, so
	/// mLastStatus keeps the previous value.
	/// </summary>
	private EBattleStatus mBattleStatus;
	private EBattleStatus mLastStatus;
	#endregion

	#region 初始變數
	/// <summary>
	/// Handle of the BattleStartShow coroutine, kept so EndPreShow can stop it.
	/// </summary>
	private CoroutineMgr.CoroutineEx mStartCoroutine;
	public float UniteAtkTime;
	/// <summary>
	/// When set, the opening show prints the PK name message; EndReset clears it.
	/// </summary>
	public bool IsShowPkName;
	/// <summary>
	/// Passed to the battle UI's auto display when the opening show finishes.
	/// </summary>
	public bool IsAuto;
	/// <summary>
	/// While set, DoCountdown calls BattleSys.CommandCheck on every countdown frame; ClearShowData
	/// resets it.
	/// </summary>
	public bool IsCommand;
	#endregion

	/// <summary>
	/// 設定速度比
	/// </summary>
	public float BattleSpeed { get { return mBattleSpeed; } }
	/// <summary>
	/// 速度比反比
	/// </summary>
	public float BattleSpeedInverse { get { return 1f / mBattleSpeed; } }
	/// <summary>
	/// 行動移動時間
	/// </summary>
	public float ActMoveTime { get { return mBattleSpeed * 0.5f; } }
	/// <summary>
	/// 行動停格時間
	/// </summary>
	public float ActFreezeTime { get { return mBattleSpeed * 0.5f; } }
	/// <summary>
	/// 行動停格後，停留文字的跑動時間
	/// </summary>
	public float ActTextTime { get { return mBattleSpeed * 0.25f; } }

	/// <summary>
	/// 遊戲模式-回合數
	/// </summary>
	public byte Round { get { return mRound; } }
	/// <summary>
	/// 是否選技中
	/// </summary>
	public bool IsSelectSkill { get { return mBattleStatus == EBattleStatus.SelectSkill; } }
	/// <summary>
	/// 是否有暫停中
	/// </summary>
	public bool IsPause { get { return mIsPause; } }
	/// <summary>
	/// 是否鎖定中
	/// </summary>
	public bool IsLock { get { return mIsLock; } set { mIsLock = value; } }
	/// <summary>
	/// 是否必殺發動中
	/// </summary>
	public bool IsUlt { get { return mIsUlt; } set { mIsUlt = value; } }
	/// <summary>
	/// True when the fight most recently staged by FightStep includes a unite attack.
	/// </summary>
	public bool IsUnite { get { return mIsUnite; } }
	/// <summary>
	/// Setting this goes through ChangeBattleStatus, so mLastStatus is updated as well.
	/// </summary>
	public EBattleStatus BattleStatus { get { return mBattleStatus; } set { ChangeBattleStatus(value); } }

	/// <summary>
	/// 行動表
	/// </summary>
	/// <returns></returns>
	public List<BattleManData> GetActionList()
	{
		// Returns the list itself, so callers read and change the live turn order.
		return mActionList;
	}

	/// <summary>
	/// 取得下一次回合的顯示角色
	/// </summary>
	public List<BattleManData> GetWaitList()
	{
		// Actors who have acted this round, in the order they acted.
		return mWaitList;
	}

	/// <summary>
	/// 必殺超過6回合的鎖列表
	/// </summary>
	public List<byte> GetUltReadyList()
	{
		return mUltReadyList;
	}

	/// <summary>
	/// 取得攻擊動畫時間
	/// </summary>
	public float GetAtkActionTime(AniControl aniCtrl, List<byte> ids)
	{
		// Without an animation controller, or with no animator entry (ID 0), the attack takes no
		// time.
		if (aniCtrl == null)
		{
			return 0f;
		}
		sAniDataInfo aniInfo = Singleton<GData>.Inst.GetAniTimeInfo(aniCtrl.AnimatorID);
		if (aniInfo.ID == 0)
		{
			return 0f;
		}
		float totalTime = 0f;
		// 累計時間
		for (int i = 0; i < ids.Count; i++)
		{
			// Each clip adds its transition time to the next clip when the two ids differ and a
			// key current*10+next exists; otherwise it adds its own time, and the last clip always
			// adds its own. Example: ids [1,2,2] adds TrTime[12], then TrTime[2] because the next
			// id is the same, then TrTime[2].
			if (i < ids.Count - 1)
			{
				if (ids[i] == ids[i + 1] || !aniInfo.TrTime.ContainsKey((byte)(ids[i] * 10 + ids[i + 1])))
				{
					totalTime += aniInfo.TrTime[ids[i]].time;
				}
				else
				{
					totalTime += aniInfo.TrTime[(byte)(ids[i] * 10 + ids[i + 1])].time;
				}
			}
			else
			{
				totalTime += aniInfo.TrTime[ids[i]].time;
			}
		}
		return totalTime;
	}

	/// <summary>
	/// 取得攻擊位置
	/// </summary>
	public Vector3 GetActionPos(byte place, byte kind, BatBody atk, BatBody def, int dir = 1)
	{
		Vector3 pos;
		// place 0 keeps the attacker at its own grid point, 1 uses the course's central battle
		// position, and any other value stands in front of the defender.
		switch (place)
		{
			case 0:
				return MonoSingleton<BattleSys>.Inst.GetBattlePointPos(atk.CID, atk.WID);
			case 1:
				pos = MonoSingleton<BattleSys>.Inst.BattleCour.BattlePos.transform.position;
				break;
			default:
				// The gap is the attacker's weapon range plus the defender's body size, scaled by
				// dir and flipped for camp 1, so the two camps offset in opposite z directions.
				// Example: range 1.5, patch 0.5, dir 1 and defender camp 1 give a z offset of -2.
				var offset = (atk.WeaponRange + def.BodyPatch) * dir;
				if (def.CID == 1)
				{
					offset *= -1f;
				}
				pos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(def.CID, def.WID);
				pos += new Vector3(0, 0, offset);
				break;
		}
		// During a unite attack the two attackers are split along x: kind 0 is shifted to -1 and
		// kind 1 to +1.
		if (mIsUnite)
		{
			if (kind == 0)
			{
				pos += new Vector3(-1, 0, 0);
			}
			else if (kind == 1)
			{
				pos += new Vector3(1, 0, 0);
			}
		}
		return pos;
	}

	public void AddUltReady(BattleManData man)
	{
		// Records the actor's current slot in the turn order, so it relies on NowSpeedIdx having
		// been set by BattleAction or ChangeRound.
		mUltReadyList.Add(man.NowSpeedIdx);
	}

	private bool CheckUltReady(byte idx)
	{
		// Returns false when the index is in the list, and true otherwise, including when the list
		// is empty.
		for (var i = 0; i < mUltReadyList.Count; i++)
		{
			if (mUltReadyList[i] == idx)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 戰鬥開始表演
	/// </summary>
	private IEnumerator BattleStartShow()
	{
		// The opening depends on BattleSys.Result. None plays the full entry, Lose only brings
		// camp 0 in, and any other value runs the scene move first. Every branch ends by clearing
		// mIsPreShow; in the None branch this happens in an effect callback.
		MonoSingleton<BattleSys>.Inst.InitTime();
		ChangeBattleStatus(EBattleStatus.Start);
		mIsPreShow = true;

		if (MonoSingleton<BattleSys>.Inst.GetNowBattleStage().Prompt != 0)
		{
			mIsWarning = true;
		}
		MonoSingleton<BattleSys>.Inst.ChangeModelAniSpeed();
		if (MonoSingleton<BattleSys>.Inst.Result == EBattleResult.None)
		{
			// Camp 0's jump starts without a wait, so it overlaps the warning effect; camp 1's
			// jump below is awaited.
			CoroutineMgr.StartCoroutineEx(OneTeamAllManPreMove(0, EPlayAniType.Jump));
			if (mIsWarning)
			{
				MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BattleEffect, 2, 5, false, MonoSingleton<BattleSys>.Inst.BattleUI.transform, 1f / mBattleSpeed, 0f, effData =>
				{
					mIsWarning = false;
				});
				// Battle time added here and below is scaled by mBattleSpeed to match effects
				// played at 1/mBattleSpeed.
				MonoSingleton<BattleSys>.Inst.AddBattleTime(1.967f * mBattleSpeed);
			}
			yield return CoroutineUtil.WaitBool(() => !mIsWarning);
			yield return CoroutineMgr.StartCoroutineEx(OneTeamAllManPreMove(1, EPlayAniType.Jump)).coroutine;
			MonoSingleton<BattleSys>.Inst.AddBattleTime(ActMoveTime);
			MonoSingleton<BattleSys>.Inst.AddBattleTime(1.15f * mBattleSpeed);
			MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BattleEffect, 1, 5, false, MonoSingleton<BattleSys>.Inst.BattleUI.transform, 1f / mBattleSpeed, 0f, effData =>
			{
				// The PK message shows only for a player without a team, a cross-server team or
				// the team leader, and it names the attacking side first.
				if (IsShowPkName && MonoSingleton<BattleSys>.Inst.PkName != string.Empty)
				{
					if (!Singleton<TeamMemberSys>.Inst.HaveTeam || Singleton<TeamMemberSys>.Inst.TeamKind == ETeamKind.AcrossServers || Singleton<TeamMemberSys>.Inst.isLeader)
					{
						var message = "";
						if (MonoSingleton<BattleSys>.Inst.IsAttacker)
						{
							message = string.Format(GText.Get(21741), Singleton<GPlayerData>.Inst.Name, MonoSingleton<BattleSys>.Inst.PkName);
						}
						else
						{
							message = string.Format(GText.Get(21741), MonoSingleton<BattleSys>.Inst.PkName, Singleton<GPlayerData>.Inst.Name);
						}
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Center, message);
					}
				}
				// In this branch the opening ends only when this effect finishes, so the wait at
				// the end of the coroutine covers it.
				mIsPreShow = false;
			});
		}
		else if (MonoSingleton<BattleSys>.Inst.Result == EBattleResult.Lose)
		{
			yield return CoroutineMgr.StartCoroutineEx(OneTeamAllManPreMove(0, EPlayAniType.Jump)).coroutine;
			MonoSingleton<BattleSys>.Inst.AddBattleTime(ActMoveTime);
			MonoSingleton<BattleSys>.Inst.BattleUI.CloseCentralMsg();
			mIsPreShow = false;
		}
		else
		{
			// Camp 0 runs while the scene scrolls, then its idle state is restored before the
			// warning and camp 1's jump.
			OneTeamAllManPlayAnimation(0, EPlayAniType.Run);
			yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleCour.BattleSceneMove()).coroutine;
			CheckOneTeamAllState(0);
			MonoSingleton<BattleSys>.Inst.BattleUI.CloseCentralMsg();
			if (mIsWarning)
			{
				MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BattleEffect, 2, 5, false, MonoSingleton<BattleSys>.Inst.BattleUI.transform, 1f / mBattleSpeed, 0f, effData =>
				{
					mIsWarning = false;
				});
				MonoSingleton<BattleSys>.Inst.AddBattleTime(1.967f * mBattleSpeed);
			}
			yield return CoroutineUtil.WaitBool(() => !mIsWarning);
			yield return CoroutineMgr.StartCoroutineEx(OneTeamAllManPreMove(1, EPlayAniType.Jump)).coroutine;
			MonoSingleton<BattleSys>.Inst.AddBattleTime(ActMoveTime);
			CheckOneTeamAllState(1);
			mIsPreShow = false;
		}

		yield return CoroutineUtil.WaitBool(() => !mIsPreShow);
		// If the status has become End meanwhile, the battle is not started.
		if (mBattleStatus != EBattleStatus.End)
		{
			MonoSingleton<BattleSys>.Inst.BattleCour.ShowPosEffect();
			MonoSingleton<BattleSys>.Inst.BattleUI.ShowAuto(IsAuto);
			// BattleStart runs as the event manager's end callback, so the battle unlocks only
			// after the opening events finish.
			BeforeBattleStart(() =>
			{
				BattleStart();
			});
		}
	}

	/// <summary>
	/// 戰鬥開始
	/// </summary>
	public void BattleStart()
	{
		// Clearing the lock is what lets Update start handling the Running status.
		mIsUlt = false;
		mIsOpen = true;
		mIsLock = false;
		ChangeBattleStatus(EBattleStatus.Running);
	}



	#region 戰鬥回合移動
	/// <summary>
	/// 戰鬥時，做回合移動資料,行動後記得repaint
	/// </summary>
	private void BattleUpdate()
	{
		// Order on each Running frame: end the battle if a camp is gone, run queued priority
		// actions, drop dead actors, then let the head of the turn order act or, if nobody is
		// left, close the round.
		if (CheckOneTeamAllDead())
		{
			ChangeBattleStatus(EBattleStatus.End);
			return;
		}
		if (CheckPriorityAction())
		{
			return;
		}
		RefreshActionList();

		if (mActionList.Count != 0)
		{
			BattleAction();
		}
		else
		{
			// Server battles ask the server to advance; local battles change round directly.
			if (MonoSingleton<BattleSys>.Inst.IsSeverBattle)
			{
				MonoSingleton<BattleSys>.Inst.SendBattleRoundStep();
			}
			else
			{
				ChangeRound();
			}
		}
	}
	#endregion

	/// <summary>
	/// 攻擊處理
	/// </summary>
	private void BattleAction()
	{
		// Renumbers NowSpeedIdx to match current positions, because AddUltReady records this
		// index.
		for (byte i = 0; i < mActionList.Count; i++)
		{
			mActionList[i].NowSpeedIdx = i;
		}
		// Only the head of the list acts per call. ActionEnd moves it to mWaitList, and its result
		// stays in mFightList until the next Update stages it.
		if (GUtil.CheckIndex(mActionList, 0) && mActionList[0].IsAvailable)
		{
			sFightInfo result;
			var skill = new sSkillInfo();
			BattleManData defMan = null;
			BattleCalculate.CheckSkillUse(mActionList[0], ref skill, ref defMan);
			result = BattleCalculate.FightCalculate(MonoSingleton<BattleSys>.Inst.GetCampOrder(mActionList[0].CID), mActionList[0], defMan, skill);
			mFightList.Add(result);
			// Results with targets are logged, and an ult also shows its click prompt.
			if (result.Atk.DefAy != null && result.Atk.DefAy.Count != 0)
			{
				if (GFunction.CheckIsUltSkill(result.Atk.Skill.Kind))
				{
					MonoSingleton<BattleSys>.Inst.BattleUI.ShowUltClick(mActionList[0].DataID);
				}
				MonoSingleton<BattleLog>.Inst.Add_ClientLog(result);
			}
			ActionEnd();
		}
		MonoSingleton<BattleSys>.Inst.BattleUI.ReFreshCharacterInfo();
	}

	/// <summary>
	/// 改變回合
	/// </summary>
	public void ChangeRound()
	{
		// ActionProcess rebuilds mActionList for the new round, so the renumbering below matches
		// the new order.
		ActionProcess();
		MonoSingleton<BattleSys>.Inst.BattleUI.ClearAllNextSkill();
		for (byte i = 0; i < mActionList.Count; i++)
		{
			mActionList[i].NowSpeedIdx = i;
		}
		// Skill selection follows unless round processing has ended the battle.
		if (mBattleStatus != EBattleStatus.End)
		{
			ChangeSelectSkillStatus();
		}
	}

	/// <summary>
	/// 設置開戰行動順序
	/// </summary>
	public void SetActionList()
	{
		// Each available actor in the BattleSys grid is inserted in speed order; the wait list is
		// cleared because a new round starts.
		mWaitList.Clear();
		BattleManData[,] manDataAy = MonoSingleton<BattleSys>.Inst.GetBattleManDataAy();
		for (var i = 0; i < (byte)BODY_ORDER.MAX; i++)
		{
			for (var j = 0; j < (byte)BODY_POS.MAX; j++)
			{
				if (manDataAy[i, j].IsAvailable)
				{
					AddActionList(manDataAy[i, j]);
				}
			}
		}
	}

	/// <summary>
	/// 戰鬥時，讀取所有顯示血條名稱,<para> 在同速度進行等級排字, 若等級一樣, 則判斷同敵方, wid 誰比少判誰較快, 非同敵方敵方big 誰比大判誰較快. 我方small 誰比少判誰較快 </para>
	/// </summary>
	public void AddActionList(BattleManData man)
	{
		// Inserts before the first entry that man outranks, so a sorted list stays sorted. Higher
		// TSpeed comes first, then higher level. On equal level, the same camp puts the lower WID
		// first; different camps put the higher CID first when IsAttacker is true, else the lower
		// CID. Example: speeds [9,7,5] plus a new speed 7 at a higher level goes to index 1.
		if (mActionList.Count > 0)
		{
			for (var a = 0; a < mActionList.Count; a++)
			{
				if (man.TSpeed > mActionList[a].TSpeed)
				{
					mActionList.Insert(a, man);
					return;
				}
				else if (man.TSpeed == mActionList[a].TSpeed)
				{
					if (man.WarriorTemp.ManAtrr.LV > mActionList[a].WarriorTemp.ManAtrr.LV)
					{
						mActionList.Insert(a, man);
						return;
					}
					else if (man.WarriorTemp.ManAtrr.LV == mActionList[a].WarriorTemp.ManAtrr.LV)
					{
						if (man.CID == mActionList[a].CID)
						{
							if (man.WID < mActionList[a].WID)
							{
								mActionList.Insert(a, man);
								return;
							}
						}
						else
						{
							if (MonoSingleton<BattleSys>.Inst.IsAttacker)
							{
								if (man.CID > mActionList[a].CID)
								{
									mActionList.Insert(a, man);
									return;
								}
							}
							else
							{
								if (man.CID < mActionList[a].CID)
								{
									mActionList.Insert(a, man);
									return;
								}
							}
						}

					}
				}
			}
		}
		// Actors that outrank nobody, including exact ties on every key, are appended after the
		// existing entries.
		mActionList.Add(man);
	}

	private void RefreshActionList()
	{
		if (mActionList.Count > 0)
		{
			for (int i = 0; i < mActionList.Count; i++)
			{
				// Actors at 0 HP are removed, and i steps back so the element shifted into this
				// slot is still checked.
				if (mActionList[i].NowHp == 0)
				{
					mActionList.RemoveAt(i);
					i--;
				}
			}
		}
	}

	/// <summary>
	/// Moves one entry to another index; if either index is out of range, the list is left
	/// unchanged.
	/// </summary>
	private void MoveActionListMember(int from, int to)
	{
		if (!GUtil.CheckIndex(mActionList, from) || !GUtil.CheckIndex(mActionList, to))
		{
			return;
		}
		var man = mActionList[from];
		mActionList.RemoveAt(from);
		mActionList.Insert(to, man);
	}

	/// <summary>
	/// Same ordering rule as AddActionList, for any list; SetPriorityList uses it to keep
	/// mPriorityList sorted.
	/// </summary>
	public void AddPlayerList(List<BattleManData> list, BattleManData man)
	{
		if (list.Count > 0)
		{
			for (var a = 0; a < list.Count; a++)
			{
				if (man.TSpeed > list[a].TSpeed)
				{
					list.Insert(a, man);
					return;
				}
				else if (man.TSpeed == list[a].TSpeed)
				{
					if (man.WarriorTemp.ManAtrr.LV > list[a].WarriorTemp.ManAtrr.LV)
					{
						list.Insert(a, man);
						return;
					}
					else if (man.WarriorTemp.ManAtrr.LV == list[a].WarriorTemp.ManAtrr.LV)
					{
						if (man.CID == list[a].CID)
						{
							if (man.WID < list[a].WID)
							{
								list.Insert(a, man);
								return;
							}
						}
						else
						{
							if (MonoSingleton<BattleSys>.Inst.IsAttacker)
							{
								if (man.CID > list[a].CID)
								{
									list.Insert(a, man);
									return;
								}
							}
							else
							{
								if (man.CID < list[a].CID)
								{
									list.Insert(a, man);
									return;
								}
							}
						}

					}
				}
			}
		}
		list.Add(man);
	}


	/// <summary>
	/// 依主動技設置優先表
	/// </summary>
	public void SetPriorityList()
	{
		// Rebuilt from the current round's recorded skill uses; if there is no entry for mRound,
		// the priority list stays empty.
		mPriorityList.Clear();
		if (!MonoSingleton<BattleSys>.Inst.RoundSkillDic.ContainsKey(mRound))
		{
			return;
		}
		var list = MonoSingleton<BattleSys>.Inst.RoundSkillDic[mRound].SkillUseList;
		for (var sk = 0; sk < list.Count; sk++)
		{
			var skillTemp = Singleton<GData>.Inst.GetSkillData(list[sk].SkillID);
			// Only skills of Kind 5 give priority. Each matching actor that can still be used
			// moves out of mActionList into the sorted priority list, and i steps back after the
			// removal.
			if (skillTemp.Kind == 5)
			{
				for (var i = 0; i < mActionList.Count; i++)
				{
					if (mActionList[i].CID == list[sk].ACID)
					{
						if (mActionList[i].WID == list[sk].AWID)
						{
							if (!mActionList[i].CanUseMan())
							{
								continue;
							}
							AddPlayerList(mPriorityList, mActionList[i]);
							mActionList.RemoveAt(i);
							i--;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 執行優先行動
	/// </summary>
	/// <returns></returns>
	private bool CheckPriorityAction()
	{
		// When priority actors exist, they all act in one batch, and this frame's normal action is
		// skipped.
		if (mPriorityList.Count == 0)
		{
			return false;
		}
		for (byte i = 0; i < mPriorityList.Count; i++)
		{
			mPriorityList[i].NowSpeedIdx = i;
			if (mPriorityList[i].IsAvailable)
			{
				sFightInfo result;
				var skill = new sSkillInfo();
				BattleManData defMan = null;
				BattleCalculate.CheckSkillUse(mPriorityList[i], ref skill, ref defMan);
				result = BattleCalculate.FightCalculate(MonoSingleton<BattleSys>.Inst.GetCampOrder(mPriorityList[i].CID), mPriorityList[i], defMan, skill);
				mFightList.Add(result);
				if (result.Atk.DefAy != null && result.Atk.DefAy.Count != 0)
				{
					if (GFunction.CheckIsUltSkill(result.Atk.Skill.Kind))
					{
						MonoSingleton<BattleSys>.Inst.BattleUI.ShowUltClick(mPriorityList[i].DataID);
					}
					MonoSingleton<BattleLog>.Inst.Add_ClientLog(result);
				}
				else
				{
					// For a result with no targets, FightEnd is called at once.
					FightEnd();
				}
				mWaitList.Add(mPriorityList[i]);
			}
		}
		mPriorityList.Clear();
		MonoSingleton<BattleSys>.Inst.BattleUI.ReFreshCharacterInfo();
		// Locks Update and stages all results now, rather than on the next frame as for
		// BattleAction.
		mIsLock = true;
		FightStep();
		return true;
	}

	/// <summary>
	/// 動作完成(移至下次排前)，runningAction時呼喚
	/// </summary>
	public void ActionEnd()
	{
		// Requires a non-empty mActionList; the actor at its head moves to the end of mWaitList.
		mWaitList.Add(mActionList[0]);
		mActionList.RemoveAt(0);
	}

	/// <summary>
	/// 回合行動處理，每回開始或結束時呼喚
	/// </summary>
	public void ActionProcess()
	{
		// Order: advance the round, reset actors through BattleSys, check the battle order for the
		// new round, fire the wave event once, then rebuild the turn order.
		RoundAdd();
		MonoSingleton<BattleSys>.Inst.AllActionInitialize();
		MonoSingleton<BattleSys>.Inst.CheckBattleOrder(mRound);
		mIsEvent = true;
		CheckBattleEvent();
		SetActionList();
	}

	/// <summary>
	/// 回合增1，刷新round文字
	/// </summary>
	public void RoundAdd()
	{
		mRound++;
		MonoSingleton<BattleSys>.Inst.BattleUI.SetRoundText(mRound);
	}

	/// <summary>
	/// 改變戰鬥狀態
	/// </summary>
	/// <param name="status"></param>
	public void ChangeBattleStatus(EBattleStatus status)
	{
		mLastStatus = mBattleStatus;
		mBattleStatus = status;
	}

	/// <summary>
	/// 改變選技狀態
	/// </summary>
	public void ChangeSelectSkillStatus()
	{
		// DoCountdown spots its first frame by comparing with MAX_SELECT_TIME, so the value must
		// be reset exactly here.
		mSelectTime = MAX_SELECT_TIME;
		ChangeBattleStatus(EBattleStatus.SelectSkill);
	}

	/// <summary>
	/// 強制結束表演重置用
	/// </summary>
	public void EndReset()
	{
		// Stops the opening coroutine and returns the flags to their pre-show values, leaving
		// Update locked.
		EndPreShow();
		IsShowPkName = false;
		mIsPause = false;
		mIsOpen = false;
		mIsLock = true;
		mIsWaitEnd = false;
		mWaitEndTime = WAIT_END_TIME;
	}

	/// <summary>
	/// 一次戰鬥結束
	/// </summary>
	public void WaveEnd()
	{
		// Resets the end countdown so the next End status starts it fresh, then lets BattleSys
		// process the end of the wave.
		mIsWaitEnd = false;
		mWaitEndTime = WAIT_END_TIME;
		MonoSingleton<BattleSys>.Inst.WaveEndProcess();
	}

	/// <summary>
	/// 流程結束
	/// </summary>
	public void BattleShowEnd()
	{
		ShowClose();
	}

	/// <summary>
	/// 結束關閉，通知BattleSys結束戰鬥流程
	/// </summary>
	public void ShowClose()
	{
		if (mIsEnd)
		{
			return;
		}
		mIsEnd = true;
		// EndReset locks Update before BattleSys is told the battle is over.
		EndReset();
		MonoSingleton<BattleSys>.Inst.BattleEnd();
	}

	/// <summary>
	/// 檢查結束
	/// </summary>
	private void CheckEnd()
	{
		// Runs on each End frame after DoEnd has set mIsWaitEnd.
		if (mIsWaitEnd)
		{
			if (mWaitEndTime <= 0f)
			{
				WaveEnd();
			}
			else if (mWaitEndTime == WAIT_END_TIME)
			{
				// First frame of the wait: the winning camp plays its victory animation, then the
				// wait is scaled by BattleSpeed. Example: 2.5 at speed 0.8 gives about 2.0
				// seconds. FadeOut sets the wait to 0 first, so WaveEnd runs on the next frame.
				MonoSingleton<BattleSys>.Inst.BattleCour.HidePosEffect();
				switch (MonoSingleton<BattleSys>.Inst.Result)
				{
					case EBattleResult.Win:
						OneTeamAllManPlayAnimation(0, EPlayAniType.Victory);
						D.log("Battle Win!");
						break;
					case EBattleResult.Lose:
						OneTeamAllManPlayAnimation(1, EPlayAniType.Victory);
						D.log("Battle Lose...");
						break;
					case EBattleResult.FadeOut:
						mWaitEndTime = 0f;
						break;
				}
				mWaitEndTime *= MonoSingleton<BattleActShow>.Inst.BattleSpeed;
				mWaitEndTime -= Time.deltaTime;
			}
			else
			{
				mWaitEndTime -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// 強制結束演出動
	/// </summary>
	public void EndPreShow()
	{
		// Clearing both flags releases any waits on them; the coroutine is then stopped and its
		// handle dropped.
		mIsWarning = false;
		mIsPreShow = false;
		if (mStartCoroutine != null)
		{
			mStartCoroutine.Stop();
			mStartCoroutine = null;
		}
	}

	/// <summary>
	/// 連動
	/// </summary>
	/// <returns></returns>
	private void FightStep()
	{

		// Each result becomes one BattleFight with steps in this order: unite start, attack start,
		// unite animation, attack animation, unite hurt, attack hurt, unite complete,
		// counterattack animation/hurt/complete, self buff show, attack complete, unite end, end.
		// Unite and counterattack steps are added only when that actor exists and its skill ID is
		// non-zero.
		for (int at = 0; at < mFightList.Count; at++)
		{
			var atkMan = MonoSingleton<BattleSys>.Inst.GetBattleManData(mFightList[at].Atk.CID, mFightList[at].Atk.WID);
			BattleManData uniteAtkMan = MonoSingleton<BattleSys>.Inst.GetBattleManData(mFightList[at].UniteAtk.CID, mFightList[at].UniteAtk.WID);
			BattleManData atkBackMan = MonoSingleton<BattleSys>.Inst.GetBattleManData(mFightList[at].AtkBack.CID, mFightList[at].AtkBack.WID);
			var fight = new BattleFight();
			fight.SetFightInfo(mFightList[at]);
			if (GFunction.CheckIsUltSkill(mFightList[at].Atk.Skill.Kind))
			{
				mIsUlt = true;
			}
			// mIsUnite is overwritten for each result, so after the loop it describes the last
			// one.
			if (uniteAtkMan != null && mFightList[at].UniteAtk.Skill.ID != 0)
			{
				mIsUnite = true;
				fight.AddStepList(new BattleFight.BattleStep(uniteAtkMan.Body.StepUniteAttackStart));
			}
			else
			{
				mIsUnite = false;
			}
			fight.AddStepList(new BattleFight.BattleStep(atkMan.Body.StepAttackStart));
			if (uniteAtkMan != null && mFightList[at].UniteAtk.Skill.ID != 0)
			{
				fight.AddStepList(new BattleFight.BattleStep(uniteAtkMan.Body.StepUniteAttackAni1));
			}
			fight.AddStepList(new BattleFight.BattleStep(atkMan.Body.StepAttackAni));
			if (uniteAtkMan != null && mFightList[at].UniteAtk.Skill.ID != 0)
			{
				fight.AddStepList(new BattleFight.BattleStep(uniteAtkMan.Body.StepUniteAttackHurt));
			}
			fight.AddStepList(new BattleFight.BattleStep(atkMan.Body.StepAttackHurt));
			if (uniteAtkMan != null && mFightList[at].UniteAtk.Skill.ID != 0)
			{
				fight.AddStepList(new BattleFight.BattleStep(uniteAtkMan.Body.StepUniteAttackComplete));
			}
			if (atkBackMan != null && mFightList[at].AtkBack.Skill.ID != 0)
			{
				fight.AddStepList(new BattleFight.BattleStep(atkBackMan.Body.StepAttackBackAni));
				fight.AddStepList(new BattleFight.BattleStep(atkBackMan.Body.StepAttackBackHurt));
				fight.AddStepList(new BattleFight.BattleStep(atkBackMan.Body.StepAttackBackComplete));
			}
			if (mFightList[at].Atk.BuffEffectAy.Count != 0)
			{
				fight.AddStepList(new BattleFight.BattleStep(atkMan.Body.StepSelfBuffShow));
			}
			fight.AddStepList(new BattleFight.BattleStep(atkMan.Body.StepAttackComplete));
			if (uniteAtkMan != null && mFightList[at].UniteAtk.Skill.ID != 0)
			{
				fight.AddStepList(new BattleFight.BattleStep(uniteAtkMan.Body.StepUniteEnd));
			}
			fight.AddStepList(new BattleFight.BattleStep(atkMan.Body.StepEnd));
			// Only the last fight in the batch is marked to count time.
			if (at == mFightList.Count - 1)
			{
				fight.IsCountTime = true;
			}
			else
			{
				fight.IsCountTime = false;
			}
			MonoSingleton<BattleFightManager>.Inst.AddBattleFight(fight);
		}
		// All fights are queued before FightStart, and the list is cleared so Update does not
		// stage them again.
		MonoSingleton<BattleFightManager>.Inst.FightStart();
		mFightList.Clear();
	}

	public void FightEnd()
	{
		// Every ult-ready entry is lowered by 1 after a normal fight, or by 2 when the last staged
		// fight was a unite attack.
		for (byte i = 0; i < mUltReadyList.Count; i++)
		{
			if (!mIsUnite)
			{
				--mUltReadyList[i];
			}
			else
			{
				mUltReadyList[i] -= 2;
			}
		}
		if (mIsUlt)
		{
			mIsUlt = false;
		}
	}

	public void FightDmgHeal(List<sDefInfo> defAy, sSkillType skill, int atkIdx, int hitEventNum, bool IsRangeEffect)
	{
		// kind 0 means no hit-fly; order becomes 11 during an ult and is passed to the area effect
		// below.
		int kind = 0;
		int order = 0;
		if (IsUlt)
		{
			order = 11;
		}
		// Hit-fly picks a kind from 1 to 3, because Range's upper bound is exclusive for ints; the
		// generator is reseeded from a new Guid on each call.
		if (skill.HitFly)
		{
			UnityEngine.Random.seed = Guid.NewGuid().GetHashCode();
			kind = UnityEngine.Random.Range(1, 4);// 1~3
		}
		for (int d = 0; d < defAy.Count; d++)
		{
			// Each listed defender with a body takes the hit, using the skill light at atkIdx.
			BatBody def = MonoSingleton<BattleSys>.Inst.GetBattleManData(defAy[d].CID, defAy[d].WID).Body;
			if (def != null)
			{
				def.DefDmgHeal(!skill.HitNull, kind, skill.SkillLights[atkIdx], defAy[d], hitEventNum, skill.CamEffect);
			}
		}
		// The area effect uses light slot 3 and is placed once, based on the first defender, so
		// defAy must not be empty here. Range 3 picks slot 1, 4 or 7 by column; range 5 picks slot
		// 3, 4 or 5 by row; range 8 uses slot 4; any other range uses a bone of that defender. The
		// effect takes the first defender's rotation.
		if (IsRangeEffect && skill.SkillLights[3].ID != 0)
		{
			byte cid = defAy[0].CID;
			byte wid = defAy[0].WID;
			Vector3 dpos;
			Vector3 rot = MonoSingleton<BattleSys>.Inst.GetBattleManData(cid, wid).Body.ModelCtrl.transform.eulerAngles;
			switch (skill.Range)
			{
				case 3:
					byte col = BattleCalculate.GetCol(wid);
					if (col == 0)
					{
						dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 1);
					}
					else if (col == 1)
					{
						dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 4);
					}
					else
					{
						dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 7);
					}
					break;
				case 5:
					byte row = BattleCalculate.GetRow(wid);
					if (row == 0)
					{
						dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 3);
					}
					else if (row == 1)
					{
						dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 4);
					}
					else
					{
						dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 5);
					}
					break;
				case 8:
					dpos = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(cid, 4);
					break;
				default:
					dpos = MonoSingleton<BattleSys>.Inst.GetBattleManData(cid, wid).Body.ModelCtrl.GetBone(skill.SkillLights[3].Space).position;
					break;
			}
			MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BattleSkill, skill.SkillLights[3].ID, order, false, dpos, rot, Vector3.zero, BattleSpeedInverse);
		}
	}

	/// <summary>
	/// 一排的人匯集
	/// </summary>
	private IEnumerator OneTeamAllManPreMove(byte camp, EPlayAniType type)
	{
		// The first loop starts the move for every movable body in the camp so they travel
		// together; the second loop then waits for each one to finish.
		BattleManData[,] manDataList = MonoSingleton<BattleSys>.Inst.GetBattleManDataAy();
		for (byte i = 0; i < (byte)BODY_POS.MAX; i++)
		{
			// Bodies with no body or model controller, dead bodies, and bodies with zero full HP
			// are skipped in both loops.
			if (manDataList[camp, i].Body == null)
			{
				continue;
			}
			if (manDataList[camp, i].Body.ModelCtrl == null)
			{
				continue;
			}
			if (manDataList[camp, i].Body.IsDie)
			{
				continue;
			}
			if (manDataList[camp, i].Body.FullHp == 0)
			{
				continue;
			}
			manDataList[camp, i].Body.PreMove(MonoSingleton<BattleSys>.Inst.GetBattlePointPos(camp, i), type);
		}
		for (var i = 0; i < (byte)BODY_POS.MAX; i++)
		{
			if (manDataList[camp, i].Body == null)
			{
				continue;
			}
			if (manDataList[camp, i].Body.ModelCtrl == null)
			{
				continue;
			}
			if (manDataList[camp, i].Body.IsDie)
			{
				continue;
			}
			if (manDataList[camp, i].Body.FullHp == 0)
			{
				continue;
			}
			yield return CoroutineUtil.WaitBool(() => !manDataList[camp, i].Body.IsMoveShow);
		}
	}

	/// <summary>
	/// 一排的處理動畫
	/// </summary>
	private void OneTeamAllManPlayAnimation(byte camp, EPlayAniType type)
	{
		// Idle and Ready freeze the animator and recheck the live state, Run plays the run clip,
		// Victory plays the win show, and other types do nothing.
		for (int i = 0; i < (byte)BODY_POS.MAX; i++)
		{
			BattleManData tempData = MonoSingleton<BattleSys>.Inst.GetBattleManData(camp, i);
			if (tempData.Body == null)
			{
				continue;
			}
			if (tempData.Body.ModelCtrl == null)
			{
				continue;
			}
			if (tempData.Body.IsDie)
			{
				continue;
			}
			if (tempData.Body.FullHp == 0)
			{
				continue;
			}
			switch (type)
			{
				case EPlayAniType.Idle:
				case EPlayAniType.Ready:
					tempData.Body.ModelCtrl.AnimatorSpeed = 0;
					tempData.Body.CheckLiveState();
					break;
				case EPlayAniType.Run:
					tempData.Body.ModelCtrl.PlayAnimator(type);
					break;
				case EPlayAniType.Victory:
					tempData.Body.ModelCtrl.WinShow();
					break;
			}
		}
	}

	/// <summary>
	/// 回復狀態<para>回復 idle/online 狀態</para>
	/// </summary>
	/// <param name="cid"></param>
	private void CheckOneTeamAllState(byte cid)
	{
		// Only available actors have their live state rechecked.
		for (int wid = 0; wid < (byte)BODY_POS.MAX; wid++)
		{
			BattleManData man = MonoSingleton<BattleSys>.Inst.GetBattleManData(cid, wid);
			if (man.IsAvailable)
			{
				man.Body.CheckLiveState();
			}
		}
	}

	/// <summary>
	/// 一排都死了檢查
	/// </summary>
	/// <returns></returns>
	private bool CheckOneTeamAllDead()
	{
		// A camp counts as present if it has any available actor with a loaded model. If only camp
		// 1 is left, Result becomes Lose; if only camp 0 is left, Win; if neither is left, Result
		// is unchanged. The method returns true unless both camps are present.
		bool have0 = false;
		bool have1 = false;
		for (byte cid = 0; cid <= 1; cid++)
		{
			for (int wid = 0; wid < (byte)BODY_POS.MAX; wid++)
			{
				BattleManData man = MonoSingleton<BattleSys>.Inst.GetBattleManData(cid, wid);
				if (!man.IsAvailable) continue;
				if (man.Body == null) continue;
				if (man.Body.ModelCtrl == null) continue;
				if (man.Body.ModelCtrl.Model == null) continue;
				if (man.CID == 0)
				{
					have0 = true;
				}
				else
				{
					have1 = true;
				}
			}
		}

		if (!have0 && have1)
		{
			MonoSingleton<BattleSys>.Inst.Result = EBattleResult.Lose;
		}
		else if (have0 && !have1)
		{
			MonoSingleton<BattleSys>.Inst.Result = EBattleResult.Win;
		}
		return !(have0 && have1);
	}

	/// <summary>
	/// 設定戰鬥移動速度比
	/// </summary>
	/// <param name="value"></param>
	public void SetBattleSpeed(float value)
	{
		// Model animation speed is refreshed now; other durations read mBattleSpeed the next time
		// they are used.
		mBattleSpeed = value;
		MonoSingleton<BattleSys>.Inst.ChangeModelAniSpeed();
	}

	public void AddJoinShow(sBattleBodyShow bodyShow)
	{
		if (JoinShowList == null)
		{
			JoinShowList = new List<sBattleBodyShow>();
		}
		JoinShowList.Add(bodyShow);
	}

	public void AddLeaveShow(sBattleBodyShow bodyShow)
	{
		if (mLeaveShowList == null)
		{
			mLeaveShowList = new List<sBattleBodyShow>();
		}
		mLeaveShowList.Add(bodyShow);
	}

	/// <summary>
	/// Starts each queued join show with its kind and empties the queue; if nothing was ever
	/// queued, it returns at once.
	/// </summary>
	public void JoinShowPlay()
	{
		if (JoinShowList == null)
		{
			return;
		}
		for (int i = 0; i < JoinShowList.Count; i++)
		{
			JoinShowList[i].Body.JoinBattleShow(JoinShowList[i].Kind);
		}
		JoinShowList.Clear();
	}

	public void LeaveShowPlay()
	{
		if (mLeaveShowList == null)
		{
			return;
		}
		for (int i = 0; i < mLeaveShowList.Count; i++)
		{
			mLeaveShowList[i].Body.LeaveBattleShow(mLeaveShowList[i].Kind);
		}
		mLeaveShowList.Clear();
	}

	/// <summary>
	/// Kinds 1 to 3 are shake presets, and a duration of 0 picks that preset's default (0.2, 0.5 or
	/// PRE_BATTLE_SPEED). Other kinds, or a missing camera controller, do nothing, and callBack is
	/// not invoked.
	/// </summary>
	public void CameraEffect(byte kind, float duration = 0f, Action callBack = null)
	{
		if (MonoSingleton<SceneSys>.Inst.CameraControl == null)
		{
			return;
		}
		switch (kind)
		{
			case 1:
				if (duration == 0)
				{
					duration = 0.2f;
				}
				MonoSingleton<SceneSys>.Inst.CameraControl.CameraShake(duration, 0.2f, 20, 90, false, callBack);
				break;
			case 2:
				if (duration == 0)
				{
					duration = 0.5f;
				}
				MonoSingleton<SceneSys>.Inst.CameraControl.CameraShake(duration, 0.4f, 60, 90, false, callBack);
				break;
			case 3:
				if (duration == 0)
				{
					duration = PRE_BATTLE_SPEED;
				}
				MonoSingleton<SceneSys>.Inst.CameraControl.CameraShake(duration, 0.5f, 40, 90, false, callBack);
				break;
		}
	}

	/// <summary>
	/// Resets the camera, moves it back to the battle scene position over 0.2 times BattleSpeed,
	/// and clears its local rotation.
	/// </summary>
	public void ReSetCamera()
	{
		MonoSingleton<SceneSys>.Inst.CameraControl.Reset();
		MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraMove(MonoSingleton<BattleSys>.Inst.BattleScenePos, 0.2f * BattleSpeed);
		MonoSingleton<SceneSys>.Inst.CameraControl.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Shows the buff's light effect on the actor at cid, wid, using the light id, position and
	/// keep flag from the buff data.
	/// </summary>
	public void ShowBuffEffect(ushort id, byte cid, byte wid)
	{
		var buff = Singleton<GData>.Inst.GetBuffData(id);
		MonoSingleton<BattleSys>.Inst.GetBattleManData(cid, wid).Body.ShowLightEffect(buff.LightID, buff.LightPos, buff.IsKeepLight);
	}

	/// <summary>
	/// 暫停
	/// </summary>
	public void Pause()
	{
		mIsPause = true;
	}

	/// <summary>
	/// 恢復遊戲
	/// </summary>
	public void ReStart()
	{
		mIsPause = false;
	}

	/// <summary>
	/// Resets per-show state; the lists are handled by InitShowData and ClearShowData.
	/// </summary>
	public void InitShow()
	{
		mIsEnd = false;
		mRound = 0;
		mBattleStatus = EBattleStatus.None;
		mLastStatus = EBattleStatus.None;
	}

	/// <summary>
	/// 外部開始
	/// </summary>
	public void Show()
	{
		// The round text shows 0 until the first RoundAdd.
		InitShow();
		MonoSingleton<BattleSys>.Inst.BattleUI.SetRoundText(mRound);
		mStartCoroutine = CoroutineMgr.StartCoroutineEx(BattleStartShow());
	}
	#region 內部模組

	/// <summary>
	/// 初始化攻擊表演用資料
	/// </summary>
	public void InitShowData()
	{
		// Creates fresh lists; this must run before Update is unlocked, because several methods
		// read these lists without null checks.
		mFightList = new List<sFightInfo>();
		mActionList = new List<BattleManData>();
		mWaitList = new List<BattleManData>();
		mPriorityList = new List<BattleManData>();
		mUltReadyList = new List<byte>();
	}

	/// <summary>
	/// 清除攻擊表演用資料
	/// </summary>
	public void ClearShowData()
	{
		// mWaitList is not cleared here; SetActionList clears it at the next round.
		IsCommand = false;
		if (mFightList != null)
		{
			mFightList.Clear();
		}
		if (mPriorityList != null)
		{
			mPriorityList.Clear();
		}
		if (mActionList != null)
		{
			mActionList.Clear();
		}
		if (mUltReadyList != null)
		{
			mUltReadyList.Clear();
		}
	}

	#endregion

	#region MB

	/// <summary>
	/// 戰鬥開始前的檢查與淡入
	/// </summary>
	private void BeforeBattleStart(Action endCallBack = null)
	{
		// Runs BattleSys special cases, fires the wave event once, then plays battle events with
		// endCallBack as the finish handler.
		MonoSingleton<BattleSys>.Inst.DoSpecialCase();
		mIsEvent = true;
		CheckBattleEvent();
		BattleEventShow(endCallBack);
	}

	/// <summary>
	/// 戰鬥結果後的檢查與淡入
	/// </summary>
	private void AfterBattleFinish()
	{
		mIsEvent = true;
		CheckBattleEvent();
	}

	/// <summary>
	/// 事件表演
	/// </summary>
	/// <returns></returns>
	private bool BattleEventShow(Action endCallBack = null)
	{
		// Returns true while the event manager is busy; otherwise starts it and reports whether
		// that made it busy. Update uses the result to hold the battle flow during events.
		if (Singleton<BattleEventManager>.Inst.Lock)
		{
			return true;
		}
		Singleton<BattleEventManager>.Inst.Play(endCallBack);
		return Singleton<BattleEventManager>.Inst.Lock;
	}

	public void CheckBattleEvent()
	{
		// Fires the current wave's battle event once per mIsEvent request, or on every call while
		// the status is Loading.
		if (mIsEvent || mBattleStatus == EBattleStatus.Loading)
		{
			mIsEvent = false;
			Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject, (int)MonoSingleton<BattleSys>.Inst.GetBattleStageData(MonoSingleton<BattleSys>.Inst.NowWave).EventID,
				(byte)EventTriggerKind.Battle, (byte)TSMTriggerType.wave, 0);
		}
	}

	public void CheckBattleEvent(GameObject target, int eventID, EventTriggerKind kind, TSMTriggerType type, ushort index)
	{
		if (mIsEvent || mBattleStatus == EBattleStatus.Loading)
		{
			mIsEvent = false;
			Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(target, eventID, (byte)kind, (byte)type, index);
		}
	}

	public void CheckDeathEvent(GameObject model, int eventID,byte wid)
	{
		// The event is not fired now; it is queued, and Update later triggers it as an NPC death
		// event for this wid.
		mDeathEventList.Add(() =>
		{
			mIsEvent = true;
			CheckBattleEvent(model, eventID, EventTriggerKind.NPC, TSMTriggerType.tr_Dead, wid);
		});
	}

	/// <summary>
	/// 最後結束執行
	/// </summary>
	private void DoEnd()
	{
		// The first End frame runs the post-battle event check and starts the end wait; later
		// frames run CheckEnd.
		if (mIsOpen)
		{
			AfterBattleFinish();
			mIsOpen = false;
			mIsWaitEnd = true;
		}
		else
		{
			CheckEnd();
		}
	}

	/// <summary>
	/// 行動
	/// </summary>
	private void DoRun()
	{
		BattleUpdate();
	}

	/// <summary>
	/// 選技
	/// </summary>
	private void DoCountdown()
	{

		// The countdown stops at 1 second left, so the displayed number runs from 15 down to 1;
		// server battles then switch to waiting for the server.
		if (mSelectTime <= 1f)
		{
			if (MonoSingleton<BattleSys>.Inst.IsSeverBattle)
			{
				ChangeBattleStatus(EBattleStatus.WaitSever);
			}
			MonoSingleton<BattleSys>.Inst.SkillSelectEnd();
		}
		else
		{
			// mSelectTime equals MAX_SELECT_TIME only on the first frame after
			// ChangeSelectSkillStatus, so the time count starts once.
			if (mSelectTime == MAX_SELECT_TIME)
			{
				MonoSingleton<BattleSys>.Inst.TimeCountStart();
			}
			if (IsCommand)
			{
				MonoSingleton<BattleSys>.Inst.CommandCheck();
			}
			mSelectTime -= Time.deltaTime;
			MonoSingleton<BattleSys>.Inst.BattleUI.CentralMsg.Value.text = Mathf.FloorToInt(mSelectTime).ToString();
		}
	}

	/// <summary>
	/// 戰鬥流程處理
	/// </summary>
	private void ShowBattle()
	{
		// WaitSever and any other status do nothing here until the status is changed elsewhere.
		switch (mBattleStatus)
		{
			case EBattleStatus.End:
				DoEnd();
				break;
			case EBattleStatus.Running:
				DoRun();
				break;
			case EBattleStatus.SelectSkill:
				DoCountdown();
				break;
			case EBattleStatus.WaitSever:
				break;
		}
	}

	/// <summary>
	/// On each frame Update returns early while locked, while paused in a local battle, or while
	/// battle events play. Otherwise it stages pending fights and locks, or runs queued death
	/// events and then the status handler.
	/// </summary>
	private void Update()
	{
		if (mIsLock)
		{
			return;
		}
		if (IsPause && !MonoSingleton<BattleSys>.Inst.IsSeverBattle)
		{
			return;
		}
		if (BattleEventShow())
		{
			return;
		}
		if (mFightList.Count > 0)
		{
			mIsLock = true;
			FightStep();
		}
		else
		{
			if (mDeathEventList.Count > 0)
			{
				for (var i = 0; i < mDeathEventList.Count; i++)
				{
					mDeathEventList[i]();
				}
				mDeathEventList.Clear();
			}
			ShowBattle();
		}
	}
	#endregion

	#region 重載
	public override string ResName
	{
		get { return "BattleActShow"; }
	}

	protected override void Init()
	{
		// Keeps this object under the BattleSys object in the scene hierarchy.
		gameObject.transform.SetParent(MonoSingleton<BattleSys>.Inst.gameObject.transform);
	}
	#endregion
}
