using MyIails;

/// <summary>
/// Formation books' training and rank (UI028, UI031). The teams themselves are 004-020
/// (FormationSys.Protocol_RecFormation), which the server also sends for every team it keeps
/// as the role enters.
/// </summary>
public static partial class NetMsgRegister
{
    const int UI_FORMATION_LVUP = 28;
    const int UI_FORMATION_EXPRESS = 31;

    static void RegisterFormation(TNetMessageProc[,] procs)
    {
        Buf(procs, 4, 51, Rec_FormationTrainTaken);
        Buf(procs, 4, 52, Rec_FormationTrainSlot);
        Buf(procs, 4, 53, (ref ByteArray b) => FormationPage<UI031_FormationExpress>(UI_FORMATION_EXPRESS)?.Rcv_4_53(TPacket.GetBufToByte(ref b)));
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
