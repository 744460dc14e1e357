/*
 * Runs a turn-based battle between two camps as a singleton. Team and stage setup turns formation,
 * party or stage data into 9-slot arrays, one per wave, queued in mMyTeamList and mRivalTeamList.
 * BattleStart then runs the InitBattle coroutine, which loads every model, waits until
 * mBattleManCount reaches zero and moves the head wave of each camp into the 2×9 grid mManDataAy.
 * Each round, ShowSkillSelect, SelectTarget and SelectSkill record choices in mRoundSkillDic,
 * keyed by round. SendBattleSkillStep or SendBattleEnd then turns those choices into packets. The
 * expected order is InitBattleData first, then the Set*Data calls, then BattleStart. Later waves
 * come from ChangeWave.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MyIails;
using EUIPage = EUINum;

// 戰鬥系統
public class BattleSys : MonoSingleton<BattleSys>, IWatcher<ESimpleBattleNotify>, IWatcher<sUrltext>
{
	#region Const
	/// <summary>
	/// Base point for the battle camera; ShowTargetSelcet adds a per-side offset to it before
	/// moving the camera.
	/// </summary>
	public readonly Vector3 BattleScenePos = new Vector3(-200, 0, 0);
	/// <summary>
	/// Anchored position the skill panel slides to when hidden; ShowSkillSelect compares against it
	/// so the hide tween is appended only when the panel is elsewhere.
	/// </summary>
	public readonly Vector2 SkillUIHidePos = new Vector2(1000, 145);
	/// <summary>
	/// Anchored position the skill panel slides to, over 0.3 seconds, when a warrior's turn to
	/// choose a skill begins.
	/// </summary>
	public readonly Vector2 SkillUIShowPos = new Vector2(-150, 145);
	/// <summary>
	/// Local position that InitBattleModel gives each model under its character point.
	/// </summary>
	public readonly Vector3 ModelHidePos = new Vector3(0, 0, -30);
	#endregion

	#region Struct
	/// <summary>
	/// Holds the skill currently being aimed. A Skill.ID of 0 means nothing is chosen, and both
	/// SelectTarget and ShowTargetSelcet return early in that case.
	/// </summary>
	public struct sSelectSkill
	{
		public sSkillInfo Skill;
		public byte WID;
		public ESkillStatus Status;
	}

	public enum ESkillStatus
	{
		Unable = 0,
		Common,
		CD,
		NewHandLock,
	}

	public struct sOrderUse
	{
		public byte OrderIdx;
		public ushort ActionTimes;
	}

	/// <summary>
	/// All skill uses recorded for one round. The bool constructor ignores its argument; it exists
	/// so that SkillUseList gets a list, which default(sRoundSkill) would leave null.
	/// </summary>
	public struct sRoundSkill
	{
		public byte Round;
		public List<sSkillUse> SkillUseList;

		public sRoundSkill(bool flag)
		{
			Round = 0;
			SkillUseList = new List<sSkillUse>();
		}
	}

	/// <summary>
	/// One recorded skill use, with attacker camp and slot (ACID, AWID) and defender camp and slot
	/// (DCID, DWID). The bool constructor sets all four to 255, meaning none, so an entry recorded
	/// without a target keeps 255 in DCID and DWID.
	/// </summary>
	public struct sSkillUse
	{
		public byte ACID;
		public byte AWID;
		public byte DCID;
		public byte DWID;
		public ushort SkillID;

		public sSkillUse(bool flag)
		{
			// 255 marks an unset id. When sent as DWID+1, the byte cast wraps 256 to 0.
			ACID = 255;
			AWID = 255;
			DCID = 255;
			DWID = 255;
			SkillID = 0;
		}
	}
	#endregion

	#region Field
	/// <summary>
	/// Chooses how a finished wave is handled: WaveEndProcess runs ClientEnd locally when true and
	/// SendBattleEnd otherwise.
	/// </summary>
	public bool IsClient;
	public bool CanCatch;
	/// <summary>
	/// When false, camp ids are flipped between 0 and 1 when party data is read and when target
	/// camps are written into packets.
	/// </summary>
	public bool IsAttacker;
	/// <summary>
	/// Guards SendBattleSkillStep so the skill packet goes out once; InitBattleData clears it.
	/// </summary>
	public bool IsSendSkill;
	public bool IsBattleTalk;
	public byte MaxWave;
	public byte NowWave;
	public byte CatchNum;
	public int DataIDCount;
	public int TargetID;
	public uint StageID;
	/// <summary>
	/// Battle time added through AddBattleTime and zeroed by InitTime. CheckBattleTime compares it
	/// with real elapsed time, and CommonEnd sends it as a word.
	/// </summary>
	float mBattleTime;	// 戰鬥總時間 2013/03/08
	/// <summary>
	/// Number of models still loading. InitBattle sets it to 9 per queued array, and it counts down
	/// as each slot is skipped or its role arrives; the coroutine waits for zero.
	/// </summary>
	int mBattleManCount;
	/// <summary>
	/// Next ControlAy index that ShowSkillSelect will offer. It runs from mControlStart to
	/// mControlEnd inclusive.
	/// </summary>
	int mControlIdx;
	int mControlStart;
	int mControlEnd;
	/// <summary>
	/// Stage last requested through SendBattleStart. InitBattleData copies it into StageID, and the
	/// simple-battle notify and BattleClear reset it to 0.
	/// </summary>
	uint mPreStageID;
	string mBattleName;
	string mPkName;
	bool mSendSimpleBattle;
	bool mIsInBattle;
	bool mIsBattleEditor;
	bool mIsInit;
	public float LoadProgress = 0;
	DateTime mStartDateTime;
	/// <summary>
	/// Skill choices per round number of BattleActShow, filled by SelectSkill and read when packets
	/// are built.
	/// </summary>
	Dictionary<byte, sRoundSkill> mRoundSkillDic = new Dictionary<byte, sRoundSkill>();
	/// <summary>
	/// Shared result list returned by GetBattleManIndex and WarriorGetBattleManIndex; each of those
	/// calls clears it, so callers must copy it before calling either again.
	/// </summary>
	List<int> TempManIndex = new List<int>();
	public string TestSeverLog = string.Empty;

	BattleRoleGetterManager mRoleGetter;
	ReinforceGetterManager mReinforceGetter;

	List<sBattleStageType> mBattleStageList = new List<sBattleStageType>();
	/// <summary>
	/// Queue of rival wave arrays. SetBattleCamp(1) consumes the head, so the list's order is the
	/// wave order.
	/// </summary>
	List<BattleManData[]> mRivalTeamList = new List<BattleManData[]>();
	/// <summary>
	/// Queue of own-camp arrays; SetBattleCamp(0) consumes the head.
	/// </summary>
	List<BattleManData[]> mMyTeamList = new List<BattleManData[]>();

	List<sBattleNpcAI> mNpcAIList = new List<sBattleNpcAI>();
	List<sBattleNpcAI> mPlayerAIList = new List<sBattleNpcAI>();
	List<RoleController> mReinforceRoleList = new List<RoleController>();
	CoroutineMgr.CoroutineEx mInitBattleCoroutine;
	UI011_Battle mBattleUI;

	sBattleOrder mRivalOrder;
	sBattleOrder mPlayerOrder;
	GenericCommand<ETeachKind> mNewHandTeachCommand;

	/// <summary>
	/// Per-camp counts of available men, indexed 0 for own and 1 for rival; SetAIOrder reads them
	/// for request kind 5.
	/// </summary>
	byte[] TeamLive = new byte[2];
	/// <summary>
	/// Per-camp HP sums used with TeamNowHp to get the HP percentage for AI request kinds 3 and 4.
	/// </summary>
	uint[] TeamFullHp = new uint[2];
	uint[] TeamNowHp = new uint[2];

	/// <summary>
	/// The second index is the slot WID from 0 to 8. Init fills every cell with an object, so most
	/// loops use cells without null checks.
	/// </summary>
	BattleManData[,] mManDataAy = new BattleManData[2, 9]; //0: own 1: rival

	public EBattleResult Result;//戰鬥結果
	public EBattleKind BattleKind;
	public EBattleEndKind EndKind;
	public sBattleLimit BattleLimit;
	/// <summary>
	/// DataIDs of the own camp's men in team-array order, filled by SetBattleCamp(0) for the first
	/// six entries; the control range indexes into it.
	/// </summary>
	public int[] ControlAy = new int[6];
	public sSelectSkill CurrentSelect;
	public BattleCour BattleCour = new BattleCour();
	public bool IsSeverBattle;
	#endregion

	#region Property
	public bool IsWin { get { return Result == EBattleResult.Win; } }
	public bool IsInBattle { get { return mIsInBattle; } }
	public bool IsBattleEditor { get { return mIsBattleEditor; } }
	/// <summary>
	/// Looked up lazily from the UI manager and cached. It stays null, and is looked up again on
	/// the next read, while the page component isn't available.
	/// </summary>
	public UI011_Battle BattleUI
	{
		get
		{
			if (null == mBattleUI)
				mBattleUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUIPage.UI011_Battle) as UI011_Battle;
			return mBattleUI;
		}
		set { mBattleUI = value; }
	}
	public bool isSendSimpleBattle { get { return mSendSimpleBattle; } }
	/// <summary>
	/// Compares the player order's ID with 251, the same number that ShowTargetSelcet and
	/// SelectTarget treat specially as a skill ID.
	/// </summary>
	public bool IsCatchOrder { get { return 251 == PlayerOrder.ID; } }
	public int ControlIndex { get { return mControlIdx; } }
	public string BattleName { get { return mBattleName; } }
	public sBattleOrder RivalOrder { get { return mRivalOrder; } }
	public Dictionary<byte, sRoundSkill> RoundSkillDic { get { return mRoundSkillDic; } }
	public sBattleOrder PlayerOrder { get { return mPlayerOrder; } }
	public string PkName { get { return mPkName; } set { mPkName = value; } }
	#endregion

    #region Position Transform
	public Vector3 GetBattlePointPos(byte cid, byte wid)
	{
		// Throws if cid or wid falls outside the character point grid; callers pass 0/1 and 0–8.
		return BattleCour.BattlePos.CharacterPointAy[cid, wid].transform.position;
	}
	
	public Vector3 GetBattlePointScreenPos(byte cid, byte wid)
	{
		// Converts the world point to viewport space (0 to 1), then to UI units. For example,
		// viewport x 0.5 with GameWidth 1280, offset 0 and scale 1 gives 640. Both axes use
		// GameWidthScale.
		Vector3 pos = GetBattlePointPos(cid, wid);
		pos = MonoSingleton<SceneSys>.Inst.MainCamera.WorldToViewportPoint(pos);
		return new Vector3((Singleton<GData>.Inst.GameWidth * pos.x - Singleton<GData>.Inst.GameWidthOffset) * Singleton<GData>.Inst.GameWidthScale, (Singleton<GData>.Inst.GameHeight * pos.y - Singleton<GData>.Inst.GameHeightOffset) * Singleton<GData>.Inst.GameWidthScale, 0f);
	}
	
	public Vector3 GetBatBodyScreenPos(BatBody body)
	{
		// A null body yields Vector3.zero rather than throwing, so callers get the origin.
		if (body == null)
			return Vector3.zero;

		return GetTargetScreenPos(body.ModelCtrl.transform);
	}
	
	/// <summary>
	/// Same viewport-to-UI conversion as GetBattlePointScreenPos, applied to an arbitrary
	/// transform; a null transform yields the origin.
	/// </summary>
	public Vector3 GetTargetScreenPos(Transform target)
	{
		if (target == null)
			return Vector3.zero;
		
		Vector3 pos = target.position;
		pos = MonoSingleton<SceneSys>.Inst.MainCamera.WorldToViewportPoint(pos);
		return new Vector3((Singleton<GData>.Inst.GameWidth * pos.x - Singleton<GData>.Inst.GameWidthOffset) * Singleton<GData>.Inst.GameWidthScale, (Singleton<GData>.Inst.GameHeight * pos.y - Singleton<GData>.Inst.GameHeightOffset) * Singleton<GData>.Inst.GameWidthScale, 0f);
	}
	#endregion
    #region Simple Battle

	public void SetBattleName(string name)
	{
		mBattleName = name;
	}
	
	public void SetSimpleBattleName()
	{
		// Builds the name from text 21166, formatted with the current scene name and text 21004.
		// StageID is cleared because this battle is not tied to a stage.
		mBattleName = string.Format(GText.Get(21166), GFunction.GetSceneName(Singleton<GPlayerData>.Inst.LocalSceneID), GText.Get(21004));
		StageID = 0;
	}
	
	public void SetBossBattleName()
	{
		mBattleName = string.Format(GText.Get(21166), GFunction.GetSceneName(Singleton<GPlayerData>.Inst.LocalSceneID), GText.Get(21006));
		StageID = 0;
	}
	#endregion
	#region Fight To Sever

	public void ResetSendSimpleBattle()
	{
		mSendSimpleBattle = false;
	}
	
	/// <summary>
	/// Sets up a battle that is resolved locally. Notify runs first, so OnStateChange clears
	/// mPreStageID before InitBattleData copies it into StageID. Camp 0 is built from one stage and
	/// camp 1 from one stage per entry of battleNo, each entry being a wave.
	/// </summary>
	public void ClientBattle(sBattleLimit battlelimit, byte playerWid, byte subWid, ushort playerNo, ushort[] battleNo)
	{
		Singleton<NotifyManager>.Inst.Notify(ESimpleBattleNotify.ClientBattle);
		IsClient = true;
		BattleLimit = battlelimit;
		InitBattleData();
		MonoSingleton<BattleLog>.Inst.Create();
		Singleton<GPlayerData>.Inst.PlayerRD = new sPlayerRD();
		
		mControlStart = 0;
		mControlEnd = 1;
		// Only camp 1 stages go into mBattleStageList, which sets MaxWave and the per-wave AI and
		// texts.
		SetBattleStageData(0, playerNo);
		SetBattleStageData(1, battleNo);
		if (mMyTeamList != null && mMyTeamList.Count > 0)
		{
			// Moves the player's warrior to index 0 and the sub warrior to index 1, matching the
			// default control range of 0 to 1. An unchecked entry swapped into index 0 is checked
			// again.
			for (int i = 0; i < mMyTeamList[0].Length; ++i)
			{
				if (mMyTeamList[0][i].WID == playerWid)
				{
					sBattleManInfo wtemp = mMyTeamList[0][i].WarriorTemp;
					wtemp.IsPlayer = true;
					mMyTeamList[0][i].WarriorTemp = wtemp;
					BattleManData data = mMyTeamList[0][i]; 
					mMyTeamList[0][i] = mMyTeamList[0][0];
					mMyTeamList[0][0] = data;
				}
				else if(mMyTeamList[0][i].WID == subWid)
				{
					BattleManData data = mMyTeamList[0][i];
					mMyTeamList[0][i] = mMyTeamList[0][1];
					mMyTeamList[0][1] = data;
					if (i == 0)
						--i;
				}
			}
		}
		
		BattleStart();
	}
	
	/// <summary>
	/// Reacts only to EnterStage URL states; the first parameter is taken as the stage id.
	/// </summary>
	public void OnStateChange(sUrltext state)
	{
		if (state.Func == EUrlFunc.EnterStage)
			SendBattleStart((uint)state.paramAy[0]);
	}
	
	/// <summary>
	/// Any notify other than ClientBattle marks that a simple battle was sent. Every notify resets
	/// the name and the pending stage.
	/// </summary>
	public void OnStateChange(ESimpleBattleNotify state)
	{
		if (ESimpleBattleNotify.ClientBattle != state)
		{
			mSendSimpleBattle = true;
		}
		
		SetSimpleBattleName();
		mPreStageID = 0;
	}
	
	/// <summary>
	/// Pushes the target id into the shared packet buffer before SendMsg, which sends what was
	/// pushed.
	/// </summary>
	public void SendPVPBattle(uint playerID)
	{
		SetBattleName(GText.Get(21005));
		TPacket.PushDWord(playerID);
		GSocket.SendMsg(5, 3, true, null);
		GSocket.ProtocalFlag = true;
	}
	
	public void SendWorldBossBattle(ushort index)
	{
		SetBossBattleName();
		TPacket.PushWord(index);
		GSocket.SendMsg(5, 4, true, null);
		GSocket.ProtocalFlag = true;
	}
	
	/// <summary>
	/// A stage id of 0 is ignored. The stage's text gives the battle name, and the id is kept for
	/// InitBattleData.
	/// </summary>
	public void SendBattleStart(uint stageID = 101011)
	{
		if (stageID == 0)
		{
			return;
		}
		
		mBattleName = GText.Get(Singleton<GData>.Inst.GetsChapterStage(stageID).StageName);
		TPacket.PushDWord(stageID);
		GSocket.SendMsg(5, 1, true, null);
		GSocket.ProtocalFlag = true;
		mPreStageID = stageID;
	}
	
	public void SendPartyBattle(ushort battleID)
	{
		TPacket.PushWord(battleID);
		GSocket.SendMsg(5, 9, true, null);
	}
	
	/// <summary>
	/// Puts the show into the waiting state until the server answers the round request.
	/// </summary>
	public void SendBattleRoundStep()
	{
		MonoSingleton<BattleActShow>.Inst.ChangeBattleStatus(EBattleStatus.WaitSever);
		GSocket.SendMsg(5, 21, true, null);
		TestSeverLog = string.Empty;
	}
	
	/// <summary>
	/// Sends the current round's skill choices once. With no entry for the round, a count of 0 is
	/// sent and each controlled warrior's next skill from the player order is shown. Otherwise the
	/// count is the number of ACID 0 entries. Each record is AWID+1, the skill word, the target
	/// camp and DWID+1.
	/// </summary>
	public void SendBattleSkillStep()
	{
		if (IsSendSkill)
			return;

		IsSendSkill = true;
		// 預設自動
		if (false == mRoundSkillDic.ContainsKey(MonoSingleton<BattleActShow>.Inst.Round))
		{
			TPacket.PushByte(0);
			for (int k = mControlStart; k <= mControlEnd; k++)
			{
				// Controlled slots whose man is unavailable get no next-skill preview.
				if (!GetBattleManData(ControlAy[k]).IsAvailable)
					continue;

				sSkillType skillType;
				skillType = Singleton<GData>.Inst.GetSkillData(BattleCalculate.GetNextSkill(PlayerOrder, GetBattleManData(ControlAy[k])).ID);
				BattleUI.ShowNextSkill(ControlAy[k], skillType, true);
			}
			
		}
		else
		{
			sRoundSkill roundSkill;
			roundSkill = mRoundSkillDic[MonoSingleton<BattleActShow>.Inst.Round];
			byte sum = 0;
			for (int x = 0; x < roundSkill.SkillUseList.Count; x++)
			{
				if (roundSkill.SkillUseList[x].ACID == 0)
				{
					sum = (byte)(sum + 1);
				}
			}
			TPacket.PushByte(sum);
			for (int x = 0; x < roundSkill.SkillUseList.Count; x++)
			{
				if (roundSkill.SkillUseList[x].ACID == 1)
					continue;

				TPacket.PushByte((byte)(roundSkill.SkillUseList[x].AWID + 1));
				TPacket.PushWord(roundSkill.SkillUseList[x].SkillID);
				// The camp is stored relative to the local side. When not attacking, 0 and 1 swap;
				// then 1 is added. For example, a rival target (1) from the defending side becomes
				// (2 % 2) = 0, then 1.
				byte dcid = roundSkill.SkillUseList[x].DCID;
				if (!IsAttacker)
					dcid = (byte)((dcid + 1) % 2);
				++dcid;
				TPacket.PushByte(dcid);
				TPacket.PushByte((byte)(roundSkill.SkillUseList[x].DWID + 1));
			}

			// Removing the round's entry stops the same choices from being counted again for later
			// rounds or at battle end.
			mRoundSkillDic.Remove(MonoSingleton<BattleActShow>.Inst.Round);
		}
		GSocket.SendMsg(5, 22, true, null);
	}
	
	/// <summary>
	/// Give-up sends message 6 with no payload. Otherwise, if the time check passes, non-server
	/// battles first write every round's player choices, then either run the common end or send
	/// message 5. Server-side common ends send a round step instead.
	/// </summary>
	public void SendBattleEnd()
	{
		if (!IsInBattle)
			return;

		if (EndKind == EBattleEndKind.GiveUp)
		{
			GSocket.SendMsg(5, 6, true, null);
		}
		else
		{
			// A false result means CheckBattleTime has already switched to give-up and sent it, so
			// nothing more is written.
			if (false == CheckBattleTime())
				return;

			if (false == MonoSingleton<BattleSys>.Inst.IsSeverBattle)
			{
				int count = 0;
				foreach (KeyValuePair<byte, sRoundSkill> pair in mRoundSkillDic)
				{
					count += pair.Value.SkillUseList.Count(x => x.ACID == 0);
				}
				
				// The count covers only player entries (ACID 0), which are the only ones written.
				TPacket.PushByte((byte)count);
				foreach (KeyValuePair<byte, sRoundSkill> pair in mRoundSkillDic)
				{
					for (int i = 0; i < pair.Value.SkillUseList.Count; ++i)
					{
						if (pair.Value.SkillUseList[i].ACID == 0)
						{
							// Unlike the round packet, each record here also carries the round
							// number (the dictionary key) after AWID+1.
							TPacket.PushByte((byte)(pair.Value.SkillUseList[i].AWID + 1));
							TPacket.PushByte(pair.Key);
							TPacket.PushWord(pair.Value.SkillUseList[i].SkillID);
							byte dcid = pair.Value.SkillUseList[i].DCID;
							if (!IsAttacker)
								dcid = (byte)((dcid + 1) % 2);
							++dcid;
							TPacket.PushByte(dcid);
							TPacket.PushByte((byte)(pair.Value.SkillUseList[i].DWID + 1));
						}
					}
				}
			}
			
			if (EBattleEndKind.Common == EndKind)
			{
				if (MonoSingleton<BattleSys>.Inst.IsSeverBattle)
				{
					SendBattleRoundStep();
				}
				else
				{
					CommonEnd();
				}
			}
			else
			{
				GSocket.SendMsg(5, 5, true, null);
			}
		}
	}

	void CommonEnd()
	{
		// Floors the time and caps it at 65535 so it fits a word; for example, 123.7 seconds is
		// sent as 123.
		ushort BattleTime = GUtil.ToUshort(Mathf.Min(65535f, Mathf.Floor(mBattleTime)));
		TPacket.PushWord(BattleTime);
		GSocket.SendMsg(5, 2, true, null);
	}

	/// <summary>
	/// Local battles save the log first, then start the next wave only after a win with waves
	/// remaining; any other case ends the show.
	/// </summary>
	void ClientEnd()
	{
		MonoSingleton<BattleLog>.Inst.Save();
		if (IsWin)
		{
			if (NowWave < MaxWave)
			{
				ChangeWave();
			}
			else
			{
				MonoSingleton<BattleActShow>.Inst.BattleShowEnd();
			}
		}
		else
		{
			MonoSingleton<BattleActShow>.Inst.BattleShowEnd();
		}
	}

	/// <summary>
	/// Applies only to common ends of non-server battles. The real time since InitTime must be at
	/// least the accumulated battle time. For example, starting at T with 90 seconds accumulated
	/// fails before T+90. On failure it shows text 100175, switches to give-up and sends message 6.
	/// </summary>
	bool CheckBattleTime()
	{
		if (EBattleEndKind.Common != EndKind)
			return true;
		
		if (MonoSingleton<BattleSys>.Inst.IsSeverBattle)
			return true;

		if (DateTime.Compare(mStartDateTime.AddSeconds(mBattleTime), DateTime.Now) <= 0)
			return true;
		
		Singleton<GMessage>.Inst.ShowMessage(EMessageType.Common, GText.Get(100175));
		EndKind = EBattleEndKind.GiveUp;
		GSocket.SendMsg(5, 6, true, null);
		return false;
	}
	#endregion

	#region Model
    /// <summary>
    /// Loads one slot's model through the role getter, which answers in GetBattleRoleCallBack. A
    /// slot with ModelAppr 0 has no model, so the pending count drops here at once. The appearance
    /// id is CID*10+WID; for example, camp 1 slot 4 gives 14.
    /// </summary>
    public void LoadSingleModel(BattleManData manData)
	{
		// An already active body is cleared first, so reloading a slot doesn't keep the old model.
		if (manData.Body.IsActive)
		{
			manData.Body.IsActive = false;
			manData.Body.ModelCtrl.Clear();
		}
		
		if (manData.ModelAppr == 0)
		{
			mBattleManCount -= 1;
			return;
		}

		Appearance app;
		sNpcBasic data = new sNpcBasic();
		// NPC men use their NPC appearance data; other men use their own model, animation and
		// equipment level.
		if (manData.WarriorTemp.NpcID != 0)
		{
			data = Singleton<GData>.Inst.GetNpcBasicData(manData.WarriorTemp.NpcID);
			app = new Appearance((uint)(manData.CID * 10 + manData.WID), data);
		}
		else
		{
			app = new Appearance((uint)(manData.CID * 10 + manData.WID), manData.WarriorTemp.ModelAni, Singleton<GData>.Inst.GetSimpleAppearanceData(manData.WarriorTemp.ModelAppr));
            app.equipLv = manData.WarriorTemp.EquipLv;
		}
		
		float height = 0;
		float radius = 0;

		// Height and radius come only from NPC data; zero tells GetBattleRoleCallBack to leave the
		// role's defaults.
		if (data.NpcID > 0)
		{
			height = data.Height;
			radius = data.Radius;
		}

		mRoleGetter.CreateRole(eCreateType.BattleRole, app, Vector3.zero, new Quaternion(), true, null, height, radius, manData);
	}
	#endregion
	#region Init
	/// <summary>
	/// Names the model after the slot's DataID and parents it under its character point at
	/// ModelHidePos in the ready animation.
	/// </summary>
	void InitBattleModel(string name, ModelController model, Transform parent)
	{
		model.transform.name = name;
		model.transform.SetParent(parent);
		model.transform.localPosition = ModelHidePos;
		model.transform.localRotation = Quaternion.Euler(Vector3.zero);
		model.PlayAnimator(EPlayAniType.Ready);
	}

    /// <summary>
    /// Resets per-battle state. It must run before the team and stage setters, because ClearMan
    /// inside it empties the queued team arrays. DataIDCount restarts at 1.
    /// </summary>
    public void InitBattleData()
	{
		CanCatch = false;
		IsSendSkill = false;
		StageID = mPreStageID;
		Result = EBattleResult.None;
		EndKind = EBattleEndKind.Common;
		DataIDCount = 1;
		for (int i = 0; i < ControlAy.Length; ++i)
			ControlAy[i] = 0;

		ClearMan();
		mBattleStageList.Clear();
		Singleton<BattleResultSys>.Inst.Clear();
		MonoSingleton<BattleActShow>.Inst.InitShow();
		Singleton<ChangeSkillSys>.Inst.SetSelect(0);
		TestSeverLog = string.Empty;
	}
	
	/// <summary>
	/// Replaces the nine slots of one camp with fresh, initialized objects instead of clearing the
	/// existing ones.
	/// </summary>
	public void InitBattleManData(byte cid)
	{
		for (int i = 0; i < 9; ++i)
		{
			mManDataAy[cid, i] = new BattleManData();
			mManDataAy[cid, i].initialize();
		}
	}
    #endregion

    #region Battle Data
	public void SetDefaultControl()
	{
		mControlStart = 0;
		mControlEnd = 1;
	}

	//數值設定
	public void SetMyTeamData(int addAttr)
	{
		SetDefaultControl();
		BattleManData[] manDataAy = new BattleManData[9];

		sBattleManInfo[] manInfoAy;
		if (MonoSingleton<DungeonSys>.Inst.InDungeon && MonoSingleton<DungeonSys>.Inst.IsTeamDungeon)
		{
			manInfoAy = MonoSingleton<DungeonSys>.Inst.PvPManChangeBattleManInfo();
		}
		else
		{
			manInfoAy = Singleton<GPlayerData>.Inst.GetNowFormationManInfoAy();
		}

		for (int i = 0; i < 9; ++i)
		{
			manDataAy[i] = new BattleManData();
		}
		for (int i = 0; i < manInfoAy.Length; ++i)
		{
			if (manInfoAy[i].WID == 255)
				continue;
			
			manDataAy[i].SetData(manInfoAy[i]);

			sStateValue[] statevalue = Singleton<GPlayerData>.Inst.mStateValueAy;
			for (byte j = 0; j < statevalue.Length; ++j)
			{
				if (statevalue[j].EffectID == 0)
					continue;

				BuffCalculate.DoSceneBuffFunc(statevalue[j].EffectID, manDataAy[i].CID, manDataAy[i].WID, manDataAy[i]);
			}

			if (addAttr != 0)
				manDataAy[i].SetAllAttr(addAttr * 10);
			
			manDataAy[i].IsOwn = true;
			MonoSingleton<BattleLog>.Inst.Add_CManLog(manDataAy[i].WarriorTemp);
		}
		
		AddCampTeamList(0, manDataAy);
	}
	
	/// <summary>
	/// Builds one camp from party members. The camp comes from the first member's CID: when not
	/// attacking it is mapped through cid%2+1, then 1 is subtracted. For example, CID 1 gives 0
	/// when attacking and 1 when defending. An empty or null array does nothing.
	/// </summary>
	public void SetPartyTeamData(sPartyPVPMan[] partyAy)
	{
		if (partyAy == null || partyAy.Length == 0)
			return;
		
		BattleManData[] manDataAy = new BattleManData[9];
		List<sBattleManInfo> manInfoList = new List<sBattleManInfo>();
		int calCidNum = -1;
		int calWidNum = -1;
		byte cid = partyAy[0].CID;
		if (!IsAttacker)
			cid = (byte)(cid % 2 + 1);
		--cid;

		// For the own side the control range starts at -1 and is set only when the local player's
		// member is found; for the rival side the first member's name becomes PkName.
		if (cid == 0)
		{
			mControlStart = -1;
			mControlEnd = -1;
		}
		else if (GUtil.CheckIndex(partyAy, 0))
		{
			PkName = GText.GetRealString(partyAy[0].Name);
		}
		for (int i = 0; i < partyAy.Length; ++i)
		{
			calWidNum = -1;
			for (int j = 0; j < partyAy[i].PartyBattleManAy.Length; j++)
			{
				if (partyAy[i].PartyBattleManAy[j].WID == 0 || partyAy[i].PartyBattleManAy[j].WID == 255)
					continue;

				// calCidNum counts men added across all members and calWidNum counts them within
				// the current member, so each becomes that man's index in manInfoList.
				++calCidNum;
				++calWidNum;
				// Converts the 1-based WID to a slot in place, which also changes the caller's
				// array.
				--partyAy[i].PartyBattleManAy[j].WID;
				sBattleManInfo info = BattleCalculate.SetPlayerMan(cid, partyAy[i].PartyBattleManAy[j].WID, partyAy[i].PartyBattleManAy[j].Man);
				info.ManID = partyAy[i].ManID;
				if (GFunction.CheckIsPlayer(info.WarriorID))
				{
					info.Name = GText.GetRealString(partyAy[i].Name);
				}
				manInfoList.Add(info);
			}

			// The local player's men become the control range. For example, a member with two men
			// (indices 0–1) followed by the local player with three gives start 4−2=2 and end 4.
			if (partyAy[i].ManID == Singleton<GPlayerData>.Inst.ManID)
			{
				mControlStart = calCidNum - calWidNum;
				mControlEnd = calCidNum;
			}	
		}

		for (int i = 0; i < 9; ++i)
		{
			manDataAy[i] = new BattleManData();
		}
		for (int i = 0; i < manInfoList.Count; ++i)
		{
			if (manInfoList[i].WID == 255)
				continue;
			
			manDataAy[i].SetData(manInfoList[i]);

			// Only the two boundary indices of the control range are flagged as own.
			if (i == mControlStart || i == mControlEnd)
				manDataAy[i].IsOwn = true;
			
			MonoSingleton<BattleLog>.Inst.Add_CManLog(manInfoList[i]);
		}
		
		AddCampTeamList(cid, manDataAy);
	}
	
	/// <summary>
	/// Turns each stage id into one wave array for the given camp, in the order given. NPC slots
	/// with an ID get stats from the NPC's data, overridden by any positive stage values. A slot
	/// whose model appearance is 0 is left unset.
	/// </summary>
	public void SetBattleStageData(byte cid, params ushort[] stageAy)
	{
		if (stageAy != null)
		{
			sBattleStageType battleStage = new sBattleStageType();
			for (int number = 0; number < stageAy.Length; number++)
			{
				if (number >= stageAy.Length)
				{
					break;
				}
				battleStage = Singleton<GData>.Inst.GetBattleStageType(stageAy[number]);
				
				if (cid == 1)
				{
					AddBattleStageList(battleStage);
				}
				
				sBattleManInfo info;
				BattleManData[] manDataAy = new BattleManData[9];
				for (byte i = 0; i < 9; ++i)
				{
					manDataAy[i] = new BattleManData();
					if (battleStage.NpcAy[i].ID > 0)
					{
						info = BattleCalculate.SetNpcMan(cid, i, battleStage.NpcAy[i]);

						// The first skill becomes the ultimate and its slot is emptied, so it
						// isn't picked as a regular skill.
						info.BattleInfo.UltSkill = info.BattleInfo.SkillAy[0];
						info.BattleInfo.SkillAy[0] = new sSkillInfo();
						if (info.ModelAppr == 0)
							continue;

						if (battleStage.NpcAy[i].Attack > 0)
							info.ManAtrr.Atrr.Attack = battleStage.NpcAy[i].Attack;
						if (battleStage.NpcAy[i].MagicAtk > 0)
							info.ManAtrr.Atrr.MagicAtk = battleStage.NpcAy[i].MagicAtk;
						if (battleStage.NpcAy[i].Defense > 0)
							info.ManAtrr.Atrr.Defense = battleStage.NpcAy[i].Defense;
						if (battleStage.NpcAy[i].Speed > 0)
							info.ManAtrr.Atrr.Speed = battleStage.NpcAy[i].Speed;
						if (battleStage.NpcAy[i].MaxHP > 0)
							info.ManAtrr.Atrr.Hp = battleStage.NpcAy[i].MaxHP;

						info.DeathEvent = (int)battleStage.NpcAy[i].DeadEvent;
						manDataAy[i].SetData(info);
						if (cid == 0)
							manDataAy[i].IsOwn = true;
						MonoSingleton<BattleLog>.Inst.Add_CManLog(info);
					}
				}
				
				AddCampTeamList(cid, manDataAy);
			}
		}
	}
	#endregion

	#region BattleOrder 攻擊順序表
	/// <summary>
	/// Requires NowWave to be at least 1 and a stage for that wave, since SetNpcAIList indexes
	/// mBattleStageList. Both orders start from order 1.
	/// </summary>
	public void InitBattleOrder()
	{
		SetNpcAIList();
		mRivalOrder = Singleton<GData>.Inst.GetBattleOrder(1);
		mPlayerOrder = Singleton<GData>.Inst.GetBattleOrder(1);
	}
	
	/// <summary>
	/// Sums FullHp over available slots and starts the camp at full health.
	/// </summary>
	public void InitTeamHp(byte cid)
	{
		TeamFullHp[cid] = 0;
		for (int i = 0; i < 9; ++i)
		{
			if (mManDataAy[cid, i].IsAvailable)
			{
				TeamFullHp[cid] += mManDataAy[cid, i].FullHp;
			}
		}
		
		TeamNowHp[cid] = TeamFullHp[cid];
	}
	
	public void InitTeamLive(byte cid)
	{
		TeamLive[cid] = 0;
		for (int i = 0; i < 9; ++i)
		{
			if (mManDataAy[cid, i].IsAvailable)
			{
				++TeamLive[cid];
			}
		}
	}
	
	/// <summary>
	/// Clears the camp's row and moves the head array of that camp's queue into it, placing each
	/// man by its WID, not its array index. At least one array must be queued. Each call consumes
	/// one wave.
	/// </summary>
	public void SetBattleCamp(byte camp)
	{
		for (int i = 0; i < mManDataAy.GetLength(1); ++i)
		{
			mManDataAy[camp, i].Clear();
		}
		if (camp == 0)
		{
			for (int i = 0; i < mMyTeamList[0].Length; i++) {
				if (mMyTeamList[0][i] == null || mMyTeamList[0][i].ModelAppr == 0)
				{
					continue;
				}
				// ControlAy is filled by array position, so the control range follows team order,
				// and only the first six entries are kept.
				if (i < ControlAy.Length)
				{
					ControlAy[i] = mMyTeamList[0][i].DataID;
				}

				mManDataAy[camp, mMyTeamList[0][i].WID] = mMyTeamList[0][i];
				BattleUI.InitWarriorBtn(mManDataAy[camp, mMyTeamList[0][i].WID]);
			}
			mMyTeamList.Remove(mMyTeamList[0]);
		}
		else
		{
			for (int i = 0; i < mRivalTeamList[0].Length; i++) {
				if (mRivalTeamList[0][i] == null || mRivalTeamList[0][i].ModelAppr == 0)
				{
					continue;
				}		
				
				mManDataAy[camp, mRivalTeamList[0][i].WID] = mRivalTeamList[0][i];
			}
			mRivalTeamList.Remove(mRivalTeamList[0]);
		}
	}
	
	public void ChangeBattleManWID(byte cid, byte wid1, byte wid2)
	{
		if (wid1 == wid2)
			return;	
		
		BattleManData temp = mManDataAy[cid, wid1];
		mManDataAy[cid, wid1] = mManDataAy[cid, wid2];
		mManDataAy[cid, wid2] = temp;
		mManDataAy[cid, wid1].WID = wid1;//WID as the Position
		mManDataAy[cid, wid2].WID = wid2;
	}
	
	public void AddBattleStageList(sBattleStageType battleStage)
	{
		if (null == mBattleStageList)
			mBattleStageList = new List<sBattleStageType>();
		
		mBattleStageList.Add(battleStage);
	}
	
	/// <summary>
	/// Camp 0 goes to the own queue and any other value to the rival queue; null or empty arrays
	/// are logged and dropped.
	/// </summary>
	public void AddCampTeamList(byte camp, BattleManData[] campTeamAy)
	{
		if (campTeamAy == null || campTeamAy.Length == 0)
		{
			D.log("Enemy Data Empty");
			return;
		}
		
		if (camp == 0)
		{
			mMyTeamList.Add(campTeamAy);
		}
		else
		{
			mRivalTeamList.Add(campTeamAy);
		}
	}
	
	/// <summary>
	/// Returns the live grid, so callers' changes affect the battle.
	/// </summary>
	public BattleManData[,] GetBattleManDataAy()
	{
		if (mManDataAy != null)
			return mManDataAy;
		
		return null;
	}
	
	/// <summary>
	/// Copies the camp's row into a new array; the man objects themselves are shared with the grid.
	/// </summary>
	public BattleManData[] GetOneTeamManDataAy(byte cid)
	{
		if (mManDataAy != null)
		{
			BattleManData[] teamAy = new BattleManData[9];
			for (int i = 0; i < teamAy.Length; ++i)
			{
				teamAy[i] = mManDataAy[cid, i];
			}
			return teamAy;
		}
		
		return null;
	}
	
	public List<BattleManData> GetOneTeamManAvailableAy(byte cid)
	{
		if (mManDataAy != null)
		{
			List<BattleManData> teamList = new List<BattleManData>();
			for (int i = 0; i < 9; ++i)
			{
				if (mManDataAy[cid, i].IsAvailable)
				{
					teamList.Add(mManDataAy[cid, i]);	
				}				
			}
			return teamList;
		}
		
		return null;
	}
	
	/// <summary>
	/// Only wid is range-checked; cid must already be 0 or 1.
	/// </summary>
	public BattleManData GetBattleManData(byte cid, int wid)
	{
		if (CheckBattleIndex(wid))
			return mManDataAy[cid, wid];
		
		return null;
	}
	
	/// <summary>
	/// Searches both camps row by row and returns the first slot with that DataID, or null.
	/// </summary>
	public BattleManData GetBattleManData(int dataID)
	{
		for (int i = 0; i < mManDataAy.GetLength(0); ++i)
		{
			for (int j = 0; j < mManDataAy.GetLength(1); ++j)
			{
				if (mManDataAy[i, j].DataID == dataID)
				{
					return mManDataAy[i, j];
				}
			}
			
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first own slot flagged as the player, or null when none is flagged.
	/// </summary>
	public BattleManData GetPlayerManData()
	{
		for (int i = 0; i < mManDataAy.GetLength(1); ++i)
		{
			if (mManDataAy[0, i].WarriorTemp.IsPlayer)
				return mManDataAy[0, i];
		}
		
		return null;
	}

	public sBattleStageType GetNowBattleStage()
	{
		return GetBattleStageData(NowWave);
	}
	
	/// <summary>
	/// Waves are 1-based. With two stages, waveIdx 2 returns element 1, while 0 or 3 return an
	/// empty stage struct.
	/// </summary>
	public sBattleStageType GetBattleStageData(int waveIdx)
	{
		if (waveIdx > 0 && mBattleStageList.Count > 0 && mBattleStageList.Count >= waveIdx)
		{
			return mBattleStageList[waveIdx - 1];
		}
		return new sBattleStageType();
	}

	public void CheckBattleOrder(ushort times)
	{
		CheckRivalOrder();
		CheckPlayerOrder();
	}
	
	/// <summary>
	/// Without rival AI the rival uses order 1; otherwise SetAIOrder may replace it and keeps the
	/// current order when nothing matches.
	/// </summary>
	public void CheckRivalOrder()
	{
		if (null == mNpcAIList || mNpcAIList.Count <= 0)
		{
			mRivalOrder = Singleton<GData>.Inst.GetBattleOrder(1);
		}
		else
		{
			SetAIOrder(1, mNpcAIList);
		}
	}
	
	public void CheckPlayerOrder()
	{
		if ((null == mPlayerAIList) || (mPlayerAIList.Count <= 0))
		{
			mPlayerOrder = Singleton<GData>.Inst.GetBattleOrder(1);
		}
		else
		{
			SetAIOrder(0, mPlayerAIList);
		}
	}
	
	/// <summary>
	/// The rival AI comes from the current wave's stage, and the player AI always uses list 201.
	/// </summary>
	public void SetNpcAIList()
	{
		mNpcAIList = Singleton<GData>.Inst.GetNpcAiList(mBattleStageList[NowWave - 1].AI);
		mPlayerAIList = Singleton<GData>.Inst.GetNpcAiList(201);
	}
	
	/// <summary>
	/// Picks the first AI entry whose requests produce a non-zero order. OrderID is reset for each
	/// request, so after the first one the last request checked decides. If the first request
	/// fails, the entry's other requests are skipped. Kinds: 1 round equals the value, 2 round is a
	/// multiple of it, 3/4 team HP percent above/below it, 5 opposing live count below it, 6 random
	/// chance, and 7 or any other kind always matches.
	/// </summary>
	public void SetAIOrder(byte cid, List<sBattleNpcAI> AIList)
	{
		uint OrderID = 0;
		byte tcid;
		for (int i = 0; i < AIList.Count; ++i)
		{
			for (int j = 0; j < AIList[i].Requests.Length; ++j)
			{
				OrderID = 0u;
				switch (AIList[i].Requests[j].Kind)
				{
					case 1:
						if (MonoSingleton<BattleActShow>.Inst.Round == AIList[i].Requests[j].Value)
						{
							OrderID = AIList[i].Order;
						}
						break;
					case 2:
						if (MonoSingleton<BattleActShow>.Inst.Round % AIList[i].Requests[j].Value == 0)
						{
							OrderID = AIList[i].Order;
						}
						break;
					case 3:
						// HP percent of the acting camp. For example, 300 of 1000 gives 30, which
						// satisfies a kind 4 request with value 50.
						if ((float)TeamNowHp[cid] / (float)TeamFullHp[cid] * 100f > AIList[i].Requests[j].Value)
						{
							OrderID = AIList[i].Order;
						}
						break;
					case 4:
						if ((float)TeamNowHp[cid] / (float)TeamFullHp[cid] * 100f < AIList[i].Requests[j].Value)
						{
							OrderID = AIList[i].Order;
						}
						break;
					case 5:
					{
						tcid = cid == 0 ? (byte)1 : (byte)0;
						if (TeamLive[tcid] < AIList[i].Requests[j].Value)
						{
							OrderID = AIList[i].Order;
						}
						break;
					}
					case 6:
					{
						if (BattleCalculate.RandomRD(AIList[i].Requests[j].Value, 100))
						{
							OrderID = AIList[i].Order;
						}
						break;
					}
					case 7:
					default:
					OrderID = AIList[i].Order;
					break;
				}
				if (j == 0 && OrderID == 0)
					break;
			}
			
			if (OrderID != 0)
			{
				break;
			}
		}
		
		// With no match, the camp's current order is kept.
		if (OrderID != 0)
		{
			if (cid == 0)
				mPlayerOrder = Singleton<GData>.Inst.GetBattleOrder(OrderID);
			else
				mRivalOrder = Singleton<GData>.Inst.GetBattleOrder(OrderID);
		}
	}
	
	public sBattleOrder GetCampOrder(byte cid)
	{
		if (cid == 0)
		{
			return mPlayerOrder;
		}
		else
		{
			return mRivalOrder;
		}
	}
	
	public void SetTeamNowHp(byte cid, bool isAdd, uint value)
	{
		if (isAdd)
		{
			TeamNowHp[cid] += value;
		}
		else
		{
			TeamNowHp[cid] -= value;
		}
	}
	
	public void SetTeamFullHp(byte cid, bool isAdd, uint value)
	{
		if (isAdd)
		{
			TeamFullHp[cid] += value;
		}
		else
		{
			TeamFullHp[cid] -= value;
		}
	}
	
	/// <summary>
	/// Removal clamps at 0; for example, 2 live minus 3 becomes 0, since the difference is checked
	/// as an int first.
	/// </summary>
	public void SetTeamLive(byte cid, bool isAdd, byte num)
	{
		if (isAdd)
		{
			TeamLive[cid] += num;
		}
		else
		{
			if ((TeamLive[cid] - num) > 0)
				TeamLive[cid] -= num;
			else
				TeamLive[cid] = 0;
		}
	}
	#endregion

	#region Const vaule from BattleInit
	/// <summary>
	/// A stage WinNo of 0 falls back to text 21713, and LoseNo does the same with 21714 below.
	/// </summary>
	public string GetWinConStr()
	{
		uint no = GetBattleStageData(NowWave).WinNo;
		if (0 == no)
		{
			return GText.Get(21713);
		}
		else
		{
			return GText.Get(no);
		}
	}
	
	public string GetLoseConStr()
	{
		uint no = GetBattleStageData(NowWave).LoseNo;
		if (0 == no)
		{
			return GText.Get(21714);
		}
		else
		{
			return GText.Get(no);
		}
	}
	#endregion

	#region Special Case
	/// <summary>
	/// Only the treasure battle kinds run the duplicate-warrior check.
	/// </summary>
	public void DoSpecialCase()
	{
		switch (BattleKind)
		{
			case EBattleKind.TreasureCard:
			case EBattleKind.TreasureStage3:
			CheckSameWarriorToScrap();
				break;
		}
	}
	
	/// <summary>
	/// For each available rival slot, looks for an own slot with the same WarrorID. The first match
	/// flags a prize, queues an animation and effect on the shared event sequence and removes the
	/// rival by its NpcValueID. If anything matched, timing, a bubble from the player's man and
	/// reinforcement clearing are added around those steps.
	/// </summary>
	void CheckSameWarriorToScrap()
	{
		int sameNum = 0;
		Sequence seq = Singleton<BattleEventManager>.Inst.Seq;
		for (byte rid = 0; rid < mManDataAy.GetLength(1); ++rid)
		{
			for (byte pid = 0; pid < mManDataAy.GetLength(1); ++pid)
			{
				if (!mManDataAy[1, rid].IsAvailable)
					continue;
				
				if (mManDataAy[1, rid].WarrorID == mManDataAy[0, pid].WarrorID)
				{
					mManDataAy[1, rid].Body.HasPrize = true;
					TweenPack.Animation(seq, mManDataAy[1, rid].Body.Role, 6);
					TweenPack.BattlePosEffect(seq, 1, rid, EShowParticle.Model, 1040, 1f, Vector3.zero, Vector3.zero);
					SetReinforceDisappear(1, mManDataAy[1, rid].WarriorTemp.NpcValueID, 2);
					++sameNum;
					break;
				}
			}			
		}
		
		if (sameNum > 0)
		{
			TweenPack.DoAddInternal(seq, 1f, ETweenAddKind.Append);
			TweenPack.DoAddInternal(seq, 1f, ETweenAddKind.Prepend);
			TweenPack.BubbleTalk(seq, GetPlayerManData().Body.Role, .5f, 230653, ETweenAddKind.Prepend);
			TweenPack.ClearReinforce(seq);
			TweenPack.DoCountingTime(seq, .1f, 1f);
		}
	}
	#endregion

	/// <summary>
	/// The status becomes End before effects are skipped, so BattleEnd and InitBattle see the
	/// battle as over.
	/// </summary>
	public void SetBattleResult(EBattleResult result, EBattleEndKind endKind = EBattleEndKind.Common)
	{
		MonoSingleton<BattleActShow>.Inst.BattleStatus = EBattleStatus.End;
		Result = result;
		EndKind = endKind;
		//先結束特效單元
		Singleton<BattleEventManager>.Inst.OnSkip();
	}
	
	public void ChangeModelAniSpeed()
	{
		// Animator speed is 0.5 divided by the battle speed; at speed 2 each animator runs at
		// 0.25.
		float speed = 0.5f / MonoSingleton<BattleActShow>.Inst.BattleSpeed;
		for (int c = 0; c < 2; ++c)
		{
			for (int i = 0; i < 9; ++i)
			{
				if (mManDataAy[c, i].ModelAppr != 0)
				{
					if(mManDataAy[c, i].Body.Role != null && mManDataAy[c, i].Body.ModelCtrl != null && mManDataAy[c, i].Body.ModelCtrl.animator)
						mManDataAy[c, i].Body.ModelCtrl.animator.speed = speed;
				}
			}
		}
	}

	/// <summary>
	/// Highlights valid targets for the chosen skill and moves the camera to the side being aimed
	/// at. For skill 251 candidates with a CatchRate of 0 are removed. An empty candidate list
	/// shows text 21724 and returns false.
	/// </summary>
	public bool ShowTargetSelcet(sSelectSkill select)
	{
		if (select.Skill.ID != 0)
		{
			Vector3 cameraOffset;
			sSkillType skill = Singleton<GData>.Inst.GetSkillData(select.Skill.ID);
			List<BattleManData> targetList;
			List<BattleManData> selectList = BattleCalculate.GetMainTargets(GetBattleManData(0, select.WID), skill);
			
			if (skill.ID == 251)
			{
				for (int i = 0; i < selectList.Count; ++i)
				{
					if (selectList[i].CatchRate == 0)
					{
						selectList.RemoveAt(i);
						--i;
					}
				}
			}
			
			if (selectList == null || selectList.Count == 0)
			{
				Singleton<GMessage>.Inst.ShowMessage(EMessageType.Common, GText.Get(21724));
				return false;
			}
			ClearAllTarget();

			switch (skill.TargetType)
			{
				// 狙擊兔在指己方SE會動 為了設定技能瞄準的相機
				case 1:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				{
					// These target types aim at the own camp, with the camera pulled back; all
					// others aim at the rival camp and push the camera forward.
					targetList = GetOneTeamManAvailableAy(0);
					cameraOffset = new Vector3(0, 0, -3.76f);
					break;
				}
				default:
				{
					targetList = GetOneTeamManAvailableAy(1);
					cameraOffset = new Vector3(0, 0, 6.22f);
					break;
				}
			}
			
			if (targetList != null)
			{
				for (int i = 0; i < targetList.Count; ++i)
				{
					targetList[i].Body.ShowHpBar(true);
					targetList[i].Body.SetOutLine(false);
				}
			}
			
			// Candidates get the target effect and a glinting outline on top of the camp-wide
			// reset above.
			for (int i = 0; i < selectList.Count; i++)
			{
				selectList[i].Body.ShowTargetEffect();
				selectList[i].Body.ShowHpBar(false);
				selectList[i].Body.ShowOutlineGlint();
			}
			MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraMove(BattleScenePos + cameraOffset, .1f);
			return true;
		}
		else
		{
			return false;
		}
	}
    #region Control Flow
	/// <summary>
	/// ShowSkillSelect leaves mControlIdx one past the warrior on screen, so stepping back one
	/// shows that same warrior again.
	/// </summary>
	public void ResetSkillSelect()
	{
		mControlIdx--;
		ShowSkillSelect();
	}
	
	/// <summary>
	/// Offers the next controlled warrior a skill choice, moving through the control range.
	/// Warriors that can't choose are skipped recursively. Moving past the end calls
	/// SkillSelectEnd, and an index below the start is reset to the start without showing anyone.
	/// In auto mode nothing happens.
	/// </summary>
	public void ShowSkillSelect()
	{
		if (MonoSingleton<BattleActShow>.Inst.IsAuto)
			return;
		
		CurrentSelect = new sSelectSkill();
		MonoSingleton<BattleActShow>.Inst.ReSetCamera();
		TargetID = 0;
		ClearAllTarget();
		BattleUI.ClearSequence(BattleUI.SelectSkillSeq);
		BattleUI.HideSkillHint();
		BattleUI.SetCentralMask(true);
		BattleUI.SetCentralMsgText(GText.Get(20273));
		BattleUI.SelectSkillSeq = DOTween.Sequence().Pause();
		// The sequence clears itself when it finishes, so a stale reference isn't reused.
		BattleUI.SelectSkillSeq.OnComplete(() => BattleUI.ClearSequence(BattleUI.SelectSkillSeq));

		if (BattleUI.SkillGroup.GetComponent<RectTransform>().anchoredPosition != SkillUIHidePos)
		{
			BattleUI.SelectSkillSeq.Append(BattleUI.SkillGroup.GetComponent<RectTransform>().DOAnchorPos(SkillUIHidePos, 0.3f));
		}
		if (mControlIdx < mControlStart)
		{
			BattleUI.ClearSequence(BattleUI.SelectSkillSeq);
			mControlIdx = mControlStart;
		}
		else if (mControlIdx > mControlEnd)
		{
			BattleUI.ClearSequence(BattleUI.SelectSkillSeq);
			SkillSelectEnd();
		}
		else
		{
			// ControlAy holds DataIDs, so the man is found by DataID rather than by slot.
			BattleManData man = GetBattleManData(ControlAy[mControlIdx]);
			// Incremented before the tween plays; until the next call, mControlIdx points past the
			// warrior being shown.
			mControlIdx += 1;
			
			if (null == man || false == man.CanSelectSkill())
			{
				BattleUI.ClearSequence(BattleUI.SelectSkillSeq);
				ShowSkillSelect();
			}
			else
			{
				BattleUI.SelectSkillSeq.AppendCallback(delegate
				{
					SkillClickCallbk(man);
				});
				BattleUI.SelectSkillSeq.Append(BattleUI.SkillGroup.GetComponent<RectTransform>().DOAnchorPos(SkillUIShowPos, 0.3f));
				BattleUI.SelectSkillSeq.Play();
			}
		}
	}

	/// <summary>
	/// Accepts a target only if it is a main target of the current skill and the tutorial allows
	/// index CID*10+WID+11 (camp 1 slot 2 gives 23). Then the use is recorded. Ultimates are marked
	/// ready. Skill 251 gives every other available own warrior its idle skill and ends selection.
	/// Otherwise the next warrior is shown.
	/// </summary>
	public void SelectTarget(int id)
	{
		if (CurrentSelect.Skill.ID == 0)
			return;

		BattleManData attacker = GetBattleManData(0, CurrentSelect.WID);
		if (attacker == null)
			return;

		TargetID = id;
		BattleManData target = GetBattleManData(id);
		if (!BattleCalculate.GetMainTargets(attacker, Singleton<GData>.Inst.GetSkillData(CurrentSelect.Skill.ID)).Contains(target))
			return;

		if (!Singleton<TeachSys>.Inst.CheckTeachCondition(target.CID * 10 + target.WID + 11))
			return;

		SelectSkill(0, CurrentSelect.WID, CurrentSelect.Skill.ID, target);
		if (GFunction.CheckIsUltSkill(CurrentSelect.Skill.ID))
		{
			MonoSingleton<BattleActShow>.Inst.AddUltReady(attacker);
		}
		else if (CurrentSelect.Skill.ID == 251)
		{
			for (byte i = 0; i < 9; ++i)
			{
				BattleManData man = GetBattleManData(0, i);
				if (man.IsAvailable && man.IsOwn && man.WID != CurrentSelect.WID)
				{
					ushort idleSkill = man.WarriorTemp.BattleInfo.IdleSkill.ID;
					SelectSkill(0, i, idleSkill);
					BattleUI.ShowNextSkill(man.DataID, Singleton<GData>.Inst.GetSkillData(idleSkill), true);
				}
			}
			SkillSelectEnd();
			return;
		}

		target.Body.ShowBaseColor();
		ShowSkillSelect();
	}

	/// <summary>
	/// Attaches the arrow to the warrior's button when one exists, then resets the skill list state
	/// and fills it for this man.
	/// </summary>
	private void SkillClickCallbk(BattleManData man)
	{
		Singleton<TeachSys>.Inst.BattleBtnRunIn();
		if (BattleUI.GetWarriorBtn(man.DataID))
		{
			BattleUI.ArrowRt.SetParent(BattleUI.GetWarriorBtn(man.DataID).transform);
			BattleUI.ArrowRt.anchoredPosition = Vector3.zero;
			BattleUI.ArrowRt.gameObject.SetActive(true);
		}
		BattleUI.SkillSelectIdx = -1;
		BattleUI.IsSkillScrollLock = false;
		BattleUI.SetSkillBtn(man);
		BattleUI.SetWarriorBtnFocus(man.DataID);
		BattleUI.ShowAllWarriorBtn();
	}
	
	// 0 = player ; 1 = auto skill ; 2 = Rival
	public void SelectSkill(byte cid, byte wid, ushort skill, BattleManData target = null)
	{
		sSkillUse useSkill = new sSkillUse(true);
		useSkill.ACID = cid;
		useSkill.AWID = wid;
		useSkill.SkillID = skill;
		
		if (target != null)
		{
			useSkill.DCID = target.CID;
			useSkill.DWID = target.WID;
		}
		
		if (mRoundSkillDic.ContainsKey(MonoSingleton<BattleActShow>.Inst.Round))
		{
			byte round = MonoSingleton<BattleActShow>.Inst.Round;
			if (mRoundSkillDic[round].SkillUseList.Where(x => ((x.ACID == useSkill.ACID) && (x.AWID == useSkill.AWID))).Count() > 0)
			{
				D.warn("重複輸入技能");
				D.warn("CID : " + useSkill.ACID + "WID :" + useSkill.AWID + "Skill :" + useSkill.SkillID);
			}
			mRoundSkillDic[round].SkillUseList.Add(useSkill);
		}
		else
		{
			sRoundSkill roundSkill = new sRoundSkill(true);
			roundSkill.Round = MonoSingleton<BattleActShow>.Inst.Round;
			roundSkill.SkillUseList.Add(useSkill);
			mRoundSkillDic.Add(roundSkill.Round, roundSkill);
		}
	}
	/// <summary>
	/// Local battles start running the round at once; server battles show text 21646 and send the
	/// choices.
	/// </summary>
	public void SkillSelectEnd()
	{
		ClearAllTarget();
		MonoSingleton<BattleActShow>.Inst.ReSetCamera();
		BattleUI.HideSelectSkillUI();
		BattleUI.HideSkillHint();
		
		if (!IsSeverBattle)
		{
			TimeCountEnd();
		}
		else
		{
			BattleUI.SetCentralMsgText(GText.Get(21646));
			SendBattleSkillStep();
		}
	}
	
	public void AllActionInitialize()
	{
		for (byte i = 0; i < 2; ++i)
		{
			for (int j = 0; j < 9; ++j)
			{
				if (mManDataAy[i, j] != null && mManDataAy[i, j].IsAvailable)
				{
					mManDataAy[i, j].ActionInitialize();
				}
			}
		}
	}
	#endregion

	#region UI Control
	/// <summary>
	/// Starts selection at the control range start. In auto mode ShowSkillSelect returns at once
	/// and selection ends straight away.
	/// </summary>
	public void TimeCountStart()
	{
		mControlIdx = mControlStart;
		BattleUI.OpenTimeCount();
		ShowSkillSelect();

		if (MonoSingleton<BattleActShow>.Inst.IsAuto)
			SkillSelectEnd();
	}
	
	/// <summary>
	/// Rewinds the control index for the next round and switches the show to running with the
	/// priority list rebuilt.
	/// </summary>
	public void TimeCountEnd()
	{
		mControlIdx = mControlStart;
		BattleUI.HideSelectSkillUI();
		BattleUI.CloseCentralMsg();
		BattleUI.SetWarriorBtnFocus(-1);
		BattleUI.ShowAllWarriorBtn();

		BattleUI.ShowAuto(MonoSingleton<BattleActShow>.Inst.IsAuto);
		MonoSingleton<BattleActShow>.Inst.SetPriorityList();
		MonoSingleton<BattleActShow>.Inst.BattleStatus = EBattleStatus.Running;
		MonoSingleton<BattleSys>.Inst.BattleUI.ShowAllNextSkill(true);
	}
	#endregion

	#region Init Battle
	/// <summary>
	/// Marks the battle active before loading starts, and keeps the coroutine handle so
	/// ClearInitBattle can stop it.
	/// </summary>
	public void BattleStart()
	{
		mIsInBattle = true;
		mInitBattleCoroutine = CoroutineMgr.StartCoroutineEx(InitBattle());
	}
	
	/// <summary>
	/// Clears every man object in the grid and the queues, then empties both queues; queued arrays
	/// and the grid can share objects.
	/// </summary>
	public void ClearMan()
	{
		for (int i = 0; i < mManDataAy.GetLength(0); ++i)
		{
			for (int j = 0; j < mManDataAy.GetLength(1); ++j)
			{
				mManDataAy[i, j].Clear();
			}
		}
		for (int i = 0; i < mMyTeamList.Count; ++i)
		{
			for (int j = 0; j < 9; ++j)
			{
				mMyTeamList[i][j].Clear();
			}
		}
		for (int i = 0; i < mRivalTeamList.Count; ++i)
		{
			for (int j = 0; j < 9; ++j)
			{
				mRivalTeamList[i][j].Clear();
			}
		}
		mMyTeamList.Clear();
		mRivalTeamList.Clear();
	}
	
	public void ClearRoundSkill()
	{
		mRoundSkillDic.Clear();
	}
	
	public void OffLine()
	{
		BattleUI.SetSpeed(1);
		BattleUI.SetAuto(false);
		BattleClear();
	}
	
	/// <summary>
	/// Resets the battle state, releases reinforcement roles and loaded roles, stops any loading
	/// coroutine and clears the UI pools, camera sequence and show.
	/// </summary>
	public void BattleClear()
	{
		mPkName = string.Empty;
		mPreStageID = 0;
		IsClient = false;
		mIsInBattle = false;
		IsBattleTalk = false;
		mBattleStageList.Clear();
		UnLoadReinforceRole();
		ClearMan();
		ClearRoundSkill();
		ClearInitBattle();
		mRoleGetter.Clear();
		if (BattleUI != null)
		{
			BattleUI.ClearUseWarriorBtn();
			BattleUI.ClearUseBattleText();
			BattleUI.ClearUseBattleIcon();
		}
		mNewHandTeachCommand = null;
		MonoSingleton<SceneSys>.Inst.CameraControl.ClearSeq();

		MonoSingleton<BattleActShow>.Inst.ClearShowData();
		MonoSingleton<BattleActShow>.Inst.EndReset();
		MonoSingleton<BattleFightManager>.Inst.Clear();
	}
	
	/// <summary>
	/// During loading only the show status is set to End; InitBattle checks it at the end and calls
	/// BattleEnd again. Otherwise a win or loss chat line may be posted (if battle talk is on, a PK
	/// name is set and the player is solo or leader), effects are skipped, state is cleared and the
	/// result opens.
	/// </summary>
	public void BattleEnd()
	{
		if (mIsInit)
		{
			MonoSingleton<BattleActShow>.Inst.ChangeBattleStatus(EBattleStatus.End);
		}
		else
		{
			if (IsBattleTalk && PkName != string.Empty)
			{
				if (!Singleton<TeamMemberSys>.Inst.HaveTeam || Singleton<TeamMemberSys>.Inst.isLeader)
				{
					string battleText;
					if (IsWin)
					{
						battleText = GText.Get(21614);
						battleText = string.Format(battleText, PkName, Singleton<GPlayerData>.Inst.BattleWinTalk);
					}
					else
					{
						battleText = GText.Get(21615);
						battleText = string.Format(battleText, PkName, Singleton<GPlayerData>.Inst.BattleLossTalk);
					}
					
					Singleton<ChatRoomSys>.Inst.SendChatTextMSG((byte)EMessageType.Area, 0u, battleText, string.Empty);
				}
			}
			
			Singleton<BattleEventManager>.Inst.OnSkip();
			BattleClear();
			Singleton<BattleResultSys>.Inst.OpenBattleResult();
		}
	}

	public void ClearInitBattle()
	{
		if (mInitBattleCoroutine != null)
		{
			mInitBattleCoroutine.Stop();
			mInitBattleCoroutine = null;
		}
	}
	
	void CheckUI()
	{
		if (Singleton<InfoSys>.Inst.infoIsOpen)
		{
			MonoSingleton<UGUIManager>.Inst.CloseUI(EUIPage.Info, true);
		}
		
		if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUIPage.UI034_Result))
		{
			Singleton<BattleResultSys>.Inst.ResultUI.Exit();
		}
	}

	/// <summary>
	/// Loads and opens the battle. LoadKind 0 uses the battle loading screen and waits for its
	/// effect; other kinds use the general loading screen. mBattleStageList must not be empty,
	/// because the first stage chooses the scene style and overlay (0 means the current scene's).
	/// </summary>
	IEnumerator InitBattle()
	{
		mIsInit = true;
		MonoSingleton<BattleActShow>.Inst.BattleStatus = EBattleStatus.Loading;
		CheckUI();
		switch (BattleLimit.LoadKind)
		{
			case 0:
				Singleton<LoadingSys>.Inst.OpenBattleLoading();
				break;
			default:
				//先開暗幕
				Main.state = EGameState.LoadBattle;
				LoadProgress = 0;
				Singleton<LoadingSys>.Inst.OpenLoading();
				break;
		}
		
		MaxWave = (byte)mBattleStageList.Count;
		NowWave = 1;
		byte battleStyle = (mBattleStageList[0].MeshKind == 0) ? MonoSingleton<SceneSys>.Inst.UseStyleNO : mBattleStageList[0].MeshKind;
		byte battleOverlay = (mBattleStageList[0].TextureKind == 0) ? MonoSingleton<SceneSys>.Inst.UseOverlayNO : mBattleStageList[0].TextureKind;

		// 建立戰鬥場景
		yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.InitBattleObject()).coroutine;
		LoadProgress = 0.3f;
		// 顯示戰鬥場景
		BattleCour.SetObjectActive(true);
		// 隱藏了位置指標 2014/12/09
		BattleCour.HidePosEffect();
		
		MonoSingleton<BattleActShow>.Inst.InitShowData();
		MonoSingleton<BattleActShow>.Inst.CheckBattleEvent();
		// Nine slots per queued array are expected, and LoadSingleModel or its callback counts
		// each one down, including empty slots.
		mBattleManCount = mMyTeamList.Count * 9 + mRivalTeamList.Count * 9;
		// load model
		for (int i = 0; i < mMyTeamList.Count; ++i)
		{
			for (int j = 0; j < 9; ++j)
			{
				LoadSingleModel(mMyTeamList[i][j]);
			}
		}
		for (int i = 0; i < mRivalTeamList.Count; ++i)
		{
			for (int j = 0; j < 9; ++j)
			{
				LoadSingleModel(mRivalTeamList[i][j]);
			}
		}
		
		yield return CoroutineUtil.WaitBool(() => mBattleManCount == 0);
		
		LoadProgress = 0.7f;
		
		yield return CoroutineMgr.StartCoroutineEx(EffectSys.PreLoad(EShowParticle.UI, 49)).coroutine;
		// Enter Scene
		yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<SceneSys>.Inst.EnterBattleScene(battleStyle, battleOverlay)).coroutine;

		switch (BattleLimit.LoadKind)
		{
			case 0:
				UI004_Loading loaidUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUIPage.UI004_Loading) as UI004_Loading;
				yield return CoroutineUtil.WaitBool(() =>  loaidUI.IsEffectEnd);
				break;
			default:
				break;
		}
		
		MonoSingleton<UGUIManager>.Inst.NextPage(EUIPage.UI011_Battle);
		if (BattleUI != null)
		{
			BattleUI.HideSelectSkillUI();
			BattleUI.CloseCentralMsg();
		}
		InitBattleOrder();
		
		// Both camps take their first wave only after all models are loaded, so each placed man
		// already has a body.
		SetBattleCamp(0);
		SetBattleCamp(1);
		
		InitTeamHp(0);
		InitTeamHp(1);
		InitTeamLive(0);
		InitTeamLive(1);

		for (int i = 0; i < mManDataAy.GetLength(1); ++i)
		{
			if (mManDataAy[0, i].ModelAppr != 0)
			{
				mManDataAy[0, i].SetRelation();
				mManDataAy[0, i].SetGuardMeRateAy();
			}
			if (mManDataAy[1, i].ModelAppr != 0)
			{
				mManDataAy[1, i].SetRelation();
				mManDataAy[1, i].SetGuardMeRateAy();
			}
		}
		
		LoadProgress = 1;
		Main.state = EGameState.Complete;

		InitSetting();
		
		MonoSingleton<BattleActShow>.Inst.SetBattleSpeed(MonoSingleton<BattleActShow>.Inst.BattleSpeed);

		// Passes true for loading kinds other than 0.
		Singleton<LoadingSys>.Inst.CloseLoading(!(0 == BattleLimit.LoadKind));
		if (MonoSingleton<SceneSys>.Inst.SceneKind != EScene.Battle)
		{
			MonoSingleton<SceneSys>.Inst.SetSceneType(EScene.Battle);
			MonoSingleton<SceneSys>.Inst.StartLightMove();
		}
		mIsInit = false;
		mInitBattleCoroutine = null;
		// BattleEnd may have been requested while loading; it is handled here instead of starting
		// the show.
		if (MonoSingleton<BattleActShow>.Inst.BattleStatus == EBattleStatus.End)
		{
			MonoSingleton<BattleSys>.Inst.BattleEnd();
		}
		else
		{
			MonoSingleton<BattleActShow>.Inst.Show();
		}
	}
	
	public IEnumerator InitBattleObject()
	{
		yield return CoroutineMgr.StartCoroutineEx(BattleCour.Init()).coroutine;
	}
	
	/// <summary>
	/// AutoKind 0 forces manual, 2 forces auto, and any other value keeps the current auto setting.
	/// </summary>
	void InitSetting()
	{
		switch (BattleLimit.AutoKind)
		{
			case 0:
				BattleUI.SetAuto(false);
				break;
			case 2:
				BattleUI.SetAuto(true);
				break;
			default:
				BattleUI.SetAuto(MonoSingleton<BattleActShow>.Inst.IsAuto);
				break;
		}
		BattleUI.SetSpeed(BattleLimit.SpeedUp);
	}
	#endregion

	/// <summary>
	/// NowWave advances before InitBattleOrder so the next wave's AI is read. Only the rival camp
	/// is replaced; the own camp stays as it was.
	/// </summary>
	public void ChangeWave()
	{
		NowWave++;
		byte camp = 1;
		//重設npcAI
		InitBattleOrder();
		SetBattleCamp(camp);
		InitTeamHp(camp);
		InitTeamLive(camp);
		BattleUI.OpenWaveMessageShow();
		MonoSingleton<BattleActShow>.Inst.ClearShowData();
		MonoSingleton<BattleActShow>.Inst.Show();
	}

	public void WaveEndProcess()
	{
		if (!IsClient)
		{
			SendBattleEnd();
		}
		else
		{
			ClientEnd();
		}
	}
	
	/// <summary>
	/// Finds a free slot starting at target and wrapping to the slots before it. For example,
	/// target 7 with slots 7, 8, 0 and 1 taken returns 2. Returns 255 when every slot is taken.
	/// </summary>
	public byte GetEmptyWid(byte cid, byte target)
	{
		BattleManData[] team = GetOneTeamManDataAy(cid);
		for (byte i = target; i < team.Length; i++)
		{
			if (!team[i].IsAvailable)
				return i;
		}

		for (byte i = 0; i < target; i++)
		{
			if (!team[i].IsAvailable)
				return i;
		}

		return 255;
	}

	/// <summary>
	/// Places a preloaded reinforcement. pos 0 picks a random slot and other values are 1-based;
	/// the nearest free slot is then used. It does nothing when the camp is full or no role with
	/// that index was loaded. The man's HP is added to the camp totals, and the join animation is
	/// queued.
	/// </summary>
	public void SetReinforceAppear(byte cid, ushort NpcValueID, byte pos, byte aniKind, int deathEvent = 0)
	{
		if (pos == 0)
			pos = (byte)Singleton<GPlayerData>.Inst.RD(9); 
		else
			pos = (byte)(pos - 1);

		pos = GetEmptyWid(cid, pos);

		if (pos == 255)
			return;

		sStageNpc stageNpc = new sStageNpc();
		RoleController role = GetReinforceRole(NpcValueID);
		if (!role)
			return;
		stageNpc.ID = role.npcId;
		stageNpc.NpcValueID = NpcValueID;
		sBattleManInfo info = BattleCalculate.SetNpcMan(cid, pos, stageNpc);
		info.DeathEvent = deathEvent;
		mManDataAy[cid, pos].SetData(info);
		if (cid == 0)
			mManDataAy[cid, pos].IsOwn = true;
		mManDataAy[cid, pos].Body.Role = role;
		
		SetTeamFullHp(cid, true, mManDataAy[cid, pos].FullHp);
		SetTeamNowHp(cid, true, mManDataAy[cid, pos].NowHp);

		InitBattleModel(mManDataAy[cid, pos].DataID.ToString(), mManDataAy[cid, pos].Body.ModelCtrl, BattleCour.BattlePos.CharacterPointAy[cid, pos].transform);
		
		sBattleBodyShow showContent = new sBattleBodyShow();
		showContent.Body = mManDataAy[cid, pos].Body;
		showContent.Kind = aniKind;
		MonoSingleton<BattleActShow>.Inst.AddJoinShow(showContent);
		
		MonoSingleton<BattleSys>.Inst.ChangeModelAniSpeed();
	}
	
	/// <summary>
	/// Removes the first slot whose NpcValueID matches, 0 never matching. The body is swapped for a
	/// new one before the old one is queued to leave, and the slot's HP leaves the camp totals
	/// before it is cleared.
	/// </summary>
	public bool SetReinforceDisappear(byte cid, ushort npcValueID, byte aniKind)
	{
		if (npcValueID == 0)
			return false;
		
		for (int i = 0; i < mManDataAy.GetLength(1); ++i)
		{
			if (mManDataAy[cid, i].WarriorTemp.NpcValueID == npcValueID)
			{
				sBattleBodyShow showContent = new sBattleBodyShow();
				showContent.Body = mManDataAy[cid, i].Body;
				showContent.Kind = aniKind;
				mManDataAy[cid, i].Body = new BatBody();
				MonoSingleton<BattleActShow>.Inst.AddLeaveShow(showContent);
				SetTeamFullHp(cid, false, mManDataAy[cid, i].FullHp);
				SetTeamNowHp(cid, false, mManDataAy[cid, i].NowHp);
				mManDataAy[cid, i].Clear();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Requests a role for an NPC. The callback tags it with reinforceindex, which GetReinforceRole
	/// later matches against an NpcValueID. Unknown NPC ids do nothing.
	/// </summary>
	public void LoadReinforceRole(ushort reinforceindex, ushort NpcID)
	{
		sNpcBasic npdBasic = new sNpcBasic();
		npdBasic = Singleton<GData>.Inst.GetNpcBasicData(NpcID);
		if (npdBasic.NpcID == 0)
			return;

		mReinforceGetter.CreateRole(eCreateType.BattleRole,
			new Appearance((uint)npdBasic.NpcID, npdBasic),
			Vector3.zero,
			new Quaternion(),
			false,
			null,
			reinforceindex
			);
	}
	
	/// <summary>
	/// Returns every stored reinforcement role to the factory, last first, and empties the list.
	/// </summary>
	public void UnLoadReinforceRole()
	{
		mReinforceGetter.Clear();
		if (mReinforceRoleList.Count > 0)
		{
			for (int i = mReinforceRoleList.Count - 1; i >= 0; i--)
			{
				MonoSingleton<RoleFactory>.Inst.Return(mReinforceRoleList[i]);
				mReinforceRoleList[i] = null;
			}
			
			mReinforceRoleList.Clear();
		}
	}
	
	/// <summary>
	/// Takes the first role whose ReinforceIndex matches out of the list, so each loaded role can
	/// be used once.
	/// </summary>
	public RoleController GetReinforceRole(ushort NpcValueID)
	{
		if (mReinforceRoleList.Count == 0)
		{
			return null;
		}
		
		RoleController modelRole = null;
		for (int i = 0; i < mReinforceRoleList.Count; i++)
		{
			if (mReinforceRoleList[i].ReinforceIndex == NpcValueID)
			{
				modelRole = mReinforceRoleList[i];
				mReinforceRoleList.RemoveAt(i);
				return modelRole;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Replaces one of the first ten skill slots, taking its use type and cooldown from the skill
	/// data and starting it with no cooldown.
	/// </summary>
	public void ChangeManSkill(byte cid, byte wid, byte index, ushort skillID, byte lv)
	{
		if (index >= 10)
			return;
		
		mManDataAy[cid, wid].WarriorTemp.BattleInfo.SkillAy[index].ID = skillID;
		mManDataAy[cid, wid].WarriorTemp.BattleInfo.SkillAy[index].Lv = lv;
		mManDataAy[cid, wid].WarriorTemp.BattleInfo.SkillAy[index].UseType = Singleton<GData>.Inst.GetSkillData(skillID).UseType;
		mManDataAy[cid, wid].WarriorTemp.BattleInfo.SkillAy[index].MaxCD = Singleton<GData>.Inst.GetSkillData(skillID).CountDown;
		mManDataAy[cid, wid].WarriorTemp.BattleInfo.SkillAy[index].NowCD = 0;
	}

    /// <summary>
    /// Rebuilds the man's appearance from NPC data. WarriorTemp is read, changed and assigned back
    /// as a whole, then the body switches model.
    /// </summary>
    public void ChangeModel(byte cid, byte wid, ushort npcID, ushort warriorID)
	{
		Appearance app = new Appearance((uint)mManDataAy[cid, wid].DataID, Singleton<GData>.Inst.GetNpcBasicData(npcID));

		sBattleManInfo warriorTemp = mManDataAy[cid, wid].WarriorTemp;
		warriorTemp.NpcID = npcID;
		warriorTemp.WarriorID = warriorID;
		warriorTemp.Name = app.name;
		warriorTemp.ModelAppr = app.showID;
		warriorTemp.ModelAni = app.animatorID;
		mManDataAy[cid, wid].WarriorTemp = warriorTemp;
		
		mManDataAy[cid, wid].Body.ChangeAppearance(app);
	}

	//清除目前選擇過高亮的戰士出來
	public void ClearAllOutLine()
	{
		for (int i = 0; i < 2; i++) {
			for (int k = 0; k < 9; k++) {
				if (mManDataAy[i,k].IsAvailable) {
					mManDataAy[i,k].Body.SetOutLine(false);
				}
			}
		}
	}
	
	//清除目前選擇過亮過的戰士出來
	public void ClearAllTarget()
	{
		// Drops target effects, HP bars and outlines from every slot that has a body.
		for (int i = 0; i < 2; i++)
		{
			for (int k = 0; k < 9; k++)
			{
				if (mManDataAy[i,k].Body != null) 
				{
					mManDataAy[i,k].Body.ClearTargetEffect();
					mManDataAy[i,k].Body.ShowHpBar(false);
					mManDataAy[i,k].Body.HideHpBar();
					mManDataAy[i,k].Body.SetOutLine(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the real-time start and zeroes the accumulated time that CheckBattleTime compares.
	/// </summary>
	public void InitTime()
	{
		mStartDateTime = DateTime.Now;
		mBattleTime = 0;
	}
	
	public void AddBattleTime(float time)
	{
		mBattleTime += time;
	}
	
	/// <summary>
	/// Lists every slot of the camp with that NpcValueID in the shared TempManIndex; an id of 0
	/// returns null.
	/// </summary>
	public List<int> GetBattleManIndex(byte cid, int NpcValueID)
	{
		if (NpcValueID == 0)
			return null;

        TempManIndex.Clear();
		for (int i = 0; i < 9; i++)
		{
			if (mManDataAy[cid, i].WarriorTemp.NpcValueID == NpcValueID)
			{
                TempManIndex.Add(i);
			}
		}
		
		return TempManIndex;
	}
	
	public List<int> WarriorGetBattleManIndex(byte cid, int WarriorID)
	{
		if (WarriorID == 0)
			return null;
		
        TempManIndex.Clear();
		for (int i = 0; i < 9; i++)
		{
			if (mManDataAy[cid, i].WarriorTemp.WarriorID == WarriorID)
			{
                TempManIndex.Add(i);
			}
		}
		
		return TempManIndex;
	}

	#region Event
	/// <summary>
	/// Applies a buff with 255 as the source camp and slot.
	/// </summary>
	public void SetEventBattleBuff(ushort id, byte lv, byte cid, byte wid)
	{
		sBuffType buff = Singleton<GData>.Inst.GetBuffData(id);
		GetBattleManData(cid, wid).SetBattleBuff(buff, lv, 255, 255, new sTotalInfo());
	}
	
	/// <summary>
	/// Plays the effect at the slot's character point, offset by pos and euler and scaled by the
	/// battle speed. If a model controller is given, the effect's sounds are queued on it too.
	/// </summary>
	public void SetEventLightEffect(byte cid, byte wid, EShowParticle showKind, ushort effectID, float time, Vector3 pos, Vector3 euler, ModelController ModelCtrl = null)
	{
		if (effectID == 0 || BattleCour.BattlePos.CharacterPointAy[cid, wid] == null)
			return;
		
		Transform model = BattleCour.BattlePos.CharacterPointAy[cid, wid].transform;
		
		MonoSingleton<EffectSys>.Inst.Play(showKind, effectID,
			null,
			model.position + pos,
			model.eulerAngles + euler,
			MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse,
		    time, true);

		if (ModelCtrl != null)
		{
			sShowEffect effectData = Singleton<GData>.Inst.GetShowEffectData(effectID);
			for (int i = 0; i < effectData.SoundAy.Length; ++i)
			{
				ModelCtrl.AddSoundInfo(effectData.SoundAy[i], MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
			}
		}
	}
	#endregion
    #region Mono Method

	public static bool CheckBattleIndex(int index)
	{
		return index >= 0 && index < 9;
	}

	/// <summary>
	/// The getters report back through the two callbacks below. The object survives scene loads.
	/// </summary>
	void Awake()
	{
		mRoleGetter = new BattleRoleGetterManager(GetBattleRoleCallBack);
		mReinforceGetter = new ReinforceGetterManager(GetReinforceCallBack);
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Registers for both notify types and fills every grid cell, which other members rely on when
	/// they read cells without null checks.
	/// </summary>
	protected override void Init()
	{
		ResetSendSimpleBattle();

		Singleton<NotifyManager>.Inst.Register<ESimpleBattleNotify>(this);
		Singleton<NotifyManager>.Inst.Register<sUrltext>(this);
		for (int i = 0; i < 2; ++i)
		{
			for (int j = 0; j < 9; ++j)
			{
				mManDataAy[i, j] = new BattleManData();
				mManDataAy[i, j].initialize();
			}
		}
	}

	public override string ResName
	{
		get
		{
			return "BattleSys";
		}
	}

	/// <summary>
	/// Unregisters only while the notify manager still exists.
	/// </summary>
	protected override void OnDestroyInst()
	{
		if (Singleton<NotifyManager>.IsExist)
		{
			Singleton<NotifyManager>.Inst.UnRegister<sUrltext>(this);
			Singleton<NotifyManager>.Inst.UnRegister<ESimpleBattleNotify>(this);
		}

		base.OnDestroyInst();
	}
	#endregion

	/// <summary>
	/// Sets the command flag on the show at once; CommandCheck runs the command later.
	/// </summary>
	public void SetNewHandTeachCommand(GenericCommand<ETeachKind> TeachCommand)
	{
		MonoSingleton<BattleActShow>.Inst.IsCommand = true;
		mNewHandTeachCommand = TeachCommand;
	}

	/// <summary>
	/// Locks the show while the tutorial command runs, then unlocks it and clears the flag in the
	/// completion callback. The command is dropped so it runs once.
	/// </summary>
	public void CommandCheck()
	{
        if (mNewHandTeachCommand != null)
        {
            MonoSingleton<BattleActShow>.Inst.IsLock = true;
            mNewHandTeachCommand.Invoke(delegate
            {
                MonoSingleton<BattleActShow>.Inst.IsCommand = false;
                MonoSingleton<BattleActShow>.Inst.IsLock = false;
            });
            mNewHandTeachCommand = null;
        }   
	}

	/// <summary>
	/// A getter without a man returns its role to the factory. Otherwise the role is attached, and
	/// height and radius are given in thousandths (1800 becomes 1.8) and set only when positive.
	/// The model is placed at its character point. The count drops last, so InitBattle resumes only
	/// once every body is in place.
	/// </summary>
	public void GetBattleRoleCallBack(BattleRoleGetter getter)
	{
		if (getter.BattleMan == null)
		{
			mBattleManCount--;
			MonoSingleton<RoleFactory>.Inst.Return(getter);
			return;
		}
		
		BattleManData man = getter.BattleMan;
		
		man.Body.IsActive = true;
		man.Body.Role = getter.Role;

		if (getter.Height > 0)
		{
			man.Body.Role.SetHeight(getter.Height * 0.001f);
		}
		if (getter.Radius > 0)
		{
			man.Body.Role.SetRadius(getter.Radius * 0.001f);
		}
		man.Body.Role.UpdateVisibleNotify();
		InitBattleModel(man.DataID.ToString(), man.Body.ModelCtrl, BattleCour.BattlePos.CharacterPointAy[man.CID, man.WID].transform);
		mBattleManCount--;
	}
	
	/// <summary>
	/// Stores each loaded reinforcement role tagged with its request index for GetReinforceRole.
	/// </summary>
	public void GetReinforceCallBack(ReinforceGetter getter)
	{
		getter.Role.ReinforceIndex = getter.Index;
		mReinforceRoleList.Add(getter.Role);
	}
}
