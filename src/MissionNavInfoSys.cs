/*
 * Tracks the player's current mission in each of five slots (main, country, wish, dungeon,
 * warrior) and keeps the mission navigation panel in step with them. Dynamic flags reach
 * SetMission in two ways: from the startup scan in MissionNavInfoSysInit, or from NotifyManager
 * through OnStateChange. SetMission works out which slot a flag belongs to, routes it through the
 * mMissionFunc table to HandleMission, and then refreshes the panel. A flag whose ID has mission
 * data sets or clears that mission and its step. A flag matching a held mission's TimeFlag only
 * updates that slot's count. Init builds the table and the slots, so it has to run before any flag
 * arrives.
 */
using UnityEngine;
using MyIails;

public class MissionNavInfoSys : Singleton<MissionNavInfoSys>, IWatcher<sDynamicNotify>
{
	/// <summary>
	/// Each slot is created once in Init and never replaced; missions come and go through its
	/// Mission field and its Clear method.
	/// </summary>
	private UI_Mission mMainMission;
	public UI_Mission MainMission { get { return mMainMission; } }

	private UI_Mission mCountryMission;
	public UI_Mission CountryMission { get { return mCountryMission; } }

	private UI_Mission mWishMission;
	public UI_Mission WishMission { get { return mWishMission; } }

	private UI_Mission mDungeon;
	public UI_Mission Dungeon { get { return mDungeon; } }

	private UI_Mission mWarrior;
	public UI_Mission Warrior { get { return mWarrior; } }

