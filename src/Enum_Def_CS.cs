/// <summary>
/// Names the numeric codes the game passes around as C# enums: states, kinds, screen numbers, sale
/// ids and counters. Most declare byte as their underlying type, so their values fit 0..255.
/// Several reserve byte.MaxValue (255) for None, Empty or Error instead of 0. Many members are
/// aliases that share a value with an earlier member, so they compare equal, cannot both be case
/// labels in one switch, and Enum.ToString on that value may return either name. Enums with
/// look-alike member names do not always share numbering, so a cast between two of them keeps the
/// number but can change the meaning.
/// </summary>
public enum EActNumber : byte
{
    Idle = 0,
    Ready = 1,
    /// <summary>
    /// Act numbers do not follow EPlayAniType's numbering. Run is 2 here but 4 there, so
    /// (EPlayAniType)EActNumber.Run gives EPlayAniType.Weak. Going between the two needs a
    /// name-by-name mapping, not a cast.
    /// </summary>
    Run = 2,
    Chant = 3,
    Cast = 4,
    Jump = 5,
    Hit = 6,
    Dead = 7,
    Attack1 = 8,
    Vitory = 9,
    Weak = 10,
    Walk = 11,
    Attack2 = 12,
    Attack3 = 13,
    MoveAttack = 14,
    Ultimate = 15,
    LieDown = 16,
    Custom = 17, // the top of the range TSM_EventEffect clamps script act numbers to
}

public enum EActiveDoorKind
{
    None = 0,
    Welfare = 1,
    Adventure = 2,
    Sports = 3,
}

/// <summary>
/// There is no None member, so a zero-initialized EArmsKind field reads as Infantry.
/// </summary>
public enum EArmsKind : byte
{
    Infantry = 0,
    Cavalry = 1,
    Archer = 2,
    Gear = 3,
    Water = 4,
}

/// <summary>
/// There is no None member, so default(EAtkPlace) is local (0).
/// </summary>
public enum EAtkPlace : byte
{
    local = 0,
    Middle = 1,
    Target = 2,
}

public enum EAttackType : byte
{
    None = 0,
    Atk = 1,
    Skill = 2,
    Ult = 3,
}

public enum EAutoStage
{
    None = 0,
    Idle = 1,
    Start = 2,
    Navigation = 3,
    EnterEvent = 4,
    WaitEventEnd = 5,
    BattleStart = 6,
    InBattle = 7,
    WaitBattleEnd = 8,
    ExitScene = 9,
    WaitSceneLoad = 10,
}

/// <summary>
/// No member has the value 0, so default(EBattleBuffValue) is an unnamed value: ToString gives "0"
/// and Enum.IsDefined returns false for it.
/// </summary>
public enum EBattleBuffValue : byte
{
    AddHP = 1,
    DecHp = 2,
    DmgBack = 3,
    Stop = 4,
    Palsy = 5,
    Taunt = 6,
    Mum = 7,
    DmgNull = 8,
    BuffNull = 9,
    Shield = 10,
    Parry = 11,
    Chaos = 12,
    Betray = 13,
    // Slots BuffCalculate's effect handlers keep in BattleManData.BuffValueAy (BuffFunc_1..13),
    // after the buff kinds so they don't share a slot with a kind (Shield, Parry, DmgNull...).
    PerRoundHeal = 14,
    PerRoundDot = 15,
    SealSkill = 16,
    JudgeBuffHit = 17,
    ElectricDamage = 18,
    LockAtkCWID = 19,
    JudgeMoveBuff = 20,
    JudgeAtkBuff = 21,
    JudgeDefBuff = 22,
    DefenseBurrier = 23,
    DefenseType = 24,
    CouldCounterFlag = 25,
    CouldCounterType = 26,
}

public enum EBattleEndKind
{
    Common = 0,
    Skip = 1,
    GiveUp = 2,
}

/// <summary>
/// This enum is int-backed, and DungeonPrize (250) sits apart from the run of kinds 1..14.
/// TreasureStage1..3 take 8, 9 and 10 and TreasureCard takes 12, the same numbers ERoleCount and
/// ERoleTimeCount give their treasure members.
/// </summary>
public enum EBattleKind
{
    None = 0,
    Stage = 1,
    Simple = 2,
    PVP = 3,
    Event = 4,
    Contest = 5,
    Boss = 6,
    Dungeon = 7,
    TreasureStage1 = 8,
    TreasureStage2 = 9,
    TreasureStage3 = 10,
    RealPVP = 11,
    TreasureCard = 12,
    ContinuStage = 13,
    CastleBattleBoss = 14,
    DungeonPrize = 250,
}

public enum EBattleResult : byte
{
    None = 0,
    Win = 1,
    Lose = 2,
    FadeOut = 3,
}

public enum EBattleStatus : byte
{
    None = 0,
    Loading = 1,
    Start = 2,
    Running = 3,
    SelectSkill = 4,
    WaitSever = 5,
    End = 6,
}

public enum EBstringKind : byte
{
    None = 0,
    MissionChapter = 1,
    AcrhName = 2,
    AcrhExplain = 3,
    AppellationName = 4,
    AppellationExplain = 5,
    AppellationCategory = 6,
    LeaderTitleRoot = 7,
    /// <summary>
    /// ArchTitle, ArchIntro, AppellationDesc and LEADERBOARD_1LEVEL_TITLE are second names for 2,
    /// 3, 5 and 7. A value such as 2 converts back to text as one of its two names, and
    /// Enum.ToString does not fix which one.
    /// </summary>
    ArchTitle = AcrhName,
    ArchIntro = AcrhExplain,
    AppellationDesc = AppellationExplain,
    LEADERBOARD_1LEVEL_TITLE = LeaderTitleRoot,
}

/// <summary>
/// The values are spread out (0, 126, 196), so code cannot step from one kind to the next by adding
/// 1. Any other number cast to this type has no name.
/// </summary>
public enum EBubbleTalkKind
{
    None = 0,
    Basic = 126,
    Skill = 196,
}

public enum EBusyLoadingKind
{
    ClientUse = 0,
    LoadUI = 1,
    SendSocket = 2,
}

public enum ECampKind
{
    None = 0,
    Militia = 1,
    Rebel = 2,
}

public enum ECareer : byte
{
    None = 0,
    Buddhism = 1,
    Taoism = 2,
    Cult = 3,
    // default looks for a model with no module of its own
    Infanteryman = 4,
    Warrior = 5,
    ExtraMan = 6,
    ALLNEW_AXE = 7,
}

public enum ECatchKind : byte
{
    None = 0,
    CatchSuccess = 1,
    CatchFail = 2,
    CatchUnable = 3,
    CatchNoNum = 4,
}

public enum EChangeSkillUnitType
{
    Show = 0,
    Change = 1,
    /// <summary>
    /// normal is another name for Show (0), which is also the type's default value, so an unset
    /// field equals both.
    /// </summary>
    normal = Show,
}

public enum EChapterBaseDifficult : byte
{
    None = 0,
    Normal = 1,
    Hard = 2,
    Hell = 3,
}

