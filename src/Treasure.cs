/*
 * Models one treasure dungeon kind and the dungeons it holds, keyed by difficulty. The constructor
 * maps the kind to a role time counter and an activity id, and SetDungeonToGroup fills the group.
 * The name, description, stage and enemy properties all come from the Easy entry plus the server
 * dynamic flag status. The Check methods gate each difficulty on stage achievements and player
 * level. GetOpenAct asks ActiveSys for the activity, and its callback sets OpenAct and the
 * open-time subtitle.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public class Treasure
{
    public EDungeonKind mKind;
    public ERoleTimeCount TimeKind;
    public string TreasureOpenTimeSubtitle;
    /// <summary>
    /// Holds one dungeon per difficulty. Description, TodayBattleStageID and EnemyWarriorIDAy index
    /// the Easy entry directly, so they need it present.
    /// </summary>
    public Dictionary<ETreasureDifficult, sDungeon> Group;
    public bool OpenAct;
    public ushort ActID;

    public Treasure(EDungeonKind kind)
    {
        Group = new Dictionary<ETreasureDifficult, sDungeon>();
        mKind = kind;
        SetDateForKind();
    }

    public EServerDyn mServerDyn
    {
        get { return GetServerDyn(); }
    }

    public string Description
    {
        get { return GetDescription(); }
    }

    public string TreasureName
    {
        get { return GetTreasureName(); }
    }

    public DateTime NextTime
    {
        // Reads the role time counter chosen by TimeKind and converts it with
        // GFunction.DelphiTimeToDateTime.
        get { return GFunction.DelphiTimeToDateTime(Singleton<RoleCountSys>.Inst.GetRoleTimeCount((byte)TimeKind)); }
    }

    public ushort[] EnemyWarriorIDAy
    {
        get { return GetEnemyWarriorID(); }
    }

    public ushort TodayBattleStageID
    {
        get { return GetBattleStageID(); }
    }

    private void SetDateForKind()
    {
        // Money, Exp, Reward and Card each get their own counter and activity id; any other kind
        // leaves TimeKind at its default and ActID at 0.
        switch (mKind)
        {
            case EDungeonKind.Money:
                TimeKind = ERoleTimeCount.TreasureMoney;
                ActID = 28;
                break;
            case EDungeonKind.Exp:
                TimeKind = ERoleTimeCount.TreasureExp;
                ActID = 29;
                break;
            case EDungeonKind.Reward:
                TimeKind = ERoleTimeCount.TreasureReward;
                ActID = 30;
                break;
            case EDungeonKind.Card:
                TimeKind = ERoleTimeCount.TreasureCard;
                ActID = 53;
                break;
        }
    }

    public void SetDungeonToGroup(sDungeon data)
    {
        // The first dungeon for a given WarriorKind is kept, and later ones with the same value
        // are ignored.
        if (Group.ContainsKey((ETreasureDifficult)data.WarriorKind))
        {
            return;
        }
        Group.Add((ETreasureDifficult)data.WarriorKind, data);
    }

    public byte GetSurplusTime()
    {
        byte surplus = 0;
        if (Group.Count != 0 && Group.ContainsKey(ETreasureDifficult.Easy))
        {
            // Gives the remaining attempts on the Easy dungeon: LimitTimes minus the attacks so
            // far, so a limit of 3 with 1 attack gives 2. Returns 0 when there is no Easy entry.
            surplus = (byte)(Group[ETreasureDifficult.Easy].LimitTimes - Singleton<GPlayerData>.Inst.GetStageAttack(Group[ETreasureDifficult.Easy].LimitTimesIndex, 1));
        }
        return surplus;
    }

    public Sprite[] GetEnemyHeadIcon()
    {
        if (!Group.ContainsKey(ETreasureDifficult.Easy))
        {
            return null;
        }
        // Only Reward and Card treasures have head icons; other kinds get null.
        if (mKind != EDungeonKind.Reward && mKind != EDungeonKind.Card)
        {
            return null;
        }

        List<Sprite> icons = new List<Sprite>();
        uint status = Singleton<GPlayerData>.Inst.GetServerDynamicFlag(mServerDyn).Status;
        // The stage rotates with the server flag status: PosX 100 with status 3 gives stage 102.
        // GetBattleStageID and GetEnemyName use the same formula.
        ushort stageId = (ushort)(Group[ETreasureDifficult.Easy].PosX + status - 1);
        sStageNpc[] npcs = Singleton<GData>.Inst.GetBattleStageType(stageId).NpcAy;
        for (int i = 0; i < npcs.Length; i++)
        {
            if (npcs[i].ID == 0)
            {
                continue;
            }
            sNpcBasic npcBasic = Singleton<GData>.Inst.GetNpcBasicData(npcs[i].ID);
            // The head icon number is zero-padded to four digits, so 7 gives H_0007.
            string spriteName = string.Format("H_{0:0000}", Singleton<GData>.Inst.GetSimpleAppearanceData(npcBasic.ModelAppear).HeadIcon);
            icons.Add(MonoSingleton<UGUIManager>.Inst.GetSprite(spriteName));
        }
        return icons.ToArray();
    }

    private ushort[] GetEnemyWarriorID()
    {
        sStageNpc[] npcs = Singleton<GData>.Inst.GetBattleStageType(TodayBattleStageID).NpcAy;
        ushort[] warriorIds = new ushort[npcs.Length];
        // The result keeps NpcAy's length and order; NPC slots with ID 0 stay 0, so positions line
        // up.
        for (int i = 0; i < npcs.Length; i++)
        {
            if (npcs[i].ID == 0)
            {
                warriorIds[i] = 0;
            }
            else
            {
                sNpcValue npcValue = Singleton<GData>.Inst.GetNpcValueData(npcs[i].NpcValueID);
                warriorIds[i] = npcValue.WarriorID;
            }
        }
        return warriorIds;
    }

    private ushort GetBattleStageID()
    {
        uint status = Singleton<GPlayerData>.Inst.GetServerDynamicFlag(mServerDyn).Status;
        return (ushort)(Group[ETreasureDifficult.Easy].PosX + status - 1);
    }

    private string GetTreasureName()
    {
        return Group.ContainsKey(ETreasureDifficult.Easy) ? GText.Get(Group[ETreasureDifficult.Easy].Name, new string[0]) : string.Empty;
    }

    private string GetDescription()
    {
        if (mKind == EDungeonKind.Reward || mKind == EDungeonKind.Card)
        {
            // For Reward and Card, the text is a format string whose {0} receives the enemy names.
            return string.Format(GText.Get(Group[ETreasureDifficult.Easy].Contents, new string[0]), GetEnemyName());
        }
        return GText.Get(Group[ETreasureDifficult.Easy].Contents, new string[0]);
    }

    private string GetEnemyName()
    {
        string names = string.Empty;
        uint status = Singleton<GPlayerData>.Inst.GetServerDynamicFlag(mServerDyn).Status;
        ushort stageId = (ushort)(Group[ETreasureDifficult.Easy].PosX + status - 1);
        sStageNpc[] npcs = Singleton<GData>.Inst.GetBattleStageType(stageId).NpcAy;
        for (int i = 0; i < npcs.Length; i++)
        {
            if (npcs[i].ID == 0)
            {
                continue;
            }
            sNpcValue npcValue = Singleton<GData>.Inst.GetNpcValueData(npcs[i].NpcValueID);
            if (names == string.Empty)
            {
                names = GFunction.GetWarName(npcValue.WarriorID);
            }
            else
            {
                // Names are joined with the character 、 between them, with none before the first.
                names = names + "、" + GFunction.GetWarName(npcValue.WarriorID);
            }
        }
        return names;
    }

    public ushort GetTreasureLv(int DifficultIdx)
    {
        if (Group.ContainsKey((ETreasureDifficult)DifficultIdx))
        {
            return Group[(ETreasureDifficult)DifficultIdx].Level;
        }
        return 0;
    }

    /// <summary>
    /// Money and Exp also map to TreasureReward through the default branch.
    /// </summary>
    public EServerDyn GetServerDyn()
    {
        switch (mKind)
        {
            case EDungeonKind.Reward:
                return EServerDyn.TreasureReward;
            case EDungeonKind.Card:
                return EServerDyn.TreasureCard;
            default:
                return EServerDyn.TreasureReward;
        }
    }

    public bool CheckLastDungeonFlag(int DifficultIdx)
    {
        // Difficulties below 2 have no predecessor to check and pass. Otherwise the previous
        // difficulty must be passed: for 3, difficulty 2's PassStarFlag is tested, and failure
        // shows a warning.
        if (DifficultIdx - 1 < 1)
        {
            return true;
        }
        DifficultIdx--;
        if (Group.ContainsKey((ETreasureDifficult)DifficultIdx))
        {
            if (Singleton<GPlayerData>.Inst.CheckStageAchieve(Group[(ETreasureDifficult)DifficultIdx].PassStarFlag))
            {
                return true;
            }
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(230195u, new string[0]));
            D.log("未通過前一難度", new object[0]);
            return false;
        }
        // A missing previous difficulty does not block entry.
        D.log("無前一難度資料", new object[0]);
        return true;
    }

    public bool CheckNextDungeonLimitLv(int DifficultIdx)
    {
        DifficultIdx++;
        if (Group.ContainsKey((ETreasureDifficult)DifficultIdx))
        {
            // The player level must be strictly higher, so level 30 against a next-difficulty
            // Level of 30 returns false. No next difficulty returns true.
            if (Singleton<GPlayerData>.Inst.Lv > Group[(ETreasureDifficult)DifficultIdx].Level)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    public bool CheckPassFlag(int DifficultIdx)
    {
        if (Group.ContainsKey((ETreasureDifficult)DifficultIdx))
        {
            return Singleton<GPlayerData>.Inst.CheckStageAchieve(Group[(ETreasureDifficult)DifficultIdx].PassStarFlag);
        }
        return false;
    }

    public bool CheckOpenFlag(int DifficultIdx)
    {
        if (Group.ContainsKey((ETreasureDifficult)DifficultIdx))
        {
            // An OpenFlag of 0, or a difficulty not in the group, counts as open.
            if (Group[(ETreasureDifficult)DifficultIdx].OpenFlag != 0)
            {
                return Singleton<GPlayerData>.Inst.CheckStageAchieve(Group[(ETreasureDifficult)DifficultIdx].OpenFlag);
            }
        }
        return true;
    }

    public void GetOpenAct()
    {
        Singleton<ActiveSys>.Inst.Send_UpdateActive(ActID, new ActiveUpdateCallback(this.ActiveUpdateCallback));
    }

    private void ActiveUpdateCallback(bool success, ActivePackage activePackage)
    {
        // A failed request closes the treasure.
        if (!success)
        {
            OpenAct = false;
            return;
        }
        // OpenAct becomes true when ActKind is 0 or the server time lies in [start, end). A
        // successful reply never sets it false, so an earlier value stays.
        if (activePackage.ActKind == 0)
        {
            OpenAct = true;
        }
        if (activePackage.GetActStart() <= Singleton<GData>.Inst.ServerDateTime && activePackage.GetEndTime() > Singleton<GData>.Inst.ServerDateTime)
        {
            OpenAct = true;
        }

        // LoopKind 1 lists the loop weekdays, joined with 、, inside the text fetched for id 21423;
        // any other kind clears the subtitle.
        if (activePackage.GetLoopKind() == 1)
        {
            byte[] loopDates = activePackage.GetLoopDate();
            string days = string.Empty;
            if (loopDates != null)
            {
                for (int i = 0; i < loopDates.Length; i++)
                {
                    if (loopDates[0] == 0)
                    {
                        continue;
                    }
                    if (days == string.Empty)
                    {
                        days = GFunction.GetWeekDateStr(loopDates[i]);
                    }
                    else
                    {
                        days = days + "、" + GFunction.GetWeekDateStr(loopDates[i]);
                    }
                }
            }
            TreasureOpenTimeSubtitle = string.Format(GText.Get(21423u, new string[0]), days);
        }
        else
        {
            TreasureOpenTimeSubtitle = string.Empty;
        }
    }
}
