/*
 * Plain value-type records shared across gameplay and UI: battle stats and results, items, skills,
 * missions, pathfinding targets, scenes, portals, servers and account data. The structs hold
 * fields only, with no methods. Those marked Serializable can be serialized by Unity. Array and
 * List fields are references, so copying a struct shares them, and they stay null until assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	/// <summary>
	/// One guild notable: a SubKind, a rank and the member's ManID.
	/// </summary>
	public struct GuilCelebrity
	{
		public ushort SubKind;
		public byte Rank;
		public uint ManID;
	}

	/// <summary>
	/// Kind and Value pair for an AI request entry.
	/// </summary>
	[Serializable]
	public struct sAIRequest
	{
		public byte Kind;
		public ushort Value;
	}

	/// <summary>
	/// Support assignment for a ManID: disk index, color, area and an EndTime.
	/// </summary>
	public struct sActSupport
	{
		public uint ManID;
		public byte mDiskIdx;
		public byte mColr;
		public byte mArea;
		public DateTime EndTime;
	}

	/// <summary>
	/// One transport disk option. Every field is a byte, so each value is capped at 255.
	/// </summary>
	public struct sActTransDisk
	{
		public byte mColor;
		public byte mLimti;
		public byte mArea;
		public byte mTime;
		public byte mTalkNo;
	}

	public struct sActTransport
	{
		public byte SelectIdx;
		/// <summary>
		/// This array is null in a default sActTransport and must be allocated before indexing.
		/// </summary>
		[myatt(3)] public sActTransDisk[] sActTransDiskAy;
		public ushort WarriorIdx;
		public DateTime EndTime;
	}

	/// <summary>
	/// Kind and Value pair for an added attribute, the same shape as sAIRequest and sFeatures.
	/// </summary>
	[Serializable]
	public struct sAddAttr
	{
		public byte Kind;
		public ushort Value;
	}

	/// <summary>
	/// Hit count for one animation ID.
	/// </summary>
	public struct sAniHitNum
	{
		public byte AniID;
		public byte Num;
	}

	/// <summary>
	/// Base character record: kept account data, ManID, sex, name and a tempAy byte array.
	/// </summary>
	[Serializable]
	public struct sBaseType
	{
		public sKeepData KeepData;
		public uint ManID;
		public byte Sex;
		public string Name;
		public byte[] tempAy;
	}

	/// <summary>
	/// A kind with ushort upper and lower bounds.
	/// </summary>
	[Serializable]
	public struct sBaseValue
	{
		public byte Kind;
		public ushort UpBound;
		public ushort DnBound;
	}

	/// <summary>
	/// Unsigned battle stats. Attack, MagicAtk, Hp and Defense are uint and the rest are narrower,
	/// so none can hold a negative value, unlike sExAtrr.
	/// </summary>
	public struct sBattleAtrr
	{
		public uint Attack;
		public uint MagicAtk;
		public ushort Heal;
		public uint Hp;
		public uint Defense;
		public ushort Speed;
		public ushort Hit;
		public ushort Dodge;
		public byte AtkBack;
		public byte Guard;
		public ushort GuardValue;
		public ushort IncDamage;
		public ushort DecDamage;
		public ushort BuffHit;
		public ushort BuffDodge;
		public ushort BreakValue;
		public ushort BreakAdd;
		public ushort ArmorValue;
		public ushort ArmorDec;
		public ushort SpAdd;
		public ushort InitAction;
		public byte Relation;
		public byte UniteRate;
	}

	/// <summary>
	/// A BatBody paired with a display kind byte.
	/// </summary>
	public struct sBattleBodyShow
	{
		public BatBody Body;
		public byte Kind;
	}

	/// <summary>
	/// Battle train entry: name number, icon name, UI ID and a TrainClick callback.
	/// </summary>
	public struct sBattleTrain
	{
		public uint NameNo;
		public string IconName;
		public ushort UIID;
		public TrainClick Click;
	}

	/// <summary>
	/// A buff on a unit: its type, level, attacker CID and WID, totals and CD.
	/// </summary>
	public struct sBuffInfo
	{
		public sBuffType Buff;
		public ushort Lv;
		public byte AtkCID;
		public byte AtkWID;
		public sTotalInfo Total;
		public ushort CD;
	}

	/// <summary>
	/// Chapter with name and reward fields and a List of stages. Stage is null until a list is
	/// created.
	/// </summary>
	public struct sChapter
	{
		public byte Chapter;
		public uint ChapterName;
		public ushort RewardNo;
		public ushort RewardFlag;
		public uint ChapterBaseID;
		public List<sStage> Stage;
	}

	/// <summary>
	/// Groups a list of chapters under one rank base.
	/// </summary>
	public struct sChapterArrange
	{
		public sRankBase Rank;
		public List<sChapter> Chapter;
	}

	/// <summary>
	/// Wraps one link string.
	/// </summary>
	public struct sCheckDomain
	{
		public string Link;
	}

	/// <summary>
	/// Placement data for a scene device: scene and NPC, version, nation, event ID, start and end
	/// positions, facing, map display, scale, idle, reset and trigger settings.
	/// </summary>
	[Serializable]
	public struct sClientDevice
	{
		public ushort SceneIndex;
		public ushort NpcID;
		public byte Version;
		public byte Nation;
		public byte Open;
		public uint EventID;
		public ushort SceneID;
		public sPosition InitPos;
		public sPosition EndingPos;
		public ushort FaceDirection;
		public byte MapShowMode;
		public uint NameID;
		public uint TitleID;
		public ushort ScalePercent;
		public byte IdlePlay;
		public byte ResetMode;
		public byte ResetTime;
		public byte isTrigger;
		public byte DefaultAppear;
	}

	/// <summary>
	/// Wraps one DateTime count point.
	/// </summary>
	public struct sCountTime
	{
		public DateTime countTime;
	}

	/// <summary>
	/// Result for one defender of an action: CID and WID, defense and hurt types, catch kind, HP
	/// and SP, damage and heal amounts with their counts, and effects.
	/// </summary>
	public struct sDefInfo
	{
		public byte CID;
		public byte WID;
		public EDefType DefType;
		public EHurtType HurtType;
		public ECatchKind CatchKind;
		public uint DefHp;
		public ushort DefSp;
		public uint Dmg;
		public uint Heal;
		public int DmgNum;
		public int HealNum;
		/// <summary>
		/// Null by default, so create the list before adding effects.
		/// </summary>
		public List<EffectInfo> EffectAy;
	}

	/// <summary>
	/// One device action: kind, existence and collider bytes, effect ID and duration.
	/// </summary>
	public struct sDeviceAction
	{
		public byte actKind;
		public byte exists;
		public byte colliderExists;
		public ushort effectid;
		public ushort duration;
	}

	/// <summary>
	/// A dynamic flag and the operation applied to it.
	/// </summary>
	public struct sDynamicNotify
	{
		public sDynamicFlag sDyn;
		public EFlagOperation sOpt;
	}

	/// <summary>
	/// Card feeding record: item and warrior IDs, card index, a Now and Max pair, experience, genre
	/// and AddRate.
	/// </summary>
	public struct sEatCard
	{
		public ushort ItemIdx;
		public ushort ItemID;
		public byte CardIdx;
		public ushort WarriorID;
		public byte Now;
		public byte Max;
		public ushort Exp;
		public byte Genre;
		public ushort AddRate;
	}

	/// <summary>
	/// A set ID with a count byte.
	/// </summary>
	public struct sEquipSetTemp
	{
		public ushort ID;
		public byte Count;
	}

	public struct sEquipSpValue
	{
		public ushort ABreak;
		public ushort APoint;
	}

	/// <summary>
	/// Two Kind and Value bonus pairs for an equipment set.
	/// </summary>
	public struct sEquipmentSetValue
	{
		public byte Kind01;
		public ushort Value01;
		public byte Kind02;
		public ushort Value02;
	}

	/// <summary>
	/// Signed counterpart of sBattleAtrr with Sp and ActionValue added. Int fields allow negative
	/// values such as Speed -20.
	/// </summary>
	public struct sExAtrr
	{
		public int Attack;
		public int MagicAtk;
		public int Heal;
		public int Hp;
		public int Defense;
		public int Speed;
		public int Hit;
		public int Dodge;
		public int AtkBack;
		public int Guard;
		public int GuardValue;
		public int IncDamage;
		public int DecDamage;
		public int BuffHit;
		public int BuffDodge;
		public int BreakValue;
		public int BreakAdd;
		public int ArmorValue;
		public int ArmorDec;
		public int Sp;
		public int SpAdd;
		public int ActionValue;
		public int InitAction;
		public int Relation;
		public int UniteRate;
	}

	/// <summary>
	/// Signed counterpart of sProperty's five ushort stats.
	/// </summary>
	public struct sExProperty
	{
		public int STR;
		public int INT;
		public int LED;
		public int POL;
		public int SEP;
	}

	[Serializable]
	public struct sFeatures
	{
		public byte Kind;
		public ushort Value;
	}

	/// <summary>
	/// A ushort flag ID with the operation applied to it.
	/// </summary>
	public struct sFlagNotify
	{
		public ushort Flag;
		public EFlagOperation sOpt;
	}

	/// <summary>
	/// Floor entry keyed by event ID, with two sPosition values LT and RB and a default visibility
	/// byte.
	/// </summary>
	public struct sFloorProtocol
	{
		public uint EventID;
		public sPosition LT;
		public sPosition RB;
		public byte defaultVisible;
	}

	/// <summary>
	/// Two uint gold amounts, Real and Fake, kept separately.
	/// </summary>
	public struct sGoldMoney
	{
		public uint Real;
		public uint Fake;
	}

	/// <summary>
	/// Serializable UI references for a warrior head icon: background, portrait and tick images,
	/// and the head object.
	/// </summary>
	[Serializable]
	public struct sHeadIcon
	{
		public Image Image_WarriorBg;
		public Image Image_WarriorHead;
		public Image Image_Tick;
		public GameObject Obj_Head;
	}

	/// <summary>
	/// ID and level pair, both ushort.
	/// </summary>
	[Serializable]
	public struct sId2nLv
	{
		public ushort Id;
		public ushort Lv;
	}

	/// <summary>
	/// Account data kept per character: lock flags, long time values, login IP, gold, FBID, a flag
	/// byte and a tempAy buffer.
	/// </summary>
	[Serializable]
	public struct sKeepData
	{
		public string Account;
		public bool IsLockTalk;
		public bool IsLockMail;
		public long BronTime;
		public long LoginTime;
		public long LogoutTime;
		public long LockIDTime;
		public string LoginIP;
		public sGoldMoney GoldMoney;
		public string FBID;
		public byte Flag1;
		public byte[] tempAy;
	}

	/// <summary>
	/// Scene block with a rate and an sMineBattle array that is null until allocated.
	/// </summary>
	public struct sLandMine
	{
		public ushort SceneIndex;
		public ushort SceneID;
		public ushort BlockNo;
		public byte Rate;
		[myatt(3)] public sMineBattle[] sBattleAy;
	}

	/// <summary>
	/// A leaderboard player with its kind.
	/// </summary>
	public struct sLeaderMan
	{
		public sLeaderPlayer Player;
		public LeaderboardSys.ELeaderPlayerKind Kind;
	}

	/// <summary>
	/// Leaderboard title entry. Click takes (GameObject, ushort, bool), which fits Value1 and
	/// Value2.
	/// </summary>
	public struct sLeaderTitle
	{
		public ELeaderTitleKind TitleKind;
		public ushort Value1;
		public bool Value2;
		public string Name;
		public TitleClick Click;
	}

	/// <summary>
	/// Loading screen warrior: ID, texture ID and warrior ID.
	/// </summary>
	[Serializable]
	public struct sLoadingWarrior
	{
		public byte ID;
		public byte TexID;
		public ushort WarriorID;
	}

	/// <summary>
	/// Level and experience pair with a byte level, at most 255. sLv2nExp4 below uses a ushort
	/// level.
	/// </summary>
	public struct sLv1nExp4
	{
		public byte Lv;
		public uint Exp;
	}

	public struct sLv2nExp4
	{
		public ushort Lv;
		public uint Exp;
	}

	/// <summary>
	/// Opened function and teach number for a level-up.
	/// </summary>
	[Serializable]
	public struct sLvUpTeachType
	{
		public byte OpenFunction;
		public byte TeachNo;
	}

	/// <summary>
	/// Level, job and arms wrapped around a full sBattleAtrr.
	/// </summary>
	public struct sManAtrr
	{
		public ushort LV;
		public byte Job;
		public byte Arms;
		public sBattleAtrr Atrr;
	}

	/// <summary>
	/// A type rate with separate day and night battle IDs.
	/// </summary>
	public struct sMineBattle
	{
		public byte typeRate;
		public ushort DaySimpleBattleID;
		public ushort NightSimpleBattleID;
	}

	/// <summary>
	/// Prize item, amount and kind. sMissionPrizeFlag drops the kind.
	/// </summary>
	public struct sMissionPrize
	{
		public ushort ItemID;
		public uint Num;
		public byte Kind;
	}

	public struct sMissionPrizeFlag
	{
		public ushort ItemID;
		public uint Num;
	}

	/// <summary>
	/// MAX_STORY_NPC is a const, so all instances share it and it can be used as an attribute
	/// argument. StoryNpcCount is stored next to the array.
	/// </summary>
	public struct sMissionStepStorage
	{
		public const int MAX_STORY_NPC = 5;
		public sMissionStepData BaseData;
		public int StoryNpcCount;
		[myatt(MAX_STORY_NPC)] public sPathFindNpcStorage[] PathFindNpcAy;
	}

	/// <summary>
	/// Notice text with a language byte and a quick login flag.
	/// </summary>
	public struct sNotice
	{
		public byte Language;
		public bool QuickLogin;
		public string MSG;
	}

	/// <summary>
	/// NPC skill ID with message time and message number.
	/// </summary>
	[Serializable]
	public struct sNpcSkill
	{
		public ushort ID;
		public byte MsgTime;
		public uint MsgNo;
	}

	/// <summary>
	/// Pathfinding target: prompt number, scene, integer X and Y, search kind, scene index and HUD
	/// direction.
	/// </summary>
	public struct sPathFindNpcStorage
	{
		public uint Prompt;
		public ushort SceneID;
		public int X;
		public int Y;
		public byte SearchKind;
		public ushort SceneIndex;
		public EMissionHUD Direction;
	}

	/// <summary>
	/// Three byte fields: rdPage, rdIndex and rdRange.
	/// </summary>
	[Serializable]
	public struct sPlayerRD
	{
		public byte rdPage;
		public byte rdIndex;
		public byte rdRange;
	}

	/// <summary>
	/// Portal index, prize and a flag for whether the move was selected.
	/// </summary>
	public struct sPortalData
	{
		public ushort portalIndex;
		public uint prize;
		public bool isSelectMove;
	}

	/// <summary>
	/// Portal with two scene and coordinate sets. The fields ending in _2 are the second set.
	/// </summary>
	public struct sPortalStorage
	{
		public ushort ID;
		public EPortalKind portalkind;
		public ushort SceneID;
		public int X;
		public int Y;
		public ushort SceneID_2;
		public int X_2;
		public int Y_2;
		public uint Facedirection;
		public byte SearchKind;
		public ushort SceneIndex;
	}

	/// <summary>
	/// A power byte with the next regeneration time stored as a double.
	/// </summary>
	public struct sPower
	{
		public byte power;
		public double nextRegenerationTime;
	}

	/// <summary>
	/// Per-level table row of prestige, experience, base values, Grow and PkExp.
	/// </summary>
	[Serializable]
	public struct sPrestigeExpType
	{
		public ushort Level;
		public uint Prestige;
		public uint Exp;
		public uint PrestigeBase;
		public uint ExpBase;
		public uint CoinBase;
		public uint Grow;
		public uint PkExp;
	}

	/// <summary>
	/// Five ushort stats. sExProperty is the signed counterpart.
	/// </summary>
	[Serializable]
	public struct sProperty
	{
		public ushort STR;
		public ushort INT;
		public ushort LED;
		public ushort POL;
		public ushort SEP;
	}

	/// <summary>
	/// A rank with its name number and chapter base ID.
	/// </summary>
	public struct sRankBase
	{
		public byte Rank;
		public uint RankName;
		public uint ChapterBaseID;
	}

	public struct sRankEffect
	{
		public byte Kind;
		public ushort Value;
	}

	/// <summary>
	/// An item ID with a byte count.
	/// </summary>
	public struct sRankItem
	{
		public ushort ID;
		public byte Num;
	}

	/// <summary>
	/// Entry limits and model settings for a scene ID.
	/// </summary>
	[Serializable]
	public struct sSceneLimit
	{
		public uint ID;
		public ushort LimitLv;
		public ushort LimitFlag;
		public byte PlayShow;
		public uint LimitValue;
		public byte CopyPeopleNum;
		public byte CopySceneNum;
		public byte ModelKind;
		public ushort Model1;
		public ushort Model2;
		public byte UseLightMove;
	}

	/// <summary>
	/// Server list entry: ID, kind, name and IP string.
	/// </summary>
	[Serializable]
	public struct sServer
	{
		public ushort ID;
		public byte Kind;
		public string Name;
		public string IP;
	}

	/// <summary>
	/// An ID with a flag for showing a point.
	/// </summary>
	public struct sSimpleActiveEventSequence
	{
		public ushort ID;
		public bool bShowPoint;
	}

	/// <summary>
	/// MAX_LOAD_SIMPLEBATTLEDATA is a private const 4, passed to myatt on BattleData.
	/// </summary>
	public struct sSimpleBattle
	{
		const int MAX_LOAD_SIMPLEBATTLEDATA = 4;
		public ushort BattleID;
		public uint EventID;
		[myatt(MAX_LOAD_SIMPLEBATTLEDATA)] public sSimplebattleData[] BattleData;
	}

	public struct sSimpleWarrior
	{
		public ushort ID;
		public byte EvoLv;
		public byte Rank;
	}

	public struct sSimplebattleData
	{
		public ushort NpcID;
		public ushort NpcValueID;
	}

	/// <summary>
	/// Skill state with byte MaxCD and NowCD, so both are within 0 to 255.
	/// </summary>
	public struct sSkillInfo
	{
		public ushort ID;
		public byte UseType;
		public ushort Lv;
		public byte MaxCD;
		public byte NowCD;
		public byte MsgTime;
		public uint MsgNo;
	}

	public struct sSkillLight
	{
		public ushort ID;
		public byte Space;
	}

	/// <summary>
	/// A stage number with name and stage numbers.
	/// </summary>
	public struct sStage
	{
		public byte Stage;
		public uint StageName;
		public uint StageNo;
	}

	/// <summary>
	/// Stage NPC with its value ID, dead event and combat stats.
	/// </summary>
	[Serializable]
	public struct sStageNpc
	{
		public ushort ID;
		public ushort NpcValueID;
		public uint DeadEvent;
		public uint Attack;
		public uint MagicAtk;
		public uint MaxHP;
		public uint Defense;
		public ushort Speed;
	}

	/// <summary>
	/// A date down to the hour, with Year as ushort.
	/// </summary>
	[Serializable]
	public struct sStoreTime
	{
		public ushort Year;
		public byte Month;
		public byte Day;
		public byte Hour;
	}

	/// <summary>
	/// Talent ID and level pair.
	/// </summary>
	public struct sTanlentRequire
	{
		public byte Id;
		public byte Lv;
	}

	public struct sTrainingPorp
	{
		public byte Kind;
		public byte Arrow;
	}

	/// <summary>
	/// Training warrior: ID, war type, an sTrainingPorp array and a Repair value.
	/// </summary>
	public struct sTrainingWarrior
	{
		public byte ID;
		public ushort WarType;
		[myatt(3)] public sTrainingPorp[] Porp;
		public ushort Repair;
	}

	/// <summary>
	/// TableSize is a private const 100, passed to myatt on mRow.
	/// </summary>
	public struct sTranferTableStorage
	{
		const int TableSize = 100;
		public ushort ID;
		[myatt(TableSize)] public ushort[] mRow;
	}

	/// <summary>
	/// Integer X, Y and Z, unlike the float fields of Vector3.
	/// </summary>
	[Serializable]
	public struct sTransformData
	{
		public int X;
		public int Y;
		public int Z;
	}

	/// <summary>
	/// A byte ID with a float time.
	/// </summary>
	public struct sTransitionTime
	{
		public byte ID;
		public float time;
	}

	/// <summary>
	/// UI event record: UID, an EUIAct and an action name.
	/// </summary>
	public struct sUIEvent
	{
		public int UID;
		public EUIAct Action;
		public string ActName;
	}

	/// <summary>
	/// Last and current positions for one ManID, so movement can be taken from their difference.
	/// </summary>
	public struct sUpdateMove
	{
		public uint manID;
		public Vector3 LastPos;
		public Vector3 CurrentPos;
	}

	/// <summary>
	/// Star level ID, Addition, and an sRankItem array that is null until allocated.
	/// </summary>
	public struct sWarriorStar
	{
		public byte ID;
		public ushort Addition;
		[myatt(4)] public sRankItem[] Item;
	}

	/// <summary>
	/// Support box entry: ID, rank and warrior index.
	/// </summary>
	public struct sWarriorSupportBox
	{
		public byte ID;
		public byte Rank;
		public byte WarIdx;
	}
}