public enum EChapterBaseKind : byte
{
    None = 0,
    Elite_noPic = 1,
    Elite = 2,
    Beelzebub = 3,
    Award = 4,
}

public enum EChapterBaselType : byte
{
    None = 0,
    Main = 1,
    Counterpart = 2,
    Warrior = 3,
    Tower = 4,
    Activity = 5,
}

public enum EChatroom_OnClick
{
    Back = 0,
    Send_MSG = 1,
    Open_FromSimple = 2,
    Open_FromNormal = 3,
    Open_FromModel = 4,
}

public enum EChatroom_TextBoxStatus : byte
{
    Normal = 0,
    Edit = 1,
}

public enum EChatroom_UIStatus : byte
{
    NoMsg = 0,
    HasMsg = 1,
    HasOpen = 2,
}

public enum ECollectionKind
{
    None = 0,
    Active = 1,
    USE = 2,
}

/// <summary>
/// None is 255 and the countries run 0..2, so default(ECountryKind) is Wei, not None. A field meant
/// to start empty must be set to None explicitly.
/// </summary>
public enum ECountryKind : byte
{
    None = byte.MaxValue,
    Wei = 0,
    Shu = 1,
    Wu = 2,
    /// <summary>
    /// Count (3) equals the number of countries before it, so a loop from Wei while below Count
    /// visits Wei, Shu and Wu and stops before None (255).
    /// </summary>
    Count = 3,
}

/// <summary>
/// The zero member is Attack, so an unset damage type reads as Attack.
/// </summary>
public enum EDamageType : byte
{
    Attack = 0,
    Magic = 1,
}

public enum EDefType : byte
{
    None = 0,
    Dodge = 1,
    Hit = 2,
    StepBack = 3,
    Guard = 4,
}

public enum EDeviceState : byte
{
    DV_Idle = 0,
    DV_Act = 1,
    DV_Disappear = 2,
}

/// <summary>
/// The kinds start at 1 and skip 8 and 9 before Continuous (10). The default 0 and any number in
/// the gap have no name. Money..Card (4..7) do not line up with EBattleKind's treasure numbers.
/// </summary>
public enum EDungeonKind : byte
{
    Normal = 1,
    Warrior = 2,
    Self = 3,
    Money = 4,
    Exp = 5,
    Reward = 6,
    Card = 7,
    Continuous = 10,
}

public enum EEffectType : byte
{
    None = 0,
    Attack = 1,
    Healthy = 2,
    ValueChange = 3,
    PosChange = 4,
    Buff = 5,
}

public enum EFightState : byte
{
    None = 0,
    Start = 1,
    AfterHit = 2,
    End = 3,
}

public enum EFlagOperation : byte
{
    Clear = 0,
    Add = 1,
    Change = 2,
}

public enum EFloorMapKind : byte
{
    None = 0,
    Portal = 1,
}

public enum EFloorState : byte
{
    Appear = 0,
    Disappear = 1,
}

public enum EFormationType : byte
{
    Base = 0,
    Matrix = 1,
    Arrow = 2,
    DoubleArrow = 3,
}

[System.Serializable]
public enum EFriends : byte
{
    None = 0,
    List = 1,
    Greet = 2,
    Search = 3,
    Intro = 4,
}

/// <summary>
/// This enum is int-backed and sparse: only the listed function numbers are named, and Lock_0 is
/// the zero default.
/// </summary>
public enum EFunctionNum
{
    Lock_0 = 0,
    Auction = 17,
    BattleContest = 28,
    FormationSupport = 38,
    EquipEvolution = 46,
    EquipLight = 47,
}

public enum EGameGuideKind : byte
{
    CharacterDevelope = 0,
    DailyChallenge = 1,
    Training = 2,
}

/// <summary>
/// The values rise through the loading steps from PlayLogo (1) to Complete (11), the highest
/// member. An ordered comparison against Complete separates finished from unfinished only while new
/// steps are given numbers below it.
/// </summary>
public enum EGameState : byte
{
    None = 0,
    PlayLogo = 1,
    LoadFirstUI = 2,
    LoadAssets = 3,
    Decompress = 4,
    LoadData = 5,
    LoadSprite = 6,
    LoadUI = 7,
    LoadOther = 8,
    LoadScene = 9,
    LoadBattle = 10,
    Complete = 11,
}

public enum EGender : byte
{
    CB_Boy = 0,
    CG_Girl = 1,
    CM_Boy = 2,
    CW_Girl = 3,
    PB_Boy = 4,
    PG_Girl = 5,
    CH = 6,
    OB = 7,
    MOB = 8,
    /// <summary>
    /// Male is a second name for CB_Boy (0). Because 0 is also the default, an unset gender equals
    /// both, and ToString may print either.
    /// </summary>
    Male = CB_Boy,
}

public enum EGuildRankKind : byte
{
    Leader = 0,
    DeputyLeader = 1,
    Adviser = 2,
    Standard = 3,
    /// <summary>
    /// Count (4) equals the number of ranks 0..3, so it can size an array indexed by rank. It is
    /// not a rank itself.
    /// </summary>
    Count = 4,
}

public enum EHUDLayer : byte
{
    BaseHUD = 0,
    MiddleHUD = 1,
    FrontHUD = 2,
    HintHUD = 3,
}

/// <summary>
/// Dodge is 0, so default(EHurtType) and a zero-initialized EffectInfo.HurtType read as Dodge, not
/// None (19). Code that means "no hurt type" must set None explicitly. EffectType of the same
/// zeroed struct reads EEffectType.None.
/// </summary>
public enum EHurtType : byte
{
    Dodge = 0,
    Common = 1,
    Combo = 2,
    Heal = 3,
    Crit = 4,
    Resist = 5,
    ActUp = 6,
    ActDown = 7,
    SpUp = 8,
    SpDown = 9,
    AttrUp = 10,
    AttrDown = 11,
    Pos = 12,
    Recover = 13,
    BuffHit = 14,
    BuffDodge = 15,
    DmgNull = 16,
    BuffNull = 17,
    Sheild = 18,
    /// <summary>
    /// Healthy is a second name for Heal (3) and compares equal to it. A member with no value after
    /// it would get Heal + 1 = 4, which is Crit's value, so None sets 19 itself.
    /// </summary>
    Healthy = Heal,
    None = 19, // no effect has set a hurt type
}

/// <summary>
/// Job kinds start at 1, so default(EJobKind) is an unnamed 0.
/// </summary>
public enum EJobKind : byte
{
    General = 1,
    Hero = 2,
    Cousellor = 3,
    Strategic = 4,
    Doctor = 5,
    Dancer = 6,
    Thief = 7,
    Celestial = 8,
    Student = 9,
}

public enum ELeaderTitleKind : byte
{
    None = 0,
    Root = 1,
    Sub = 2,
    Invalid = 3,
}

public enum ELoadFromType
{
    BaseData = 0,
    PatchData = 1,
    Assets = 2,
}

public enum ELoadState
{
    New = 0,
    Loading = 1,
    Ok = 2,
}

