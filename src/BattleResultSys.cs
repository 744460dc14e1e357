/*
 * Collects one battle's rewards into prestige, experience and extra-experience totals plus a list
 * of other items, decides whether the result panel opens, and builds the training shortcut entries
 * that panel offers. SetBattlePrize fills the totals and item list, and ShowPrizeResultUI then
 * pushes them into the result UI only while that UI is visible. OpenBattleResult picks panel or no
 * panel from the battle's ShowWin or ShowLose value. On the panel path it rebuilds both training
 * lists before the BattleResult page replaces the last page. CloseResult clears the totals and, if
 * the panel is up, pops it and sends the BattleResult notification.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MyIails;
using EUIType = EUINum;

/// <summary>
/// One training shortcut entry. A default value has a null IconName and a null Click.
/// </summary>
public struct sBattleTrain
{
	public uint NameNo;
	public string IconName;
	public TrainClick Click;
}

public class BattleResultSys : Singleton<BattleResultSys>
{
	public bool CanOpenResult = false;
	public bool ShowPreStar = false;
	public uint ExExpValue = 0;
	public uint Value1 = 0;
	public uint Value2 = 0;
	public string StarRequireStr;
	public const System.UInt16 PRESTIGE_ITEM_ID = 6;
	public const System.UInt16 EXP_ITEM_ID = 7;
	public const System.UInt16 PRESTIGE_FORMULA = 12;
	public const System.UInt16 EXP_FORMULA = 13;
	public const System.UInt16 EX_EXP_ITEM_ID = 16;
	public const System.UInt16 EX_EXP_FORMULA = 17;
	UInt32	mPrestige = 0;
	UInt32	mExp = 0;
	byte	mStarNum = 0;
	UI034_BattleResult mResultUI = null;
	List<sPrizeReward>	mPrizeRwardAy = new List<sPrizeReward>();
	List<sBattleTrain>	mRoleTrainList = new List<sBattleTrain>();
	List<sBattleTrain>	mOtherTrainList = new List<sBattleTrain>();

	public uint ExpValue
	{
		// Prestige wins whenever it is nonzero. For example, prestige 0 and exp 120 gives 120,
		// while prestige 50 and exp 120 gives 50.
		get{ return mPrestige == 0 ? mExp : mPrestige; }
	}

	public byte StarNum
	{
		get{ return mStarNum; }
	}

	public UI034_BattleResult ResultUI
	{
		get
		{
			// The UI component is looked up once and then cached for later calls.
			if(mResultUI == null)
				mResultUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent( (byte)EUIType.BattleResult ) as UI034_BattleResult;
			return mResultUI;
		}
	}
	/// <summary>
	/// 戰鬥掉落獎勵
	/// </summary>
	/// <param name="prizeAy">道具清單</param>
	/// <param name="starNum">星星數</param>
	public void	SetBattlePrize(sPrizeReward [] prizeAy,byte starNum = 0)
	{
		// A starNum of 0 means the star count is taken from the current stage through CheckStar
		// rather than from the argument.
		if(starNum == 0){
			CheckStar();
		}else{
			mStarNum = starNum;
		}
		// Totals are reset and then rebuilt from the array, so each call replaces the previous
		// battle's values. Value1, Value2 and StarRequireStr are left untouched.
		mPrestige = 0;
		mExp = 0;
		ExExpValue = 0;
		mPrizeRwardAy.Clear();
		sPrestigeExpType prestigeExpType = Singleton<GData>.Inst.GetPrestigeExpData(Singleton<GPlayerData>.Inst.Lv);
		// Each item id and its formula id add into the same total. For example, entries (6,30),
		// (12,20), (7,100), (0,5) and (501,2) give prestige 50 and exp 100, and only 501 goes into
		// the item list.
		for(int i = 0 ; i < prizeAy.Length ; ++i){
			switch(prizeAy[i].ItemID){
			case BattleResultSys.PRESTIGE_ITEM_ID:case BattleResultSys.PRESTIGE_FORMULA:
				mPrestige += prizeAy[i].Num;
				break;
			case BattleResultSys.EXP_ITEM_ID:case BattleResultSys.EXP_FORMULA:
				mExp += prizeAy[i].Num;
				break;
			case BattleResultSys.EX_EXP_ITEM_ID:case BattleResultSys.EX_EXP_FORMULA:
				ExExpValue += prizeAy[i].Num;
				break;
			default:
				// Entries with ItemID 0 are dropped.
				if(prizeAy[i].ItemID != 0)
					mPrizeRwardAy.Add(prizeAy[i]);
				break;
			}
		}
	}
	/// <summary>
	/// 取得道具數量
	/// </summary>
	/// <returns>The prize number.</returns>
	public int GetPrizeNum()
	{
		if(mPrizeRwardAy == null)return 0;
		return mPrizeRwardAy.Count;
	}
	/// <summary>
	/// 取得道具與數量
	/// </summary>
	/// <returns>The prize reward.</returns>
	public sPrizeReward GetPrizeReward(int index)
	{
		// An index at or past the end yields a default reward instead of an exception.
		if( index >= mPrizeRwardAy.Count)
			return new sPrizeReward();
		return mPrizeRwardAy[index];
	}
	/// <summary>
	/// 開啟戰鬥勝利介面
	/// </summary>
	public void ShowPrizeResultUI()
	{
		if(mPrizeRwardAy == null)return;
		// Nothing is pushed unless the BattleResult UI is already visible.
		if(!MonoSingleton<UGUIManager>.Inst.IsUIVisible((byte)EUIType.BattleResult))return;
		ResultUI.SetPrize(mPrizeRwardAy.Count);
		ResultUI.SetGetValue();
		ResultUI.ShowStar();
	}
	/// <summary>
	/// 設定戰鬥獎勵資訊
	/// </summary>
	public void SetGetValue(byte kind, uint value){
		// Kind 0 overwrites prestige, and any other kind overwrites ExExpValue. Both assign rather
		// than add to the total from SetBattlePrize.
		if(kind == 0) mPrestige = value;
		else ExExpValue = value;
	}
	/// <summary>
	/// 設定顯示星星數
	/// </summary>
	public void CheckStar(){
		// Stage 0 falls back to one star. Otherwise the star count comes from the player's saved
		// record for that stage.
		if(MonoSingleton<BattleSys>.Inst.StageID != 0)
			SetStarNum(Singleton<GPlayerData>.Inst.GetStageStar(MonoSingleton<BattleSys>.Inst.StageID).Star);
		else SetStarNum(1);
	}
	/// <summary>
	/// 設定顯示星星數
	/// </summary>
	public void SetStarNum(byte num){
		mStarNum = num;
	}
	#region 訓練所
	/// <summary>
	/// The array order fixes the order of entries in mRoleTrainList.
	/// </summary>
	static readonly TrainOverviewSys.eUIPage[] TRAIN_PAGES =
	{
		TrainOverviewSys.eUIPage.WarriorLvUp, TrainOverviewSys.eUIPage.WarriorPower, TrainOverviewSys.eUIPage.WarriorRank,
		TrainOverviewSys.eUIPage.OfficeTalent, TrainOverviewSys.eUIPage.WarriorPartice, TrainOverviewSys.eUIPage.WarriorStar,
	};

	/// <summary>
	/// 設定角色訓練項目的內容
	/// </summary>
	void SetRoleTrainList()
	{
		mRoleTrainList.Clear();
		// Temp is a struct, so each Add stores a copy. Every case that reaches Add sets all three
		// fields, so nothing from an earlier entry leaks into a later one.
		sBattleTrain Temp = new sBattleTrain();
		/*根據是否有除了主角外的角色，決定出現何種內容 Start*/
		bool have = false;
		// Slot 0 is skipped. have turns true as soon as any later slot holds a nonzero warrior ID.
		for (byte i = 1; i < Singleton<GPlayerData>.Inst.GetWarriorCount(); ++i)
			if (Singleton<GPlayerData>.Inst.GetWarrior(i).ID != 0)
			{
				have = true;
				break;
			}
		/*根據是否有除了主角外的角色，決定出現何種內容 End*/
		/* 訓練項目 Start */
		for (int i = 0; i < TRAIN_PAGES.Length; ++i)
		{
			// The pages are looked up by their eUIPage values (text ids), in this order.
			switch ((int)TRAIN_PAGES[i])
			{
				case (int)TrainOverviewSys.eUIPage.WarriorLvUp:
					// A continue skips the Add at the end of the loop, so a page that fails its
					// condition gets no entry. For example, at level 12 with one extra warrior and
					// a slot-0 Job other than 9, the list holds LvUp, Power, Rank and
					// OfficeTalent, four entries in all.
					if (!have) continue;
					Temp.NameNo = 20239;
					Temp.IconName = "bk128";
					Temp.Click = delegate () {
						WarriorSys.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer, false);
						// If the refreshed list without the player is empty, the click returns
						// early and the result UI stays open.
						if (WarriorSys.Inst.GetWarriorDataCount() == 0)
						{
							return;
						}
						ResultUI.Exit();
						TrainOverviewSys.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorLvUp, true);
					};
					break;
				case (int)TrainOverviewSys.eUIPage.WarriorPower:
					Temp.NameNo = 56012;
					Temp.IconName = "bk122";
					Temp.Click = delegate ()
					{
						ResultUI.Exit();
						WarriorSys.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
						WarriorSys.Inst.OpenWarriorUI(0);
					};
					break;
				case (int)TrainOverviewSys.eUIPage.WarriorRank:
					if (GPlayerData.Inst.Level.Lv < 10) continue;
					Temp.NameNo = 20984;
					Temp.IconName = "Item_01412";
					Temp.Click = delegate ()
					{
						ResultUI.Exit();
						TrainOverviewSys.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorRank, true);
						// Runs after the rank page is opened, so it acts on the page state that
						// OpenUIPage left.
						MonoSingleton<UGUIManager>.Inst.NextPage(22, 1, 1);
					};
					break;
				case (int)TrainOverviewSys.eUIPage.OfficeTalent:
					sWarriorType Role = GData.Inst.GetWarriorData( GPlayerData.Inst.GetWarrior( 0 ).ID );
					if(Role.Job == 9) continue;
					Temp.NameNo = 56014;
					Temp.IconName = "bk167";
					Temp.Click = delegate ()
					{
						ResultUI.Exit();
						TrainOverviewSys.Inst.OpenUIPage(TrainOverviewSys.eUIPage.OfficeTalent, true);
					};
					break;
				case (int)TrainOverviewSys.eUIPage.WarriorPartice:
					if (GPlayerData.Inst.Level.Lv < 19) continue;
					if (!have) continue;
					Temp.NameNo = 56015;
					Temp.IconName = "bk216";
					Temp.Click = delegate ()
					{
						WarriorSys.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer, false);
						if (WarriorSys.Inst.GetWarriorDataCount() == 0)
						{
							return;
						}
						// The current role is set to the first listed warrior before the page
						// opens.
						WarriorSys.Inst.SetNowRoleIdx(WarriorSys.Inst.GetWarriorDataIdx(0));
						ResultUI.Exit();
						TrainOverviewSys.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorPartice, true);
					};
					break;
				case (int)TrainOverviewSys.eUIPage.WarriorStar:
					if (GPlayerData.Inst.Level.Lv < 25) continue;
					Temp.NameNo = 230492;
					Temp.IconName = "bk055";
					Temp.Click = delegate ()
					{
						ResultUI.Exit();
						TrainOverviewSys.Inst.OpenUIPage(TrainOverviewSys.eUIPage.WarriorStar, true);
					};
					break;
			}
			mRoleTrainList.Add(Temp);
		}
		/* 訓練項目 End */
	}
	/// <summary>
	/// 設定其他訓練項目的內容
	/// </summary>
	public void	SetOtherTrainList()
	{
		mOtherTrainList.Clear();
		sBattleTrain Temp = new sBattleTrain();
		/* 訓練項目 Start */
		for (byte i = 0; i < 2 ; i++)
		{
			switch (i)
			{
			case 0:
					Temp.NameNo = 20986;
					Temp.IconName = "bk123";
					Temp.Click = delegate()
					{
						ResultUI.Exit();
						Singleton<OptionsSys>.Inst.OpenNextPage(OptionsSys.eOptionsUI.GrowItem);
					};
				break;
			case 1:
				if (GPlayerData.Inst.Level.Lv < 5) continue;
					Temp.NameNo = 20987;
					Temp.IconName = "bk090";
					Temp.Click = delegate()
					{
						ResultUI.Exit();
						MonoSingleton<UGUIManager>.Inst.NextPage(13, 1, 0);
					};
				break;
			}
			mOtherTrainList.Add(Temp);
		}
		/* 訓練項目 End */
	}

	public sBattleTrain GetRoleTrain(int idx)
	{
		// Out-of-range indexes return a default entry whose Click is null, so a caller must check
		// before invoking it.
		if(mRoleTrainList == null || idx >= mRoleTrainList.Count)
			return new sBattleTrain();
		return mRoleTrainList[idx];
	}

	public int GetRoleTrainNum()
	{
		if(mRoleTrainList == null)
			return 0;
		return mRoleTrainList.Count;
	}

	public sBattleTrain GetOtherTrain(int idx)
	{
		if(mOtherTrainList == null || idx >= mOtherTrainList.Count)
			return new sBattleTrain();
		return mOtherTrainList[idx];
	}
	public int GetOtherTrainNum()
	{
		if(mOtherTrainList == null)
			return 0;
		return mOtherTrainList.Count;
	}
	#endregion

	/////////////////////////////////////////////////////////////////////
	// 啟動戰鬥結算流程
	void SetBattleResultProcess()
	{
		// Both lists are filled before the BattleResult page replaces the last page.
		SetRoleTrainList();
		SetOtherTrainList();
		MonoSingleton<UGUIManager>.Inst.InsteadOfLast( (byte)EUIType.BattleResult );
		// The flag goes back to false even on the path that opened the panel.
		CanOpenResult = false;
	}
	/// <summary>
	/// 開啟戰鬥結果
	/// </summary>
	public void OpenBattleResult()
	{
		// 戰鬥結果判斷
		CanOpenResult = false;
		// A win opens the panel for ShowWin 1 to 3. A loss opens it only for ShowLose 1, and
		// ShowLose 2 or 3 calls PlayerDead with no panel. Every other value gives no panel.
		if ( MonoSingleton<BattleSys>.Inst.IsWin )
		{
			switch( MonoSingleton<BattleSys>.Inst.BattleLimit.ShowWin )
			{
			case 1:
			case 2:
			case 3:
				CanOpenResult = true;
				break;
			default:
				break;
			}
		}
		else
		{
			switch( MonoSingleton<BattleSys>.Inst.BattleLimit.ShowLose )
			{
			case 1:
				CanOpenResult = true;
				break;
			case 2:
			case 3:
				MonoSingleton<DungeonSys>.Inst.PlayerDead();
				break;
			default:
				break;
			}
		}

		// 如果不顯示勝敗面板
		if ( !CanOpenResult )
		{
			// 還原場景類型到戰鬥前
			MonoSingleton<SceneSys>.Inst.SetBeforeSceneType();

			// 關閉一個可能的劇情UI
			if ( MonoSingleton<UGUIManager>.Inst.IsUIVisible( (byte)EUIType.Story ) )
				MonoSingleton<UGUIManager>.Inst.LastPage();
			
			// On the no-panel path this notification is sent at once. On the panel path
			// CloseResult sends it later.
			Singleton<NotifyManager>.Inst.Notify(ESceneStatus.BattleResult);
		}else{
			SetBattleResultProcess();
		}
	}
	/// <summary>
	/// 戰鬥結束清除的數值
	/// </summary>
	public void Clear(){
		mPrizeRwardAy.Clear();
		mExp = 0;
		mPrestige = 0;
		ExExpValue = 0;
		Value1 = 0;
		Value2 = 0;
		// mStarNum, ShowPreStar and the two training lists are not reset here.
		StarRequireStr = string.Empty;
	}
	/// <summary>
	/// 關閉戰鬥結果
	/// </summary>
	public void	CloseResult()
	{
		// Values are cleared even when the panel is not visible. The page pop, dungeon exit and
		// notification run only if it is visible.
		Clear ();
		if ( MonoSingleton<UGUIManager>.Inst.IsUIVisible( (byte)EUIType.BattleResult ) )
		{
			// 關閉劇中特寫鏡頭
			RenderTextureManager.HideAll();

			MonoSingleton<UGUIManager>.Inst.LastPage();

			// 地城模式關閉時按鈕
			if(MonoSingleton<DungeonSys>.Inst.InDungeon)
				MonoSingleton<DungeonSys>.Inst.ExitDungeon();

			Singleton<NotifyManager>.Inst.Notify(ESceneStatus.BattleResult);
		}
	}
}
