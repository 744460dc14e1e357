// Stand-in for the game's server: prizes given outside a screen's own request (the rank boards' step prizes by mail, serial numbers).
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The rank boards' step prizes come by mail: once a game day, at the role's entry, each board that
/// has a prize (LeaderType CheckNo flag 1, its ActPrize the steps, as StepPrizeSys shows them) mails
/// the role the prize row of the first step its place is within, as system item mail of a prize row
/// (sItemMail Kind 1, the row's id its first attachment; MailBox lists and gives it). Serial numbers
/// (028-001) give their prize row into the bag once a role.
/// </summary>
public sealed partial class GameServer
{
    const uint TEXT_RANK_MAIL_TITLE = 992001, TEXT_RANK_MAIL = 992002;

    // 028-001 answers (SerialNumberInputSys.ChangePrize): 1 given, 2 no such code, 3 this role used
    // it, 4 the bag can't take it
    const byte SERIAL_OK = 1, SERIAL_UNKNOWN = 2, SERIAL_USED = 3, SERIAL_BAG_FULL = 4;

    /// <summary>
    /// The codes a role can change for a prize (at most SerialNumberInputSys.CHANGE_PRIZE_LIMITE
    /// characters) and the prize row of each.
    /// </summary>
    public Dictionary<string, ushort> SerialCodes = new Dictionary<string, ushort> { { "GIFT2026", 1101 }, { "LV45", 5450 } };

    readonly Dictionary<uint, HashSet<string>> mSerialsUsed = new Dictionary<uint, HashSet<string>>();
    readonly Dictionary<uint, DateTime> mRankMailDay = new Dictionary<uint, DateTime>();
    sLeaderType[] mLeaderTypes;

    /// <summary>
    /// Mails the role the step prizes of its places on the boards, once a game day.
    /// </summary>
    void MailRankPrizes(Role role)
    {
        DateTime day = GameDay(DateTime.Now), last;
        if (mRankMailDay.TryGetValue(role.ManID, out last) && last == day)
            return;
        mRankMailDay[role.ManID] = day;
        if (mLeaderTypes == null)
            mLeaderTypes = StructReader.ReadsLeaderTypeArray(Table("LeaderType"));
        foreach (sLeaderType board in mLeaderTypes.Where(x => x.HasPrize && x.ActPrize != 0))
        {
            int place = Board(board.Kind, board.SubKind).IndexOf(role) + 1;
            sActPrizeInfo step = ActPrizeOf(board.ActPrize).InfoAy.FirstOrDefault(x => x.Value != 0 && place <= x.Value);
            if (step.PrizeID == 0)
                continue;
            MailPrize(role.ManID, step.PrizeID);
        }
    }

    /// <summary>
    /// A system item mail of a prize row to the role.
    /// </summary>
    void MailPrize(uint manID, ushort prize)
    {
        MailsOf(manID).Add(new MailRec { ID = mNextMailID++, From = string.Empty, Date = DateTime.Now.ToOADate(), Prize = prize });
    }

    /// <summary>
    /// 008-011 box 2 op 1 [dword SN]: the mail's prize row into the bag (all of it or nothing), the
    /// slots and values pushed, the mail gone; 0 when there is no such mail or the bag can't take it.
    /// </summary>
    byte TakeMailPrize(Session s, Role role, List<MailRec> mails, MailRec mail)
    {
        if (mail == null || mail.Prize == 0)
            return 0;
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        if (!GivePrize(role, BagOf(role), mail.Prize, 1, changed, values))
            return 0;
        mails.Remove(mail);
        if (changed.Count > 0)
            SendSlots(s, BagOf(role), changed, true);
        SendValues(s, role, values);
        return 1;
    }

    /// <summary>
    /// A system item mail as the client reads it (GetItemMailData): the prize row as a Kind 1 mail.
    /// </summary>
    static GetItemMailData ItemMail(Role role, MailRec x)
    {
        GetItemMailData d = new GetItemMailData(true);
        d.ID = x.ID;
        d.ItemData.Kind = 1;
        d.ItemData.RecManID = role.ManID;
        d.ItemData.SN = x.ID;
        d.ItemData.MailDate = x.Date;
        d.ItemData.Msg.TitleID = TEXT_RANK_MAIL_TITLE;
        d.ItemData.Msg.MsgID = TEXT_RANK_MAIL;
        d.ItemData.sAddItemAy[0].ID = x.Prize;
        d.ItemData.sAddItemAy[0].Num = 1;
        d.MailFlag = true;      // items waiting (MailSys.HasNewMail)
        return d;
    }

    /// <summary>
    /// 028-001 [string code] -> [byte result][word prize row][word lv][dword exp][dword money]: a known
    /// code not used by the role yet gives its prize row (slots and values pushed first); the role's
    /// growth ends the answer, as other prizes' answers end.
    /// </summary>
    void SerialNumber(Session s, ref ByteArray buf)
    {
        Role role = s.Account.Role;
        string code = TPacket.GetBufToStr(ref buf).Trim();
        HashSet<string> used;
        if (!mSerialsUsed.TryGetValue(role.ManID, out used))
            mSerialsUsed[role.ManID] = used = new HashSet<string>();
        ushort prize;
        byte result = SERIAL_OK;
        List<ushort> changed = new List<ushort>();
        List<byte> values = new List<byte>();
        if (!SerialCodes.TryGetValue(code, out prize))
            result = SERIAL_UNKNOWN;
        else if (used.Contains(code))
            result = SERIAL_USED;
        else if (!GivePrize(role, BagOf(role), prize, 1, changed, values))
            result = SERIAL_BAG_FULL;
        if (result == SERIAL_OK)
        {
            used.Add(code);
            if (changed.Count > 0)
                SendSlots(s, BagOf(role), changed, true);
            SendValues(s, role, values);
        }
        Send(s, MSG_C_W.SerialNumber, MSG_W_C.SerialNumber_ChangePrize,
            RoleGrowth(new Reply().Byte(result).Word(result == SERIAL_OK ? prize : (ushort)0), role));
    }
}