public enum ELoadType
{
    Resource = 0,
    Asset = 1,
    ForceAssetDB = 2,
}

public enum ELoginUIType
{
    None = 0,
    Create = 1,
    KeyIn = 2,
    Logout = 3,
    LogIn = 4,
    ServerList = 5,
    Notice = 6,
    QuickLogin = 7,
}

public enum EMail : byte
{
    None = 0,
    System = 1,
    Mail = 2,
    GM = 3,
    Friends = 4,
    RePly = 5,
}

// UI002_Main.ResetMainUIBtn walks Enum.GetValues of this enum, one pass per place (its index picks
// the place's parent and base position), so each value has one name only.
public enum EMainBtnPlaceKind : byte
{
    Top = 0,
    EMBPK_G_Top_Right = 1,
    EMBPK_G_Right = 2,
    EMBPK_G_Down = 3,
    EMBPK_G_MINI_Other = 4,
}

/// <summary>
/// Actions start at 1, so the zero value has no name.
/// </summary>
public enum EMainRoleAction : byte
{
    StartMove = 1,
    StartMoveToDirection = 2,
    StartNavigation = 3,
    LoadingComplete = 4,
    SetMoveTarget = 5,
}

/// <summary>
/// 正在使用那张辅助地图
/// </summary>
public enum EMapAssist
{
    None = 0,
    /// <summary>
    /// 世界地图
    /// </summary>
    EM_World = 1,
    EM_Local = 2,
    /// <summary>
    /// 城镇地图 一级地图
    /// </summary>
    EM_TownLevelOne = 3,
    /// <summary>
    /// 城镇地图 二级地图
    /// </summary>
    EM_TownLevelTwo = 4,
}

public enum EMessageKind : byte
{
    Text = 1,
    Audio = 2,
    Image = 3,
    ItemHint = 4,
    Auction = 5,
    WarriorInfo = 6,
    Faction = 7,
    InviteTeam = 8,
}

public enum EMessageType : byte
{
    /// <summary>
    /// The channels proper are World..Hero (1..12). Every later member except ALL, ServerDirect,
    /// SystemAndCentral and Error reuses 0, 7, 8, 9 or 12. For example, Tip, Warning and Central
    /// are all 7 and compare equal.
    /// </summary>
    World = 1,
    Area = 2,
    Legion = 3,
    Team = 4,
    Private = 5,
    System = 6,
    Central = 7,
    Marquee = 8,
    Dynamic = 9,
    HeroAndSystem = 10,
    BigAward = 11,
    Hero = 12,
    // BuyTimeSys passes (byte)Simple where an EMessageType is taken, which only a constant 0 allows;
    // TSM_EventEffect clamps script types to Pop..Dynamic, the chat channels from 0 up.
    Simple = 0,
    Pop = 0,
    // The code's other names for the kinds UI005_AllMessage shows (Marquee, Central, Dynamic, Hero):
    // refusals, hints and notices are centre messages; the rolling notice and the boss broadcast run
    // as the marquee; a warrior's battle line (with its NpcID) is the hero banner; the scene greeting
    // with its NPC is the dynamic message.
    Activity = Central,
    /// <summary>
    /// These names share values with the channels, so a switch over EMessageType can hold only one
    /// case label per value (Central or Tip, not both). A second label with the same value does not
    /// compile.
    /// </summary>
    Argument = Central,
    Around = Central,
    Bag = Central,
    BattleTalk = Hero,
    Bottom = Central,
    BoxLack = Central,
    Broadcast = Marquee,
    Caution = Central,
    Center = Central,
    CenterScreen = Central,
    Chat = Central,
    Common = Central,
    Default = Central,
    Draw = Central,
    Failure = Central,
    Fix = Central,
    FloatLower = Central,
    GameMessage = Dynamic,
    Hint = Central,
    Info = Central,
    IngameMsg = Central,
    Isolate = Central,
    MSG_BOX_ERROR = Central,
    /// <summary>
    /// Max is Central (7), not the largest value, so it cannot bound a range of channels. The
    /// largest member is Error (255).
    /// </summary>
    Max = Central,
    Mgs = Central,
    MiddleTextAutoFade = Central,
    MsgBox = Central,
    MyTip = Central,
    Normal = Central,
    Note = Central,
    Notice = Central,
    Notify = Central,
    Notify_GoldChange = Central,
    OneBtn = Central,
    OneWay = Central,
    Popup1Button = Central,
    PublicReminder = Central,
    ResultBoard = Central,
    RollNotice = Marquee,
    ShowLong7 = Central,
    Single = Central,
    Special = Central,
    SystemLocal1200x1500 = Central,
    TT_Area = Central,
    Text2 = Central,
    ThirdUp = Central,
    Tip = Central,
    Tips = Central,
    Toast = Central,
    Two = Central,
    UI_Information = Central,
    Unknow = Central,
    WarnMsg = Central,
    Window = Central,
    eBoxTip = Central,
    eMsg_TeamNotice = Central,
    // The short tip of the login and form checks: shown as a centre message, the channel the older
    // code passes as (EMessageType)7 for the same kind of notice.
    Tip_Mini = Central,
    // The not-enough / locked notices: a centre message, the channel FriendsSys passes as (EMessageType)7
    // for the same text (220007) that ChatRoomSys shows as a Warning.
    Warning = Central,
    /// <summary>
    /// ALL, ServerDirect and SystemAndCentral (100, 200, 201) lie outside the channel numbers
    /// 0..12, so a table indexed by channel has no slot for them.
    /// </summary>
    ALL = 100,
    ServerDirect = 200,
    SystemAndCentral = 201,
    Error = byte.MaxValue,
}

public enum EMission : byte
{
    None = 0,
    Main = 1,
    Country = 2,
    Wish = 3,
    Dungeon = 4,
    Warrior = 5,
}

public enum EMissionHUD : byte
{
    None = 0,
    GettingQuest = 1,
    DoingQuest = 2,
    DoneQuest = 3,
    Talking = 4,
    /// <summary>
    /// Empty is 255 while None is 0, so the default value is None, not Empty.
    /// </summary>
    Empty = byte.MaxValue,
}

public enum EMissionSortType
{
    None = 0,
    Level = 1,
}

public enum EMissionState : byte
{
    None = 0,
    Doing = 1,
    Done = 2,
}

public enum EModelBone : byte
{
    Body = 0,
    Head = 1,
    Floor = 2,
    RightHand = 3,
    LeftHand = 4,
    TopHead = 5,
    Hands = 6,
}

public enum EModelCombine : byte
{
    Combine = 0,
    Complete = 1,
}

public enum EModelEffectStatus
{
    Normal = 0,
    Battle = 1,
}

public enum EModelLocation : byte
{
    Left = 0,
    Right = 1,
    /// <summary>
    /// Both is its own value 2, not a bit combination. Left | Right is 0 | 1 = 1, which is Right.
    /// </summary>
    Both = 2,
    Mask = 3,
}

