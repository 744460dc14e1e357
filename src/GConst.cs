using System;

/// <summary>
/// The game's fixed settings. The project's build settings (name, addresses, versions, store
/// page, platform) come from the active region data in ProjectDataManager; the rest are the
/// game's own limits and names.
/// </summary>
public class GConst
{
    #region Project
    public static string Project_Name { get { return ProjectDataManager.GetData().Project_Name; } }
    public static string Project_Email { get { return ProjectDataManager.GetData().Project_Email; } }
    public static string Project_HTTP_Address { get { return ProjectDataManager.GetData().Project_HTTP_Address; } }
    public static string Project_FTP_Address { get { return ProjectDataManager.GetData().Project_FTP_Address; } }
    /// <summary>
    /// The region data holds no FTP account; like PROJECT_FTP_PASSWORD in RMSGlobal it is a
    /// placeholder filled in per build.
    /// </summary>
    public const string Project_FTP_Account = "YOUR_FTP_ACCOUNT";
    /// <summary>
    /// Executable version, sent at login and matched against the version list's ExeVer.
    /// </summary>
    public static string ReleaseVersion { get { return ProjectDataManager.GetData().ReleaseVersion; } }
    /// <summary>
    /// 1 Android, 2 iOS, 3 PC (see ProjectDataBase.GAME_PLAYFORM).
    /// </summary>
    public static int GAME_PLAYFORM { get { return ProjectDataManager.GetData().GAME_PLAYFORM; } }
    /// <summary>
    /// Page where a new client is downloaded.
    /// </summary>
    public static string GAME_LOADPATH { get { return ProjectDataManager.GetData().GAME_LOADPATH; } }
    #endregion

    #region Animator parameters
    public const string Animator_Float_Speed = "Speed";
    public const string Animator_Float_IdleStatus = "IdleStatus";
    public const string Animator_Trigger_Jump = "Jump";
    public const string Animator_Trigger_Hit = "Hit";
    public const string Animator_Trigger_Dead = "Dead";
    public const string Animator_Boolean_Down = "Down";
    #endregion

    #region Invalid values
    public const byte Invalid_U8 = byte.MaxValue;
    public const ushort Invalid_U16 = ushort.MaxValue;
    public const ushort UINT16_MAX = ushort.MaxValue;
    #endregion

    #region Warriors and formation
    /// <summary>
    /// Warrior index of the player's own character.
    /// </summary>
    public const byte MainRole = 0;
    public const int Max_GETWARRIORNUM = 100;
    /// <summary>
    /// Warrior IDs up to this one are player characters, above it warriors (as WarriorSys.GetSkillDot
    /// tells them apart: ID 10 or lower).
    /// </summary>
    public const ushort MAX_PLAYER_WARRIOR_ID = 10;
    // The next four sizes match the myatt counts on sWarriorType (3, 2, 3, 4).
    public const int Max_EvoLevel = 3;
    public const int Num_BaseSkill = 2;
    public const int Num_GroupSkill = 3;
    public const int WARRIOR_TALKINFO_NUM = 4;
    public const int MAX_WARRIOR_SKILL_LV = 10;
    /// <summary>
    /// Warriors in one formation, the player's own character first.
    /// </summary>
    public const int Num_BattleFormation = 5;
    /// <summary>
    /// Formations (teams) a player keeps.
    /// </summary>
    public const int Num_BattlePosAy = 5;
    /// <summary>
    /// Player level that opens each formation position; the leader's is open from the start.
    /// </summary>
    public static readonly ushort[] FormationLimitByPlayerLv = new ushort[] { 1, 1, 8, 15, 25 };
    /// <summary>
    /// Formation level-up slots: the left and the right one (UI028's timers 5 and 6, quick finish L/R).
    /// </summary>
    public const byte Num_FormationLvUpslot = 2;
    /// <summary>
    /// Experience a formation needs, by [rank - 1, level - 1].
    /// </summary>
    public static readonly ushort[,] FORMATION_NEED_EXP = new ushort[,]
    {
        { 10, 20, 35, 55, 80, 110, 145, 185, 230, 280 },
        { 20, 40, 70, 110, 160, 220, 290, 370, 460, 560 },
        { 30, 60, 105, 165, 240, 330, 435, 555, 690, 840 },
        { 40, 80, 140, 220, 320, 440, 580, 740, 920, 1120 },
        { 50, 100, 175, 275, 400, 550, 725, 925, 1150, 1400 },
    };
    public const byte MAX_FORMATION_BOOK = 10;
    /// <summary>
    /// Player level that opens each of the five talent pages.
    /// </summary>
    public static readonly ushort[] TALENT_NEED_PAGE_LIMIT = new ushort[] { 20, 30, 40, 50, 60 };
    /// <summary>
    /// Appearance IDs of the characters the feeding game shows.
    /// </summary>
    public static readonly ushort[] FEEDBOBO_ID = new ushort[] { 1, 2, 3 };
    #endregion

