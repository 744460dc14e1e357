/*
 * Holds the game's fixed tables, loaded once from the data server, and answers the lookups other
 * systems make. Init lists every table name with the reader that decodes its bytes. LoadData, run
 * as a coroutine, fetches them in that order and then the notice JSON, advancing loadProgress and
 * setting IsDataReady at the end. Most readers key rows by an ID through ToDic, keeping the first
 * row of a duplicate key; a few build richer records or group rows. Lookups read these
 * dictionaries and lists, LoadStageData narrows the floors to one scene, and the server-time
 * methods keep a running clock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyIails;
using Newtonsoft.Json;

/// <summary>
/// The game's fixed data: every table the data server publishes, read once at start by LoadData
/// (each table is fetched by name through RMS and decoded by StructReader), with the lookups the
/// systems use. It also keeps the screen values read at start and the server clock.
/// A lookup of an id the table does not hold gives the empty record, as the callers test for
/// ID 0 (or use TryGet/the bool forms where they need to know).
/// </summary>
public class GData : Singleton<GData>
{
	public const byte INVALID_8_VALUE = byte.MaxValue;

	/// <summary>
	/// Screens whose components other systems look up by number.
	/// </summary>
	public enum eUI : byte
	{
		UI015_RoleInfo = 15,
		UI022_WarriorUpgrade = 22,
		UI027_RoleSkill = 27,
		UI073_SeekWarrior = 73,
		UI103_ChatRoom = 103,
		UI113_Sworn = 113,
		UI115_Remind = 115,
	}

	// 畫面
	public float GameWidth;
	public float GameHeight;
	public float GameWidthOffset;
	public float GameHeightOffset;
	public float GameWidthScale = 1f;
	public bool WidthView;

	// 伺服器時間
	public DateTime mServerDateTime = DateTime.Now;
	/// <summary>
	/// mServerBaseTime and mServerBaseRealTime are the pair the clock runs from: the server time
	/// last received, and Time.realtimeSinceStartup at that moment.
	/// </summary>
	private DateTime mServerBaseTime = DateTime.Now;
	private float mServerBaseRealTime;

	/// <summary>
	/// The server's clock, moved on every frame by UpdateServerTime from the last time the server
	/// sent.
	/// </summary>
	public DateTime ServerDateTime { get { return mServerDateTime; } }

	// 載入
	private bool mDataReady = false;
	/// <summary>
	/// Progress and size are reset at the start of every LoadData.
	/// </summary>
	private float mLoadProgress = 0f;
	private long mDataSize = 0;

	/// <summary>
	/// True only from the end of a LoadData until the next LoadData starts.
	/// </summary>
	public bool IsDataReady { get { return mDataReady; } }
	/// <summary>Share of the tables loaded so far, 0 to 1.</summary>
	public float loadProgress { get { return mLoadProgress; } }
	/// <summary>Bytes of table data read.</summary>
	public long DataSize { get { return mDataSize; } }

	// 資料表
	public List<sServer> ServerListAy = new List<sServer>();
	/// <summary>
	/// Stays null until a notice loads; a notice that is missing or fails to parse leaves it as it
	/// was.
	/// </summary>
	public List<sNotice> NoticeList = null;
	/// <summary>
	/// The public tables are replaced whole by their readers, so a reference taken before LoadData
	/// still points at the old dictionary.
	/// </summary>
	public Dictionary<uint, sChapterBase> ChapterBaseAy = new Dictionary<uint, sChapterBase>();
	public Dictionary<uint, sChapterStage> ChapterStageAy = new Dictionary<uint, sChapterStage>();
	public Dictionary<uint, sDungeon> DungeonAy = new Dictionary<uint, sDungeon>();
	public Dictionary<byte, Diary> DiaryAy = new Dictionary<byte, Diary>();
	/// <summary>
	/// Each scene's collections are in one list; a scene with none has no key.
	/// </summary>
	public Dictionary<ushort, List<sCollection>> CollectionAy = new Dictionary<ushort, List<sCollection>>();
	public Dictionary<ushort, sAppellation> AppellationAy = new Dictionary<ushort, sAppellation>();
	public Dictionary<ushort, sOfficeTanlent> OfficeTanlent = new Dictionary<ushort, sOfficeTanlent>();
	public Dictionary<ushort, sTeachInfo> TeachInfoAy = new Dictionary<ushort, sTeachInfo>();
	public Dictionary<byte, sCashFlowData> CashFlowDataDic = new Dictionary<byte, sCashFlowData>();

	private Dictionary<ushort, sSceneType> mSceneDic = new Dictionary<ushort, sSceneType>();
	private Dictionary<uint, sSceneLimit> mSceneLimitDic = new Dictionary<uint, sSceneLimit>();
	private Dictionary<ushort, sWarriorType> mWarriorDic = new Dictionary<ushort, sWarriorType>();
	private Dictionary<ushort, sSkillType> mSkillDic = new Dictionary<ushort, sSkillType>();
	private Dictionary<ushort, sShareEffect> mSkillEffectDic = new Dictionary<ushort, sShareEffect>();
	private Dictionary<ushort, sItemType> mItemDic = new Dictionary<ushort, sItemType>();
	private Dictionary<ushort, sPrizeType> mPrizeDic = new Dictionary<ushort, sPrizeType>();
	private Dictionary<ushort, sNpcBasic> mNpcBasicDic = new Dictionary<ushort, sNpcBasic>();
	private Dictionary<ushort, sClientGrow> mNpcGrowDic = new Dictionary<ushort, sClientGrow>();
	private Dictionary<ushort, sSimpleAppearanceData> mAppearanceDic = new Dictionary<ushort, sSimpleAppearanceData>();
	private Dictionary<ushort, sBattleStageType> mBattleStageDic = new Dictionary<ushort, sBattleStageType>();
	private Dictionary<ushort, sPortal> mPortalDic = new Dictionary<ushort, sPortal>();
	/// <summary>
	/// Every floor of every scene; LoadStageData copies one scene's floors into mFloorDic.
	/// </summary>
	private sFloor[] mFloorAy = new sFloor[0];
	private Dictionary<ushort, sFloor> mFloorDic = new Dictionary<ushort, sFloor>();
	private Dictionary<ushort, Mission> mMissionDic = new Dictionary<ushort, Mission>();
	private Dictionary<uint, sCleanChapterPrize> mCleanChapterPrizeDic = new Dictionary<uint, sCleanChapterPrize>();
	private Dictionary<ushort, sNpcValue> mNpcValueDic = new Dictionary<ushort, sNpcValue>();
	private Dictionary<ushort, sClassRate> mClassRateDic = new Dictionary<ushort, sClassRate>();
	private Dictionary<ushort, sAttrValue> mAttrValueDic = new Dictionary<ushort, sAttrValue>();
	private Dictionary<ushort, sPrestigeExpType> mPrestigeExpDic = new Dictionary<ushort, sPrestigeExpType>();
	private List<sLandMine> mLandMineList = new List<sLandMine>();
	private Dictionary<ushort, sSeekWarrior> mSeekWarriorDic = new Dictionary<ushort, sSeekWarrior>();
	private Dictionary<ushort, sLoadingWarrior> mLoadingWarriorDic = new Dictionary<ushort, sLoadingWarrior>();
	/// <summary>
	/// Maps each kind to its first text id, for GetBstring.
	/// </summary>
	private Dictionary<EBstringKind, uint> mBstringDic = new Dictionary<EBstringKind, uint>();
	private Dictionary<uint, sBattleOrder> mBattleOrderDic = new Dictionary<uint, sBattleOrder>();
	private List<sBattleNpcAI> mNpcAIList = new List<sBattleNpcAI>();
	private Dictionary<ushort, sShowEffect> mShowEffectDic = new Dictionary<ushort, sShowEffect>();
	private Dictionary<ushort, sRandomValue> mRandomValueDic = new Dictionary<ushort, sRandomValue>();
	private Dictionary<ushort, sStore> mStoreDic = new Dictionary<ushort, sStore>();
	private Dictionary<ushort, sDirtyWord> mDirtyWordDic = new Dictionary<ushort, sDirtyWord>();
	private Dictionary<ushort, sAchievement> mAchievementDic = new Dictionary<ushort, sAchievement>();
	private Dictionary<ushort, sTweenPlay> mTweenPlayDic = new Dictionary<ushort, sTweenPlay>();
	private List<sGrowItem> mGrowItemList = new List<sGrowItem>();
	private Dictionary<byte, sCelebrationType> mCelebrationDic = new Dictionary<byte, sCelebrationType>();
	private Dictionary<ushort, sRankType> mRankDic = new Dictionary<ushort, sRankType>();
	private Dictionary<ushort, sBuffType> mBuffDic = new Dictionary<ushort, sBuffType>();
	private Dictionary<ushort, sCompoundItem> mCompoundItemDic = new Dictionary<ushort, sCompoundItem>();
	private Dictionary<ushort, sTiesType> mTiesDic = new Dictionary<ushort, sTiesType>();
	private Dictionary<ushort, sActData> mActDataDic = new Dictionary<ushort, sActData>();
	private Dictionary<ushort, sActPrize> mActPrizeDic = new Dictionary<ushort, sActPrize>();
	private List<sDayMission> mDayMissionList = new List<sDayMission>();
	private Dictionary<ushort, sTrainingWarrior> mTrainingDic = new Dictionary<ushort, sTrainingWarrior>();
	private List<sActTime> mActTimeList = new List<sActTime>();
	private Dictionary<ushort, sWorldMapTown> mWorldMapTownDic = new Dictionary<ushort, sWorldMapTown>();
	private Dictionary<ushort, sTeachStepInfo> mTeachStepDic = new Dictionary<ushort, sTeachStepInfo>();
	private Dictionary<ushort, sLeaderType> mLeaderDic = new Dictionary<ushort, sLeaderType>();
	private Dictionary<byte, sFormationType> mFormationDic = new Dictionary<byte, sFormationType>();
	private Dictionary<ushort, sEquipmentSet> mEquipmentSetDic = new Dictionary<ushort, sEquipmentSet>();
	private Dictionary<ushort, sTipType> mTipDic = new Dictionary<ushort, sTipType>();
	private Dictionary<ushort, sLvUpGuideType> mLvUpGuideDic = new Dictionary<ushort, sLvUpGuideType>();
	private Dictionary<byte, sMainBtnType> mMainBtnDic = new Dictionary<byte, sMainBtnType>();
	private List<sClassSkill> mClassSkillList = new List<sClassSkill>();
	private Dictionary<byte, sCardType> mCardDic = new Dictionary<byte, sCardType>();
	private Dictionary<byte, sCardCombin> mCardCombinDic = new Dictionary<byte, sCardCombin>();
	private List<sCardSocre> mCardSocreList = new List<sCardSocre>();
	private Dictionary<byte, sWarriorStar> mStarDic = new Dictionary<byte, sWarriorStar>();
	private Dictionary<byte, sWarriorSupport> mWarriorSupportDic = new Dictionary<byte, sWarriorSupport>();
	private Dictionary<ushort, sPickingType> mPickingDic = new Dictionary<ushort, sPickingType>();
	private Dictionary<byte, sBingoItemType> mBingoDic = new Dictionary<byte, sBingoItemType>();
	private Dictionary<int, sEvent> mEventDic = new Dictionary<int, sEvent>();
	private Dictionary<ushort, sMapBlockType> mMapBlockDic = new Dictionary<ushort, sMapBlockType>();
	private Dictionary<ushort, sSceneObjType> mSceneObjDic = new Dictionary<ushort, sSceneObjType>();
	private Dictionary<int, sAniDataInfo> mAniInfoDic = new Dictionary<int, sAniDataInfo>();
	private Dictionary<uint, sTalk> mTalkDic = new Dictionary<uint, sTalk>();

	/// <summary>
	/// Name of each table on the data server and how its bytes are read, in load order. The text
	/// table comes first so texts are there for whatever the later steps show.
	/// </summary>
	private List<KeyValuePair<string, Action<byte[]>>> mTables;

	/// <summary>
	/// Only registers readers; nothing is fetched until LoadData runs. Order matters where one
	/// reader uses another table: Diary looks up missions, so MissionStorage is listed before it.
	/// </summary>
	protected override void Init()
	{
		mTables = new List<KeyValuePair<string, Action<byte[]>>>();
		Table("LoadText", b => GText.Load(StructReader.ReadsLoadTextArray(b)));
		// The server list is kept in table order, not keyed.
		Table("Server", b => ServerListAy = StructReader.ReadsServerArray(b).ToList());
		Table("SceneType", b => mSceneDic = ToDic(StructReader.ReadsSceneTypeArray(b), x => x.ID));
		Table("SceneLimit", b => mSceneLimitDic = ToDic(StructReader.ReadsSceneLimitArray(b), x => x.ID));
		Table("WarriorType", b => mWarriorDic = ToDic(StructReader.ReadsWarriorTypeArray(b), x => x.ID));
		Table("SkillType", b => mSkillDic = ToDic(StructReader.ReadsSkillTypeArray(b), x => x.ID));
		Table("ShareEffect", b => mSkillEffectDic = ToDic(StructReader.ReadsShareEffectArray(b), x => x.ID));
		Table("ItemType", b => mItemDic = ToDic(StructReader.ReadsItemTypeArray(b), x => x.ID));
		Table("PrizeType", b => mPrizeDic = ToDic(StructReader.ReadsPrizeTypeArray(b), x => x.ID));
		Table("NpcBasic", b => mNpcBasicDic = ToDic(StructReader.ReadsNpcBasicArray(b), x => x.NpcID));
		Table("ClientGrow", b => mNpcGrowDic = ToDic(StructReader.ReadsClientGrowArray(b), x => x.SceneIndex));
		Table("SimpleAppearanceData", b => mAppearanceDic = ToDic(StructReader.ReadsSimpleAppearanceDataArray(b), x => x.ID));
		Table("BattleStageType", b => mBattleStageDic = ToDic(StructReader.ReadsBattleStageTypeArray(b), x => x.ID));
		Table("PortalStorage", ReadPortal);
		// Floors are kept whole here; LoadStageData picks out one scene later.
		Table("Floor", b => mFloorAy = StructReader.ReadsFloorArray(b));
		Table("MissionStorage", ReadMission);
		Table("ChapterBase", b => ChapterBaseAy = ToDic(StructReader.ReadsChapterBaseArray(b), x => x.ID));
		Table("ChapterStage", b => ChapterStageAy = ToDic(StructReader.ReadsChapterStageArray(b), x => x.ID));
		Table("CleanChapterPrize", b => mCleanChapterPrizeDic = ToDic(StructReader.ReadsCleanChapterPrizeArray(b), x => x.ID));
		Table("NpcValue", b => mNpcValueDic = ToDic(StructReader.ReadsNpcValueArray(b), x => x.ID));
		Table("ClassRate", b => mClassRateDic = ToDic(StructReader.ReadsClassRateArray(b), x => x.ID));
		Table("AttrValue", b => mAttrValueDic = ToDic(StructReader.ReadsAttrValueArray(b), x => x.ID));
		Table("PrestigeExpType", b => mPrestigeExpDic = ToDic(StructReader.ReadsPrestigeExpTypeArray(b), x => x.Level));
		Table("LandMine", b => mLandMineList = StructReader.ReadsLandMineArray(b).ToList());
		Table("SeekWarrior", b => mSeekWarriorDic = ToDic(StructReader.ReadsSeekWarriorArray(b), x => x.ID));
		// Some IDs are cast to ushort to fit the key type; where the ID's type is wider, a large
		// ID wraps, so 65537 would become key 1.
		Table("LoadingWarrior", b => mLoadingWarriorDic = ToDic(StructReader.ReadsLoadingWarriorArray(b), x => (ushort)x.ID));
		// Bstring rows are first keyed by Kind, then reduced to each kind's StringBaseId.
		Table("Bstring", b => mBstringDic = ToDic(StructReader.ReadsBstringArray(b), x => x.Kind).ToDictionary(x => x.Key, x => x.Value.StringBaseId));
		Table("Diary", ReadDiary);
		Table("BattleOrder", b => mBattleOrderDic = ToDic(StructReader.ReadsBattleOrderArray(b), x => x.ID));
		// AI rows are sorted by Index once here, so GetNpcAiList returns each group's rows in that
		// order.
		Table("BattleNpcAI", b => mNpcAIList = StructReader.ReadsBattleNpcAIArray(b).OrderBy(x => x.Index).ToList());
		Table("ShowEffect", b => mShowEffectDic = ToDic(StructReader.ReadsShowEffectArray(b), x => x.ID));
		Table("RandomValue", b => mRandomValueDic = ToDic(StructReader.ReadsRandomValueArray(b), x => x.ID));
		Table("Store", b => mStoreDic = ToDic(StructReader.ReadsStoreArray(b), x => x.ID));
		Table("DirtyWord", b => mDirtyWordDic = ToDic(StructReader.ReadsDirtyWordArray(b), x => x.ID));
		Table("Achievement", b => mAchievementDic = ToDic(StructReader.ReadsAchievementArray(b), x => x.ID));
		Table("TweenPlay", ReadTweenPlay);
		Table("GrowItem", b => mGrowItemList = StructReader.ReadsGrowItemArray(b).ToList());
		Table("Dungeon", b => DungeonAy = ToDic(StructReader.ReadsDungeonArray(b), x => x.ID));
		Table("CelebrationType", b => mCelebrationDic = ToDic(StructReader.ReadsCelebrationTypeArray(b), x => x.ID));
		Table("RankType", b => mRankDic = ToDic(StructReader.ReadsRankTypeArray(b), x => (ushort)x.ID));
		Table("BuffType", b => mBuffDic = ToDic(StructReader.ReadsBuffTypeArray(b), x => x.ID));
		Table("CompoundItem", b => mCompoundItemDic = ToDic(StructReader.ReadsCompoundItemArray(b), x => x.ID));
		Table("TiesType", b => mTiesDic = ToDic(StructReader.ReadsTiesTypeArray(b), x => x.ID));
		Table("ActData", b => mActDataDic = ToDic(StructReader.ReadsActDataArray(b), x => x.Idx));
		Table("ActPrize", b => mActPrizeDic = ToDic(StructReader.ReadsActPrizeArray(b), x => x.ID));
		// Daily, weekly and monthly rows are kept together; the getters split them by Type.
		Table("DayMission", b => mDayMissionList = StructReader.ReadsDayMissionArray(b).ToList());
		Table("Appellation", b => AppellationAy = ToDic(StructReader.ReadsAppellationArray(b), x => x.ID));
		Table("TrainingWarrior", b => mTrainingDic = ToDic(StructReader.ReadsTrainingWarriorArray(b), x => (ushort)x.ID));
		Table("OfficeTanlent", b => OfficeTanlent = ToDic(StructReader.ReadsOfficeTanlentArray(b), x => x.ID));
		Table("ActTime", b => mActTimeList = StructReader.ReadsActTimeArray(b).ToList());
		Table("WorldMapTown", b => mWorldMapTownDic = ToDic(StructReader.ReadsWorldMapTownArray(b), x => x.SceneID));
		Table("TeachInfo", b => TeachInfoAy = ToDic(StructReader.ReadsTeachInfoArray(b), x => x.ID));
		Table("TeachStepInfo", b => mTeachStepDic = ToDic(StructReader.ReadsTeachStepInfoArray(b), x => x.ID));
		Table("LeaderType", b => mLeaderDic = ToDic(StructReader.ReadsLeaderTypeArray(b), x => x.ID));
		Table("FormationType", b => mFormationDic = ToDic(StructReader.ReadsFormationTypeArray(b), x => x.ID));
		Table("EquipmentSet", b => mEquipmentSetDic = ToDic(StructReader.ReadsEquipmentSetArray(b), x => x.ID));
		// Besides keeping the tips, this reader hands the new dictionary to NewHandBookSys.
		Table("TipType", b => { mTipDic = ToDic(StructReader.ReadsTipTypeArray(b), x => x.ID); Singleton<NewHandBookSys>.Inst.SetTipsData(mTipDic); });
		Table("LvUpGuideType", b => mLvUpGuideDic = ToDic(StructReader.ReadsLvUpGuideTypeArray(b), x => x.Lv));
		Table("Collection", ReadCollection);
		Table("MainBtnType", b => mMainBtnDic = ToDic(StructReader.ReadsMainBtnTypeArray(b), x => x.Idx));
		// Sorted by Sort once here, so GetClassSkill(byte) returns a class's skills in that order.
		Table("ClassSkill", b => mClassSkillList = StructReader.ReadsClassSkillArray(b).OrderBy(x => x.Sort).ToList());
		Table("CardType", b => mCardDic = ToDic(StructReader.ReadsCardTypeArray(b), x => x.Index));
		Table("CardCombin", b => mCardCombinDic = ToDic(StructReader.ReadsCardCombinArray(b), x => x.Index));
		Table("CardSocre", b => mCardSocreList = StructReader.ReadsCardSocreArray(b).ToList());
		Table("WarriorStar", b => mStarDic = ToDic(StructReader.ReadsWarriorStarArray(b), x => x.ID));
		Table("WarriorSupport", b => mWarriorSupportDic = ToDic(StructReader.ReadsWarriorSupportArray(b), x => x.ID));
		Table("CashFlowData", b => CashFlowDataDic = ToDic(StructReader.ReadsCashFlowDataArray(b), x => x.Idx));
		Table("PickingType", b => mPickingDic = ToDic(StructReader.ReadsPickingTypeArray(b), x => x.Index));
		Table("BingoItemType", b => mBingoDic = ToDic(StructReader.ReadsBingoItemTypeArray(b), x => x.Idx));
		Table("EventStorage", ReadEvent);
		Table("Talk", b => mTalkDic = ToDic(StructReader.ReadsTalkArray(b), x => x.ID));
		Table("MapBlockType", b => mMapBlockDic = ToDic(StructReader.ReadsMapBlockTypeArray(b), x => x.BlockNo));
		Table("SceneObjType", b => mSceneObjDic = ToDic(StructReader.ReadsSceneObjTypeArray(b), x => x.ID));
		// ReddotInfo keeps nothing in this class; its rows go straight to ReddotSys.
		Table("ReddotInfo", b => Singleton<ReddotSys>.Inst.SetReddotInfo(StructReader.ReadsReddotInfoArray(b).ToList()));
	}

	private void Table(string name, Action<byte[]> read)
	{
		mTables.Add(new KeyValuePair<string, Action<byte[]>>(name, read));
	}

	/// <summary>
	/// Rows by key; of two rows with one key the first is kept.
	/// </summary>
	private static Dictionary<TKey, TValue> ToDic<TKey, TValue>(TValue[] rows, Func<TValue, TKey> key)
	{
		// An empty row array gives an empty dictionary, which still replaces the old table.
		Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();
		for (int i = 0; i < rows.Length; ++i)
		{
			TKey k = key(rows[i]);
			if (!dic.ContainsKey(k))
				dic.Add(k, rows[i]);
		}
		return dic;
	}

	/// <summary>
	/// Fetches every table from the data server and reads it, then the notice. A table that
	/// fails to load or to read is logged and left empty; the rest still load.
	/// </summary>
	public IEnumerator LoadData()
	{
		// Reset first, so a second LoadData starts progress from zero and reports not ready until
		// it ends.
		mDataReady = false;
		mLoadProgress = 0f;
		mDataSize = 0;

		// One RMSBytes buffer serves every fetch; clearing it after each table keeps one table's
		// bytes from being read as the next table's.
		RMSBytes rb = new RMSBytes();
		for (int i = 0; i < mTables.Count; ++i)
		{
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadData(mTables[i].Key, rb)).coroutine;

			// A null buffer means nothing arrived. The reader is skipped and the table keeps what
			// it held before, which is the empty initial collection on first load.
			if (rb.data != null)
			{
				try
				{
					// A reader that assigns a finished dictionary leaves the old one in place if
					// it throws. ReadPortal and the other storage readers replace their dictionary
					// first, so a throw leaves a partly filled one.
					mTables[i].Value(rb.data);
					// Counted only after a successful read; the notice's bytes are never added.
					mDataSize += rb.data.Length;
				}
				catch (Exception e)
				{
					D.error(string.Format("GData.LoadData {0} : {1}", mTables[i].Key, e.Message));
				}
			}
			rb.Clear();

			// The notice counts as one extra step. With the 74 tables listed in Init, the last
			// table brings progress to 74/75, about 0.987, and only the end of the method sets 1.
			mLoadProgress = (float)(i + 1) / (mTables.Count + 1);
		}

		// The notice is a shared text file: a JSON list of notices.
		yield return CoroutineMgr.StartCoroutineEx(RMS.LoadData("Notice", rb, true)).coroutine;
		if (rb.data != null)
		{
			try
			{
				// Decoded as UTF-8, with any U+FEFF byte-order mark stripped from both ends before
				// parsing.
				NoticeList = JsonConvert.DeserializeObject<List<sNotice>>(System.Text.Encoding.UTF8.GetString(rb.data).Trim('\uFEFF'));
			}
			catch (Exception e)
			{
				D.error("GData.LoadData Notice : " + e.Message);
			}
		}
		rb.Clear();

		// Set even when some tables failed, so IsDataReady means the load finished, not that every
		// table loaded.
		mLoadProgress = 1f;
		mDataReady = true;
	}

	private void ReadPortal(byte[] b)
	{
		// Each storage row becomes an sPortal; the first row of an ID wins.
		sPortalStorage[] rows = StructReader.ReadsPortalStorageArray(b);
		mPortalDic = new Dictionary<ushort, sPortal>();
		for (int i = 0; i < rows.Length; ++i)
		{
			if (!mPortalDic.ContainsKey(rows[i].ID))
				mPortalDic.Add(rows[i].ID, new sPortal(ref rows[i]));
		}
	}

	private void ReadMission(byte[] b)
	{
		sMissionStorage[] rows = StructReader.ReadsMissionStorageArray(b);
		mMissionDic = new Dictionary<ushort, Mission>();
		for (int i = 0; i < rows.Length; ++i)
		{
			// Missions are keyed by their condition's FlagID, not by a row ID, and GetMissionData
			// takes that flag.
			if (!mMissionDic.ContainsKey(rows[i].conditionData.FlagID))
				mMissionDic.Add(rows[i].conditionData.FlagID, new Mission(ref rows[i]));
		}
	}

	/// <summary>
	/// Each diary row puts one mission in its chapter, in the main or the country list by the
	/// mission's kind. Read after the missions.
	/// </summary>
	private void ReadDiary(byte[] b)
	{
		DiaryStorage[] rows = StructReader.ReadDiaryStorageArray(b);
		DiaryAy = new Dictionary<byte, Diary>();
		for (int i = 0; i < rows.Length; ++i)
		{
			Diary diary;
			if (!DiaryAy.TryGetValue(rows[i].Chapter, out diary))
			{
				diary = new Diary(true);
				diary.Chapter = rows[i].Chapter;
				DiaryAy.Add(rows[i].Chapter, diary);
			}

			// Each row's ID is looked up as a mission flag; any kind other than Country goes to
			// MainList.
			if (GetMissionData(rows[i].ID).conditionData.Kind == EMission.Country)
				diary.CountryList.Add(rows[i].ID);
			else
				diary.MainList.Add(rows[i].ID);
		}
	}

	private void ReadTweenPlay(byte[] b)
	{
		sTweendPlayStorage[] rows = StructReader.ReadsTweendPlayStorageArray(b);
		mTweenPlayDic = new Dictionary<ushort, sTweenPlay>();
		for (int i = 0; i < rows.Length; ++i)
		{
			// Same first-row-wins keying by PlayID as the other storage readers; ReadEvent does
			// the same by EventID.
			if (!mTweenPlayDic.ContainsKey(rows[i].PlayID))
				mTweenPlayDic.Add(rows[i].PlayID, new sTweenPlay(ref rows[i]));
		}
	}

	/// <summary>
	/// Collections by the scene they are found in.
	/// </summary>
	private void ReadCollection(byte[] b)
	{
		sCollection[] rows = StructReader.ReadsCollectionArray(b);
		CollectionAy = new Dictionary<ushort, List<sCollection>>();
		for (int i = 0; i < rows.Length; ++i)
		{
			// Rows sharing a SceneNo are appended in table order; no duplicates are dropped here.
			if (!CollectionAy.ContainsKey(rows[i].SceneNo))
				CollectionAy.Add(rows[i].SceneNo, new List<sCollection>());
			CollectionAy[rows[i].SceneNo].Add(rows[i]);
		}
	}

	private void ReadEvent(byte[] b)
	{
		sEventStorage[] rows = StructReader.ReadsEventStorageArray(b);
		mEventDic = new Dictionary<int, sEvent>();
		for (int i = 0; i < rows.Length; ++i)
		{
			if (!mEventDic.ContainsKey(rows[i].EventID))
				mEventDic.Add(rows[i].EventID, new sEvent(ref rows[i]));
		}
	}

	/// <summary>
	/// Picks the floors of the scene about to be entered.
	/// </summary>
	public IEnumerator LoadStageData(ushort sceneID)
	{
		// Rebuilt on every call, so the previous scene's floors are dropped; floors are keyed by
		// SceneIndex, and the first row wins.
		mFloorDic = new Dictionary<ushort, sFloor>();
		for (int i = 0; i < mFloorAy.Length; ++i)
		{
			if (mFloorAy[i].SceneID == sceneID && !mFloorDic.ContainsKey(mFloorAy[i].SceneIndex))
				mFloorDic.Add(mFloorAy[i].SceneIndex, mFloorAy[i]);
		}
		// All the work is done before this yield, in the coroutine's first step.
		yield return null;
	}

	/// <summary>
	/// Returns the live dictionary, which the next LoadStageData replaces.
	/// </summary>
	public Dictionary<ushort, sFloor> GetFloorDic()
	{
		return mFloorDic;
	}

	// 伺服器時間 -------------------------------------------------------------

	/// <summary>
	/// Takes the time the server sent; the clock runs on from it.
	/// </summary>
	public void SetServerTime(DateTime serverTime)
	{
		mServerBaseTime = serverTime;
		// realtimeSinceStartup keeps counting while Time.timeScale is 0, so a paused game does not
		// slow the clock.
		mServerBaseRealTime = Time.realtimeSinceStartup;
		mServerDateTime = serverTime;
	}

	public void UpdateServerTime()
	{
		// ServerDateTime only moves when this runs. For example, if the server sent 12:00:00 at
		// realtime 100, a call at realtime 160 gives 12:01:00.
		mServerDateTime = mServerBaseTime.AddSeconds(Time.realtimeSinceStartup - mServerBaseRealTime);
	}

	// 查詢 -----------------------------------------------------------------

	private static TValue Find<TKey, TValue>(Dictionary<TKey, TValue> dic, TKey key)
	{
		// Returns the type's default when the key is absent: an all-default struct, or null for
		// class records such as Mission.
		TValue value;
		dic.TryGetValue(key, out value);
		return value;
	}

	public sSceneType GetSceneData(ushort id) { return Find(mSceneDic, id); }
	public sSceneLimit GetSceneLimit(uint id) { return Find(mSceneLimitDic, id); }
	public sWarriorType GetWarriorData(ushort id) { return Find(mWarriorDic, id); }
	/// <summary>
	/// Getters like this return the live table, so callers see later reloads and writes and can
	/// change it themselves.
	/// </summary>
	public Dictionary<ushort, sWarriorType> GetWarriorDataAy() { return mWarriorDic; }
	public sSkillType GetSkillData(ushort id) { return Find(mSkillDic, id); }
	public sShareEffect GetSkillEffectData(ushort id) { return Find(mSkillEffectDic, id); }
	/// <summary>
	/// The int id is cast to ushort without a check, so 65537 looks up item 1.
	/// </summary>
	public sItemType GetItemType(int id) { return Find(mItemDic, (ushort)id); }
	public bool TryGetItemType(int id, out sItemType itemType) { return mItemDic.TryGetValue((ushort)id, out itemType); }
	/// <summary>
	/// A new list on every call; changing it does not touch the table.
	/// </summary>
	public List<sItemType> GetItemTypeList() { return mItemDic.Values.ToList(); }
	public sPrizeType GetPrize(ushort id)
	{
		// An unused prize slot (id 0, or no row) is a prize of blank rewards: callers read its Reward array.
		sPrizeType prize;
		return mPrizeDic.TryGetValue(id, out prize) ? prize : new sPrizeType(true);
	}
	public sNpcBasic GetNpcBasicData(ushort id) { return Find(mNpcBasicDic, id); }
	public sClientGrow GetNpcGrowData(ushort sceneIndex) { return Find(mNpcGrowDic, sceneIndex); }
	public sSimpleAppearanceData GetSimpleAppearanceData(ushort id) { return Find(mAppearanceDic, id); }
	public sBattleStageType GetBattleStageType(ushort id) { return Find(mBattleStageDic, id); }
	public sPortal GetPortal(ushort id) { return Find(mPortalDic, id); }
	/// <summary>
	/// A missing flag gives null, which GetMissionName tests for.
	/// </summary>
	public Mission GetMissionData(ushort flagID) { return Find(mMissionDic, flagID); }
	public sChapterBase GetChapterBase(uint id) { return Find(ChapterBaseAy, id); }
	public sChapterStage GetsChapterStage(uint id) { return Find(ChapterStageAy, id); }
	public sNpcValue GetNpcValueData(ushort id) { return Find(mNpcValueDic, id); }
	public sClassRate GetClassRateData(ushort job) { return Find(mClassRateDic, job); }
	public sAttrValue GetAttrValueData(ushort id) { return Find(mAttrValueDic, id); }
	public sPrestigeExpType GetPrestigeExpData(ushort lv) { return Find(mPrestigeExpDic, lv); }
	public sSeekWarrior GetSeekWarriorData(ushort id) { return Find(mSeekWarriorDic, id); }
	public int GetSeekWarriorDataCount() { return mSeekWarriorDic.Count; }
	public sLoadingWarrior GetLoadingWarriorData(ushort id) { return Find(mLoadingWarriorDic, id); }
	/// <summary>
	/// A fresh array of the keys on every call.
	/// </summary>
	public ushort[] GetLoadingWarriorDataKeys() { return mLoadingWarriorDic.Keys.ToArray(); }
	public sBattleOrder GetBattleOrder(uint id) { return Find(mBattleOrderDic, id); }
	public sShowEffect GetShowEffectData(ushort id) { return Find(mShowEffectDic, id); }
	public sRandomValue GetRandomValue(ushort id) { return Find(mRandomValueDic, id); }
	public sStore GetStore(ushort id) { return Find(mStoreDic, id); }
	public List<sStore> GetStoreList() { return mStoreDic.Values.ToList(); }
	public sDirtyWord GetDirtyWord(ushort id) { return Find(mDirtyWordDic, id); }
	public int GetDirtyWordCount() { return mDirtyWordDic.Count; }
	public sAchievement GetArchID(ushort id) { return Find(mAchievementDic, id); }
	public Dictionary<ushort, sAchievement> GetArchDic() { return mAchievementDic; }
	public sTweenPlay GetTweenPlay(ushort id) { return Find(mTweenPlayDic, id); }
	/// <summary>
	/// The first row of that level, or a default row when none matches.
	/// </summary>
	public sGrowItem GetGrowItem(byte lv) { return mGrowItemList.FirstOrDefault(x => x.Lv == lv); }
	public List<sGrowItem> GetGrowItemAy() { return mGrowItemList; }
	public sDungeon GetDungeon(uint id) { return Find(DungeonAy, id); }
	public sCelebrationType GetCelebrationData(byte id) { return Find(mCelebrationDic, id); }
	public Dictionary<byte, sCelebrationType> GetCelebrationDataDy { get { return mCelebrationDic; } }
	public sRankType GetRankData(ushort id) { return Find(mRankDic, id); }
	public sBuffType GetBuffData(ushort id) { return Find(mBuffDic, id); }
	public sCompoundItem GetCompoundItemData(ushort id) { return Find(mCompoundItemDic, id); }
	public List<sCompoundItem> GetCompoundItemList() { return mCompoundItemDic.Values.ToList(); }
	public sTiesType GetTiesData(ushort id) { return Find(mTiesDic, id); }
	public Dictionary<ushort, sTiesType> GetTiesDataAy() { return mTiesDic; }
	public sActData GetActData(ushort idx) { return Find(mActDataDic, idx); }
	/// <summary>
	/// The live dictionary that LoadServerActData writes into.
	/// </summary>
	public Dictionary<ushort, sActData> GetActData() { return mActDataDic; }
	public sActPrize GetActPrize(ushort id) { return Find(mActPrizeDic, id); }
	public sAppellation GetAppAI(ushort id) { return Find(AppellationAy, id); }
	public sTrainingWarrior GetTrainingData(ushort id) { return Find(mTrainingDic, id); }
	public sOfficeTanlent GetTanlentData(ushort id) { return Find(OfficeTanlent, id); }
	public Dictionary<ushort, sWorldMapTown> GetFirstWorldMapTownDic() { return mWorldMapTownDic; }
	public sTeachInfo GetTeachInfo(ushort id) { return Find(TeachInfoAy, id); }
	public sTeachStepInfo GetTeachStepInfo(ushort id) { return Find(mTeachStepDic, id); }
	public sLeaderType GetLeaderData(ushort id) { return Find(mLeaderDic, id); }
	public List<sLeaderType> GetLeaderList() { return mLeaderDic.Values.ToList(); }
	public sFormationType GetFormationData(byte id) { return Find(mFormationDic, id); }
	public sTipType GetTipInfo(int id) { return Find(mTipDic, (ushort)id); }
	public sLvUpGuideType GetLvUpGuideInfo(ushort lv) { return Find(mLvUpGuideDic, lv); }
	public sMainBtnType GetMainBtn(byte idx) { return Find(mMainBtnDic, idx); }
	public sCardType GetCardData(byte idx) { return Find(mCardDic, idx); }
	public Dictionary<byte, sCardType> GetCardData() { return mCardDic; }
	public sCardCombin GetCardCombin(byte idx) { return Find(mCardCombinDic, idx); }
	public Dictionary<byte, sCardCombin> GetCardCombin() { return mCardCombinDic; }
	/// <summary>
	/// Checks the range itself, so -1 or Count gives the default row instead of throwing.
	/// </summary>
	public sCardSocre GetCardSocre(int index) { return index >= 0 && index < mCardSocreList.Count ? mCardSocreList[index] : default(sCardSocre); }
	public List<sCardSocre> GetCardSocre() { return mCardSocreList; }
	public sWarriorSupport GetWarriorSupportData(byte id) { return Find(mWarriorSupportDic, id); }
	public sPickingType GetPicking(ushort index) { return Find(mPickingDic, index); }
	public sBingoItemType GetBingoData(byte idx) { return Find(mBingoDic, idx); }
	public sEvent GetEvent(int eventID) { return Find(mEventDic, eventID); }
	public sTalk GetTalk(uint id) { return Find(mTalkDic, id); }
	public sMapBlockType GetMapBlockData(ushort blockNo) { return Find(mMapBlockDic, blockNo); }
	public Dictionary<ushort, sMapBlockType> GetMapBlockList() { return mMapBlockDic; }
	public Dictionary<ushort, sSceneObjType> GetSceneObjList() { return mSceneObjDic; }
	public sAniDataInfo GetAniTimeInfo(int animatorID) { return Find(mAniInfoDic, animatorID); }

	public bool GetCashFlowData(ushort idx, ref sCashFlowData data)
	{
		// Tested before the cast, so idx 300 gives false instead of wrapping to key 44.
		if (idx > byte.MaxValue)
			return false;
		return CashFlowDataDic.TryGetValue((byte)idx, out data);
	}

	public bool GetEquipmentSet(ushort id, ref sEquipmentSet data)
	{
		// On false, TryGetValue sets data to its default value, overwriting whatever the caller
		// passed in.
		return mEquipmentSetDic.TryGetValue(id, out data);
	}

	/// <summary>
	/// The text of a kind of base string: the kind's first text id plus the given number.
	/// </summary>
	public string GetBstring(EBstringKind kind, uint id)
	{
		uint baseID;
		// An unknown kind gives an empty string without asking GText.
		if (!mBstringDic.TryGetValue(kind, out baseID))
			return string.Empty;
		// For example, a kind whose base is 5000 with id 3 reads text 5003.
		return GText.Get(baseID + id);
	}

	public string GetMissionName(ushort flagID)
	{
		Mission mission = GetMissionData(flagID);
		if (mission == null)
			return string.Empty;
		// TitleID is cast to uint for GText.
		return GText.Get((uint)mission.conditionData.TitleID);
	}

	/// <summary>
	/// The diary chapter whose list of the kind holds the mission; 0 when none does.
	/// </summary>
	public byte GetDiaryChapter(EMission kind, ushort flagID)
	{
		// Chapters are walked in the dictionary's order and the first match wins, so a flag filed
		// in two chapters returns only one of them.
		foreach (KeyValuePair<byte, Diary> item in DiaryAy)
		{
			List<ushort> list = kind == EMission.Country ? item.Value.CountryList : item.Value.MainList;
			if (list.Contains(flagID))
				return item.Key;
		}
		return 0;
	}

	/// <summary>
	/// A chapter base row without chapter and stage is a rank's header.
	/// </summary>
	public bool CheckChapterBaseIsRank(uint id)
	{
		sChapterBase data;
		// An unknown id is never treated as a header.
		return ChapterBaseAy.TryGetValue(id, out data) && data.Chapter == 0 && data.Stage == 0;
	}

	public bool CheckStagePass(uint stageID)
	{
		sChapterStage stage;
		return ChapterStageAy.TryGetValue(stageID, out stage) && Singleton<GPlayerData>.Inst.CheckStageAchieve(stage.PassFlag);
	}

	/// <summary>
	/// Number of stages of one chapter of a rank.
	/// </summary>
	public int GetLevelQuantity_SingleChapter(byte rank, byte chapter)
	{
		int count = 0;
		foreach (sChapterBase item in ChapterBaseAy.Values)
		{
			// Rows with Stage 0 are left out of the count.
			if (item.Rank == rank && item.Chapter == chapter && item.Stage != 0)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Clean-chapter prize of a difficulty (1 normal, 2 hard, 3 hell).
	/// </summary>
	public ushort GetCleanChapterPrizeID(uint cleanID, byte difficult)
	{
		// An unknown cleanID gives Find's default record; any difficulty outside 1 to 3 gives 0.
		sCleanChapterPrize prize = Find(mCleanChapterPrizeDic, cleanID);
		switch (difficult)
		{
			case 1: return prize.NormalPrize;
			case 2: return prize.HardPrize;
			case 3: return prize.HellPrize;
		}
		return 0;
	}

	public ushort GetCleanChapterPrizeFlagID(uint cleanID, byte difficult)
	{
		sCleanChapterPrize prize = Find(mCleanChapterPrizeDic, cleanID);
		switch (difficult)
		{
			case 1: return prize.NormalPrizeFlagID;
			case 2: return prize.HardPrizedFlagID;
			case 3: return prize.HellPrizeFlagID;
		}
		return 0;
	}

	/// <summary>
	/// A dungeon is open when it has no open flag or the player holds it.
	/// </summary>
	public bool CheckDungeonOpenFlag(uint id)
	{
		sDungeon dungeon;
		if (!DungeonAy.TryGetValue(id, out dungeon))
			return false;
		// Dymflag 0 means no flag is needed; otherwise the player's flags decide.
		return dungeon.Dymflag == 0 || Singleton<GPlayerData>.Inst.CheckFlagAy(dungeon.Dymflag);
	}

	public sLandMine GetLandMine(ushort sceneID, ushort blockNo)
	{
		// Matches both scene and block; with no match the default sLandMine comes back.
		return mLandMineList.FirstOrDefault(x => x.SceneID == sceneID && x.BlockNo == blockNo);
	}

	/// <summary>
	/// Seek row of a warrior in an area.
	/// </summary>
	public ushort GetSeekWarriorID(byte kind, ushort warriorID)
	{
		// A linear scan over all seek rows; the first match in dictionary order is returned, or 0
		// when none matches.
		foreach (sSeekWarrior item in mSeekWarriorDic.Values)
		{
			if (item.Kind == kind && item.WarriorID == warriorID)
				return item.ID;
		}
		return 0;
	}

	/// <summary>
	/// Feeling a warrior of an area needs before joining.
	/// </summary>
	public ushort GetSeekWarriorFelling(byte kind, ushort warriorID)
	{
		// When no row matches, the lookup uses ID 0, which gives the empty record unless the table
		// holds a row with ID 0.
		return GetSeekWarriorData(GetSeekWarriorID(kind, warriorID)).LimitValue;
	}

	/// <summary>
	/// Flag that opens an area: the limit of the area's row without a warrior.
	/// </summary>
	public ushort GetSeekWarriorFlag(byte area)
	{
		foreach (sSeekWarrior item in mSeekWarriorDic.Values)
		{
			// The area's own row is the one with WarriorID 0; its LimitValue serves as the flag.
			if (item.Kind == area && item.WarriorID == 0)
				return item.LimitValue;
		}
		return 0;
	}

	/// <summary>
	/// Gift items a warrior's need takes: the gift items whose first value is of that kind.
	/// </summary>
	public List<ushort> GetGiftItemType(byte need)
	{
		// A new list on every call.
		List<ushort> list = new List<ushort>();
		foreach (sItemType item in mItemDic.Values)
		{
			// Items without BaseValueAy are skipped, and only the first base value's Kind is
			// compared.
			if (item.Kind == PubSys.ITEM_KIND_GIFT && item.BaseValueAy != null && item.BaseValueAy[0].Kind == need)
				list.Add(item.ID);
		}
		return list;
	}

	public List<sBattleNpcAI> GetNpcAiList(ushort group)
	{
		// Keeps the Index order set at load.
		return mNpcAIList.Where(x => x.AIGroup == group).ToList();
	}

	/// <summary>
	/// The skills of a class, in their order.
	/// </summary>
	public List<sClassSkill> GetClassSkill(byte classKind)
	{
		// Keeps the Sort order set at load.
		return mClassSkillList.Where(x => x.ClassKind == classKind).ToList();
	}

	public sClassSkill GetClassSkill(byte classKind, byte sort)
	{
		// A default row when the class has no skill at that sort.
		return mClassSkillList.FirstOrDefault(x => x.ClassKind == classKind && x.Sort == sort);
	}

	public List<sMainBtnType> GetMainBtnList(byte place)
	{
		// Ordered by PlaceOrder within the place.
		return mMainBtnDic.Values.Where(x => x.PlaceKind == place).OrderBy(x => x.PlaceOrder).ToList();
	}

	/// <summary>
	/// The first row of an activity.
	/// </summary>
	public sActData GetFirstActDataByID(int actID)
	{
		// Walks the dictionary's order, so "first" means first enumerated, not lowest Idx.
		foreach (sActData item in mActDataDic.Values)
		{
			if (item.ActID == actID)
				return item;
		}
		return default(sActData);
	}

	public sActTime GetFirstActTimeByID(int actID)
	{
		// Follows the table order of mActTimeList.
		return mActTimeList.FirstOrDefault(x => x.ActID == actID);
	}

	// Daily, weekly and monthly missions by their type 1, 2, 3.
	public List<sDayMission> GetDayMissionList() { return mDayMissionList.Where(x => x.Type == 1).ToList(); }
	/// <summary>
	/// Each call filters the full list again and returns a new list.
	/// </summary>
	public List<sDayMission> GetWeekMissionList() { return mDayMissionList.Where(x => x.Type == 2).ToList(); }
	public List<sDayMission> GetMonthMissionList() { return mDayMissionList.Where(x => x.Type == 3).ToList(); }
	// A mission row of any type by its ID (a link's target: Movement, MovementID, Parameter).
	public sDayMission GetDayMission(ushort id) { return mDayMissionList.FirstOrDefault(x => x.ID == id); }

	/// <summary>
	/// Star data of a warrior's rank, and of the next rank.
	/// </summary>
	public sWarriorStar GetStarData(sSaveMan man) { return Find(mStarDic, man.Rank); }
	/// <summary>
	/// Rank + 1 is cast to byte, so a rank of 255 looks up 0.
	/// </summary>
	public sWarriorStar GetNextStarData(sSaveMan man) { return Find(mStarDic, (byte)(man.Rank + 1)); }

	// 伺服器改寫的活動資料 ----------------------------------------------------

	public void LoadServerActData(sActData data)
	{
		// Indexer assignment replaces the row with that key or adds it, unlike ToDic, which keeps
		// the first. A later LoadData replaces the whole table and drops these rows.
		mActDataDic[data.Idx] = data;
	}

	public void LoadServerActPrize(sActPrize data)
	{
		mActPrizeDic[data.ID] = data;
	}

	public void LoadServerPrize(sPrizeType data)
	{
		// From now on GetPrize returns this row for its ID.
		mPrizeDic[data.ID] = data;
	}
}