public enum ENpcMode : byte
{
    /// <summary>
    /// The modes run 0..19 with no gaps, so (ENpcMode)n has a name for each n from 0 to 19 and for
    /// no other n.
    /// </summary>
    Normal_Npc = 0,
    Mission_Npc = 1,
    Merchant_Npc = 2,
    Activity_Npc = 3,
    Trade_Npc = 4,
    BlackSmith_Npc = 5,
    Training_Npc = 6,
    Govern_Npc = 7,
    ArmyGroup_Npc = 8,
    Sworn_Npc = 9,
    Reborn_Npc = 10,
    Practice_Npc = 11,
    AreaBoss_Npc = 12,
    WorldBoss_Npc = 13,
    Statue_Npc = 14,
    ArmyStatue_Npc = 15,
    FollowBoss_Npc = 16,
    Dungeon_Npc = 17,
    Collection_Npc = 18,
    PhantomBoss_Npc = 19,
}

public enum ENpcState : byte
{
    Idle = 0,
    Battle = 1,
    Reborn = 2,
    Chase = 3,
    Disappear = 4,
}

/// <summary>
/// The numbers match ESelectRoleKind (None 0, Player 1, Npc 2), so a cast between the two keeps the
/// meaning: (ESelectRoleKind)EObject.Npc is ESelectRoleKind.Npc.
/// </summary>
public enum EObject : byte
{
    None = 0,
    Player = 1,
    Npc = 2,
}

public enum EObjectDisappear : byte
{
    Immediate = 0,
    Dead = 1,
}

public enum EObjectTeleport : byte
{
    None = 0,
    Skill = 1,
    StartPoint = 2,
    WalkObstacle = 3,
}

public enum EOrder : byte
{
    Stop = 0,
    ReadyToMove = 1,
    Move = 2,
}

public enum EPassengerType
{
    TeamFightPlayer = 0,
    DatePlayer = 1,
    Npc = 2,
    SelfWarrior = 3,
    // The passenger of a player's own role (PlayerData makes it TeamFightPlayer); PlayerData returns
    // that role itself, so Passenger.Clear must not return it too (a second return destroyed a pooled role).
    Player = TeamFightPlayer,
}

public enum EPathFindState : byte
{
    Idle = 0,
    Busy = 1,
    WaitClear = 2,
}

public enum EPlayAniType
{
    /// <summary>
    /// Invalid is -1, below every animation. The type is int-backed, so the negative value fits.
    /// default(EPlayAniType) is Idle (0), not Invalid.
    /// </summary>
    Invalid = -1,
    Idle = 0,
    Ready = 1,
    Weak = 2,
    Walk = 3,
    Run = 4,
    Jump = 5,
    Victory = 6,
    Hit = 7,
    Die = 8,
    Attack1 = 9,
    Attack2 = 10,
    Attack3 = 11,
    Chant = 12,
    Cast = 13,
    Skill = 14,
    Fall = 15,
    LieDown = 16,
}

public enum EPlayerDataStatus
{
    None = 0,
    Init = 1,
    LoadSelfRole = 2,
    LoadWarrior = 3,
    Finish = 4,
    WaitToDel = 5,
}

public enum EPortalKind : byte
{
    DirectMove = 0,
    Teleport = 1,
    MoveOrTeleport = 2,
    CampTeleport = 3,
    CampMoveTeleport = 4,
    Teleport_Money = 5,
    MoveOrTeleport_Money = 6,
    MoveOrTeleportTown_Money = 7,
}

public enum EPub_And_Jail_UIStatus : byte
{
    NoOpen = 0,
    OpenPub = 1,
    OpenJail = 2,
}

public enum EPub_OnClick
{
    Back = 0,
    CloseEnterUI = 1,
}

public enum EQuality : byte
{
    Low = 0,
    Medium = 1,
    High = 2,
}

public enum EReddotKind
{                                       // 红点类型
    None = 0,                           // 无红点
    /// <summary>
    /// The kinds step by 1000 from Power upward, so no kind equals the previous one plus 1. The
    /// type is int-backed, so values well above 22000 still fit.
    /// </summary>
    Power = 1000,                       // 体力红点
    WarriorLevel = 2000,                // 武将红点-等级
    WarriorSkill = 3000,                // 武将红点-技能
    WarriorRank = 4000,                 // 武将红点-阶级
    WarriorEquip = 5000,                // 武将红点-装备
    WarriorStory = 6000,                // 武将红点-剧情
    WarriorTraining = 7000,             // 武将红点-修业
    Dungeon = 8000,                     // 副本红点
    Treasure = 9000,                    // 挑战宝藏红点
    Formation = 10000,                  // 布阵红点
    Talent = 11000,                     // 官职天赋红点
    RoleCountByte = 12000,              // 人物关键统计值-BYTE
    RoleCountWord = 13000,              // 人物关键统计值-WORD
    RoleCountDWord = 14000,             // 人物关键统计值-DWORD
    RoleCountTime = 15000,              // 人物关键统计值-TIME
    NoReddot = 16000,                   // 暂无红点需求
    LinePrizze = 17000,                 // 在线领取红点
    FeedBoBo = 18000,                   // 喂波波红点
    PrisonWarrior = 19000,              // 监狱红点
    GroudPKActive = 20000,              // 跨服活动红点
    AttackCityActive = 21000,           // 攻城战活动红点
    ContinuousStage = 22000,             // 连环关卡活动红点
}

public enum ERequestType
{
    None = 0,
    Loading = 1,
    LoadEnd = 2,
    DeCompress = 3,
    End = 4,
}

public enum ERoleAction
{
    None = 0,
    OnInvisible = 1,
    OnVisible = 2,
    HitNpc = 3,
    NpcLeave = 4,
    PlayerEnter = 5,
    PlayerLeave = 6,
    InEvent = 7,
}

public enum ERoleCount
{
    None = 0,
    BuyPower = 1,
    MidasTouch = 5,
    /// <summary>
    /// TreasureMoney, TreasureExp, TreasureReward and TreasureCard take 8, 9, 10 and 12, the same
    /// numbers as the like-named members of ERoleTimeCount.
    /// </summary>
    TreasureMoney = 8,
    TreasureExp = 9,
    TreasureReward = 10,
    TreasureCard = 12,
    ContestAtk = 16,
    BuyMagic = 22,
    ContestWin = 27,
    ContestPower = 28,
    ContestReFresh = 30,
    ContestAtkEx = 31,
    TourneyAtk = 32,
    TourneyBuy = 33,
    DonateCount = 38,
    SupportCount = 40,
    /// <summary>
    /// ContinueStage..ContinueStage5 run 52..56 without gaps, so stage n (1..5) is 51 + n. For
    /// example, ContinueStage3 is 54.
    /// </summary>
    ContinueStage = 52,
    ContinueStage2 = 53,
    ContinueStage3 = 54,
    ContinueStage4 = 55,
    ContinueStage5 = 56,
    BuyBag = 101,
    Auction = 107,
    /// <summary>
    /// CurArea1..CurArea5 run 110..114, so area n is 109 + n. For example, CurArea4 is 113.
    /// </summary>
    CurArea1 = 110,
    CurArea2 = 111,
    CurArea3 = 112,
    CurArea4 = 113,
    CurArea5 = 114,
    BigMonthCard = 115,
    SmallMonthCard = 116,
    PowerValue = 118,
    MidasTouchCrit = 126,
    VipBounsFeedBack = 127,
    FriendGetDear = 130,
    FriendGetPower = 131,
    ExtendCount = 136,
    AutoEatBoBon = 137,
}

