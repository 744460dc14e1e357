using System;
using MyIails;

/// <summary>
/// Warriors: their details, the pub, promotions and the main warrior's talents.
/// </summary>
public static partial class NetMsgRegister
{
    public const byte SUB_WARRIORS = 20;            // 003-020 warriors that changed (all of them as the role enters)

    static void RegisterWarriors(TNetMessageProc[,] procs)
    {
        Buf(procs, 3, SUB_WARRIORS, Rec_Warriors);
        Buf(procs, 3, 21, Rec_PubList);
        Buf(procs, 3, 22, Rec_PubGift);
        Buf(procs, 4, (byte)GameStructure.Game.RoleMsg.KindEnum.Skill, Rec_WarriorSkillUp);
        Buf(procs, 4, 26, Rec_Promote);
        Buf(procs, 4, 21, Rec_InheritSkill);
        Buf(procs, 4, 30, Rec_TrainersRefreshed);
        Buf(procs, 4, 31, Rec_Trainers);
        Buf(procs, 3, 31, Rec_Trained);
        Buf(procs, MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, Rec_SeekWarrior);
        Buf(procs, 4, 36, Rec_LearnTalent);
        Buf(procs, 4, 60, Rec_Talents);
    }

    /// <summary>
    /// 003-020: [byte whole][byte count] then [byte idx][word id][byte state][byte rank][word lv]
    /// [dword exp][byte evolution lv][byte officer][5 x ([word skill][word skill lv])] each; id 0
    /// is a warrior gone. The whole list comes as the role enters: the warriors' values are
    /// computed from then on.
    /// </summary>
    static void Rec_Warriors(ref ByteArray buf)
    {
        bool whole = TPacket.GetBufToByte(ref buf) != 0;
        byte count = TPacket.GetBufToByte(ref buf);
        GPlayerData player = Singleton<GPlayerData>.Inst;
        for (int i = 0; i < count; i++)
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            ushort id = TPacket.GetBufToWord(ref buf);
            sSaveMan man = player.GetWarrior(idx);
            if (man.ID != id || man.SkillAy == null)
                man = new sSaveMan(true);
            man.ID = id;
            man.State = TPacket.GetBufToByte(ref buf);
            man.Rank = TPacket.GetBufToByte(ref buf);
            man.Level.Lv = TPacket.GetBufToWord(ref buf);
            man.Level.Exp = TPacket.GetBufToDWord(ref buf);
            man.EvoLevel.Lv = TPacket.GetBufToByte(ref buf);
            man.Officer = TPacket.GetBufToByte(ref buf);
            for (int k = 0; k < man.SkillAy.Length; k++)
            {
                man.SkillAy[k].Id = TPacket.GetBufToWord(ref buf);
                man.SkillAy[k].Lv = TPacket.GetBufToWord(ref buf);
            }
            player.SetWarrior(GConst.MainRole, idx, id == 0 ? new sSaveMan(true) : man, !whole);
        }
        if (whole)
        {
            player.InitTiesOpenFlag();
            player.SetInitFlag(true);
            // each warrior's worn equipment from the bag first (as SetFormation does), then the values
            player.InitAllManTemp();
            player.CountAllManTemp();
        }
    }

    /// <summary>
    /// 003-021: [byte count] then [byte kind][word warrior][word feeling][byte gift][double leaving
    /// time (OLE date)] each: the pub's warriors, replacing what was kept.
    /// </summary>
    static void Rec_PubList(ref ByteArray buf)
    {
        PubSys pub = Singleton<PubSys>.Inst;
        pub.mPubInfoAy = new sPubInfo[PubSys.TOTAL_PUB];
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            sPubInfo info = new sPubInfo(true);
            info.kind = TPacket.GetBufToByte(ref buf);
            info.WarriorID = TPacket.GetBufToWord(ref buf);
            info.Feeling = TPacket.GetBufToWord(ref buf);
            info.GetGift = TPacket.GetBufToByte(ref buf) != 0;
            info.EndingTime = DateTime.FromOADate(TPacket.GetBufToDouble(ref buf));
            if (i < pub.mPubInfoAy.Length)
                pub.mPubInfoAy[i] = info;
        }
        pub.After0321();
    }

    /// <summary>
    /// 003-022: [byte result][word seek row][word feeling][byte n] then [word item][dword num]
    /// each: the pub warrior's feeling after the gifts, and what the role got (the warrior itself
    /// once the feeling is full). Result 1 given, 2 the gifts are not held, 3 refused.
    /// </summary>
    static void Rec_PubGift(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        sSeekWarrior seek = Singleton<GData>.Inst.GetSeekWarriorData(TPacket.GetBufToWord(ref buf));
        ushort feeling = TPacket.GetBufToWord(ref buf);
        sPrizeReward[] prize = ReadPrize(ref buf).ToArray();
        PubSys pub = Singleton<PubSys>.Inst;
        for (int i = 0; i < pub.mPubInfoAy.Length; i++)
        {
            if (pub.mPubInfoAy[i].kind == seek.Kind && pub.mPubInfoAy[i].WarriorID == seek.WarriorID)
                pub.mPubInfoAy[i].Feeling = feeling;
        }
        if (result != 1)
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28100));
        if (prize.Length > 0)
            pub.ShowRewardRes(prize);
        pub.RefreshPubData();
    }

    /// <summary>
    /// 004-022: [byte result] of UI015's skill level-up (1 raised, 2 money or points short, 3 no
    /// such skill, at the warrior's level or shut); the warrior and the money came before. UI015
    /// ends its hold either way.
    /// </summary>
    static void Rec_WarriorSkillUp(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
            ShowItemError(result);
        Singleton<WarriorSys>.Inst.DoSkillLvUpSucess();
    }

    /// <summary>
    /// 026-002: [byte result][byte n] then [word item][dword num] each: a recruit's warriors (item
    /// 15, num = the warrior; they came before as 003-020), shown by SeekWarriorSys.ShowRewardRes.
    /// Result 1 recruited, 2 tokens short, 3 nobody to recruit, 4 no room for more warriors.
    /// </summary>
    static void Rec_SeekWarrior(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        sPrizeReward[] prize = ReadPrize(ref buf).ToArray();
        if (result != 1)
        {
            Singleton<SeekWarriorSys>.Inst.isSeeking = false;
            ShowItemError(result);
            return;
        }
        Singleton<SeekWarriorSys>.Inst.ShowRewardRes(prize);
    }

    /// <summary>
    /// 004-026: [byte result] the promotion (1 done, 2 level, 3 money, 4 items, 5 wrong choice);
    /// the warriors and bag slots it changed came before. The promotion page shows it.
    /// </summary>
    static void Rec_Promote(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        UI022_WarriorUpgrade ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.WarriorLvUp) as UI022_WarriorUpgrade;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.WarriorLvUp))
            ui.mWarriorOffice.Rcv_4_26(result);
    }

    /// <summary>
    /// 004-021: [byte result] of UI027's skill inheriting (1 learnt, 2 failed, 3 refused); the
    /// warriors and bag slots it changed came before. An open UI027 shows it.
    /// </summary>
    static void Rec_InheritSkill(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        UI027_RoleSkill ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.WarriorSkill) as UI027_RoleSkill;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.WarriorSkill))
            ui.ResetUpdateUI(result);
    }

    static UI025_WarriorPractice PracticePage()
    {
        UI025_WarriorPractice ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.PracticeUI) as UI025_WarriorPractice;
        return ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.PracticeUI) ? ui : null;
    }

    /// <summary>
    /// 004-031: [3 x word] the trainers of the practice page (TrainingWarrior ids, 0 none), which an open UI025 shows.
    /// </summary>
    static void Rec_Trainers(ref ByteArray buf)
    {
        ushort[] trainers = new ushort[3];
        for (int i = 0; i < trainers.Length; i++)
            trainers[i] = TPacket.GetBufToWord(ref buf);
        UI025_WarriorPractice ui = PracticePage();
        if (ui != null)
            ui.SetWarrior(trainers);
    }

    /// <summary>
    /// 004-030: [byte result] of the trainers' refresh (1 new ones, 2 no free refresh or item left).
    /// </summary>
    static void Rec_TrainersRefreshed(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        UI025_WarriorPractice ui = PracticePage();
        if (ui != null)
            ui.Rcv_4_30(result);
    }

    /// <summary>
    /// 003-031: [byte n]{[byte idx][word STR][word INT][word LED][word POL][word SEP]} warriors'
    /// trained values (TransProp); an open UI025 tells what a training moved.
    /// </summary>
    static void Rec_Trained(ref ByteArray buf)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        UI025_WarriorPractice ui = PracticePage();
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            sSaveMan man = player.GetWarrior(idx);
            sProperty old = man.TransProp;
            man.TransProp.STR = TPacket.GetBufToWord(ref buf);
            man.TransProp.INT = TPacket.GetBufToWord(ref buf);
            man.TransProp.LED = TPacket.GetBufToWord(ref buf);
            man.TransProp.POL = TPacket.GetBufToWord(ref buf);
            man.TransProp.SEP = TPacket.GetBufToWord(ref buf);
            player.SetWarrior(idx, man, true);
            if (ui != null)
                ui.CheckProp(old, man.TransProp);
        }
    }

    /// <summary>
    /// 004-060: [dword talent points][byte pages] then [byte n][n x byte level] each page.
    /// </summary>
    static void Rec_Talents(ref ByteArray buf)
    {
        GPlayerData player = Singleton<GPlayerData>.Inst;
        player.JobSkillPoint = TPacket.GetBufToDWord(ref buf);
        byte pages = TPacket.GetBufToByte(ref buf);
        for (byte p = 0; p < pages; p++)
        {
            sJobSkillPage page = new sJobSkillPage();
            page.lv = new byte[TPacket.GetBufToByte(ref buf)];
            for (int i = 0; i < page.lv.Length; i++)
                page.lv[i] = TPacket.GetBufToByte(ref buf);
            player.SetJobSkillPage(p, page);
        }
    }

    /// <summary>
    /// 004-036: [byte result][word talent][byte level]: 1 the talent has its new level (the main
    /// warrior's values are computed again and the talent page shows it), 2 points or money short,
    /// 3 not open.
    /// </summary>
    static void Rec_LearnTalent(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        sOfficeTanlent talent = Singleton<GData>.Inst.GetTanlentData(TPacket.GetBufToWord(ref buf));
        byte lv = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(result == 2 ? 100126u : 20541u));
            return;
        }
        Singleton<GPlayerData>.Inst.SetJobSkillLv(talent.OfficeType, (byte)(talent.PagePos - 1), lv);
        Singleton<GPlayerData>.Inst.CountManTemp(GConst.MainRole);
        UI033_OfficeTalent ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.OfficeTalent) as UI033_OfficeTalent;
        if (ui != null && MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.OfficeTalent))
            ui.Rcv_036();
    }
}