    #region Items and bag
    public const ushort BASE_BAG_NUM = 100;
    /// <summary>
    /// Slots kept past the bag's size for items that arrive while it is full.
    /// </summary>
    public const ushort BAG_EXTEND_TEMP = 10;
    /// <summary>
    /// Rank 7 is the cap (UI133_EquipGrow).
    /// </summary>
    public const byte MAX_RANK_LV = 7;
    /// <summary>
    /// Bits 1 to 8 of a warrior's Weapon field, one per ItemSys.eWeaponKind.
    /// </summary>
    public const int MAX_WEAPON_KIND = 8;
    // The next five sizes match the myatt counts on sGrowItem (2, 5), sRandomValue (12) and
    // GChild (5, 4).
    public const int MAX_ITEM_GROWKIND = 2;
    public const int MAX_ITEM_COLOR = 5;
    public const int MAX_RANDOMVALUE_NUM = 12;
    public const int MAX_EQUIPSET_AY = 5;
    public const int MAX_EQUIPSET_VALUE_AY = 4;
    /// <summary>
    /// Equipment score per item colour level (index ColorLv).
    /// </summary>
    public static readonly int[] EQUIP_POINT = new int[] { 1, 2, 3, 5, 8, 12, 16 };
    /// <summary>
    /// Item that pays for the magic box.
    /// </summary>
    public const ushort GET_MAGIC_ITEM = 10001;
    /// <summary>
    /// Returned where no bag item is found; an ItemInfo of no item.
    /// </summary>
    public static readonly ItemInfo ITEMINFO_EMPTY = new ItemInfo();
    public const string ITEM_LOCK_ICON = "bk035";
    /// <summary>
    /// First part of the sprite names of the item highlight animation (frames sorted by number).
    /// </summary>
    public const string ITEM_ANIMATION = "ItemLight_";
    #endregion

    #region Other
    /// <summary>
    /// The daily event's reward boxes, in box-ID order.
    /// </summary>
    public static readonly EUISell[] DAILYEVENT_CONSUME_ID = new EUISell[]
    {
        EUISell.ActBox_10, EUISell.ActBox_30, EUISell.ActBox_50, EUISell.ActBox_100,
        EUISell.ActBox_110, EUISell.ActBox_130, EUISell.ActBox_150, EUISell.ActBox_200,
        EUISell.ActBox_210, EUISell.ActBox_230, EUISell.ActBox_250, EUISell.ActBox_300,
    };
    /// <summary>
    /// Emoticon sprite name by number (21 emoticons).
    /// </summary>
    public const string EMO_ICON_STR = "emo{0:00}";
    /// <summary>
    /// Hours, minutes and seconds of a time left.
    /// </summary>
    public const string SYSTEM_TIMEGAP_HMS = "{0:00}:{1:00}:{2:00}";
    /// <summary>
    /// What SYSTEM_TIMEGAP_HMS shows when no time is left.
    /// </summary>
    public const string SYSTEM_NOTIME_GAP = "00:00:00";
    /// <summary>
    /// Farthest the joystick knob moves from where the drag began, in canvas units.
    /// </summary>
    public const float DragMagnitude = 60f;
    /// <summary>
    /// Divisor of values stored in thousandths.
    /// </summary>
    public const float ToPermillage = 1000f;
    /// <summary>
    /// Distance at which walking to an NPC ends for a talk or a shop.
    /// </summary>
    public const float StandardConsumeRange_Short = 1.5f;
    /// <summary>
    /// Distance at which walking to a target ends and its event triggers.
    /// </summary>
    public const float StandardTriggerRange_Short = 1.0f;
    #endregion
}