public enum ERoleDWordCount
{
    None = 0,
    CoinConsumerDay = 1,
    CoinConsumerAdd = 31,
    GoldConsumerAdd = 32,
    GoldConsumerUse = 33,
    CoinConsumerUse = 34,
    CashConsumerAdd = 35
}

public enum ERoleGetState
{
    Empty = 0,
    Loading = 1,
    Complete = 2,
}

public enum ERoleTimeCount
{
    None = 0,
    PowerTime = 4,
    TourneyCD = 7,
    TreasureMoney = 8,
    TreasureExp = 9,
    TreasureReward = 10,
    MagicBoxTime = 11,
    TreasureCard = 12,
    AttactCityAddBossHp = 13,
}

public enum ERoleWordCount
{
    None = 0,
    ActiveValue = 1,
    GoldConsumerDay = 2,
    GoldStoredDay = 3,
    ContestScore = 50,
    /// <summary>
    /// ContestWarriorNone..ContestWarriorGolden are 51..54 and LvEquipBlue..LvEquipRed are 57..60,
    /// each a contiguous run. Rank8Lv and Rank6Lv (55, 56) sit between them.
    /// </summary>
    ContestWarriorNone = 51,
    ContestWarriorBlue = 52,
    ContestWarriorPurple = 53,
    ContestWarriorGolden = 54,
    Rank8Lv = 55,
    Rank6Lv = 56,
    LvEquipBlue = 57,
    LvEquipPurple = 58,
    LvEquipGolden = 59,
    LvEquipRed = 60,
    ContestSignInContinuous = 63,
    ContestSignInAdd = 64,
    TourneyScore = 65,
    OfficialRank = 66,
    SkillUpCount = 67,
    SeekWarCount = 68,
    GiftWarCount = 69,
    GiftFriCount = 70,
    StageWentNum = 71,
    WarUpStarNum = 72,
    MagicBoxValue = 73,
    MagicBoxScene = 74,
    WarriorOfficerUpCount = 75,
    WarriorRankUpCount = 76,
    FriendsGiftCount = 77,
}

public enum ESKillUseType : byte
{
    None = 0,
    Attack = 1,
    Defense = 2,
    Support = 3,
    Control = 4,
    Heal = 5,
    Guard = 6,
    Unite = 7,
    AtkBack = 8,
    AllTime = 9,
    Dodge = 10,
    Round = 11,
    Open = 12,
    Death = 13,
    Special = 14,
    Order = 15,
    Skill = 16,
}

public enum EScene : byte
{
    None = 0,
    Town = 1,
    Outskirt = 2,
    Battle = 3,
    PVP_Desert = 4,
}

public enum ESceneKind : byte
{
    General = 1,
    Activity = 2,
    Event = 3,
    Duplucate = 4,
    Dungeon = 5,
    Vitual = 6,
    ActivityAndShowBoosMsg = 7,
}

public enum ESceneLimit
{
    /// <summary>
    /// Noen (0) is the zero value, and the limits run 1..24 without gaps.
    /// </summary>
    Noen = 0,
    TeleIn = 1,
    TeleOut = 2,
    CanAct = 3,
    CanLogin = 4,
    ShowSmallMap = 5,
    ShowMiddleMap = 6,
    ShowWorldMap = 7,
    CanParty = 8,
    LeavePartyOut = 9,
    CanPVP = 10,
    HaveCampCoin = 11,
    CanFakePVP = 12,
    ShowWarrior = 13,
    Luban = 14,
    Open = 15,
    SameGuild = 16,
    CopyScene = 17,
    ChangeSceneIndex = 18,
    NoGuildTeleOut = 19,
    BattleFailTeleOut = 20,
    ChangeTeamKind = 21,
    TeamKind = 22,
    SameGuildPK = 23,
    SameCampPK = 24,
}

public enum ESceneStatus : byte
{
    /// <summary>
    /// The statuses are numbered 0..25 with no gaps, so any value in that range has a name.
    /// </summary>
    None = 0,
    EnterScene = 1,
    FinishLoadingNpc = 2,
    FinishLoadingPlayer = 3,
    FinishLoadingScene = 4,
    ExitScene = 5,
    EnterBattle = 6,
    LeaveBattle = 7,
    EnterEvent = 8,
    LeaveEvent = 9,
    EnterShow = 10,
    SkipShow = 11,
    EndShow = 12,
    ExitShow = 13,
    TownToAdventure = 14,
    AdventureToTown = 15,
    BattleResult = 16,
    BeReadyShow = 17,
    ChangeSceneComplete = 18,
    DelayForBattle = 19,
    EndSwitch = 20,
    EventTweenExit = 21,
    ExitEvent = 22,
    LoadComplete = 23,
    SaveContext = 24,
    Visable_On = 25,
}

public enum ESeeFlagStatus : byte
{
    None = 0,
    Enable = 1,
    Disable = 2,
}

public enum ESelectRoleKind : byte
{
    None = 0,
    Player = 1,
    Npc = 2,
}

public enum ESendServer : byte
{
    None = 0,
    ServerEffect = 1,
    ClientEnd = 2,
    ClientTrig = 3,
    ServerCall = 4,
    HasSent = 5,
    Error = 6,
}

/// <summary>
/// This enum is backed by ushort, so values can reach 65535. TreasureReward and TreasureCard are 1
/// and 2 here, not the 10 and 12 of ERoleCount, so the two types cannot be cast into each other by
/// number.
/// </summary>
public enum EServerDyn : ushort
{
    TreasureReward = 1,
    TreasureCard = 2,
}

public enum ESettingBtn
{
    None = 0,
    Logout = 1,
    Announce = 2,
    NewHandBook = 3,
    Mail = 4,
    ChangePrize = 5,
    ChangeBranch = 6,
    BindingFB = 7,
    /// <summary>
    /// Quality is 99, away from the buttons 1..7, so its number stays the same if buttons are added
    /// after BindingFB.
    /// </summary>
    Quality = 99,
}

public enum ESettingSwitch
{
    None = 0,
    Music = 1,
    Sound = 2,
    Shadows = 3,
    Effect = 4,
    PlayerTitle = 5,
    PlayerGuild = 6,
    Notify = 7,
    PlayerAsk = 8,
    PlayerShowWarrior = 9,
}