	/// <summary>
	/// Both panels are fetched from UGUIManager on every access rather than cached; NotifyChangeUI
	/// skips all panel work when Ui051 comes back null.
	/// </summary>
	private UI002_Main Ui02 { get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUI.UI002_Main) as UI002_Main; } }

	private UI051_MissionNavigation Ui051 {get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUI.UI051_MissionNavigation) as UI051_MissionNavigation; } }

	/// <summary>
	/// Maps a mission kind to the handler that applies a flag to that kind's slot; the arguments
	/// are the flag, the clear switch, whether it is a count flag, and the mission data.
	/// </summary>
	private EnumerateDelegate<EMission, System.Action<sDynamicFlag, bool, bool, Mission>> mMissionFunc;

	protected override void Init()
	{
		// Handlers are given in the order None, Main, Country, Wish, Dungeon, Warrior, and
		// SetMission picks one by kind; DoNone absorbs flags that no slot claims.
		mMissionFunc = new EnumerateDelegate<EMission, System.Action<sDynamicFlag, bool, bool, Mission>>(
			DoNone,
			DoMain,
			DoCountry,
			DoWish,
			DoDungeon,
			DoWarrior
			);

		// Registering here is what makes every sDynamicNotify broadcast reach OnStateChange;
		// OnDestroyInst undoes it.
		Singleton<NotifyManager>.Inst.Register(this);
		
		mMainMission = new UI_Mission(EMission.Main);
		mCountryMission = new UI_Mission(EMission.Country);
		mWishMission = new UI_Mission(EMission.Wish);
		mDungeon = new UI_Mission(EMission.Dungeon);
		mWarrior = new UI_Mission(EMission.Warrior);
	}

	protected override void OnDestroyInst()
	{
		Singleton<NotifyManager>.Inst.UnRegister(this);
	}

	/// <summary>
	/// Rebuilds the slots from the flags already stored on the player, with clear false so no
	/// mission is removed. Missions go in first because CheckTimesFlagKind only recognizes a count
	/// flag once the matching slot holds a mission.
	/// </summary>
	public void MissionNavInfoSysInit()
	{
		sDynamicFlag[] dynFlagAy = Singleton<GPlayerData>.Inst.GetDynFlagAy();

		for (int i = 0; i < dynFlagAy.Length; i++)
		{
			// Only IDs from 9000 to 11000 inclusive are applied here; count flags outside that
			// range are picked up below through each held mission's TimeFlag.
			if (dynFlagAy[i].ID == 0 || dynFlagAy[i].ID < 9000 || dynFlagAy[i].ID > 11000)
			{
				continue;
			}
			SetMission(ref dynFlagAy[i], false);
		}

		// Each held mission's count flag is applied after the loop, whatever its ID, so the slot's
		// Time is restored.
		if (mMainMission.Mission != null)
		{
			CheckMissionTimeFlag(mMainMission.Mission);
		}

		if (mCountryMission.Mission != null)
		{
			CheckMissionTimeFlag(mCountryMission.Mission);
		}

		if (mWishMission.Mission != null)
		{
			CheckMissionTimeFlag(mWishMission.Mission);
		}

		if (mDungeon.Mission != null)
		{
			CheckMissionTimeFlag(mDungeon.Mission);
		}
		if (mWarrior.Mission != null)
		{
			CheckMissionTimeFlag(mWarrior.Mission);
		}
	}

	/// <summary>
	/// Skips missions without a count flag (TimeFlag 0) and flags the player does not have;
	/// otherwise the stored flag is fed back through SetMission, taking the same path as a live
	/// count flag.
	/// </summary>
	private void CheckMissionTimeFlag(Mission mission)
	{
		if (mission.conditionData.TimeFlag != 0 && Singleton<GPlayerData>.Inst.CheckDynamicFlag(mission.conditionData.TimeFlag))
		{
			sDynamicFlag dynData = Singleton<GPlayerData>.Inst.GetDynamicFlag(mission.conditionData.TimeFlag);
			SetMission(ref dynData, false);
		}
	}

	/// <summary>
	/// Example: a flag whose ID has mission data of kind Country goes to DoCountry, so AddMission
	/// sets that slot's step to flag.Status, or the mission is removed when clear is true. A flag
	/// with no mission data whose ID equals the Main slot's TimeFlag gets kind Main with bTime
	/// true, so only the count changes. A flag matching neither reaches DoNone, and only
	/// UpdateNowStage runs.
	/// </summary>
	public void SetMission(ref sDynamicFlag flag, bool clear)
	{
		bool bTime = false;
		Mission newMission = Singleton<GData>.Inst.GetMissionData(flag.ID);

		EMission flagKind = CheckMainFlag(ref flag, newMission);
		if (flagKind == EMission.None)
		{
			flagKind = CheckTimesFlagKind(ref flag);
			bTime = flagKind != EMission.None;
		}

		mMissionFunc.Action(flagKind)(flag, clear, bTime, newMission);

		NotifyChangeUI(flagKind, clear);
	}

	/// <summary>
	/// Does nothing unless the navigation panel exists. While a dungeon or warrior mission is held,
	/// main, country and wish changes return early, skipping UpdateNowStage too. Clearing a dungeon
	/// or warrior mission switches the panel back to the main button.
	/// </summary>
	private void NotifyChangeUI(EMission flagKind, bool clear)
	{
		if (Ui051 != null)
		{
			switch (flagKind)
			{
				case EMission.Main:
					if (mDungeon.Mission != null || mWarrior.Mission != null)
					{
						return;
					}
					Ui051.NewButton_Main();
					break;
				case EMission.Country:
					if (mDungeon.Mission != null || mWarrior.Mission != null)
					{
						return;
					}
					Ui051.NewButton_Country();
					break;
				case EMission.Wish:
					if (mDungeon.Mission != null || mWarrior.Mission != null)
					{
						return;
					}
					Ui051.NewButton_Wish();
					break;
				case EMission.Dungeon:
					if (clear)
					{
						Ui051.NewButton_Main();
					}
					else
					{
						Ui051.Button_Dungeon();
					}
					break;
				case EMission.Warrior:
					if (clear)
					{
						Ui051.NewButton_Main();
					}
					else
					{
						Ui051.Button_Warrior();
					}
					break;
				default:
					break;
			}
			Ui051.UpdateNowStage();
		}
	}

	//主線判斷
	private EMission CheckMainFlag(ref sDynamicFlag flag, Mission newMission)
	{
		if (newMission == null)
		{
			return EMission.None;
		}
		return newMission.conditionData.Kind;
	}

	/// <summary>
	/// A flag ID of 0 never matches, so a mission without a count flag is never picked here.
	/// </summary>
	private bool isTimesFlag(ref UI_Mission uiMission, ushort flagID)
	{
		return uiMission.Mission != null && 
			flagID != 0 &&
			uiMission.Mission.conditionData.TimeFlag == flagID;
	}

	//次數flag判斷
	private EMission CheckTimesFlagKind(ref sDynamicFlag flag)
	{
		//只有已經有任務身上旗標的次數flag才是這等級
		if (isTimesFlag(ref mMainMission, flag.ID))
		{
			return EMission.Main;
		}
		if (isTimesFlag(ref mCountryMission, flag.ID))
		{
			return EMission.Country;
		}
		if (isTimesFlag(ref mWishMission, flag.ID))
		{
			return EMission.Wish;
		}
		if (isTimesFlag(ref mDungeon, flag.ID))
		{
			return EMission.Dungeon;
		}
		if (isTimesFlag(ref mWarrior, flag.ID))
		{
			return EMission.Warrior;
		}
		// Slots are tried in the order Main, Country, Wish, Dungeon, Warrior. If two held missions
		// share a count flag, only the earlier slot is updated. None sends the flag to DoNone.
		return EMission.None;
	}

	/// <summary>
	/// clear wins over isTime: a removal notify for a count flag clears the whole mission from its
	/// slot.
	/// </summary>
	private void HandleMission(UI_Mission uiMission, sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		if (clear)
		{
			ClearOldMission(uiMission);
		}
		else if (isTime)
		{
			AddMissionTimes(uiMission, flag.Status);
		}
		else
		{
			AddMission(uiMission, newMission, flag.Status);
		}
	}

	/// <summary>
	/// Only reached for a slot whose mission uses this count flag, so Mission is non-null here; the
	/// prompt is re-read for the current Step.
	/// </summary>
	private void AddMissionTimes(UI_Mission uiMission, ushort status)
	{
		uiMission.Time = status;	//設置任務次數變數

		uiMission.ExplainString = GText.Get(uiMission.Mission.StepAy[uiMission.Step].BaseData.StepPrompt);
	}

	/// <summary>
	/// An empty slot takes the new mission. A slot already holding one keeps it and only moves its
	/// step to status, even if this flag belongs to a different mission of the same kind.
	/// </summary>
	private void AddMission(UI_Mission uiMission, Mission newMission, ushort status)
	{
		if (uiMission.isEmpty)
		{
			uiMission.Mission = newMission;

			// Dungeon and warrior missions start without a popup.
			if (uiMission.Mission.conditionData.Kind != EMission.Dungeon && uiMission.Mission.conditionData.Kind != EMission.Warrior)
			{
				NewMissionStringTemp = GText.Get((uint)newMission.conditionData.TitleID);
				string newTitle = NewMissionStringTemp;
				// The popup is queued and runs later, so the title is copied when it is queued and
				// each popup shows its own mission's title.
				Ui02.ShowMsgQueue.Enqueue(() => Singleton<GMessage>.Inst.ShowMessage(EMessageType.Popup1Button, string.Format(GText.Get(160268u), newTitle)));
			}
		}

		// Example: with three steps, status 3 is logged and ignored, leaving Step unchanged; a
		// mission placed into an empty slot just above still stays there.
		if (status > uiMission.Mission.StepAy.Length - 1)
		{
			D.log("步驟超出範圍");
			return;
		}

		uiMission.Step = status;

		uiMission.ExplainString = GText.Get(uiMission.Mission.StepAy[uiMission.Step].BaseData.StepPrompt);
	}

	private string OldMissionStringTemp;
	private string NewMissionStringTemp;
	/// <summary>
	/// Shows the finished-mission popup only for kinds other than dungeon and warrior, then empties
	/// the slot.
	/// </summary>
	private void ClearOldMission(UI_Mission uiMission)
	{
		//已經無此任務
		if (uiMission.isEmpty)
		{
			return;
		}

		if (uiMission.Mission.conditionData.Kind != EMission.Dungeon && uiMission.Mission.conditionData.Kind != EMission.Warrior)
		{
			OldMissionStringTemp = GText.Get((uint)uiMission.Mission.conditionData.TitleID);
			string oldTitle = OldMissionStringTemp;
			// As with the start popup, the title is copied when it is queued.
			Ui02.ShowMsgQueue.Enqueue(() => Singleton<GMessage>.Inst.ShowMessage(EMessageType.Popup1Button, string.Format(GText.Get(160267u), oldTitle)));
		}

		uiMission.Clear();
	}

	private void DoNone(sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		//NONE什麼都不做
	}

	private void DoMain(sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		HandleMission(mMainMission, flag, clear, isTime, newMission);
	}

	private void DoCountry(sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		HandleMission(mCountryMission, flag, clear, isTime, newMission);
	}

	private void DoWish(sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		HandleMission(mWishMission, flag, clear, isTime, newMission);
	}

	private void DoDungeon(sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		HandleMission(mDungeon, flag, clear, isTime, newMission);
	}
	private void DoWarrior(sDynamicFlag flag, bool clear, bool isTime, Mission newMission)
	{
		HandleMission(mWarrior, flag, clear, isTime, newMission);
	}

	public bool MissionIsNull(UI_Mission Mission)
	{
		return Mission.Mission == null;
	}

	/// <summary>
	/// Empties all five slots without popups or a panel refresh.
	/// </summary>
	public void CleanData()
	{
		mMainMission.Clear();
		mCountryMission.Clear();
		mWishMission.Clear();
		mDungeon.Clear();
		mWarrior.Clear();
	}

	/// <summary>
	/// sOpt 0 removes the flag's mission; any other value adds it or updates its step or count.
	/// </summary>
	public void OnStateChange(sDynamicNotify state)
	{
		if (state.sOpt == 0)
		{
			SetMission(ref state.sDyn, true);
		}
		else
		{
			SetMission(ref state.sDyn, false);
		}
	}
}
