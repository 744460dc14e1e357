/*
 * Defines plain data records, most of which implement GetAllTextID by collecting the uint text IDs
 * they hold into a new array, or null when none are collected. Constructors taking a bool ignore
 * it; they exist to allocate the array fields, which stay null under default or a parameterless
 * new. GenericCommand stores an action with its data and runs it at most once until reset; two
 * subclasses edit the stored struct in place before Invoke. GUtil supplies extension helpers for
 * growing arrays, range checks, Convert-based casts and 1-based bit flags, which sLeaderType uses
 * for its flag properties. ActiveDoorUnit fills a row of UI slots with sActData from ActiveDoorSys
 * and reads that data's arrays at fixed positions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyIails;

#region main type

/// <summary>
/// The constructor sizes CommonValueAy to 2 and ValueAy to 10, the same counts as the myatt values;
/// GetAllTextID needs ValueAy to be non-null.
/// </summary>
[Serializable]
public struct sActData : GetAllTextID
{
    public ushort Idx;
    public ushort ActID;
    public byte ActKind;
    public byte UIID;
    public byte UIKind;
    [myatt(2)]
    public ushort[] CommonValueAy;
    public byte LvLimit;
    public byte VIPLimit;
    public ushort PrizeID;
    [myatt(10)]
    public uint[] ValueAy;
    public byte Verson;

    public sActData(bool flag)
    {
        Idx = 0;
        ActID = 0;
        ActKind = 0;
        UIID = 0;
        UIKind = 0;
        CommonValueAy = new ushort[2];
        LvLimit = 0;
        VIPLimit = 0;
        PrizeID = 0;
        ValueAy = new uint[10];
        Verson = 0;
    }

    /// <summary>
    /// Only ValueAy entries for which GFunction.SefeStrID returns true are kept, in array order;
    /// CommonValueAy is not scanned. Returns null rather than an empty array when none pass.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        for (int i = 0; i < ValueAy.Length; ++i)
        {
            if (GFunction.SefeStrID(ValueAy[i]) == true)
            {
                val.Add(ValueAy[i]);
            }
        }
        return val.Count > 0 ? val.ToArray() : null;
    }
}



/// <summary>
/// Holds ACTPRIZE_INFO_NUM (31) info slots; the constructor builds each with sActPrizeInfo(true) so
/// every slot starts zeroed.
/// </summary>
[Serializable]
public struct sActPrize : GetAllTextID
{
    private const byte ACTPRIZE_INFO_NUM = 31;

    public ushort ID;
    [myatt(31)]
    public sActPrizeInfo[] InfoAy;

    public sActPrize(bool flag)
    {
        ID = 0;
        InfoAy = new sActPrizeInfo[ACTPRIZE_INFO_NUM];
        for (int i = 0; i < InfoAy.Length; ++i)
        {
            InfoAy[i] = new sActPrizeInfo(true);
        }
    }

    /// <summary>
    /// Only each slot's Explan is checked with GFunction.SefeStrID; Value and PrizeID are never
    /// returned. Null when no slot passes.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        for (int i = 0; i < InfoAy.Length; ++i)
        {
            if (GFunction.SefeStrID(InfoAy[i].Explan) == true)
            {
                val.Add(InfoAy[i].Explan);
            }
        }
        return val.Count > 0 ? val.ToArray() : null;
    }
}



[Serializable]
public struct sActPrizeInfo
{
    public uint Value;
    public uint Explan;
    public ushort PrizeID;
    public ushort PrizeFlag;

    public sActPrizeInfo(bool flag)
    {
        Value = 0u;
        Explan = 0u;
        PrizeID = 0;
        PrizeFlag = 0;
    }
}

/// <summary>
/// The flag properties read CheckNo with GUtil.GetFlag, whose index is 1-based: index n tests bit
/// n-1, so HasPrize is 0x0001, IsComon 0x0002, ShowWarriorName 0x0008, LinkFomation 0x0010,
/// ShowTitle 0x0020 and IsGuild 0x0040 on little-endian platforms.
/// </summary>
[Serializable]
public struct sLeaderType : GetAllTextID
{
    public ushort ID;
    public byte Type;
    public uint NameNo;
    public uint PrompNo;
    public byte Kind;
    public ushort SubKind;
    public uint ScoreNo1;
    public uint ScoreNo2;
    public ushort ActPrize;
    public ushort CheckNo;

    public bool HasPrize
    {
        get { return GUtil.GetFlag(CheckNo, 1); }
    }
    public bool IsComon
    {
        get { return GUtil.GetFlag(CheckNo, 2); }
    }
    public bool ShowWarriorName
    {
        get { return GUtil.GetFlag(CheckNo, 4); }
    }
    public bool LinkFomation
    {
        get { return GUtil.GetFlag(CheckNo, 5); }
    }
    public bool ShowTitle
    {
        get { return GUtil.GetFlag(CheckNo, 6); }
    }
    public bool IsGuild
    {
        get { return GUtil.GetFlag(CheckNo, 7); }
    }

    /// <summary>
    /// No filtering here: all four IDs are added even when zero, so the list is never empty and
    /// null is never returned.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(NameNo);
        val.Add(PrompNo);
        val.Add(ScoreNo1);
        val.Add(ScoreNo2);
        return val.Count > 0 ? val.ToArray() : null;
    }

    /// <summary>
    /// Resets the fields in place; call it on a variable, because calling it on a copy, such as a
    /// property result, leaves the stored value unchanged.
    /// </summary>
    public void Clear()
    {
        ID = 0;
        Type = 0;
        NameNo = 0;
        PrompNo = 0;
        Kind = 0;
        SubKind = 0;
        ScoreNo1 = 0;
        ScoreNo2 = 0;
        ActPrize = 0;
        CheckNo = 0;
    }
}

public struct sLeaderPlayer
{
    public uint ManID;
    public ushort Rank;
    public ushort Lv;
    public ushort WarriorID;
    public byte EvoLv;
    public uint Score1;
    public uint Score2;
    [myatt(6)]
    public sSimpleWarrior[] WarriorAy;
    [myatt(16)]
    public string Name;
    /// <summary>
    /// This constructor is the only place WarriorAy is allocated; a default sLeaderPlayer carries a
    /// null array and a null Name.
    /// </summary>
    public sLeaderPlayer(bool flag)
    {
        ManID = 0;
        Rank = 0;
        Lv = 0;
        WarriorID = 0;
        EvoLv = 0;
        Score1 = 0;
        Score2 = 0;
        // Six elements are allocated to match the attribute.
        WarriorAy = new sSimpleWarrior[6];
        Name = string.Empty;
    }
}

[Serializable]
public struct sDayMission : GetAllTextID
{
    public ushort ID;
    public byte Type;
    public ushort EventID;
    public ushort LevelLimit;
    public byte VipLimit;
    public byte ActiveReward;
    public byte ConditionType;
    [myatt(5)]
    public uint[] Conditions;
    public ushort Sign;
    public byte Movement;
    public ushort MovementID;
    public byte Parameter;
    public uint Name;
    public uint Instruction;
    public uint PicturePrefix;
    public uint PictureID;

    /// <summary>
    /// Returns Name, Instruction and PicturePrefix in that order; PictureID is not included. Three
    /// entries are always added, so the result is never null.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(Name);
        val.Add(Instruction);
        val.Add(PicturePrefix);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public struct sOfficeTanlent : GetAllTextID
{
    public ushort ID;
    public byte OfficeID;
    public byte OfficeType;
    public int PageName;
    public byte PagePos;
    public ushort SkillID;
    public byte Lvlimlt;
    [myatt(4)]
    public sTanlentRequire[] Require;

    /// <summary>
    /// PageName is an int cast to uint, so in an unchecked context a negative value wraps, e.g. -1
    /// becomes 4294967295.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add((uint)PageName);
        return val.Count > 0 ? val.ToArray() : null;
    }
}



public struct sWorldMapTown : GetAllTextID
{
    public ushort SceneID;
    public byte TextureNo;
    public sPosition Locate;
    public ushort minLevel;
    public ushort maxLevel;
    public byte PubNo;
    public ushort PortalIndex;
    public EWorldMapHintKind hintKind;
    public uint hintTextID;
    public uint cityNameID;

    public sWorldMapTown(bool flag)
    {
        SceneID = 0;
        TextureNo = 0;
        Locate.X = 0;
        Locate.Y = 0;
        minLevel = 0;
        maxLevel = 0;
        PubNo = 0;
        PortalIndex = 0;
        hintKind = EWorldMapHintKind.None;
        hintTextID = 0u;
        cityNameID = 0u;
    }

    /// <summary>
    /// Returns hintTextID then cityNameID, zeros included.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(hintTextID);
        val.Add(cityNameID);
        return val.Count > 0 ? val.ToArray() : null;
    }

    /// <summary>
    /// Writes the same values as the constructor, so a reused entry matches a freshly built one.
    /// </summary>
    public void Clear()
    {
        SceneID = 0;
        TextureNo = 0;
        Locate.X = 0;
        Locate.Y = 0;
        minLevel = 0;
        maxLevel = 0;
        PubNo = 0;
        PortalIndex = 0;
        hintKind = EWorldMapHintKind.None;
        hintTextID = 0u;
        cityNameID = 0u;
    }
}

[Serializable]
public struct Friend
{
    public byte TFriendStatus;
    public uint ManID;
    public ushort DearValue;
    public ushort Justice;
    public byte Flag;
    public Friend(bool flag)
    {
        TFriendStatus = 0;
        ManID = 0;
        DearValue = 0;
        Justice = 0;
        Flag = 0;
    }
}

public struct FriendHelps
{
    public uint ManID;
    public ushort Value;
    public FriendHelps(bool flag)
    {
        ManID = 0;
        Value = 0;
    }
}

public struct FriendName
{
    [myatt(16)]
    public string Name;
    public FriendName(bool flag) { Name = string.Empty; }
}


/// <summary>
/// Fixed block of Max_Friend (30) entries, each built with Friend(true), so every slot starts with
/// all fields zero.
/// </summary>
public struct FriendsAy
{
    public const byte Max_Friend = 30;

    [myatt(30)]
    public Friend[] sFriendsAy;
    public FriendsAy(bool flag)
    {
        sFriendsAy = new Friend[Max_Friend];
        for (int i = 0; i < Max_Friend; ++i)
        {
            sFriendsAy[i] = new Friend(true);
        }
    }
}
/// <summary>
/// Fixed block of Max_FriendHelp (5) entries, each built with FriendHelps(true) and starting at
/// zero.
/// </summary>
public struct FriendHelpsAy
{
    public const byte Max_FriendHelp = 5;

    [myatt(5)]
    public FriendHelps[] sFriendHelps;
    public FriendHelpsAy(bool flag)
    {
        sFriendHelps = new FriendHelps[Max_FriendHelp];
        for (int i = 0; i < Max_FriendHelp; ++i)
        {
            sFriendHelps[i] = new FriendHelps(true);
        }
    }
}

[Serializable]
public struct FriendInfo
{
    public uint ManID;
    [myatt(16)]
    public string manName;
    public ushort Lv;
    public byte Job;
    public ushort WarriorID;
    [myatt(32)]
    public string FriendText1;
    [myatt(32)]
    public string FriendText2;
    [myatt(32)]
    public string FriendText3;
    public bool IsOnline;
    public double LogoutTime;
    public FriendInfo(bool flag)
    {
        ManID = 0;
        manName = string.Empty;
        Lv = 0;
        Job = 0;
        WarriorID = 0;
        FriendText1 = string.Empty;
        FriendText2 = string.Empty;
        FriendText3 = string.Empty;
        IsOnline = false;
        LogoutTime = 0;
    }
}

[Serializable]
public struct sTeachInfo : GetAllTextID
{
    public ushort ID;
    public byte IsOpen;
    public byte TeachKind;
    public ushort CheckFlag;
    public uint ModelTalk;
    public uint TitleNo;
    public uint MessageNo;
    public ushort StepNo;
    public ushort SoundNo;
    public ushort ConveyNo;

    /// <summary>
    /// Returns ModelTalk, TitleNo and MessageNo; StepNo, SoundNo and ConveyNo are not returned as
    /// text IDs.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(ModelTalk);
        val.Add(TitleNo);
        val.Add(MessageNo);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

[Serializable]
public struct sTeachStepInfo : GetAllTextID
{
    public ushort ID;
    public sDynamicFlag CheckDynamic;
    public byte FingerDir;
    public byte DirPoint;
    public uint MessageNo;
    public int ModelX;
    public int ModelY;
    public byte ModelAni;
    public int MessageX;
    public int MessageY;
    public int MessageW;
    public int MessageH;
    public int StartFingerX;
    public int StartFingerY;
    public int EndFingerX;
    public int EndFingerY;
    public int MaskX;
    public int MaskY;
    public int MaskW;
    public int MaskH;
    public int FrameW;
    public int FrameH;
    public ushort NextID;
    public byte ConditionKind;
    public string V1;
    public string V2;
    public string V3;
    public string V4;
    public string V5;
    public string V6;
    public string V7;
    public string V8;
    public string V9;
    public string V10;

    /// <summary>
    /// Builds a new array on every call with V1 at index 0 through V10 at index 9; writing into the
    /// returned array does not change the fields.
    /// </summary>
    public string[] GetValue()
    {
        return new string[10] { V1, V2, V3, V4, V5, V6, V7, V8, V9, V10 };
    }

    /// <summary>
    /// Only MessageNo is a text ID here; the position and size fields are plain numbers.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(MessageNo);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

[Serializable]
public struct sTipType : GetAllTextID
{
    public ushort ID;
    public uint MaxTitleNo;
    public byte MaxIdx;
    public uint MinTitleNo;
    public uint MsgNo;
    public byte OpenType;

    /// <summary>
    /// Returns MaxTitleNo, MinTitleNo and MsgNo; MaxIdx and OpenType are not returned.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(MaxTitleNo);
        val.Add(MinTitleNo);
        val.Add(MsgNo);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

[Serializable]
public struct sLvUpGuideType : GetAllTextID
{
    public ushort Lv;
    public uint Msg1;
    public uint Msg2;
    public uint Msg3;
    public byte OpenSkill;
    [myatt(3)]
    public sLvUpTeachType[] OpenFunctionAy;
    public byte NextFunction;

    /// <summary>
    /// Returns the three messages in order; OpenFunctionAy entries are not scanned.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(Msg1);
        val.Add(Msg2);
        val.Add(Msg3);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

[Serializable]
public struct sTeachVoiceType : GetAllTextID
{
    public uint StringNo;
    public ushort MVoice;
    public ushort FVoice;

    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(StringNo);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

[Serializable]
public struct sAuctionData
{
    public uint SeriaNo;
    public sSaveItem ItemData;
    public uint Price;
    public uint OwerManID;
    public double RemoveTime;

    /// <summary>
    /// ItemData is built through sSaveItem's bool constructor rather than left at default.
    /// </summary>
    public sAuctionData(bool Flag)
    {
        SeriaNo = 0;
        ItemData = new sSaveItem(true);
        Price = 0;
        OwerManID = 0;
        RemoveTime = 0;
    }
}


public struct sStepPrize
{
    public uint Step;
    public uint Explan;
    public sPrizeType Prize;

    public sStepPrize(bool flag)
    {
        Step = 0u;
        Explan = 0u;
        Prize = default(sPrizeType);
    }
}


public struct sStateValue
{
    public EStateValue StateGroup;

    public int PlusValue;
    public int LessValue;

    public sAddTemp PlusItemEffect;
    public sAddTemp LessItemEffect;

    public ushort EffectID;

    public sStateValue(bool flag)
    {
        StateGroup = EStateValue.None;
        PlusValue = 0;
        LessValue = 0;
        PlusItemEffect = default(sAddTemp);
        LessItemEffect = default(sAddTemp);
        EffectID = 0;
    }

    /// <summary>
    /// Unlike the constructor, which assigns default(sAddTemp), Clear calls Clean on the two
    /// fields; because they are fields, Clean acts on the stored values rather than on copies.
    /// </summary>
    public void Clear()
    {
        StateGroup = EStateValue.None;
        PlusValue = 0;
        LessValue = 0;
        PlusItemEffect.Clean();
        LessItemEffect.Clean();
        EffectID = 0;
    }
}

public struct sEquipmentSet : GetAllTextID
{
    public ushort ID;
    public uint SetName;
    [myatt(5)]
    public ushort[] SetAy;
    [myatt(4)]
    public sEquipmentSetValue[] EquipSetValueAy;
    /// <summary>
    /// Array lengths come from GConst.MAX_EQUIPSET_AY and GConst.MAX_EQUIPSET_VALUE_AY; the
    /// elements are left at default.
    /// </summary>
    public sEquipmentSet(bool Flag)
    {
        ID = 0;
        SetName = 0;
        SetAy = new ushort[GConst.MAX_EQUIPSET_AY];
        EquipSetValueAy = new sEquipmentSetValue[GConst.MAX_EQUIPSET_VALUE_AY];
    }

    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(SetName);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public struct sMainBtnType : GetAllTextID
{
    public byte Idx;
    public uint Name;
    public ushort PicNo;
    public byte OpenNo;
    public byte OpenKind;
    public byte PlaceKind;
    public byte PlaceOrder;
    public ushort OpenLv;
    public ushort OpenFlag;
    public byte HideFlag;
    public byte IOSFlag;

    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(Name);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public struct sCardType
{
    public byte Index;
    public byte SortIdx;
    public ushort Flag;
    public byte Country;
    public ushort WarriorID;
    public byte Genre;
    [myatt(4)]
    public sCardEffect[] Effects;
    /// <summary>
    /// Allocates four effects and builds each with sCardEffect(true), so every effect gets its own
    /// two-entry AddAttrs array instead of a null one.
    /// </summary>
    public sCardType(bool flag)
    {
        Index = 0;
        SortIdx = 0;
        Flag = 0;
        WarriorID = 0;
        Country = 0;
        Genre = 0;
        Effects = new sCardEffect[4];
        for (int i = 0; i < 4; ++i)
            Effects[i] = new sCardEffect(true);
    }
}

public struct sCardEffect
{
    [myatt(2)]
    public sAddAttr[] AddAttrs;
    public ushort NeedExp;
    public byte Socre;
    public sCardEffect(bool flag)
    {
        AddAttrs = new sAddAttr[2];
        NeedExp = 0;
        Socre = 0;
    }
}

public struct sCardCombin : GetAllTextID
{
    public byte Index;
    public byte SortIdx;
    public uint Name;
    public uint Biography;
    public ushort Icon;
    [myatt(5)]
    public ushort[] IDs;
    public byte Country;
    [myatt(4)]
    public sAddAttr[] Attrs;

    public sCardCombin(bool flag)
    {
        Index = 0;
        SortIdx = 0;
        Name = 0;
        Biography = 0;
        Icon = 0;
        Country = 0;
        IDs = new ushort[5];
        Attrs = new sAddAttr[4];
    }

    /// <summary>
    /// Returns Name and Biography; IDs and Attrs are not text IDs.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(Name);
        val.Add(Biography);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public struct sCardSocre
{
    public ushort Socre;
    [myatt(3)]
    public sAddAttr[] Attrs;
    public sCardSocre(bool flag)
    {
        Socre = 0;
        Attrs = new sAddAttr[3];
    }
}

public struct sBingoItemType : GetAllTextID
{
    public byte Idx;
    public byte Kind;
    public ushort ItemID;
    public uint ItemNum;

    public sBingoItemType(bool flag)
    {
        Idx = 0;
        Kind = 0;
        ItemID = 0;
        ItemNum = 0;
    }

    /// <summary>
    /// The text IDs come from the referenced item, not from this struct: ItemID is looked up
    /// through GData, and if the lookup fails nothing is added and null is returned. On success the
    /// result is Name, KindNo, SimpleExlpainNo and ExplainNo in that order.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        sItemType item = new sItemType(true);
        if (Singleton<GData>.Inst.TryGetItemType(ItemID, out item) == true)
        {
            val.Add(item.Name);
            val.Add(item.KindNo);
            val.Add(item.SimpleExlpainNo);
            val.Add(item.ExplainNo);
        }
        return val.Count > 0 ? val.ToArray() : null;
    }

    public void Clear()
    {
        Idx = 0;
        Kind = 0;
        ItemID = 0;
        ItemNum = 0;
    }
}

public struct sSimplePartyType
{
    public int TeamIndex;
    public ETeamKind TeamKind;
    [myatt(3)]
    public uint[] PartyAy;

    /// <summary>
    /// The bool is ignored; PartyAy gets three zeroed slots and TeamKind starts at
    /// ETeamKind.Normal.
    /// </summary>
    public sSimplePartyType(bool bol)
    {
        TeamIndex = 0;
        TeamKind = ETeamKind.Normal;
        PartyAy = new uint[3];
    }
}

public struct sReddotInfo : GetAllTextID
{
    public byte index;
    public EGameGuideKind kind;
    public uint infoID;
    public byte materialKind;
    public ushort materialID;
    public ushort levelLimit;
    public byte vipLimit;
    public ushort flagLimit;
    public ushort reddotCheckKind;
    public uint prizeID;
    public uint missionInfo;
    public byte modelActID;
    public uint eventID;

    /// <summary>
    /// Returns infoID and missionInfo; prizeID and eventID are not returned.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(infoID);
        val.Add(missionInfo);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public struct sPickingType : GetAllTextID
{
    public ushort Index;
    public uint Name;
    public ushort Appear;

    public sPickingType(bool bol)
    {
        Index = 0;
        Name = 0u;
        Appear = 0;
    }

    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(Name);
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public struct sScenePicking
{
    public ushort Index;
    public ushort ID;
    public float X;
    public float Y;

    public sScenePicking(bool bol)
    {
        Index = 0;
        ID = 0;
        X = 0.0f;
        Y = 0.0f;
    }
}
#endregion

#region Generic Command structure for delegate
/// <summary>
/// Invoke passes the stored data and an optional completion action to the stored method; after the
/// first call, further Invoke calls do nothing until ResetInvoke clears the flag.
/// </summary>
public class GenericCommand<T>
{
    /// <summary>
    /// Protected so subclasses can change fields of the stored value directly, e.g. mData.prize;
    /// when T is a struct, CommandInfo returns a copy, so edits made through it never reach the
    /// command.
    /// </summary>
    protected T mData;
    private bool mExcuted = false;
    private Action<T, Action> mCommand;

    public GenericCommand(Action<T, Action> Method, T Data)
    {
        mExcuted = false;
        mCommand = Method;
        mData = Data;
    }

    public T CommandInfo { get { return mData; } }

    /// <summary>
    /// The flag is set before the method runs, so an Invoke reached from inside the method is
    /// ignored, and a method that throws still counts as executed.
    /// </summary>
    public void Invoke(Action CallBack = null)
    {
        if (!mExcuted)
        {
            mExcuted = true;
            mCommand(mData, CallBack);
        }
    }

    public void ResetInvoke() { mExcuted = false; }
}

public struct sMissionPortalConsume
{
    public uint prize;
    public bool isSelectMove;
    public sPathFindNpc ptf;

    /// <summary>
    /// Only the path-find data comes from the caller; prize starts at 0 and isSelectMove at false
    /// until the command's setters change them.
    /// </summary>
    public sMissionPortalConsume(sPathFindNpc ptfNpc)
    {
        prize = 0;
        isSelectMove = false;
        ptf = ptfNpc;
    }
}

/// <summary>
/// The setters write into the protected mData field, so a prize or move choice made before Invoke
/// is what the stored method receives.
/// </summary>
public class MissionPortalConsume : GenericCommand<sMissionPortalConsume>
{
    public MissionPortalConsume(Action<sMissionPortalConsume, Action> Method, sMissionPortalConsume Data) : base(Method, Data) { }

    public void SetPrize(uint prize) { mData.prize = prize; }
    public uint Prize { get { return mData.prize; } }
    public bool Move { get { return mData.isSelectMove; } set { mData.isSelectMove = value; } }
    public sPathFindNpc PathFind { get { return mData.ptf; } }
}

/// <summary>
/// Same pattern for sPortalData: SetPrize and Move change the stored struct in place before Invoke
/// passes it on.
/// </summary>
public class PortalConsume : GenericCommand<sPortalData>
{
    public PortalConsume(Action<sPortalData, Action> Method, sPortalData Data) : base(Method, Data) { }

    public void SetPrize(uint prize) { mData.prize = prize; }
    public uint Prize { get { return mData.prize; } }
    public bool Move { get { return mData.isSelectMove; } set { mData.isSelectMove = value; } }
}
#endregion

#region Utility

public struct sCashFlowData : GetAllTextID
{
    public byte Idx;
    public ushort Price;
    public ushort Flag;
    public uint NameNo;
    public ushort CashFlowIdx;
    public byte Kind;
    public ushort MyCardDisPlay;
    public ushort AlipayDisPlay;
    public ushort NineCardDisPlay;
    public byte Switch;
    [myatt(4)]
    public uint[] ExplanationAy;
    [myatt(2)]
    public byte[] SharedParameterAy;
    public ushort PicNo;
    public byte Version;

    public sCashFlowData(bool flag)
    {
        Idx = 0;
        Price = 0;
        Flag = 0;
        NameNo = 0;
        CashFlowIdx = 0;
        Kind = 0;
        MyCardDisPlay = 0;
        AlipayDisPlay = 0;
        NineCardDisPlay = 0;
        Switch = 0;
        ExplanationAy = new uint[4];
        SharedParameterAy = new byte[2];
        PicNo = 0;
        Version = 0;
    }

    /// <summary>
    /// Returns NameNo followed by every ExplanationAy entry without filtering, so with the
    /// constructor's sizes the result has five IDs; ExplanationAy must be non-null.
    /// </summary>
    public uint[] GetAllTextID()
    {
        List<uint> val = new List<uint>();
        val.Add(NameNo);
        for (int i = 0; i < ExplanationAy.Length; ++i)
        {
            val.Add(ExplanationAy[i]);
        }
        return val.Count > 0 ? val.ToArray() : null;
    }
}

public static class GUtil
{
    /// <summary>
    /// FlagTrueValue[k] has only bit k set and is used to test or set that bit; FlagFalseValue[k]
    /// has every bit except k and is ANDed in to clear it.
    /// </summary>
    private static readonly ushort[] FlagTrueValue = { 0x0001, 0x0002, 0x0004, 0x0008, 0x0010, 0x0020, 0x0040, 0x0080 };
    private static readonly byte[] FlagFalseValue = { 0xfe, 0xfd, 0xfb, 0xf7, 0xef, 0xdf, 0xbf, 0x7f };

    /// <summary>
    /// Array.Resize allocates a new array and copies into it, so the caller's variable still refers
    /// to the old array; assign the result, e.g. arr = arr.Add(x).
    /// </summary>
    public static T[] Add<T>(this T[] originArray, T element)
    {
        Array.Resize(ref originArray, originArray.Length + 1);
        originArray[originArray.Length - 1] = element;
        return originArray;
    }

    /// <summary>
    /// Same rule as Add: the extra items are turned into an array first and then copied after the
    /// original elements, and the returned array must be kept.
    /// </summary>
    public static T[] AddRange<T>(this T[] originArray, IEnumerable<T> anotherSet)
    {
        T[] anotherArray = anotherSet.ToArray();
        int originArrayLength = originArray.Length;

        Array.Resize(ref originArray, originArray.Length + anotherArray.Length);
        anotherArray.CopyTo(originArray, originArrayLength);

        return originArray;
    }

    /// <summary>
    /// Calls Equals on each set element in turn and stops at the first match; an empty set returns
    /// false. Example: 3.In(1, 2, 3) is true.
    /// </summary>
    public static bool In<T>(this T element, params T[] set)
    {
        for (int i = 0; i < set.Length; ++i)
        {
            if (set[i].Equals(element) == true)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Both values are converted to uint with Convert.ChangeType, and the result is true when every
    /// bit of element is also set in set: set 0x6 with element 0x2 gives true, with 0x3 false, and
    /// an element of 0 always gives true.
    /// </summary>
    public static bool Have<T>(this T set, T element)
    {
        uint val1 = (uint)System.Convert.ChangeType(element, typeof(uint));
        uint val2 = (uint)System.Convert.ChangeType(set, typeof(uint));
        return (val1 & val2) == val1;
    }

    /// <summary>
    /// These four conversions go through Convert.ChangeType, which throws OverflowException when
    /// the value does not fit, e.g. 300.ToByte(), instead of wrapping the way a plain cast would.
    /// </summary>
    public static int ToInt<T>(this T source)
    {
        return (int)System.Convert.ChangeType(source, typeof(int));
    }

    public static uint ToUint<T>(this T source)
    {
        return (uint)System.Convert.ChangeType(source, typeof(uint));
    }

    public static ushort ToUshort<T>(this T source)
    {
        return (ushort)System.Convert.ChangeType(source, typeof(ushort));
    }

    public static byte ToByte<T>(this T source)
    {
        return (byte)System.Convert.ChangeType(source, typeof(byte));
    }

    /// <summary>
    /// Checks only the range; this overload and the List overloads do not test for null, whereas
    /// the Array overloads below return false for null.
    /// </summary>
    public static bool CheckIndex<T>(this T[] arr, int Index)
    {
        return (Index >= 0 && Index < arr.Length);
    }

    /// <summary>
    /// data is written only when the index is valid; otherwise the caller's value is left as it was
    /// and false is returned.
    /// </summary>
    public static bool CheckIndex<T>(this T[] arr, int Index, ref T data)
    {
        bool check = false;
        check = (Index >= 0 && Index < arr.Length);

        if (check == true)
            data = arr[Index];

        return check;
    }

    public static bool CheckIndex<T>(this List<T> list, int Index)
    {
        return (Index >= 0 && Index < list.Count);
    }

    public static bool CheckIndex<T>(this List<T> list, int Index, ref T data)
    {
        bool check = false;


        check = (Index >= 0 && Index < list.Count);

        if (check == true)
            data = list[Index];

        return check;
    }

    /// <summary>
    /// T is not used by the check and cannot be inferred from the arguments, so callers must name
    /// it explicitly.
    /// </summary>
    public static bool CheckIndex<T>(this Array list, int Index)
    {
        if (list == null)
            return false;

        return (Index >= 0 && Index < list.Length);
    }

    /// <summary>
    /// GetValue returns object, which is cast to T; this throws InvalidCastException if the element
    /// is not a T.
    /// </summary>
    public static bool CheckIndex<T>(this Array list, int Index, ref T data)
    {
        if (list == null)
            return false;

        bool check = false;
        check = (Index >= 0 && Index < list.Length);

        if (check == true)
        {
            data = (T)list.GetValue(Index);
        }

        return check;
    }

    /// <summary>
    /// The index is 1-based: index 1 tests 0x01 and index 8 tests 0x80; any index outside 1..8
    /// returns false.
    /// </summary>
    public static bool GetFlag(this byte flag, int index)
    {
        if (index < 1 || index > 8)
            return false;

        return (flag & FlagTrueValue[index - 1]) == FlagTrueValue[index - 1];
    }

    /// <summary>
    /// BitConverter splits the value into bytes in platform byte order; on little-endian systems
    /// index 9 reads byte 1, bit 0, which is 0x0100 of the value.
    /// </summary>
    public static bool GetFlag(this ushort flag, int index)
    {
        if (index < 1 || index > 16)
            return false;

        byte[] flagArray = BitConverter.GetBytes(flag);
        return flagArray.GetFlag(index);
    }

    /// <summary>
    /// Same method for 32 bits: index 17 reads byte 2, bit 0, which is 0x00010000 on little-endian
    /// systems.
    /// </summary>
    public static bool GetFlag(this uint flag, int index)
    {
        if (index < 1 || index > 32)
            return false;

        byte[] flagArray = BitConverter.GetBytes(flag);
        return flagArray.GetFlag(index);
    }

    /// <summary>
    /// The index is mapped to byte (index-1)/8 and bit (index-1)%8, so index 10 reads byte 1 with
    /// mask 0x02. A null array or an index outside 1..Length*8 returns false.
    /// </summary>
    public static bool GetFlag(this byte[] flagArray, int index)
    {
        if (flagArray == null)
            return false;

        if (index <= 0 || index > flagArray.Length * 8)
            return false;

        int arrIndex = Mathf.FloorToInt((index - 1) / 8);
        int flagIndex = (index - 1) % 8;

        return (flagArray[arrIndex] & FlagTrueValue[flagIndex]) == FlagTrueValue[flagIndex];
    }

    /// <summary>
    /// Wraps the byte in a one-element array so the array overload does the work; an index outside
    /// 1..8 returns the byte unchanged. Example: 0x00 with index 3 set to true gives 0x04.
    /// </summary>
    public static byte SetFlag(this byte flag, int index, bool value)
    {
        byte[] flagArray = new byte[1] { flag };
        flagArray = flagArray.SetFlag(index, value);

        return flagArray[0];
    }

    /// <summary>
    /// Changes the array in place and returns that same array. Setting ORs in FlagTrueValue and
    /// clearing ANDs with FlagFalseValue, so 0x0F with index 1 cleared becomes 0x0E; an
    /// out-of-range index changes nothing.
    /// </summary>
    public static byte[] SetFlag(this byte[] flagArray, int index, bool value)
    {
        if (index <= 0 || index > flagArray.Length * 8)
            return flagArray;

        int arrIndex = Mathf.FloorToInt((index - 1) / 8);
        int flagIndex = (index - 1) % 8;

        if (value == true)
            flagArray[arrIndex] = (byte)(flagArray[arrIndex] | FlagTrueValue[flagIndex]);
        else
            flagArray[arrIndex] = (byte)(flagArray[arrIndex] & FlagFalseValue[flagIndex]);

        return flagArray;
    }

    /// <summary>
    /// Inserts or overwrites, so a duplicate key replaces the old value instead of throwing the way
    /// Dictionary.Add does.
    /// </summary>
    public static void AddOrSetValue<T, U>(this Dictionary<T, U> dict, T key, U value)
    {
        if (dict.ContainsKey(key) == true)
            dict[key] = value;
        else
            dict.Add(key, value);
    }
}
#endregion


/// <summary>
/// Each slot shows the activity found at a computed index in ActiveDoorSys and wires its button to
/// that activity's navigation.
/// </summary>
public class ActiveDoorUnit : UnityEngine.EventSystems.UIBehaviour, IUnitSetup
{
    [Serializable]
    public struct sActiveDoorUnit
    {
        public ushort ActID;
        public int ActIdx;
        public UnityEngine.UI.RawImage BG;
        public UnityEngine.UI.Text Title;
        public UnityEngine.UI.Text Msg;
        public GameObject Dot;
        public GameObject LockObj;
        public GameObject Self;
        public UnityEngine.UI.Button Click;
    }
    /// <summary>
    /// Sets the default length of mItem, but UpdateUnit loops over mItem.Length, so a serialized
    /// array of a different length changes how many slots are filled.
    /// </summary>
    const int mOneGroupShowCount = 2;
    int mShowcount;
    /// <summary>
    /// Scratch value reused for every lookup; the parameterless constructor leaves its arrays null
    /// until a GetData result replaces it.
    /// </summary>
    sActData mTempData = new sActData();

    [SerializeField]
    sActiveDoorUnit[] mItem = new sActiveDoorUnit[mOneGroupShowCount];
    public GameObject Unit { get { return gameObject; } }
    /// <summary>
    /// count is the row number. With two slots, rows 0 to 2 take indexes count and count+3 (row 1
    /// gets 1 and 4), so the first six activities are laid out as two columns of three; from row 3
    /// on, slots take count*2 and count*2+1 (row 3 gets 6 and 7, row 4 gets 8 and 9).
    /// </summary>
    public void UpdateUnit(int count)
    {
        mShowcount = 0;
        for (int i = 0; i < mItem.Length; ++i)
        {
            if (count < 3)
                mShowcount = count + i * 3;
            else
                mShowcount = count * 2 + i;
            mTempData = Singleton<ActiveDoorSys>.Inst.GetData(mShowcount);
            // An ActID of 0 means there is no activity at that index, so the slot is hidden.
            if (mTempData.ActID != 0)
            {
                mItem[i].Self.SetActive(true);
                // ValueAy[7] picks the background texture and is zero-padded to three digits, so 5
                // loads T_005.
                TextureManager.Load(string.Format("T_{0:000}", mTempData.ValueAy[7]), mItem[i].BG, true,null);
                mItem[i].ActID = mTempData.ActID;
                mItem[i].ActIdx = mShowcount;
                // ValueAy[6] and ValueAy[8] are text IDs resolved through GText for the title and
                // the message.
                mItem[i].Title.text = GText.Get(mTempData.ValueAy[6]);
                mItem[i].Msg.text = GText.Get(mTempData.ValueAy[8]);
                mTempData = Singleton<ActiveDoorSys>.Inst.GetData(mShowcount);
                // When CheckActiveLimit returns true, the lock is shown and the red dot is hidden;
                // otherwise CheckRedDot sets the dot through its callback.
                if (GFunction.CheckActiveLimit(mTempData, false))
                {
                    mItem[i].LockObj.SetActive(true);
                    mItem[i].Dot.SetActive(false);
                }
                else
                {
                    mItem[i].LockObj.SetActive(false);
                    CheckRedDot(mTempData, mItem[i].Dot);
                }
                // Old listeners are removed first so that repeated UpdateUnit calls on the same
                // row do not stack click handlers.
                mItem[i].Click.onClick.RemoveAllListeners();
                // Copied into a local declared inside the loop so each closure keeps its own
                // index; mShowcount is overwritten by the next iteration and by later calls.
                int showIdx = mShowcount;
                mItem[i].Click.onClick.AddListener(delegate ()
                {
                    // The data is fetched again at click time, so the checks use current values
                    // rather than the ones seen at setup.
                    mTempData = Singleton<ActiveDoorSys>.Inst.GetData(showIdx);
                    ushort id = mTempData.ActID;
                    switch (id)
                    {
                        // Activity 4 stops here when CheckFunctionLock reports the BattleContest
                        // function as locked.
                        case 4: if (GFunction.CheckFunctionLock(EFunctionNum.BattleContest, true)) return; break;
                    }
                    if (!GFunction.CheckActiveLimit(mTempData, true))
                    {
                        // ValueAy[9] is passed as the navigation target; if the reported movement
                        // is EMoveShortcut.CHARACTER, the UI returns to the main screen.
                        GFunction.ClickUINavigateForActive(mTempData.ValueAy[9], delegate (byte moveMent) { if (moveMent == (byte)EMoveShortcut.CHARACTER) MonoSingleton<UGUIManager>.Inst.ReturnToMainUI(); });
                    }
                });
            }
            else
                mItem[i].Self.SetActive(false);
        }

    }

    /// <summary>
    /// CommonValueAy[0] is converted to the red-dot kind and CommonValueAy[1] is passed along to
    /// the module factory; the module's callback shows or hides the dot object.
    /// </summary>
    void CheckRedDot(sActData data, GameObject reddot)
    {
        EReddotKind kind = EnumUtil.ToEnum<EReddotKind>(data.CommonValueAy[0]);
        ReddotModule reddotModule = ReddotModuleFactory.GetReddotModule(kind, data.CommonValueAy[1]);
        reddotModule.CheckReddot(delegate (bool isRed)
        {
            reddot.SetActive(isRed);
        });
    }
}