public enum EShowParticle : byte
{
    /// <summary>
    /// Only four distinct values exist (0..3), and every later name is a second name for one of
    /// them. Enum.GetValues returns one entry per name, so a shared value appears once for each of
    /// its names.
    /// </summary>
    UI = 0,
    Scene = 1,
    Model = 2,
    HUD = 3,
    // Other names the scripts play effects by, each the kind of the place it is played at: on a
    // screen's objects (the same effect ids, e.g. 31 and 10, are played under several of these
    // names, and GrowItemSys passes (byte)NormalUIEffect where only a constant 0 converts),
    // in the scene at a world position, or on a model's bone.
    ActionScene = UI,
    AutoRemove = UI,
    BattleEffect = UI,
    Bone = UI,
    ByUI = UI,
    CanvasEffect = UI,
    Ef_P_En_MainAct_Long_1_Normal_Click = UI,
    NormalUIEffect = UI,
    Permanent = UI,
    ScreenParticle = UI,
    Show = UI,
    StaticOffset = UI,
    UGUI = UI,
    UI_A = UI,
    UI_JobSkill_Up = UI,
    UI_Resident = UI,
    cpp = UI,
    eUIParticle = UI,
    effect = UI,
    fire = UI,
    BattleSkill = Scene,
    Default = Scene,
    Loop = Scene,
    World = Scene,
    /// <summary>
    /// BaseParticle is Model (2), the same value EffectInfo.BattleEffectType.eModelStatusEffect
    /// takes through its byte cast.
    /// </summary>
    BaseParticle = Model,
}

public enum EShowPosKind
{
    Dungeon = 0,
}

public enum ESimpleBattleNotify
{
    Npc = 1,
    LandMine = 2,
    ClientBattle = 3,
}

public enum ESkillEffectTiming : byte
{
    None = 0,
    Spell = 1,
    ActionStart = 2,
    ActionHit = 3,
    Hurt = 4,
    Object = 5,
    ObjectEnd = 6,
}

public enum ESpeaker : byte
{
    Null = 0,
    Player = 1,
    Options = 2,
    NPC_1 = 3,
    NPC_2 = 4,
    NPC_3 = 5,
    NPC_4 = 6,
    NPC_5 = 7,
    /// <summary>
    /// None is 8 while Null is 0, so the default value is Null. The two "empty" names are different
    /// values and do not compare equal.
    /// </summary>
    None = 8,
}

public enum ESpecialStintKind : byte
{
    None = 0,
    MilitaryKind = 1,
    Sex = 2,
    Country = 3,
}

public enum ESpritePrefix
{
    /// <summary>
    /// Enum.ToString returns each name with its exact casing, such as bk in lower case and H in
    /// upper case, so any text built from these names depends on that spelling.
    /// </summary>
    bk = 0,
    Item = 1,
    H = 2,
    Skill = 3,
    Array = 4,
    Ach = 5,
}

public enum EStateValue : byte
{
    /// <summary>
    /// Only 0 and 31..37 are named, so a value from 1 to 30 cast to this type has no name.
    /// </summary>
    None = 0,
    NoEnemy = 31, // 0x1F
    SceneSpeed = 32, // 0x20
    PlusTreature = 33, // 0x21
    NoPK = 34, // 0x22
    PlusEXP = 35, // 0x23
    PlusValue = 36, // 0x24
    LessValue = 37, // 0x25
}

public enum ETargetKind : byte
{
    MoveTo = 0,
    RotateTo = 1,
    TranslateTo = 2,
}

public enum ETeachCondition
{
    None = 0,
    EveryClick = 1,     //隨點發生
    Button = 2,         //點擊按鈕
    OpenUI = 3,         //開啟UI介面
    CloseUI = 4,        //關閉UI介面
    GetDynamic = 5,     //取得DynamicFlag
    SendGetFlag = 6,    //組TCP送Flag請求
    ClientGetFlag = 7,  //取得Client Flag
    WaitBattleSelectBtn = 8, //等待戰場(戰場表演功能鈕)
    BattleCountdownLock = 9,  //戰場倒數計時鎖
    BattleSelectTarget = 10,  //戰場目標
    Close = 11,
    OpenUIWaitEventOver = 12,  //開啟介面等待動作停止
}

public enum ETeachKind
{
    None = 0,
    NewHand = 1,
    Funtion = 2,
    UITag = 3,
    OutskirtBattle = 4,
    GetAchievementFlag = 5,
    OverMission = 6,
    TakeMission = 7,
}

public enum ETeamKind : byte
{
    Normal = 0,
    BeTrain = 1,
    AcrossServers = 2,
}

public enum ETreasureDifficult : byte
{
    /// <summary>
    /// The difficulties start at 1, so default(ETreasureDifficult) is unnamed. Normal is 2 here but
    /// 1 in EChapterBaseDifficult, so EChapterBaseDifficult.Normal cast to this type becomes Easy.
    /// </summary>
    Easy = 1,
    Normal = 2,
    Hard = 3,
    Hell = 4,
    Master = 5,
}

public enum ETweenActionCustomKind : byte
{
    None = 0,
    BubbleTalk = 1,
    Effect = 2,
    Animator = 3,
    CameraLockPlayer = 4,
    CameraUnLock = 5,
    CameraFollowTarget = 6,
    CamearLayerMask = 7,
    RoleFollowTarget = 8,
    Invisible = 9,
    StopEffect = 10,
    Bat_CallReinforce = 11,
    Bat_ClearReinforce = 12,
    Bat_Dialog = 13,
    DOPath = 14,
    DOFade = 15,
    Bat_ChangeModel = 16,
    Bat_CameraShake = 17,
    Bat_PosEffect = 18,
    Bat_ChangeLayer = 19,
    UnLock = 20, // the top of the range TSM_EventEffect clamps script kinds to
}

public enum ETweenActionKind : byte
{
    None = 0,
    DOMove = 1,
    DORotate = 2,
    DOAddInterval = 3,
    DOLookAt = 4,
    DOShake = 5,
    DOLookAtMove = 6,
    DOEmpty = 7,
}

public enum ETweenAddKind : byte
{
    /// <summary>
    /// The kinds start at 1, so a zero-initialized value matches no member.
    /// </summary>
    Append = 1,
    Join = 2,
    Prepend = 3,
}

public enum ETweenTargetKind : byte
{
    None = 0,
    SelfPlayer = 1,
    Npc = 2,
    Camera = 3,
    Floor = 4,
    BattleSelf = 5,
    BattleTeam = 6,
    BattleEnemy = 7,
    Device = 8,
    /// <summary>
    /// Invalid is None (0), so an unset target kind, None and Invalid all compare equal.
    /// </summary>
    Invalid = None,
}


public enum EUIAct : byte
{
    None = 0,
    OpenUI = 1,
    CloseUI = 2,
}

public enum EUILayer : byte
{
    /// <summary>
    /// Each numbered layer's value is one below the number in its name: Layer_3 is 2 and Layer_10
    /// is 9, with Layer_HUD next at 10.
    /// </summary>
    Layer_1 = 0,
    Layer_2 = 1,
    Layer_3 = 2,
    Layer_4 = 3,
    Layer_5 = 4,
    Layer_6 = 5,
    Layer_7 = 6,
    Layer_8 = 7,
    Layer_9 = 8,
    Layer_10 = 9,
    Layer_HUD = 10,
    // UGUIManager makes one layer object per name but the last (by value), and parents a
    // screen to the object at its value; None (255) stays last.
    Layer_0 = Layer_1,
    /// <summary>
    /// Layer2 and Layer4 drop the underscore but keep the values of Layer_2 (1) and Layer_4 (3).
    /// Layer_0 is not a layer below Layer_1; it has the same value, 0.
    /// </summary>
    Layer2 = Layer_2,
    Layer4 = Layer_4,
    Current = Layer_7, // the teach overlay's own layer (UGUIManager gives UI056 Layer_7)
    UFO = 11, // above every other layer
    None = byte.MaxValue,
}

