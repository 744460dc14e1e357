/*
 * Handles chapter stages: it builds stage and chapter IDs, checks whether stages are open, passed
 * or three-starred, and gates sweep and challenge actions before sending stage requests to the
 * server. The button handlers check conditions in a fixed order: stars, multi-sweep permission,
 * power, remaining attempts, then bag space. Each failed check starts its own recovery flow, such
 * as adding power, buying attempts or freeing bag space, and stops there. As a registered watcher
 * of player-data notifications, it refreshes the chapter level and chapter select windows while
 * they are visible.
 */
using UnityEngine;
using MyIails;

public class ChapterLevelSys : Singleton<ChapterLevelSys>, IWatcher<sFixPlayerNotify>
{
	private uint mSelectStageID;

	/// <summary>
	/// Refreshes each window only if it exists and is visible, so hidden windows are left as they
	/// are.
	/// </summary>
	void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
	{
		UI045_ChapterLevel UI;
		if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI045_ChapterLevel>(45, out UI) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(45))
		{
			UI.Refresh();
		}

		UI042_ChapterSelect UI2;
		if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI042_ChapterSelect>(42, out UI2) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(42))
		{
			UI2.RefreshLevelShowDate();
		}
	}

	/// <summary>
	/// Registration and OnDestroyInst's unregistration are paired so notifications stop when the
	/// singleton is torn down.
	/// </summary>
	protected override void Init()
	{
		Singleton<NotifyManager>.Inst.Register(this);
	}

	protected override void OnDestroyInst()
	{
		Singleton<NotifyManager>.Inst.UnRegister(this);
	}

	public uint SelectStageID
	{
		get
		{
			return this.mSelectStageID;
		}
		set
		{
			this.mSelectStageID = value;
		}
	}

	public void Clear()
	{
		this.mSelectStageID = 0u;
	}

	/// <summary>
	/// Scans chapter base entries with nonzero Rank and Chapter and Stage 0. For each difficulty
	/// from 1 up to the entry's Difficult, it returns true at the first one whose star total is
	/// complete and whose clear-chapter prize flag is not set.
	/// </summary>
	public bool ChapterClearDot()
	{
		bool result = false;
		foreach (sChapterBase current in Singleton<GData>.Inst.ChapterBaseAy.Values)
		{
			if (current.Rank != 0 && current.Chapter != 0 && current.Stage == 0)
			{
				for (byte b = 1; b <= (byte)current.Difficult; b += 1)
				{
					sChapterStar stageStar = Singleton<GPlayerData>.Inst.GetStageStar(this.GetStageID(current.Rank, current.Chapter, current.Stage, (EChapterBaseDifficult)b));
					if ((int)stageStar.Star == (int)stageStar.StarSum && !Singleton<GPlayerData>.Inst.CheckFlagAy(Singleton<GData>.Inst.GetCleanChapterPrizeFlagID((uint)this.GetCleanChapterID(current.Rank, current.Chapter), b)))
					{
						result = true;
					}
					if (result)
						return result;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Packs the parts in decimal, e.g. Rank 2, Chapter 3, Stage 4, difficulty 1 gives
	/// 200000+3000+40+1 = 203041; Chapter must stay below 100 and Stage below 100 to avoid overlap.
	/// </summary>
	public uint GetStageID(byte Rank, byte Chapter, byte Stage, EChapterBaseDifficult diff)
	{
		uint result = 0u;
		result = (uint)((int)Rank * 100000 + (int)Chapter * 1000 + (int)Stage * 10 + (int)((byte)diff));
		return result;
	}

	/// <summary>
	/// Rank 2, Chapter 3 gives 203.
	/// </summary>
	public int GetCleanChapterID(byte Rank, byte Chapter)
	{
		int result = 0;
		result = (int)Rank * 100 + (int)Chapter;
		return result;
	}

	/// <summary>
	/// num is how many runs the current power pays for, e.g. power 57 at cost 6 gives 9. With 5
	/// attempts left the result is 5. The value 255 skips the attempt limit, so only the power
	/// count, capped at 10, is used.
	/// </summary>
	public int CheckCleanTime(sChapterStage stage, int surpluscleantime)
	{
		int num = Mathf.FloorToInt((float)(Singleton<PowerSys>.Inst.NowPower / stage.Power));
		if (surpluscleantime != 255)
		{
			if (surpluscleantime >= num && num > 0)
			{
				return (num <= 10) ? num : 10;
			}
			if (surpluscleantime < num && num > 0)
			{
				// The cap of 10 applies on this branch as well as above, where num is returned
				// capped at 10.
				return (surpluscleantime <= 10) ? surpluscleantime : 10;
			}
			return 0;
		}
		else
		{
			if (num > 10)
			{
				return 10;
			}
			return num;
		}
	}

	public bool CheckPower(sChapterStage stage)
	{
		bool result;
		if ((int)stage.Power > Singleton<PowerSys>.Inst.NowPower)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Zero or fewer remaining attempts means the player must buy more before sweeping or
	/// challenging.
	/// </summary>
	private bool CheckChallengeTime(int time)
	{
		return time > 0;
	}

	private void BagPromptWindow()
	{
		Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28097u), GText.Get(38144u), null, 0, new OnClickEvent3(this.OpenMelting), 0, GText.Get(38142u), new OnClickEvent3(this.OpenBag), 0, GText.Get(38143u), TextAnchor.MiddleCenter);
	}

	public void OpenMelting(GameObject obj, int t)
	{
		Singleton<MeltingSys>.Inst.OpenUI(MeltingSys.eMeltingKind.Warrior);
	}

	public void OpenBag(GameObject obj, int t)
	{
		Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
	}

	public bool CheckStagePass(uint StageID)
	{
		return this.CheckStageExist(StageID) && Singleton<GPlayerData>.Inst.CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageID].PassFlag);
	}

	/// <summary>
	/// A stage with StageOpenFlag 0 has no unlock requirement; otherwise that achievement flag must
	/// be set.
	/// </summary>
	public bool CheckStageOpen(uint StageID)
	{
		return this.CheckStageExist(StageID) && (Singleton<GData>.Inst.ChapterStageAy[StageID].StageOpenFlag == 0 || Singleton<GPlayerData>.Inst.CheckStageAchieve(Singleton<GData>.Inst.ChapterStageAy[StageID].StageOpenFlag));
	}

	public bool CheckThreeStar(sChapterStage stage)
	{
		return Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.PassFlag) && Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.TwoStarFlag) && Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.ThreeStarFlag);
	}

	/// <summary>
	/// Multi-sweep needs both three stars on the stage and the VIP permission flag.
	/// </summary>
	public bool CheckManyClean(sChapterStage stage)
	{
		return Singleton<ChapterLevelSys>.Inst.CheckThreeStar(stage) && Singleton<VipSys>.Inst.CheckVipFlag(EVipLimit.StageMoreClean);
	}

	public bool CheckStageExist(uint StageID)
	{
		if (!Singleton<GData>.Inst.ChapterStageAy.ContainsKey(StageID))
		{
			D.log("無此關卡", new object[0]);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Button callback for the multi-sweep permission box: value 1 opens page 36 and value 2 opens
	/// the VIP page.
	/// </summary>
	private void OpenUI(GameObject obj, int num)
	{
		switch (num)
		{
		case 1:
			MonoSingleton<UGUIManager>.Inst.NextPage(36, new int[1]);
			return;
		case 2:
			MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.VipUI, new int[0]);
			return;
		default:
			return;
		}
	}

	public void Button_ManyCleanOnClick(sChapterStage stage, int surpluscleantime)
	{
		if (!Singleton<ChapterLevelSys>.Inst.CheckThreeStar(stage))
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, GText.Get(21479u));
			return;
		}
		if (!Singleton<ChapterLevelSys>.Inst.CheckManyClean(stage))
		{
			Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(161509u), GText.Get(161510u), null, 0, new OnClickEvent3(this.OpenUI), 1, GText.Get(20513u), new OnClickEvent3(this.OpenUI), 2, GText.Get(21085u), TextAnchor.MiddleCenter);
			return;
		}
		if (!this.CheckPower(stage))
		{
			Singleton<PowerSys>.Inst.AddPowerFunction();
			return;
		}
		if (!this.CheckChallengeTime(surpluscleantime))
		{
			Singleton<BuyTimeSys>.Inst.SetLevelID(0, stage.ID);
			Singleton<BuyTimeSys>.Inst.LevelInquireCostSocket();
			return;
		}
		if (Singleton<ItemSys>.Inst.CheckBagIsFull())
		{
			this.BagPromptWindow();
			return;
		}
		// The actual count sent can be lower than the remaining attempts when power runs short or
		// the cap of 10 applies; the hint below tells the player.
		byte b = (byte)this.CheckCleanTime(stage, surpluscleantime);
		this.CleanLevelSocket(stage, b);
		if ((int)b < surpluscleantime)
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, GText.Get(28116u));
		}
	}

	public void Button_CleanOnClick(sChapterStage stage, int surpluscleantime)
	{
		if (!Singleton<ChapterLevelSys>.Inst.CheckThreeStar(stage))
		{
			Singleton<GMessage>.Inst.ShowMessage(EMessageType.ThirdUp, GText.Get(21479u));
			return;
		}
		if (!this.CheckPower(stage))
		{
			Singleton<PowerSys>.Inst.AddPowerFunction();
			return;
		}
		if (!this.CheckChallengeTime(surpluscleantime))
		{
			Singleton<BuyTimeSys>.Inst.SetLevelID(0, stage.ID);
			Singleton<BuyTimeSys>.Inst.LevelInquireCostSocket();
			return;
		}
		if (Singleton<ItemSys>.Inst.CheckBagIsFull())
		{
			this.BagPromptWindow();
			return;
		}
		this.CleanLevelSocket(stage, 1);
	}

	/// <summary>
	/// Runs the same power, attempt and bag checks as the sweep buttons but sends nothing; the
	/// caller starts the challenge when true is returned.
	/// </summary>
	public bool Button_ChallengeOnClickCheck(sChapterStage stage, int surpluscleantime)
	{
		if (!this.CheckPower(stage))
		{
			Singleton<PowerSys>.Inst.AddPowerFunction();
			return false;
		}
		if (!this.CheckChallengeTime(surpluscleantime))
		{
			Singleton<BuyTimeSys>.Inst.SetLevelID(0, stage.ID);
			Singleton<BuyTimeSys>.Inst.LevelInquireCostSocket();
			return false;
		}
		if (!Singleton<ItemSys>.Inst.CheckBagIsFull())
		{
			return true;
		}
		this.BagPromptWindow();
		return false;
	}

	public void DoubleRewardSocket(sChapterStage stage, byte kind)
	{
		TPacket.PushDWord(stage.ID);
		TPacket.PushByte(kind);
		GSocket.SendMsg(6, 5, true, null);
	}

	/// <summary>
	/// Message 6/9 carries the stage ID as a dword followed by the sweep count byte.
	/// </summary>
	public void CleanLevelSocket(sChapterStage stage, byte time)
	{
		TPacket.PushDWord(stage.ID);
		TPacket.PushByte(time);
		GSocket.SendMsg(6, 9, true, null);
	}
}
