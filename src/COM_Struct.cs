/*
 * Defines plain data structs for a Unity game: warrior and item records, saved character state,
 * NPC placement and visibility, dialogue, mission steps, portals and chapters. Most structs have a
 * bool constructor whose argument is never read; it exists so arrays and strings get their fixed
 * sizes, because `new T()` or `default(T)` on a struct zeroes every field and leaves those
 * references null. Structs implementing GetAllTextID return the UInt32 IDs they hold as text IDs,
 * so a caller can collect them from any record. Constructors taking a ref argument build a runtime
 * struct from another struct, copying fields and dividing stored integer coordinates by 1000.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using MyIails;
/// <summary>
/// 獎賞
/// </summary>
 [Serializable]
public struct sPrizeType
{
    public UInt16 ID;
	public byte NeedField;
	[myatt(20)]
	public sPrizeReward[] Reward;

	/// <summary>
	/// The bool is ignored; calling this constructor is what allocates Reward with 20 slots,
	/// matching the attribute count, while `new sPrizeType()` leaves Reward null.
	/// </summary>
	public sPrizeType(bool flag)
	{
 	 ID = 0;
	NeedField = 0;
	// Each of the 20 slots holds a default sPrizeReward with zeroed fields; the slots are not
	// filled individually.
	Reward = new sPrizeReward[20];
	}


}

/// <summary>
/// 戰士
/// </summary>
 [Serializable]
public struct sWarriorType : GetAllTextID
{
	public UInt16 ID;
	public UInt16 Group;
	public byte Nation;
	public byte Idea;
	public byte Sex;
	public byte JobKind;
	public UInt32 Title;
	public UInt32 Name;
    public byte Rarity;
    public byte Arms;
    public byte Job;
	[myatt(3)]
	public UInt16[] EvoModule;
	public UInt16 EvoEffect;
	public UInt16 Skeleton;
	public byte Character;
	public sProperty BaseProp;//基本屬性
	public sProperty GrowProp;//成長屬性
	public UInt16 GrowKind;//等級成長
	public byte Rank;
	public UInt16 HireItem;
	[myatt(2)]
	public UInt16[] SkillAy;//可學技能
	[myatt(3)]
	public UInt16[] SkillAy_1;//派閥技能1
	public byte SkillRate_1;//派閥技能1機率
	[myatt(3)]
	public UInt16[] SkillAy_2;//派閥技能2
	public byte SkillRate_2;//派閥技能2機率
	[myatt(3)]
	public UInt16[] SkillAy_3;//派閥技能3
	public byte SkillRate_3;//派閥技能3機率
	public UInt32 Biography;
	[myatt(6)]
	public UInt16[] Ties;
	public UInt32 EvoName;
	public sProperty TransProp;
    public UInt16 EncyclopediaId;
	public byte SourceId;
	[myatt(4)]
	public Int32[] TalkInfo;
    public UInt16 ScrapID;
    public UInt16 Weapon;
	
	/// <summary>
	/// Use this constructor instead of `new sWarriorType()` when the arrays must exist. The default
	/// struct leaves EvoModule, SkillAy, SkillAy_1..3, Ties and TalkInfo null, and indexing them
	/// would throw.
	/// </summary>
	public sWarriorType(bool flag)
	{
	 ID = 0;
	 Group = 0;
	 Nation = 0;
	 Idea = 0;
	 Sex = 0;
	 JobKind = 0;
	 Title = 0;
	 Name = 0;
	 Rarity = 0;
	 Arms = 0;
	 Job = 0;
		Weapon = 0;
		// EvoModule and the skill arrays are sized from GConst values, not from the numbers in
		// their attributes. Changing one without the other can make the two lengths disagree.
		EvoModule = new UInt16[(int)GConst.Max_EvoLevel];
	 EvoEffect = 0;
	 Skeleton = 0;
	 Character = 0;
	 BaseProp = new sProperty();
	 GrowProp = new sProperty();
	 GrowKind = 0;
	 Rank = 0;
	 HireItem = 0;
	 SkillAy = new UInt16[(int)GConst.Num_BaseSkill];
	 SkillAy_1 = new UInt16[(int)GConst.Num_GroupSkill];
	 SkillRate_1 = 0;
     SkillAy_2 = new UInt16[(int)GConst.Num_GroupSkill];
	 SkillRate_2 = 0;
	 SkillAy_3 = new UInt16[(int)GConst.Num_GroupSkill];
	 SkillRate_3 = 0;
	 Biography = 0;
     // Ties uses a literal 6, the same count its attribute gives.
     Ties = new UInt16[6];
	 EvoName = 0;
	 TransProp = new sProperty();
	 EncyclopediaId = 0;
	 SourceId = 0;
     TalkInfo = new Int32[(int)GConst.WARRIOR_TALKINFO_NUM];
	 ScrapID = 0;
	}

    /// <summary>
    /// Returns four IDs in the order Title, Name, EvoName, Biography, which differs from field
    /// order. Zero IDs are kept, unlike sTalk.GetAllTextID, so callers must skip zeros themselves
    /// if needed.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(Title);
        getList.Add(Name);
        getList.Add(EvoName);
        getList.Add(Biography);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

/// <summary>
/// 武將的基本特性
/// </summary>
 [Serializable]
 public struct sClassRate : GetAllTextID
{
	public UInt16 ID;//種類
	public UInt32 Name;//名稱
	public byte Hp1;//最大hp
	public byte Hp2;//hp
	public byte Atk1;//haML
	public byte Atk2;//攻撃力
	public byte Matk1;//M法吃Up
	public byte Matk2;//M法攻撃力
	public byte Def;//防禦力
	public byte Heal;//回力
    public byte Spd;//先手率
    public byte Hit;//命中率
    public byte Dodge;//回避率
    public byte AtkBack;//攻撃反撃率
    public byte Guard;//防御戦中守備率
    public byte GuardValue;//BuffGuard Up
    public byte BuffHit;//BuffM中率
    public byte BuffDodge;//BuffM回避率
    public byte SpAdd;//技P加算
    public byte BreakAdd;//壊衛加算
    public byte ArmorDec;//鎧欠損效果増
    
    /// <summary>
    /// Always returns a one-element array holding Name, even when Name is 0.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(Name);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

/// <summary>
/// 尋訪系統
/// </summary>
 [Serializable]
public struct sSeekWarrior : GetAllTextID
{
	public UInt16 ID;//序號
	public byte Kind;//形式
	public UInt16 WarriorID;//戰士ID
	public byte IsHide;//表示隱藏
	public UInt16 LimitValue;//武將的等級・V
	public UInt16 Lv;//最低等級限制
	public byte VipLv;//VIP等級限制
	public byte Time;//成功所需次数
	public byte Need;//開始所需條件
	public UInt16 ItemID;//開始所需道具
	public UInt32 giftHint;//贈品全部性
	public UInt32 giftGet;//入手贈品
	public UInt16 Parm;//自動站立絵№（如為0抽出）
	
	/// <summary>
	/// Every field is a value type, so this constructor gives the same result as `new
	/// sSeekWarrior()`.
	/// </summary>
	public sSeekWarrior(bool flag)
	{
		ID = 0;
		Kind = 0;
		WarriorID = 0;
		IsHide = 0;
		LimitValue = 0;
		Lv = 0;
		VipLv = 0;
		Time = 0;
		Need = 0;
		ItemID = 0;
		giftHint = 0;
		giftGet = 0;
		Parm = 0;
	}
	
	/// <summary>
	/// Returns giftHint then giftGet as text IDs, both included even when 0.
	/// </summary>
	public UInt32[] GetAllTextID()
	{
	    List<UInt32> getList = new List<uint>();
	    getList.Add(giftHint);
	    getList.Add(giftGet);
	    return getList.Count > 0 ? getList.ToArray() : null;
	}
}

/// <summary>
/// 羈絆各種
/// </summary>
public struct sTiesType : GetAllTextID
{
	public UInt16 ID;
	public UInt32 Name;
	public byte Kind;
	[myatt(6)]
	public UInt16[] ConditionAy;
	public byte AddID1;
	public UInt16 AddValue1;
	public byte AddID2;
	public UInt16 AddValue2;
	
	/// <summary>
	/// Needed so ConditionAy exists; with `new sTiesType()` it is null.
	/// </summary>
	public sTiesType(bool flag)
	{
	 ID = 0;
	 Name = 0;
	 Kind = 0;
	 // Six slots, matching the attribute on ConditionAy.
	 ConditionAy = new UInt16[6];
	 AddID1 = 0;
	 AddValue1 = 0;
	 AddID2 = 0;
	 AddValue2 = 0;
	}
	
	public UInt32[] GetAllTextID()
	{
	    List<UInt32> getList = new List<uint>();
	    getList.Add(Name);
	    return getList.Count > 0 ? getList.ToArray() : null;
	}
}

/// <summary>
/// 應援類型
/// </summary>
public struct sWarriorSupport : GetAllTextID
{
	public byte ID;//No
	public UInt32 Name;//名前
	public byte Rate;//確率
	[myatt(2)]
	public sRankEffect[] Effect;//No暈Effect
	public byte Camp;//發動陣営
	public UInt16 WarriorGroup;//陣営No
	
	/// <summary>
	/// sWarriorSupport has no constructor, so Effect stays null until a caller assigns it. This
	/// method reads only Name and does not touch Effect.
	/// </summary>
	public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(Name);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

//武將外觀
public struct sWarriorAppearanceData
{
    public UInt16 WarriorID; //戰將ID
    public byte EvoLv;       //戰將進化等級
    public byte EquipLv;     //戰將裝備等級
    /// <summary>
    /// Sets the same zero state as Clear(). Clear() is the one to use on an existing value in
    /// place.
    /// </summary>
    public sWarriorAppearanceData(bool bol)
    {
        WarriorID = 0;
        EvoLv = 0;
        EquipLv = 0;
    }
    /// <summary>
    /// Resets WarriorID, EvoLv and EquipLv to 0 so one instance can be reused. Because this is a
    /// struct, calling Clear on a copy leaves the original unchanged.
    /// </summary>
    public void Clear()
    {
        WarriorID = 0;
        EvoLv = 0;
        EquipLv = 0;
    }
}

/// <summary>
/// 道具儲存結構〔 共16byte 〕
/// </summary>
 [Serializable]
public struct sSaveItem
{
	public UInt16 ID;//---道具編號
	public byte NumStack;//---道具堆疊數		
	public byte State;//--道具狀態
	[myatt(2)]
	public UInt16[] AttrAy;//--無名
	[myatt(4)]
	public sAddAttr[] EffectAy;//--裝備效果
	public byte UseIdx;//--裝備章置
	//----裝備強化值
	public byte GrowLv;
	public UInt32 SerialNo;//--加入時的serial（in game only）
	public byte Rank;
	[myatt(23)]
	public byte[] tmp;
	
	/// <summary>
	/// Prefer this constructor over `new sSaveItem()`. It allocates AttrAy(2), EffectAy(4) and
	/// tmp(23), matching the attribute counts, and it sets UseIdx to 255 rather than 0.
	/// </summary>
	public sSaveItem(bool flag)
	{
		ID = 0;
		NumStack = 0;
		State = 0;
		AttrAy = new UInt16[2];
		EffectAy = new sAddAttr[4];
		// 255 is the byte maximum. A default-constructed sSaveItem has UseIdx 0 instead, so items
		// created either way carry different UseIdx values.
		UseIdx = 255;
		GrowLv = 0;
		SerialNo = 0;
		Rank = 0;
		// tmp is sized 23, the same as its attribute count.
		tmp = new byte[23];
	}
}

/// <summary>
/// 武將儲存結構主結構
/// </summary>
[Serializable]
public struct sSaveMan
{
    public UInt16 ID;//----戰士編號 
    public byte State;//-狀態 GConst.MAN_STATE_OWN
    public byte Rank;//-武將目前的階級
    public sLv2nExp4 Level;//等級
    public sLv2nExp4 EvoLevel;//-- 進化等級
    [myatt(5)]
    public sId2nLv[] SkillAy;//stru 技能
    public sProperty TransProp;//---將變化情况存起來  武將全身的屬性值的運算 基本屬性
    public sProperty AddProp;//--無名	
    public byte Officer;// 1byte	-- 編制裡的位置 
    public UInt32 SerialNo;//---加入時的serial（for server only）
    [myatt(29)]
    public byte[] tmp;
    /// <summary>
    /// Allocates SkillAy and tmp to the attribute counts 5 and 29 and builds Level and EvoLevel.
    /// `new sSaveMan()` leaves both arrays null.
    /// </summary>
    public sSaveMan(bool flag)
    {
	 ID = 0;
	 State = 0;
	 Rank = 0;
	 Level = new sLv2nExp4();
	 EvoLevel = new sLv2nExp4();
     SkillAy = new sId2nLv[5];

     // Each of the 5 SkillAy slots is given its own freshly constructed sId2nLv.
     for (int i = 0; i < 5; i++)
     {
         SkillAy[i] = new sId2nLv();
     }
	
     TransProp = new sProperty();
	 AddProp = new sProperty();
	 Officer = 0;
	 SerialNo = 0;		//server only
     tmp = new byte[29];
    }

}

/// <summary>
/// 要給別人看的角色資訊結構
/// </summary>
[Serializable]
public struct sWarShowInfo
{
	public sSaveMan SaveMan;
	public sManTemp ManTemp;
	[myatt(10)]
	public sSaveItem[] EquipAy;
	/// <summary>
	/// Builds SaveMan and ManTemp through their bool constructors, so their inner arrays are
	/// allocated.
	/// </summary>
	public sWarShowInfo(bool flag)
	{
		SaveMan = new sSaveMan(true);
		ManTemp = new sManTemp(true);
        // The 10 EquipAy entries are default sSaveItem values, not sSaveItem(true). Their AttrAy,
        // EffectAy and tmp are null and UseIdx is 0, so each slot must be assigned before its
        // arrays are used.
        EquipAy = new sSaveItem[10];
	}
}

/// <summary>
/// 角色屬性計算值輸出結構
/// </summary>
public struct sCountInfo
{
    public sSaveItem[] EquipAy;
    public sAddTemp Appellation;
    public sAddTemp JobSkill1;
    public sAddTemp JobSkill2;
    public sSaveItem FormationUse;
    public byte BattlePos;
    public UInt16 TotalSkillLv;
    public sAddTemp CardPointValue;//合計的卡片獲得的點數
    public sAddTemp CardLvValue;//合計的卡片等級 
    public sAddTemp CardEquipValue;//合計上的設備卡的片
    public sAddTemp WarSupValue;//單獨的戰士增援計算值輸出結構設定


    /// <summary>
    /// Like sWarShowInfo, EquipAy gets 10 default sSaveItem entries with null inner arrays.
    /// FormationUse is also a default sSaveItem, not one built with sSaveItem(true).
    /// </summary>
    public sCountInfo(bool isTrue)
    {
        EquipAy = new sSaveItem[10];
        Appellation = new sAddTemp();
        JobSkill1 = new sAddTemp();
        JobSkill2 = new sAddTemp();
        FormationUse = new sSaveItem();
        // BattlePos starts at 255 here. A default sCountInfo has BattlePos 0 and EquipAy null.
        BattlePos = 255;
        TotalSkillLv = 0;
        CardPointValue = new sAddTemp();
        CardLvValue = new sAddTemp();
        CardEquipValue = new sAddTemp();
        WarSupValue = new sAddTemp();
    }

}



/// <summary>
/// 角色裝備按鈕子
/// </summary>
public struct sEquipDot
{
    public bool[] DotAy;

    public sEquipDot(bool isTrue)
    {
        // A new bool array starts all false, so the loop below leaves all 10 entries false.
        DotAy = new bool[10];
        for (int i = 0; i < DotAy.Length; i++)
        {
            DotAy[i] = false;
        }
    }
}

/// <summary>
/// 動態旗標
/// </summary>
[Serializable]
public struct sDynamicFlag
{
    public UInt16 ID;
    public UInt16 Status;

    /// <summary>
    /// Zeroes ID and Status in place. Status here is 16 bits, while sServerDynamicFlag.Status is 32
    /// bits.
    /// </summary>
    public void Clear()
    {
        ID = 0;
        Status = 0;
    }
}

/// <summary>
/// 伺服器通知的動態旗標
/// </summary>
[Serializable]
public struct sServerDynamicFlag
{
    /// <summary>
    /// Same shape as sDynamicFlag, but Status is UInt32 and can hold values above 65535.
    /// </summary>
    public UInt16 ID;
    public UInt32 Status;

    public void Clear()
    {
        ID = 0;
        Status = 0;
    }
}

/// <summary>
/// 送給外部的簡單玩家資訊
/// </summary>
public struct sSimpleInfo
{
	/// <summary>
	/// Name and GuildName are managed strings marked with an attribute count of 16. Nothing in this
	/// struct truncates them.
	/// </summary>
	public UInt32 ManID;
	[myatt(16)]
	public string Name;
	public byte Sex;
    public UInt16 Lv;
    public UInt16 WarriorID;
    public UInt16 EvoLevel;
    public byte Nation;
    public byte CampKind;
	[myatt(16)]
	public string GuildName;
	public UInt32 BattleCount;
	public byte Officer;
	public byte VIPLV;
	
	public bool IsOnline;
	public UInt16 PartyIdx;
	
	/// <summary>
	/// Gives Name and GuildName empty strings. With `new sSimpleInfo()` both are null.
	/// </summary>
	public sSimpleInfo(bool flag)
	{
	 ManID = 0;
	 Name = string.Empty;
	 Sex = 0;
	 Lv = 0;
	 WarriorID = 0;
	 EvoLevel = 0;
	 Nation = 0;
	 CampKind = 0;
	 GuildName = string.Empty;
	 BattleCount = 0;
	 Officer = 0;
	 VIPLV = 0;
	 IsOnline = false;
	 PartyIdx = 0;
	}
}

/// <summary>
/// 送給外部的字串結構
/// </summary>
public struct sString16Type
{
	/// <summary>
	/// With ByValTStr, marshaling writes the string into an inline 17-character buffer that
	/// includes the terminator. At most 16 characters survive a marshal round trip, and longer
	/// names are cut.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr,SizeConst=17)]
	public string Name;
	
	public sString16Type(bool flag)
	{
	 Name = string.Empty;
	}
}

/// <summary>
/// 送給外部的字串結構
/// </summary>
public struct sStringType
{
	/// <summary>
	/// Unlike sString16Type, this has no fixed-size marshaling attribute, so its length is not
	/// bounded here.
	/// </summary>
	public string Name;
	
	public sStringType(bool flag)
	{
	 Name = string.Empty;
	}
}

/// <summary>
/// 成就結構
/// </summary>
public struct AchieveByteAy
{
    [myatt(512)]
    public byte[] ByteAy;

    /// <summary>
    /// Allocates 512 zero bytes to match the attribute. `new AchieveByteAy()` leaves ByteAy null.
    /// </summary>
    public AchieveByteAy(bool bol)
    {
        ByteAy = new byte[512];
    }
}

/// <summary>
/// 戰役結構
/// </summary>
public struct AttackByteAy
{
    [myatt(512)]
    public byte[] ByteAy;

    /// <summary>
    /// Same layout as AchieveByteAy: 512 zero bytes, or null ByteAy if default-constructed.
    /// </summary>
    public AttackByteAy(bool bol)
    {
        ByteAy = new byte[512];
    }
}



#region // 角色計數資訊
/// <summary>
/// 角色計數資訊
/// </summary>
[Serializable]
public struct sRoleCountInfo
{
    /// <summary>
    /// 陳列
    /// </summary>
    public byte Idx;
    /// <summary>
    /// 現在的値
    /// </summary>
    public byte Now;
    /// <summary>
    /// 限額
    /// </summary>
    public byte Max;

    /// <summary>
    /// All three values are bytes, so Now and Max range 0 to 255.
    /// </summary>
    public sRoleCountInfo(byte idx, byte now, byte max)
    {
        Idx = idx;
        Now = now;
        Max = max;
    }
}




[Serializable]
public struct sRoleWordCountInfo
{
    /// <summary>
    /// 陳列
    /// </summary>
    public byte Idx;
    /// <summary>
    /// 現在的値
    /// </summary>
    public UInt16 Now;

    /// <summary>
    /// Same index-and-value pair as sRoleCountInfo, but Now is UInt16 with range 0 to 65535 and
    /// there is no Max.
    /// </summary>
    public sRoleWordCountInfo(byte idx, UInt16 now)
    {
        Idx = idx;
        Now = now;
    }
}



[Serializable]
public struct sRoleDWordCountInfo
{
    /// <summary>
    /// 陳列
    /// </summary>
    public byte Idx;
    /// <summary>
    /// 現在的値
    /// </summary>
    public UInt32 Now;

    public sRoleDWordCountInfo(byte idx, UInt32 now)
    {
        Idx = idx;
        Now = now;
    }
}
[Serializable]
public struct sRoleTimeCountInfo
{
    /// <summary>
    /// 陳列
    /// </summary>
    public byte Idx;
    /// <summary>
    /// 現在的値
    /// </summary>
    public double Now;

    public sRoleTimeCountInfo(byte idx, double now)
    {
        Idx = idx;
        Now = now;
    }
}

/// <summary>
/// 計時資訊
/// </summary>
[Serializable]
public struct sTimeCountInfo
{
    /// <summary>
    /// 陳列
    /// </summary>
    public byte Idx;
    /// <summary>
    /// 現在的値
    /// </summary>
    public double Now;

    /// <summary>
    /// The constructor takes a UInt32, but Now is stored as a double. Every UInt32 fits a double
    /// exactly, so 4000000000 is stored as 4000000000.0 with no loss.
    /// </summary>
    public sTimeCountInfo(byte idx, UInt32 now)
    {
        Idx = idx;
        Now = now;
    }
}

#endregion


/// <summary>
/// 屬性技能頁面結構
/// </summary>
[Serializable]
public struct sJobSkillPage
{
    /// <summary>
    /// 在每一個技能中，技能等級用6bit存放
    /// ，一個byte可以存下兩個技能等級及4
    /// 個不使用的bit，48個byte可以存放
    /// 192個0~63等級的技能。
    /// 由於遊戲中的技能編號為0~191，因此
    /// 可以使用48個byte來保存角色的技能學習狀況。
    /// </summary>
    [myatt(48)]
    public byte[] lv;


    /// <summary>
    /// Allocates the 48 bytes described above, all zero, so every skill level starts at 0. `new
    /// sJobSkillPage()` leaves lv null.
    /// </summary>
    public sJobSkillPage(bool isTrue)
    {
        lv = new byte[48];

    }

}

/// <summary>
/// 隊型類型
/// </summary>
[Serializable]
public struct sFormationType : GetAllTextID
{
    public byte ID;
    public UInt32 NameStr;
    public UInt32 InfoStr;
    public byte IconNo;
    [myatt(4)]
    public sFormationEffect[] EffectAy;

    /// <summary>
    /// Allocates 4 default sFormationEffect slots, matching the attribute.
    /// </summary>
    public sFormationType(bool isTrue)
    {
        ID = 0;
        NameStr = 0;
        InfoStr = 0;
        IconNo = 0;
        EffectAy = new sFormationEffect[4];
    }
    /// <summary>
    /// Returns NameStr then InfoStr, both included even when 0.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(NameStr);
        getList.Add(InfoStr);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

/// <summary>
/// 隊型效果
/// </summary>
[Serializable]
public struct sFormationEffect
{
    public byte Target;
    public byte TargetKind;
    public byte ValueKind;
    public byte IsInc; //0=固定値，1=變化量
    public UInt16 BaseValue;
    public UInt16 UpValue;

    /// <summary>
    /// All fields are value types, so this matches `new sFormationEffect()`.
    /// </summary>
    public sFormationEffect(bool isTrue)
    {
        Target = 0;
        TargetKind = 0;
        ValueKind = 0;
        IsInc = 0;
        BaseValue = 0;
        UpValue = 0;
    }
}

/// <summary>
/// 遊戲中的實際NPC資料結構
/// </summary>
[Serializable]
public struct sGrowData
{
    /// <summary>
    /// This const sizes both the attribute on SeeFlagAy and the array built in the constructor,
    /// keeping them in step.
    /// </summary>
    public const byte SeeFlagSize = 10;

    //------------------------------------------------------------------------------------
    // 伺服器用資料
    //------------------------------------------------------------------------------------
    public UInt16 SceneIndex;
    public byte NpcGrowKind; // 0:Normal 1:Num 2:Rank 3:Event
    public UInt16 NpcID;
    public byte Version; //1:春日正午 2:鴉黒式夏 3:楼狗散歩 4:雪女灑掃 5:温泉湯煙 
    public byte Nation;
    public byte Open; // 0:OK 1:NG
    public Int32 EventID;
    //------------------------------------------------------------------------------------
    // 包含在遊戲中的結構
    //------------------------------------------------------------------------------------
    public UInt16 SceneID;
    public sPosition InitPos;
    public sPosition EndingPos;
    public UInt16 FaceDirection; // 0 - 360
    public byte MapShowMode; // 0:SHOW 1:HIDE
    public byte TimeShowMode; // 0:SHOW 1:HIDE
    public byte AppearMonth; // 0-12
    public byte AppearDay; // 0-31
    public byte AppearHour; // 0-24
    public byte DisappearMonth; // 0-12
    public byte DisappearDay; // 0-31
    public byte DisappearHour; // 0-24
    public byte NpcMode; // 0:Normal 1:Treasure 2:Enemy
    public byte BattleMode; // 0:Not 1:Simple 2:Player's任意 3:Enemy's任意 4:強制(戦士到達時強制戦開始
    public byte WalkMode; // 0:不動 1:周徊 2:巡… 3:路線変更（隣接）
    public UInt16 WalkRange;
    public UInt16 AlertRange;
    public UInt16 ChaseRange;
    public byte RebornMode;
    public byte RebornTime;
    public UInt32 NpcNameID;
    public UInt32 NpcTitleID;
    public UInt16 ScalePercent; // 50-200 ex.100:100% 200:200% 20:20%
    public byte SpeakMode; // 0:speak 1:simple battle
    public UInt32 SpeakContentID;
    public UInt16 SimpleBattleID;
    public byte IdlePlay;
	[myatt(SeeFlagSize)]
    public sSeeFlag[] SeeFlagAy;
    public UInt16 FollowBossIndex;
    public sGrowData(bool flag)
    {
        SceneIndex = 0;
        NpcGrowKind = 0;
        NpcID = 0;
        Version = 0;
        Nation = 0;
        Open = 0;
        EventID = 0;
        SceneID = 0;
        // Positions start at (0,0) here, not at the Int32.MaxValue used by sPosition(true) and
        // sSeeFlag.
        InitPos.X = 0; InitPos.Y = 0;
        EndingPos.X = 0; EndingPos.Y = 0;
        FaceDirection = 0;
        MapShowMode = 0;
        TimeShowMode = 0;
        AppearMonth = 0;
        AppearDay = 0;
        AppearHour = 0;
        DisappearMonth = 0;
        DisappearDay = 0;
        DisappearHour = 0;
        NpcMode = 0;
        BattleMode = 0;
        WalkMode = 0;
        WalkRange = 0;
        AlertRange = 0;
        ChaseRange = 0;
        RebornMode = 0;
        RebornTime = 0;
        NpcNameID = 0;
        NpcTitleID = 0;
        ScalePercent = 0;
        SpeakMode = 0;
        SpeakContentID = 0;
        SimpleBattleID = 0;
        IdlePlay = 0;
        // Every one of the 10 slots is built with sSeeFlag(true), so each SeePos is
        // (Int32.MaxValue, Int32.MaxValue).
        SeeFlagAy = new sSeeFlag[SeeFlagSize];
        for (int i = 0; i < SeeFlagSize; i++)
        {
            SeeFlagAy[i] = new sSeeFlag(true);
        }
        FollowBossIndex = 0;
    }
}

/// <summary>
/// 遊戲中的實際NPC資料結構
/// </summary>
[Serializable]
public struct sClientGrow : GetAllTextID
{
    /// <summary>
    /// Same size as sGrowData.SeeFlagSize. The copy constructor below reads 10 entries from
    /// sGrowData.SeeFlagAy on the strength of this.
    /// </summary>
    public const byte SeeFlagSize = 10;

    //------------------------------------------------------------------------------------
    // 伺服器用資料
    //------------------------------------------------------------------------------------
    public UInt16 SceneIndex;
    public byte NpcGrowKind; // 0:Normal 1:Num 2:Rank 3:Event
    public UInt16 NpcID;
    public byte Version; //1:春日正午 2:鴉黒式夏 3:楼狗散歩 4:雪女灑掃 5:温泉湯煙 
    public byte Nation;
    public byte Open; // 0:OK 1:NG
    public Int32 EventID;
    //------------------------------------------------------------------------------------
    // 包含在遊戲中的結構
    //------------------------------------------------------------------------------------
    public UInt16 SceneID;
    public sPosition InitPos;
    public sPosition EndingPos;
    public UInt16 FaceDirection; // 0 - 360
    public byte MapShowMode; // 0:SHOW 1:HIDE
    public ENpcMode NpcMode; // 0:Normal 1:Treasure 2:Enemy
    public byte BattleMode; // 0:Not 1:Simple 2:Player's任意 3:Enemy's任意 4:強制(戦士到達時強制戦開始
    public UInt16 ChaseRange;
    public UInt32 NpcNameID;
    public UInt32 NpcTitleID;
    public UInt16 ScalePercent; // 50-200 ex.100:100% 200:200% 20:20%
    public byte SpeakMode; // 0:speak 1:simple battle
    public UInt32 SpeakContentID;
    public UInt16 SimpleBattleID;
    public byte IdlePlay;
	[myatt(SeeFlagSize)]
    public sSeeFlag[] SeeFlagAy;
    public UInt16 FollowBossIndex;
    public sClientGrow(bool flag)
    {
        SceneIndex = 0;
        NpcGrowKind = 0;
        NpcID = 0;
        Version = 0;
        Nation = 0;
        Open = 0;
        EventID = 0;
        SceneID = 0;
        InitPos.X = 0; InitPos.Y = 0;
        EndingPos.X = 0; EndingPos.Y = 0;
        FaceDirection = 0;
        MapShowMode = 0;
        // Here NpcMode is an ENpcMode enum, while sGrowData stores it as a byte.
        NpcMode = ENpcMode.Normal_Npc;
        BattleMode = 0;
        ChaseRange = 0;
        NpcNameID = 0;
        NpcTitleID = 0;
        ScalePercent = 0;
        SpeakMode = 0;
        SpeakContentID = 0;
        SimpleBattleID = 0;
        IdlePlay = 0;
        SeeFlagAy = new sSeeFlag[SeeFlagSize];
        for (int i = 0; i < SeeFlagSize; i++)
        {
            // sSeeFlag ignores its argument, so false gives the same result as the true used in
            // sGrowData.
            SeeFlagAy[i] = new sSeeFlag(false);
        }
        FollowBossIndex = 0;
    }

    /// <summary>
    /// Builds the client form from an sGrowData. TimeShowMode, the Appear/Disappear month, day and
    /// hour fields, WalkMode, WalkRange, AlertRange, RebornMode and RebornTime are not carried
    /// over. The ref avoids copying the large struct, and nothing in growdata is changed.
    /// </summary>
    public sClientGrow(ref sGrowData growdata)
    {
        SceneIndex = growdata.SceneIndex;
        NpcGrowKind = growdata.NpcGrowKind;
        NpcID = growdata.NpcID;
        Version = growdata.Version;
        Nation = growdata.Nation;
        Open = growdata.Open;
        EventID = growdata.EventID;
        SceneID = growdata.SceneID;
        InitPos = growdata.InitPos;
        EndingPos = growdata.EndingPos;
        FaceDirection = growdata.FaceDirection;
        MapShowMode = growdata.MapShowMode;
        // The byte is cast straight to ENpcMode without a range check, so a value like 7 becomes
        // an enum value with no named member.
        NpcMode = (ENpcMode)growdata.NpcMode;
        BattleMode = growdata.BattleMode;
        ChaseRange = growdata.ChaseRange;
        NpcNameID = growdata.NpcNameID;
        NpcTitleID = growdata.NpcTitleID;
        ScalePercent = growdata.ScalePercent;
        SpeakMode = growdata.SpeakMode;
        SpeakContentID = growdata.SpeakContentID;
        SimpleBattleID = growdata.SimpleBattleID;
        IdlePlay = growdata.IdlePlay;
        // A new array is made rather than sharing growdata.SeeFlagAy. sSeeFlag holds only value
        // fields, so each element copy is independent of the source.
        SeeFlagAy = new sSeeFlag[SeeFlagSize];
        for (int i = 0; i < SeeFlagSize; i++)
        {
            // growdata.SeeFlagAy must be non-null with at least 10 entries. An sGrowData made with
            // `new sGrowData()` has a null array and throws here.
            SeeFlagAy[i] = growdata.SeeFlagAy[i];
        }
        FollowBossIndex = growdata.FollowBossIndex;
    }
    /// <summary>
    /// Returns NpcNameID then NpcTitleID, both included even when 0.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(NpcNameID);
        getList.Add(NpcTitleID);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

/// <summary>
/// 立体交差（水路を渡る橋や、橋の上の道など、同一平面で重なっている地形）等の判定ポイントを
/// 実装するため、エリアに当たったら通常の交差順（ｙ座標順）を無視して別の座標順にするための地形結構
/// </summary>
public struct sFloor : GetAllTextID
{
    public UInt16 SceneID;
    public UInt16 SceneIndex;
    public UInt16 appearanceID;
    public byte version; // 地形版
    public byte nation;
    public byte Open; // 出現場所 0:全場所 1:各国（0~3）
    public UInt32 EventID;
    /// <summary>
    /// 左上の頂点座標
    /// </summary>
    public sPosition LT;
    /// <summary>
    /// 右下の頂点座標
    /// </summary>
    public sPosition RB;
    /// <summary>
    /// 座標は交接判定はすべて無視する
    /// </summary>
    /// <remarks>地下道と川が交差する部分に水→地下の切替エリアを実装していたため追加</remarks>
    public EFloorMapKind MapShowKind;
    /// <summary>
    /// 家/館名表示用
    /// </summary>
    public UInt32 NameID;
    /// <summary>
    /// 地形のトリガー対応プラグ\Area種類目オープンぽぷ使用
    /// </summary>
    public byte isTrigger;
    public byte defaultVisible;
    /// <summary>
    /// Returns only NameID. sFloor has no constructor, and its other fields do not affect the
    /// result.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(NameID);
        return getList.Count > 0 ? getList.ToArray() : null;
    }

}

/// <summary>
/// 2次元座標(仮にXY)
///
/// float使用の場合、沿革情報の座標位置の
/// 微杵が悪くなって迷子になっていた模様
/// </summary>
[Serializable]
public struct sPosition
{
    public Int32 X;
    public Int32 Y;

    /// <summary>
    /// Int32.MaxValue on both axes serves as the unset position in this constructor. `new
    /// sPosition()` gives (0,0) instead, so code that tests for "unset" must know which constructor
    /// was used.
    /// </summary>
    public sPosition(bool flag)
    {
        X = Int32.MaxValue;
        Y = Int32.MaxValue;
    }
}

[Serializable]
public struct sSeeFlag
{
    public sPosition SeePos;
    public UInt16 NoDynFlagID;
    public UInt16 DynFlagID;
    public UInt16 DynRangeA;
    public UInt16 DynRangeB;
    public UInt16 NoFlagID;
    public UInt16 FlagID;
    /// <summary>
    /// The argument is not read. SeePos gets Int32.MaxValue on both axes and all flag IDs and
    /// ranges are 0.
    /// </summary>
    public sSeeFlag(bool flag)
    {
        SeePos.X = Int32.MaxValue;
        SeePos.Y = Int32.MaxValue;
        NoDynFlagID = 0;
        DynFlagID = 0;
        DynRangeA = 0;
        DynRangeB = 0;
        NoFlagID = 0;
        FlagID = 0;
    }
}

/// <summary>
/// マップシーンで配置されうるキャラクターの基本情報
/// </summary>
[Serializable]
public struct sNpcBasic : GetAllTextID
{
    public UInt16 NpcID;
    public UInt32 NpcNameNo;
    public UInt32 NpcTitle;
    public UInt16 ActGroup;
    public UInt16 ModelAppear;
    public UInt16 ModelSize;
    public byte WalkSpeed;
    public Int32 Radius;
    public Int32 Height;
    public byte HideLevel;
    public UInt16 EffectID;
    public Int32 SpeakHorizontal;
    public Int32 SpeakVertical;
    public Int32 SpeakRotate;
    public byte EffectPos;
    public byte Rank; //0:Player 1:Major 2:Medium 3:Minor

    /// <summary>
    /// All fields are value types, so this gives the same result as `new sNpcBasic()`.
    /// </summary>
    public sNpcBasic(bool flag)
    {
        NpcID = 0;
        NpcNameNo = 0;
        NpcTitle = 0;
        ActGroup = 0;
        ModelAppear = 0;
        ModelSize = 0;
        WalkSpeed = 0;
        Radius = 0;
        Height = 0;
        HideLevel = 0;
        EffectID = 0;
        SpeakHorizontal = 0;
        SpeakVertical = 0;
        SpeakRotate = 0;
        EffectPos = 0;
        Rank = 0;
    }
    /// <summary>
    /// Returns NpcNameNo then NpcTitle, both included even when 0.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(NpcNameNo);
        getList.Add(NpcTitle);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

/// <summary>
/// 地圖上的單位
/// </summary>
public struct sMapNpc
{
    public UInt16 index;
    public Vector2 pos;
    public Color32 spriteColor;
    public string spriteName;
    public string Name;
    public byte sortOrder;
    public byte npckind; // 0:無個體。1:編集器裡的GrowNPC
    /// <summary>
    /// Resets in place. pos becomes Vector2.zero and the colour becomes GColor.Game_Color_0. A
    /// default sMapNpc differs because its strings are null, sortOrder is 0 and npckind is 0.
    /// </summary>
    public void Clear()
    {
        index = 0;
        // spriteColor takes the GColor.Game_Color_0 value, not a zeroed Color32.
        spriteColor = GColor.Game_Color_0;
        pos = Vector2.zero;
        spriteName = string.Empty;
        Name = string.Empty;
        sortOrder = 255;
        npckind = 1;//0:無個體。1:編集器裡的GrowNPC
    }
}

/// <summary>
/// 戰敗自動搜尋通知地圖上的單位資料
/// </summary>
public struct sNpcNotify
{
    public byte npckind; // -1:無個體。0:飛行時Select地編輯器的GrowNPC，1:飛行時Select系統Npc
    public UInt16 sceneIndex;
    public EMissionHUD direction;
    public bool isActive;
    /// <summary>
    /// Sets direction to EMissionHUD.None, while sPathFindNpc.Clear uses EMissionHUD.Empty. Check
    /// which value a caller compares against before changing either.
    /// </summary>
    public void Clear()
    {
        npckind = 0;
        sceneIndex = 0;
        direction = EMissionHUD.None;
        isActive = false;
    }
}

/// <summary>
/// 單句struct
/// </summary>
[Serializable]
public struct sSpeak
{
    public ESpeaker Speaker;
    public EActNumber Act;
    public byte Mode; // 0:Speak 1:SimpleBattle 1Byte分保留
    public EModelLocation Location;
    [myatt(7)]
    public UInt32[] TextID;

    /// <summary>
    /// Allocates 7 TextID slots, matching the attribute. `new sSpeak()` leaves TextID null, which
    /// sTalk.GetAllTextID tolerates.
    /// </summary>
    public sSpeak(bool value)
    {
        Speaker = ESpeaker.Player;
        Act = EActNumber.Idle;
        Mode = 0;
        Location = EModelLocation.Left;
        TextID = new UInt32[7];
    }
}

public struct sTalk : GetAllTextID
{
    /// <summary>
    /// 30 lines of 7 IDs each, so a talk can yield at most 210 IDs.
    /// </summary>
    public const int MAX_SPEAK = 30;
    public UInt32 ID;
    [myatt((int)MAX_SPEAK)]
    public sSpeak[] Speak;

    /// <summary>
    /// Fills all 30 Speak slots with sSpeak(true), so every TextID array exists.
    /// </summary>
    public sTalk(bool value)
    {
        this.ID = 0;
        this.Speak = new sSpeak[(int)MAX_SPEAK];
        for (int i = 0; i < (int)MAX_SPEAK; i++)
        {
            this.Speak[i] = new sSpeak(true);
        }
    }
    public UInt32[] GetAllTextID()
    {
        // A default sTalk has a null Speak array, and this returns null for it rather than an
        // empty array.
        if (Speak == null) return null;
        List<UInt32> getList = new List<uint>();
        for (int i = 0; i < Speak.Length; i++)
        {
            // Lines built with `new sSpeak()` have a null TextID and are skipped, not treated as
            // an error.
            if (Speak[i].TextID != null)
            {
                for (int j = 0; j < Speak[i].TextID.Length; j++)
                {
                    if (Speak[i].TextID[j]>0)
                    {
                        getList.Add(Speak[i].TextID[j]);
                    }
                }
            }
        }
        // Returns null when no ID above 0 was found, so callers must handle null as well as an
        // array.
        return getList.Count > 0 ? getList.ToArray() : null;
    }


}

/// <summary>
/// 任務進行條件
/// </summary>
public struct sMissionCondition : GetAllTextID
{
    public UInt16 FlagID;
    public Int32 TitleID;
    public Int32 TaskID;
    public EMission Kind;
    public UInt16 Lv; // 任務的進行階段讀取檔名使用
    public byte Kind2; // 0:章節 1:特別章節 2:蒼竜戦 3:神君顕供等 4:決戦（決戦は第0、第1）
    public byte Num;
    /// <summary>
    /// 此任務經過時間計時的Flag
    /// <para>例如此任務40分鐘後會有種種特別任務巡外進行狀態</para>
    /// <para>則設定為有動態計時Flag（e3_mission_time_6001時）</para> 
    /// </summary>
    public UInt16 TimeFlag;
    /// <summary>
    /// 解除Flag
    /// <para>存在的情況，設定任務完成條件為簡易Flag或通用條件文件中一覽之解除條件之</para>
    /// <para>平常使用時設定為MissionMissionClearFlag()的値</para>
    /// </summary>
    public UInt16 CompleteFlag;
    public UInt16 PresetFlag;
    
    /// <summary>
    /// Kind is set to EMission.None. All other fields are value types left at 0.
    /// </summary>
    public sMissionCondition(bool flag)
    {
        FlagID = 0;
        TitleID = 0;
        TaskID = 0;
        Kind = EMission.None;
        Lv = 0;
        Kind2 = 0;
        Num = 0;
        TimeFlag = 0;
        CompleteFlag = 0;
        PresetFlag = 0;
    }

    /// <summary>
    /// 取得此資料結構所關連的snsno
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        // TitleID and TaskID are Int32 cast to uint. A negative value wraps, so -1 becomes
        // 4294967295. Both are included even when 0.
        List<UInt32> getList = new List<uint>();
        getList.Add((uint)TitleID);
        getList.Add((uint)TaskID);

        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

public struct sMissionStepData: GetAllTextID
{
    public UInt32 StepPrompt;
    public Int32 EventID;
    public Int32 TriggerID;
    public Int32 TaskTrack;//文件模組表里filename
    
    /// <summary>
    /// All fields are value types, so this matches `new sMissionStepData()`.
    /// </summary>
    public sMissionStepData(bool flag)
    {
        StepPrompt = 0;
        EventID = 0;
        TriggerID = 0;
        TaskTrack = 0;
    }
    
    /// <summary>
    /// Returns only StepPrompt. EventID, TriggerID and TaskTrack are not treated as text IDs.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(StepPrompt);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}

/// <summary>
/// 任務駆動專用NPC資料
/// <para>sMissionStepData只是換行出力結構</para>
/// </summary>
public struct sPathFindNpc
{
    /// <summary>
    /// 文字表序号。键值是NPC名字
    /// </summary>
    public UInt32 Prompt;
    /// <summary>
    /// 表2ID
    /// </summary>
    public UInt16 SceneID;
    /// <summary>
    /// 'Position X
    /// </summary>
    public float X;
    /// <summary>
    /// 'Position Y
    /// </summary>
    public float Y;
    /// <summary>
    /// <para>跑搜尋時種類</para>
    /// <para>0:Npc</para>
    /// <para>1:地形屬性（如設施等）</para>
    /// <para>2:中心点（Npc去區域時）</para>
    /// <para>使用EMissionHUD，採用過多追蹤時的優先順序。</para>
    /// </summary>
    public byte SearchKind;
    /// <summary>
    /// 跑搜尋後的通知專用ID
    /// </summary>
    public UInt16 SceneIndex;
    /// <summary>
    /// sceneID=0時通知SceneID程第2會加上
    /// </summary>
    public EMissionHUD Direction;
    public uint ManID;

    /// <summary>
    /// Copies a stored NPC entry and converts X and Y from integer thousandths to float units.
    /// ManID always starts at 0.
    /// </summary>
    public sPathFindNpc(ref sPathFindNpcStorage Data)
    {
        Prompt = Data.Prompt;
        SceneID = Data.SceneID;
        // Dividing by 1000f turns a stored 12500 into 12.5.
        X = Data.X / 1000f;
        Y = Data.Y / 1000f;
        SearchKind = Data.SearchKind;
        SceneIndex = Data.SceneIndex;
        Direction = Data.Direction;
        ManID = 0;
    }

    /// <summary>
    /// Direction resets to EMissionHUD.Empty, which is also the value SetPathFind uses.
    /// </summary>
    public void Clear()
    {
        Prompt = 0;
        SceneID = 0;
        X = 0f;
        Y = 0f;
        SearchKind = 0;
        SceneIndex = 0;
        Direction = EMissionHUD.Empty;
        ManID = 0;
    }
    /// <summary>
    /// 无npc goal需求的时候使用
    /// </summary>
    /// <param name="sceneID"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="searchKind"></param>
    /// <param name="searchIndex"></param>
    public void SetPathFind(ushort sceneID, float x, float y, byte searchKind, ushort searchIndex,uint manid = 0)
    {
        // Unlike the constructor, x and y are stored as given with no division by 1000, so callers
        // pass float units. Prompt is cleared to 0 because no NPC name is attached.
        Prompt = 0;
        SceneID = sceneID;
        X = x;
        Y = y;
        SearchKind = searchKind;
        SceneIndex = searchIndex;
        Direction = EMissionHUD.Empty;
        ManID = manid;
    }
}

/// <summary>
/// 任務內容結構
/// <para>sMissionStepData與sPathFindNpc相當於合併的結構</para>
/// <para>因此，給Client送的序列化等無法進行</para>
/// </summary>
public struct sMissionStep
{
    public sMissionStepData BaseData;
    public sPathFindNpc[] PathFindNpcAy;

    /// <summary>
    /// Converts stored step data into the runtime form, building one sPathFindNpc per story NPC.
    /// </summary>
    public sMissionStep(ref sMissionStepStorage Data)
    {
        BaseData = Data.BaseData;
        // PathFindNpcAy stays null when StoryNpcCount is 0 or negative, so readers must check for
        // null rather than for an empty array.
        PathFindNpcAy = null;
        if (Data.StoryNpcCount > 0)
        {
            PathFindNpcAy = new sPathFindNpc[Data.StoryNpcCount];
            // Data.PathFindNpcAy must hold at least StoryNpcCount entries. Any entries beyond that
            // count are ignored.
            for (int i = 0; i < Data.StoryNpcCount; i++)
            {
                PathFindNpcAy[i] = new sPathFindNpc(ref Data.PathFindNpcAy[i]);
            }
        }
    }
}

public struct sMissionStorage : GetAllTextID
{
    /// <summary>
    /// Both limits size the arrays through the attributes. StepCount and PrizeCount hold how many
    /// entries are in use.
    /// </summary>
    public const int MAX_STEP = 20;
    public const int MAX_PRIZE = 20;

    public sMissionCondition conditionData;
    public Int32 StepCount;
    [myatt(MAX_STEP)]
    public sMissionStepStorage[] StepAy;
    public Int32 PrizeCount;
    [myatt((int)MAX_PRIZE)]
    public sMissionPrize[] PrizeAy;
    /// <summary>
    /// Collects every step's StepPrompt in array order, then conditionData.TitleID and TaskID cast
    /// to uint. A default sMissionStorage has a null StepAy and throws here.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();

        // Loops over the full StepAy length, not StepCount. With 20 slots and StepCount 3, all 20
        // prompts are returned, including zeros from unused slots.
        for (int i=0;i<StepAy.Length;i++)
        {
            getList.Add(StepAy[i].BaseData.StepPrompt);
        }
        getList.Add((uint)conditionData.TitleID);
        getList.Add((uint)conditionData.TaskID);
        return getList.Count > 0 ? getList.ToArray() : null;
    }


}

public struct sPortal
{
    public EPortalKind portalkind;
    public UInt16 SceneID;
    public float X;
    public float Y;
    public UInt16 SceneID_2;
    public float X_2;
    public float Y_2;
    public UInt16 Face;
    public byte SearchKind;
    public UInt16 SceneIndex;

    /// <summary>
    /// Converts stored portal data. The four coordinates are divided by 1000 into floats, and Face
    /// is derived from Facedirection as shown below.
    /// </summary>
    public sPortal(ref sPortalStorage data)
    {
        portalkind = data.portalkind;
        SceneID = data.SceneID;
        // A stored 2500 becomes 2.5. The same scaling applies to Y, X_2 and Y_2.
        X = data.X / 1000f;
        Y = data.Y / 1000f;
        SceneID_2 = data.SceneID_2;
        X_2 = data.X_2 / 1000f;
        Y_2 = data.Y_2 / 1000f;
        // Integer division by 1000 truncates, then the result is clamped to 0..360. For example
        // 90500 gives 90, 400000 gives 360, and -5000 gives -5, which is raised to 0.
        Face = (UInt16)Mathf.Clamp((int)data.Facedirection / 1000, 0, 360);
        SearchKind = data.SearchKind;
        SceneIndex = data.SceneIndex;
    }
}

/// <summary>
/// 關卡Base
/// </summary>
public struct sChapterBase : GetAllTextID
{
    public UInt32 ID;
    public byte Rank;
    public byte Chapter;
    public byte Stage;
    public UInt32 Name;
    public EChapterBaseDifficult Difficult;
    //------------------------------------------------------------------------------------
    public sChapterBase(bool flag)
    {
        ID = 0;
        Rank = 0;
        Chapter = 0;
        Stage = 0;
        Name = 0;
        Difficult = EChapterBaseDifficult.None;
    }

    /// <summary>
    /// Returns only Name, even when it is 0. Difficult and the numeric IDs are not text IDs.
    /// </summary>
    public UInt32[] GetAllTextID()
    {
        List<UInt32> getList = new List<uint>();
        getList.Add(Name);
        return getList.Count > 0 ? getList.ToArray() : null;
    }
}