public enum EUINum
{
    /// <summary>
    /// This enum is int-backed and sparse, and each value is a screen number. Many numbers carry
    /// several names (Main, MainUI, UI002_Main and others are all 2), so those names compare equal
    /// and one switch can take only one of them.
    /// </summary>
    Main = 2,
    Reward = 6,
    WarriorMulti = 18,
    MagicBox = 19,
    WarriorLvUp = 22,
    WarriorPartice = 25,
    WarriorSkill = 27,
    FormationLvUp = 28,
    GrowItem = 32,
    OfficeTalent = 33,
    WordMap = 41,
    Collection = 59,
    Bag = 71,
    DetailInfo = 72,
    Auction = 74,
    FirstPurchase = 77, // 0x0000004D
    Purchase = 78, // 0x0000004E
    LimitedProudct = 79, // 0x0000004F
    Store = 80, // 0x00000050
    VipUI = 83, // 0x00000053
    ItemHint = 84, // 0x00000054
    MidasTouch = 85, // 0x00000055
    DailySignIn = 87, // 0x00000057
    RewardBox = 89, // 0x00000059
    CompoundItem = 91, // 0x0000005B
    CashFlowSelect = 92, // 0x0000005C
    SerialNumberInput = 93, // 0x0000005D
    DailyEvent = 109, // 0x0000006D
    OnLinePrizze = 112, // 0x00000070
    PlacardUI = 117, // 0x00000075
    AttackCityUI = 118, // 0x00000076
    Options = 126, // 0x0000007E
    ChangeSkill = 131, // 0x00000083
    // Further names the scripts use; each number is the screen's own (UI<number>_Name, as
    // BaseUGUI.UINum reads it from the class name).
    I002_Main = 2,
    Main0 = 2,
    MainUI = 2,
    UI002_Main = 2,
    UI004_Loading = 4,
    AllMessage = 5,
    Buf = 7,
    BufUI = 7,
    UI008_HUD = 8,
    Battle = 11,
    UI011_Battle = 11,
    PubAndJailUI = 12,
    WarriorFormationUI = 13,
    PlayerInfoUI = 14,
    WarriorInfoUI = 15,
    Warrior = 16, // UI016_RoleList: opened after NowRoleListIdx is reset
    /// <summary>
    /// PracticeUI is 25, the same number as WarriorPartice, so the two compare equal.
    /// </summary>
    PracticeUI = 25,
    BattleResult = 34,
    UI034_Result = 34,
    TeamInformation = 35,
    ArchUI = 36,
    /// <summary>
    /// MapUI and WordMap are both 41.
    /// </summary>
    MapUI = 41,
    ChapterSelect = 42,
    DiaryUI = 44,
    MissionDiary = 44,
    UI045_Battle_Menu = 45,
    Story = 46, // UI046_Talk
    UI048 = 48,
    UI049_Joystick = 49,
    MissionNavigation = 51,
    Navigation = 51,
    UI051_MissionNavigation = 51,
    Setting = 53, // UI053_SysSetting; page 1 is its simple (login) view
    SystemSettingUI = 53,
    UI060_Treasure = 60,
    FadeInOut = 65,
    SeekWarrior = 73,
    SeekWarriorUI = 73,
    VIPView = 83,
    I087_DailySignIn = 87,
    UI087 = 87,
    DailySignUI = 87,
    Login = 101,
    UI101_Opening = 101,
    UI103_ChatRoom = 103,
    Mail = 104,
    Friends = 105,
    Leaderboard = 106,
    Info = 108,
    DailyEventUI = 109,
    UI109 = 109,
    OnlinePrizeUI = 112,
    SwornUI = 113,
    ServerList = 116, // the two-row picker: page 0 lists servers, page 1 scene branches (SceneSys opens 116 with 1)
    UI125_Contest = 125,
    Card = 127,
    CardUI = 127,
    RoleCard = 127, // a warrior or exp card from the bag opens the card screen
    /// <summary>
    /// TrainUI is 22, the same value as WarriorLvUp, so the two names compare equal.
    /// </summary>
    TrainUI = 22, // UI022_WarriorUpgrade, opened with its page arguments
    // Screens the bag and main menu open that no class in the scripts is for; no use shows their
    // numbers, so they take numbers no screen uses.
    ActiveDoor = 140,
    DigMap = 141,
    FormationGod = 142,
    MainMount = 143,
    MainPK_Right = 144,
    PageSupport = 145,
    RelationShip = 146,
    Bingo = 777,
}

