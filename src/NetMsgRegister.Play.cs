using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// Play: chapter stages, their battles and their records. A battle of a stage is fought on the
/// client (BattleSys, BattleActShow) once the server has sent its teams (005-001); the end of
/// each wave is told to the server (005-002, a skip 005-005, a give-up 005-006), whose ruling
/// and prize end the battle. The stage records (stars as flags in StageAchieve, the day's tries
/// per challenge group in StageAttack) come whole after entering the game (006-001) and in part
/// when they change (006-002).
/// </summary>
public static partial class NetMsgRegister
{
    public const byte MSG_STAGE_RECORD = 6;
    public const byte SUB_STAGE_RECORD_ALL = 1;     // 006-001 every stage record of the role
    public const byte SUB_STAGE_RECORD_CHANGE = 2;  // 006-002 the records a battle or a clear changed

    static void RegisterPlay(TNetMessageProc[,] procs)
    {
        // 005 battle
        Buf(procs, 5, 1, Rec_BattleStart);
        Buf(procs, 5, 2, Rec_BattleEnd);
        Buf(procs, 5, 5, Rec_BattleEnd);
        Buf(procs, 5, 6, Rec_BattleEnd);

        // 006 chapter stages
        Buf(procs, MSG_STAGE_RECORD, SUB_STAGE_RECORD_ALL, Rec_StageRecordAll);
        Buf(procs, MSG_STAGE_RECORD, SUB_STAGE_RECORD_CHANGE, Rec_StageRecordChange);
        Buf(procs, 6, 5, Rec_StageDoubleReward);
        Buf(procs, 6, 7, Rec_StageTriesPrice);
        Buf(procs, 6, 8, Rec_StageTriesBought);
        Buf(procs, 6, 9, Rec_StageClean);
        // 004-110 (PowerSys.SendGetPower, its stamina clock ran out): the stamina count and the
        // next point's time come first as role counts; the stamina is read again from them and
        // the main screen redrawn.
        Buf(procs, 4, 110, (ref ByteArray b) => Singleton<PowerSys>.Inst.ReSetPowerInfo());
        Buf(procs, (byte)EServerMessage.ChapterCmd, (byte)EChapterProto.InfoReq, Rec_ChapterPrize);
        // 042 war reports (WarReportSys.LevelSendSocket / DungeonSendSocket)
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_WATCH_WAR_THE_LEVEL, (byte)PacketCMD.PCMD_WATCH_WAR_THE_LEVEL, Rec_LevelWarReport);
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_WATCH_WAR_THE_DUNGEON, (byte)PacketCMD.PCMD_WATCH_WAR_THE_DUNGEON, Rec_DungeonWarReport);
    }

    #region 005 battle

    /// <summary>
    /// 005-001: [byte] 1 the battle begins, 2 too little stamina, 3 the stage is not open,
    /// 4 no tries left today. On 1: [byte EBattleKind][byte x10 sBattleLimit, ID first]
    /// [byte waves] then each wave's [word BattleStageType]. The own team is the team shown in
    /// the formation; the rival teams are the waves, fought one after another.
    /// </summary>
    static void Rec_BattleStart(ref ByteArray buf)
    {
        if (Refused(ref buf, "Battle"))
            return;

        BattleSys battle = MonoSingleton<BattleSys>.Inst;
        EBattleKind kind = (EBattleKind)TPacket.GetBufToByte(ref buf);
        sBattleLimit limit = new sBattleLimit(false);
        limit.ID = TPacket.GetBufToByte(ref buf);
        limit.ShowWin = TPacket.GetBufToByte(ref buf);
        limit.ShowLose = TPacket.GetBufToByte(ref buf);
        limit.ReBattle = TPacket.GetBufToByte(ref buf);
        limit.Skip = TPacket.GetBufToByte(ref buf);
        limit.SpeedUp = TPacket.GetBufToByte(ref buf);
        limit.AutoKind = TPacket.GetBufToByte(ref buf);
        limit.LvEffect = TPacket.GetBufToByte(ref buf);
        limit.LoadKind = TPacket.GetBufToByte(ref buf);
        limit.NoCatch = TPacket.GetBufToByte(ref buf);
        byte waves = TPacket.GetBufToByte(ref buf);
        ushort[] battleNo = new ushort[waves];
        for (int i = 0; i < waves; i++)
            battleNo[i] = TPacket.GetBufToWord(ref buf);

        battle.BattleKind = kind;
        battle.IsAttacker = true;
        battle.IsSeverBattle = false;
        battle.IsClient = false;
        battle.BattleLimit = limit;
        battle.InitBattleData();
        MonoSingleton<BattleLog>.Inst.Create();
        Singleton<GPlayerData>.Inst.PlayerRD = new sPlayerRD();
        battle.SetMyTeamData(0);
        battle.SetBattleStageData(1, battleNo);
        battle.BattleStart();
        // The stamina the stage took.
        Singleton<PowerSys>.Inst.ReSetPowerInfo();
    }

    /// <summary>
    /// 005-002 (a wave fought to its end), 005-005 (skipped), 005-006 (given up): [byte
    /// EBattleResult as the server rules it][byte stars][byte count] then [word item][dword num]
    /// each (item 6/12 prestige, 7/13 experience), then the role's [word lv][dword exp][dword
    /// money] after the prize. A won wave that is not the last one brings on the next wave;
    /// otherwise the battle ends and its result screen opens.
    /// </summary>
    static void Rec_BattleEnd(ref ByteArray buf)
    {
        EBattleResult result = (EBattleResult)TPacket.GetBufToByte(ref buf);
        byte star = TPacket.GetBufToByte(ref buf);
        sPrizeReward[] prize = ReadPrize(ref buf).ToArray();
        ReadRoleGrowth(ref buf);

        BattleSys battle = MonoSingleton<BattleSys>.Inst;
        if (!battle.IsInBattle)
            return;
        battle.Result = result;
        if (result == EBattleResult.Win && battle.EndKind == EBattleEndKind.Common && battle.NowWave < battle.MaxWave)
        {
            battle.ChangeWave();
            return;
        }
        if (battle.EndKind != EBattleEndKind.Common)
            battle.SetBattleResult(result, battle.EndKind);
        Singleton<BattleResultSys>.Inst.SetBattlePrize(prize, star);
        MonoSingleton<BattleActShow>.Inst.BattleShowEnd();
    }

    #endregion

    #region 006 chapter stages

    /// <summary>
    /// 006-001: [word n] n bytes of StageAchieve, [word m] m bytes of StageAttack; the stars of
    /// every stage and chapter are counted again from them.
    /// </summary>
    static void Rec_StageRecordAll(ref ByteArray buf)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        ushort n = TPacket.GetBufToWord(ref buf);
        for (int i = 0; i < n; i++)
            player.SetStageAchieve(i, TPacket.GetBufToByte(ref buf));
        ushort m = TPacket.GetBufToWord(ref buf);
        for (ushort i = 0; i < m; i++)
            player.SetStageAttck(i, TPacket.GetBufToByte(ref buf));
        player.CleanAllAchieveStarData();
        player.UpdateAllAchieveStar();
    }

    /// <summary>
    /// 006-002: [byte n] then [byte 1 set / 2 clear][word flag] each, [byte m] then [word index]
    /// [byte tries] each; the stars change with the flags, an open stage screen shows its tries
    /// again.
    /// </summary>
    static void Rec_StageRecordChange(ref ByteArray buf)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        byte n = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < n; i++)
        {
            byte kind = TPacket.GetBufToByte(ref buf);
            player.SetStageAchieveFlag(kind, TPacket.GetBufToWord(ref buf));
        }
        byte m = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < m; i++)
        {
            ushort idx = TPacket.GetBufToWord(ref buf);
            player.SetStageAttck(idx, TPacket.GetBufToByte(ref buf));
        }
        player.UpdateChapterStarSum();
        UI045_ChapterLevel ui;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI045_ChapterLevel>(45, out ui) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(45))
            ui.Refresh();
    }

    /// <summary>
    /// 006-009: [byte] 1 cleared, else refused (2 stamina, 3 not three stars, 4 no tries);
    /// on 1: [dword stage][byte times][byte count] then [word item][dword num] each, and the
    /// role's [word lv][dword exp][dword money]. What the clears brought is shown in the reward
    /// box.
    /// </summary>
    static void Rec_StageClean(ref ByteArray buf)
    {
        if (Refused(ref buf, "Clear"))
            return;
        uint stageID = TPacket.GetBufToDWord(ref buf);
        byte times = TPacket.GetBufToByte(ref buf);
        List<sPrizeReward> prize = ReadPrize(ref buf);
        ReadRoleGrowth(ref buf);

        Singleton<RewardBoxSys>.Inst.SetRewards(prize);
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(Singleton<GData>.Inst.GetsChapterStage(stageID).StageName), "x" + times);
    }

    /// <summary>
    /// 006-007 (BuyTimeSys.LevelInquireCostSocket, a stage's tries are used up; and 019-008,
    /// DungeonInquireCostSocket, a dungeon's): [byte] 1, then
    /// [byte money kind][dword price][byte bought today][byte most a day] for BuyTimeSys; the day's
    /// buys used turn to the vip offer, too little money to its hint, else the buy is offered
    /// (its OK sends 006-008, or 019-009 for a dungeon).
    /// </summary>
    static void Rec_StageTriesPrice(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            D.warn("Tries price refused: " + result);
            return;
        }
        BuyTimeSys buy = Singleton<BuyTimeSys>.Inst;
        byte kind = TPacket.GetBufToByte(ref buf);
        uint price = TPacket.GetBufToDWord(ref buf);
        byte bought = TPacket.GetBufToByte(ref buf);
        buy.SetBuyInfo(kind, price, bought, TPacket.GetBufToByte(ref buf));
        if (buy.CheckMaxBuyTime())
            buy.UpVipLvMsg();
        else if (buy.CheckMoneyEnough())
            buy.BuyTimeMsg();
    }

    /// <summary>
    /// 006-008 (BuyTimeSys.BuyLevelTimeSocket): [byte] 1 a try is bought ([dword stage]; the
    /// stage's record, 006-002, and the money came before it), else refused (2 money, 3 nothing
    /// to buy, 4 the day's buys used).
    /// </summary>
    static void Rec_StageTriesBought(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
            D.warn("Tries buy refused: " + result);
    }

    /// <summary>
    /// 006-005: [byte] 1 the award stage's bonus is taken, 2 too little gold, 0 no bonus waiting; on 1:
    /// [dword stage][byte count] then [word item][dword num] each, shown in the reward box.
    /// </summary>
    static void Rec_StageDoubleReward(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            if (result == 2)
                GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
            else
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.MsgBox, string.Format(GText.Get(980073), result));
            return;
        }
        uint stageID = TPacket.GetBufToDWord(ref buf);
        Singleton<RewardBoxSys>.Inst.SetRewards(ReadPrize(ref buf));
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(Singleton<GData>.Inst.GetsChapterStage(stageID).StageName));
    }

    /// <summary>
    /// 033-001: [byte] 1 the chapter's prize is taken, 2 not all its stars, 3 taken before;
    /// [dword clean chapter id][byte difficulty]. On 1 the prize flag is set and the prize shown.
    /// </summary>
    static void Rec_ChapterPrize(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        uint cleanID = TPacket.GetBufToDWord(ref buf);
        byte diff = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            D.warn("Chapter prize refused: " + result);
            return;
        }
        Singleton<GPlayerData>.Inst.AddFlag(Singleton<GData>.Inst.GetCleanChapterPrizeFlagID(cleanID, diff));
        Singleton<RewardBoxSys>.Inst.SetRewards(Singleton<GData>.Inst.GetCleanChapterPrizeID(cleanID, diff));
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(GText.Get(28042));
        UI042_ChapterSelect ui;
        if (MonoSingleton<UGUIManager>.Inst.TryGetUI<UI042_ChapterSelect>(42, out ui) && MonoSingleton<UGUIManager>.Inst.IsUIVisible(42))
            ui.RefreshLevelShowDate();
    }

    /// <summary>
    /// [word lv][dword exp][dword money] of the role after a prize; when the level changed, those
    /// watching the level (stamina, level-up guides, missions) are told: LvUpGuideSys queues a
    /// level-up screen for each notice.
    /// </summary>
    static void ReadRoleGrowth(ref ByteArray buf)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        ushort lv = player.Lv;
        player.Lv = TPacket.GetBufToWord(ref buf);
        player.Exp = TPacket.GetBufToDWord(ref buf);
        player.Money = TPacket.GetBufToDWord(ref buf);
        if (player.Lv != lv)
            Singleton<NotifyManager>.Inst.Notify(player.Level);
        RedrawMainScreen(player.Lv != lv);
    }

    /// <summary>
    /// [byte] 1 goes on (false); 2 too little stamina (the buy-stamina offer shows), else the
    /// refusal is logged.
    /// </summary>
    static bool Refused(ref ByteArray buf, string what)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result == 1)
            return false;
        if (result == 2)
            Singleton<PowerSys>.Inst.AddPowerFunction();
        else
            D.warn(what + " refused: " + result);
        return true;
    }

    static List<sPrizeReward> ReadPrize(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        List<sPrizeReward> prize = new List<sPrizeReward>(count);
        for (int i = 0; i < count; i++)
        {
            sPrizeReward p = new sPrizeReward();
            p.ItemID = TPacket.GetBufToWord(ref buf);
            p.Num = TPacket.GetBufToDWord(ref buf);
            prize.Add(p);
        }
        return prize;
    }

    #endregion

    #region 042 war reports

    /// <summary>
    /// 042-001: [dword stage][byte n] then each report [dword power] and its role [str name][byte m]
    /// {[word warrior][word lv][word reincarnation lv]}; WarReportSys's stage slots are filled
    /// (the rest cleared) and page 50 opens on them.
    /// </summary>
    static void Rec_LevelWarReport(ref ByteArray buf)
    {
        WarReportSys sys = Singleton<WarReportSys>.Inst;
        TPacket.GetBufToDWord(ref buf);
        byte n = TPacket.GetBufToByte(ref buf);
        sys.CleanLevelWarReport();
        for (int i = 0; i < n; i++)
        {
            sLevelWarReport report = new sLevelWarReport(true);
            report.TotalPower = TPacket.GetBufToDWord(ref buf);
            report.PlayerName = ReadReportRole(ref buf, report.TeamWarrior);
            sys.SetLevelWarReport(i, report);
        }
        MonoSingleton<UGUIManager>.Inst.NextPage(50, (int)UI050_WarReport.UI_ReportKind.Normal);
    }

    /// <summary>
    /// 042-002: [dword dungeon][byte n] then each report [dword power][byte k] and k roles as in
    /// 042-001; the dungeon slots are filled and page 50 opens on them.
    /// </summary>
    static void Rec_DungeonWarReport(ref ByteArray buf)
    {
        WarReportSys sys = Singleton<WarReportSys>.Inst;
        TPacket.GetBufToDWord(ref buf);
        byte n = TPacket.GetBufToByte(ref buf);
        sys.CleanDungeonData();
        for (int i = 0; i < n; i++)
        {
            sDungeonReprot report = new sDungeonReprot(true);
            report.TotalPower = TPacket.GetBufToDWord(ref buf);
            byte k = TPacket.GetBufToByte(ref buf);
            for (int j = 0; j < k; j++)
                report.DungeonReprot[j].PlayerName = ReadReportRole(ref buf, report.DungeonReprot[j].TeamWarrior);
            sys.SetDungeonWarReport(i, report);
        }
        MonoSingleton<UGUIManager>.Inst.NextPage(50, (int)UI050_WarReport.UI_ReportKind.Dungeon);
    }

    /// <summary>
    /// A report's role: [str name][byte m]{[word warrior][word lv][word reincarnation lv]}, the
    /// warriors into the first m slots; returns the name.
    /// </summary>
    static string ReadReportRole(ref ByteArray buf, sWarriorReport[] slots)
    {
        string name = TPacket.GetBufToStr(ref buf);
        byte m = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < m; i++)
        {
            sWarriorReport w = new sWarriorReport(true);
            w.WarriorID = TPacket.GetBufToWord(ref buf);
            w.WarriorLv = TPacket.GetBufToWord(ref buf);
            w.WarriorReincarnationLv = TPacket.GetBufToWord(ref buf);
            slots[i] = w;
        }
        return name;
    }

    #endregion
}
