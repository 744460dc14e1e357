using MyIails;

/// <summary>
/// Formation books' training and rank (UI028, UI031) and a training team's party formation
/// (UI013's party page). The teams themselves are 004-020 (FormationSys.Protocol_RecFormation),
/// which the server also sends for every team it keeps as the role enters.
/// </summary>
public static partial class NetMsgRegister
{
    const int UI_FORMATION_LVUP = 28;
    const int UI_FORMATION_EXPRESS = 31;
    const int UI_FORMATION = 13;

    static void RegisterFormation(TNetMessageProc[,] procs)
    {
        Buf(procs, 4, 51, Rec_FormationTrainTaken);
        Buf(procs, 4, 52, Rec_FormationTrainSlot);
        Buf(procs, 4, 53, (ref ByteArray b) => FormationPage<UI031_FormationExpress>(UI_FORMATION_EXPRESS)?.Rcv_4_53(TPacket.GetBufToByte(ref b)));
        Buf(procs, 4, 152, Rec_PartyFormation);
        Buf(procs, 4, 153, Rec_PartyPlaces);
    }

    /// <summary>
    /// 004-152 (asked by the party page, UI013_Formation.TeamParty.Init): the team's three member
    /// places in its order, the leader first (an empty one role 0): [dword role][string name],
    /// then its two warriors, its own and its sub warrior, each a FormationSys.MemberVaule [word
    /// warrior, 0 none][byte place 1-9, 0 none][byte evolution lv][word lv][dword battle point].
    /// </summary>
    static void Rec_PartyFormation(ref ByteArray buf)
    {
        UI013_Formation page = FormationPage<UI013_Formation>(UI_FORMATION);
        for (byte k = 0; k < (int)eTeamMemberNumber.TMN_Other; k++)
        {
            uint role = TPacket.GetBufToDWord(ref buf);
            string name = TPacket.GetBufToStr(ref buf);
            FormationSys.MemberVaule[] men = new FormationSys.MemberVaule[2];
            TPacket.GetBufToType(ref buf, ref men[0]);
            TPacket.GetBufToType(ref buf, ref men[1]);
            page?.mTeamPartyUI.UpdatePlayerState(role, name, men, k);
        }
        page?.mTeamPartyUI.OverridePartyFormation();
    }

    /// <summary>
    /// 004-153 (the leader's drop, TeamParty.SendTeamMemberPos): the party's places as the server
    /// keeps them, [6 x byte place 1-9, 0 none] by slot (member k's warriors 2k and 2k + 1).
    /// </summary>
    static void Rec_PartyPlaces(ref ByteArray buf)
    {
        byte[] places = new byte[FormationSys.MAX_PARTY];
        for (int i = 0; i < places.Length; i++)
            places[i] = TPacket.GetBufToByte(ref buf);
        UI013_Formation page = FormationPage<UI013_Formation>(UI_FORMATION);
        if (page == null)
            return;
        page.mTeamPartyUI.SetAllTeamMemberPos(places);
        page.mTeamPartyUI.OverridePartyFormation();
    }

    static T FormationPage<T>(int id) where T : BaseUGUI
    {
        return MonoSingleton<UGUIManager>.Inst.IsUIVisible(id) ? MonoSingleton<UGUIManager>.Inst.GetUIComponent(id) as T : null;
    }

    /// <summary>
    /// 004-052 (asked per level-up slot by UI028 and UI031): [byte warrior][word book][byte skill
    /// bonus][dword lead][byte time kind], all 0 for a slot where nothing trains. UI031 takes the
    /// book (255 for none) out of its material list; UI028 shows the slot asked last.
    /// </summary>
    static void Rec_FormationTrainSlot(ref ByteArray buf)
    {
        byte wIdx = TPacket.GetBufToByte(ref buf);
        ushort book = TPacket.GetBufToWord(ref buf);
        byte skill = TPacket.GetBufToByte(ref buf);
        int lead = (int)TPacket.GetBufToDWord(ref buf);
        byte timeKind = TPacket.GetBufToByte(ref buf);
        UI031_FormationExpress express = FormationPage<UI031_FormationExpress>(UI_FORMATION_EXPRESS);
        if (express != null)
        {
            express.Rcv_4_52(timeKind == 0 ? (ushort)255 : book);
            return;
        }
        FormationPage<UI028_FormationLvUp>(UI_FORMATION_LVUP)?.SetInformation(wIdx, book, skill, lead, timeKind);
    }

    /// <summary>
    /// 004-051 (UI028's finish of the chosen slot): [byte bonus 0-3] the training was taken back
    /// (the warrior and the book came before, 003-020 and 003-001), 255 nothing was due.
    /// </summary>
    static void Rec_FormationTrainTaken(ref ByteArray buf)
    {
        byte bonus = TPacket.GetBufToByte(ref buf);
        if (bonus == byte.MaxValue)
        {
            D.warn("Formation training not taken");
            return;
        }
        FormationPage<UI028_FormationLvUp>(UI_FORMATION_LVUP)?.Rcv_4_51(bonus);
    }
}