public enum EUISell
{
    None = 0,
    BuyPower = 1,
    SeekWarriorOne = 2,
    SeekWarriorTen = 3,
    PracticeGoldPay = 4,
    RetroactiveSignIn = 9,
    MidasTouchOneTime = 5,
    PubWarrior = 7,
    BuyBag = 11,
    BuyJailRoom = 12,
    Auction = 17,
    TigerOneTime = 20,
    DragonOneTime = 21,
    TigerTenTime = 22,
    DragonTenTime = 23,
    BuyPractice = 28,
    BuyPracticeRefresh = 29,
    /// <summary>
    /// PubWarrior1..PubWarrior20 run 38..57, so PubWarrior n is 37 + n. For example, PubWarrior5 is
    /// 42.
    /// </summary>
    PubWarrior1 = 38,
    PubWarrior2 = 39,
    PubWarrior3 = 40,
    PubWarrior4 = 41,
    PubWarrior5 = 42,
    PubWarrior6 = 43,
    PubWarrior7 = 44,
    PubWarrior8 = 45,
    PubWarrior9 = 46,
    PubWarrior10 = 47,
    PubWarrior11 = 48,
    PubWarrior12 = 49,
    PubWarrior13 = 50,
    PubWarrior14 = 51,
    PubWarrior15 = 52,
    PubWarrior16 = 53,
    PubWarrior17 = 54,
    PubWarrior18 = 55,
    PubWarrior19 = 56,
    PubWarrior20 = 57,
    ContestAtk = 58,
    ContestReFresh = 59,
    GroupTeamMenuRefresh = 60,
    MidasTouchPluralTimes = 61,
    /// <summary>
    /// The number in an ActBox name is not its value. ActBox_10 is 62 and ActBox_300 is 73, one
    /// apart per step in declaration order.
    /// </summary>
    ActBox_10 = 62,
    ActBox_30 = 63,
    ActBox_50 = 64,
    ActBox_100 = 65,
    ActBox_110 = 66,
    ActBox_130 = 67,
    ActBox_150 = 68,
    ActBox_200 = 69,
    ActBox_210 = 70,
    ActBox_230 = 71,
    ActBox_250 = 72,
    ActBox_300 = 73,
    BuyMagic = 95,
    FormationExpert = 96,
    FormationQuickL = 97,
    FormationTrain1Hr = 98,
    FormationTrain4Hr = 99,
    FormationTrain8Hr = 100,
    FormationQuickR = 101,
    TalentRestLv = 103,
    TalentUpLv = 104,
    OfficeRankUp = 105,
    /// <summary>
    /// ChangeName..HirePrisonMan10 are declared after OfficeRankUp (105) but take 81..94, so
    /// declaration order is not value order. Enum.GetValues sorts by value, putting ChangeName
    /// before BuyMagic (95).
    /// </summary>
    ChangeName = 81,
    TourneyBuy = 82,
    TourneyClearCD = 83,
    Melting = 84,
    /// <summary>
    /// HirePrisonMan n is 84 + n. For example, HirePrisonMan3 is 87.
    /// </summary>
    HirePrisonMan1 = 85,
    HirePrisonMan2 = 86,
    HirePrisonMan3 = 87,
    HirePrisonMan4 = 88,
    HirePrisonMan5 = 89,
    HirePrisonMan6 = 90,
    HirePrisonMan7 = 91,
    HirePrisonMan8 = 92,
    HirePrisonMan9 = 93,
    HirePrisonMan10 = 94,
    ClearJobSkill = 103,
    FormationExpress = 106,
    /// <summary>
    /// EquipEvolution n is 106 + n, so EquipEvolution1 is 107, unrelated to
    /// EFunctionNum.EquipEvolution (46).
    /// </summary>
    EquipEvolution1 = 107,
    EquipEvolution2 = 108,
    EquipEvolution3 = 109,
    EquipEvolution4 = 110,
    EquipEvolution5 = 111,
    /// <summary>
    /// DonateMoney n is 117 + n. For example, DonateMoney2 is 119.
    /// </summary>
    DonateMoney1 = 118,
    DonateMoney2 = 119,
    DonateMoney3 = 120,
    /// <summary>
    /// CoinHirePrisonMan n is 121 + n. For example, CoinHirePrisonMan10 is 131, 37 above
    /// HirePrisonMan10 (94).
    /// </summary>
    CoinHirePrisonMan1 = 122,
    CoinHirePrisonMan2 = 123,
    CoinHirePrisonMan3 = 124,
    CoinHirePrisonMan4 = 125,
    CoinHirePrisonMan5 = 126,
    CoinHirePrisonMan6 = 127,
    CoinHirePrisonMan7 = 128,
    CoinHirePrisonMan8 = 129,
    CoinHirePrisonMan9 = 130,
    CoinHirePrisonMan10 = 131,
    PathTaskRefresh = 133,
    PathTaskSupport = 134,
    PahtTakExtend = 135,
    PorableShopTransfer = 136,
    CollectionSpend = 137,
    NotPorableShopItem = 138,
    MissionTeleport = 139,
    CardCombin1 = 140,
    CardCombin2 = 141,
    /// <summary>
    /// ContinuousResetTime1 is 142 but ContinuousResetTime2..5 are 146..149, so the n-th reset
    /// cannot be computed from the first by adding n - 1. The three WarSupLvUp ids (143..145) sit
    /// between them.
    /// </summary>
    ContinuousResetTime1 = 142,
    WarSupLvUp_Green = 143,
    WarSupLvUp_Blue = 144,
    WarSupLvUp_Purple = 145,
    ContinuousResetTime2 = 146,
    ContinuousResetTime3 = 147,
    ContinuousResetTime4 = 148,
    ContinuousResetTime5 = 149,
    AttackCityChangeWarrior = 150,
    AttackCityAddBossHp = 151,
    // Further sale ids the scripts query; no use shows their numbers, so they follow on.
    WarriorLvUp = 152,
    WarriorRankUp = 153,
    WarriorStarUp = 154,
    OfficeSkillUp = 155,
    OfficeTalentUp = 156,
    WarriorPractice = 157,
    WarriorSkillUp = 158,
    UI022_WarriorUpgrade = 159,
    /// <summary>
    /// UI022_WarriorStarUI_n is 160 + n. For example, UI022_WarriorStarUI_3 is 163.
    /// </summary>
    UI022_WarriorStarUI_0 = 160,
    UI022_WarriorStarUI_1 = 161,
    UI022_WarriorStarUI_2 = 162,
    UI022_WarriorStarUI_3 = 163,
    UI022_WarriorStarUI_4 = 164,
    UI022_WarriorStarUI_5 = 165,
    UnlockWarriorSupport = 166,
    UnlockWarriorSupport_Formula = 167,
}

public enum EUrlFunc : byte
{
    None = 0,
    Navigation = 1,
    OpenUI = 2,
    OpenStoreUI = 3,
    OpenStageUI = 4,
    EnterStage = 5,
    ItemInfo = 6,
    EquipInfo = 7,
    MountInfo = 8,
    WarriorInfo = 9,
}

public enum EVersionState
{
    /// <summary>
    /// Normal (0) is the default, and every other member is an error state, so any nonzero named
    /// value is one of the listed errors.
    /// </summary>
    Normal = 0,
    GameVersionError = 1,
    DataVersionError = 2,
    FTPCheckError = 3,
    LoadCheckError = 4,
    LoadDataError = 5,
    SaveDataError = 6,
}

public enum EVipLimit
{
    Noen = 0,
    MagicBox = 1,
    MoreLvUp = 2,
    BuyGrowing = 3,
    WarriorVipPrize = 4,
    SpendPrizeByDay = 5,
    BuyActivePrize = 6,
    AddPowerByBoBo = 7,
    StageMoreClean = 8,
    SkipBattle = 9,
    Transaction = 10,
    AutoSayHi = 11,
    AutoEatBoBo = 12,
    /// <summary>
    /// AutoContinu is 14 and 13 has no name, so the limits run 1..12 and then jump.
    /// </summary>
    AutoContinu = 14,
}

public enum EWaitPathFindCond : byte
{
    /// <summary>
    /// Win is 0 and None is 4, the last member, so default(EWaitPathFindCond) is Win, not None.
    /// </summary>
    Win = 0,
    Lose = 1,
    Direct = 2,
    Scene = 3,
    None = 4,
}

public enum EWarriorPropType
{
    /// <summary>
    /// The properties run 0..4 without gaps, so a value can index a five-slot array directly.
    /// </summary>
    STR = 0,
    INT = 1,
    LED = 2,
    POL = 3,
    SEP = 4,
}

public enum EWarriorSortKind : byte
{
    All = 0,
    kind1 = 1,
    kind2 = 2,
    Kind3 = 3,
}

public enum EWeapon : byte
{
    None = 0,
    Spear = 1,
    Sword = 2,
    LongWeapon = 3,
    Bow = 4,
    Fan = 5,
}

public enum EWorldMapHintKind : byte
{
    None = 0,
    HintAndEffect = 1,
}
