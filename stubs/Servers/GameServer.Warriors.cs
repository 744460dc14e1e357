// Stand-in for the game's server: warriors requests.
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

/// <summary>
/// The role's warriors beyond the list of 001-073: their details (003-020, all of them as the role
/// enters), the pub (003-021 its warriors, 003-022 gifts that win one over), promotions (004-026)
/// and the main warrior's talents (004-060 the points and levels, 004-036 learning one). The
/// warriors are the ones GameServer.Items keeps (ItemState.Warriors, the main one from the role);
/// the rules read the game's tables (SeekWarrior, RankType, OfficeTanlent) under DataDir.
/// </summary>
public sealed partial class GameServer
{
    const byte GIFT_KIND = 162;                                 // PubSys.ITEM_KIND_GIFT
    const byte GIFT_FOR_ALL = 99;                               // a pub warrior taking every gift
    const ushort NEED_WARRIOR = 65535;                          // a rank's slot asking for a twin warrior
    const byte TALENT_MAX = 10;
    static readonly byte[] TALENT_STARS = { 2, 3, 4, 5, 6, 6, 7, 7, 8, 8 };   // points a talent level takes
    const uint TALENT_MONEY = 2000;                             // money a talent level takes, times the level
    static readonly int[] PUB_HOURS = { 12, 16, 20, 24 };       // when the pub's warriors change

    sealed class PubSlot
    {
        public ushort SeekID;
        public byte Kind;
        public ushort WarriorID;
        public ushort Feeling;
        public DateTime Ending;
    }

    sealed class WarriorState
    {
        public byte MainOfficer;
        public byte[][] Talents = Enumerable.Range(0, 5).Select(_ => new byte[48]).ToArray();
        public List<PubSlot> Pub = new List<PubSlot>();
    }

    readonly Dictionary<Role, WarriorState> mWarriorState = new Dictionary<Role, WarriorState>();

    WarriorState WarriorsOf(Role r) => StateOf(mWarriorState, r);

    bool HandleWarriors(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null)
            return false;
        switch (m * 256 + sub)
        {
            case 3 * 256 + 21: PubList(s, role, ref buf); return true;
            case 3 * 256 + 22: PubGift(s, role, ref buf); return true;
            case 4 * 256 + 26: Promote(s, role, ref buf); return true;
            case 4 * 256 + 36: LearnTalent(s, role, ref buf); return true;
            case 4 * 256 + 60: SendTalents(s, role); return true;
        }
        return false;
    }

    /// <summary>
    /// After entering: the talents the main warrior's values count (004-060), then every
    /// warrior's details (003-020, marked whole: the client's computing of its warriors starts
    /// from it).
    /// </summary>
    void SendWarriorsEnter(Session s)
    {
        Role role = s.Account.Role;
        SendTalents(s, role);
        SendWarriors(s, role, new[] { (byte)GConst.MainRole }.Concat(ItemsOf(role).Warriors.Keys), true);
    }

    #region 003-020 warriors

    sSaveMan ManOf(Role role, byte idx)
    {
        sSaveMan man;
        if (idx == GConst.MainRole)
        {
            man = new sSaveMan(true);
            man.ID = role.WarriorID;
            man.State = 1;
            man.Rank = 1;
            man.Level.Lv = role.Lv;
            man.Level.Exp = role.Exp;
            man.Officer = WarriorsOf(role).MainOfficer;
        }
        else if (!ItemsOf(role).Warriors.TryGetValue(idx, out man))
            man = new sSaveMan(true);
        return man;
    }

    /// <summary>
    /// 003-020 [byte whole][byte count] then [byte idx][word id][byte state][byte rank][word lv]
    /// [dword exp][byte evolution lv][byte officer] each; id 0 is a warrior gone.
    /// </summary>
    void SendWarriors(Session s, Role role, IEnumerable<byte> idx, bool whole)
    {
        List<byte> list = idx.Distinct().ToList();
        Reply r = new Reply().Byte((byte)(whole ? 1 : 0)).Byte((byte)list.Count);
        foreach (byte i in list)
        {
            sSaveMan man = ManOf(role, i);
            r.Byte(i).Word(man.ID).Byte(man.State).Byte(man.Rank).Word(man.Level.Lv).DWord(man.Level.Exp);
            r.Byte((byte)Math.Max(1, (int)man.EvoLevel.Lv)).Byte(man.Officer);
        }
        Send(s, 3, NetMsgRegister.SUB_WARRIORS, r);
    }

    #endregion

    #region 003-021, 003-022 the pub

    /// <summary>
    /// The next time the pub's warriors change (12, 16, 20 o'clock, midnight).
    /// </summary>
    static DateTime PubEnding(DateTime now)
    {
        foreach (int h in PUB_HOURS)
        {
            DateTime t = now.Date.AddHours(h);
            if (t > now)
                return t;
        }
        return now.Date.AddDays(1);
    }

    /// <summary>
    /// 003-021 [byte first open]: the pub's warriors, the SeekWarrior rows of the pub kinds
    /// (101-105) the role's level reaches and whose warrior it has not got, each staying until the
    /// pub changes; their feeling is kept while they stay. [byte count] then [byte kind]
    /// [word warrior][word feeling][byte gift][double leaving time (OLE date)] each.
    /// </summary>
    void PubList(Session s, Role role, ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        WarriorState w = WarriorsOf(role);
        DateTime now = DateTime.Now;
        w.Pub.RemoveAll(p => p.Ending <= now);
        foreach (sSeekWarrior row in WarriorTables.Seek.Values.OrderBy(x => x.ID))
        {
            if (row.Kind < 101 || row.Kind > 105 || row.WarriorID == 0 || row.IsHide != 0 || role.Lv < row.Lv
                || w.Pub.Count >= PubSys.TOTAL_PUB || w.Pub.Any(p => p.SeekID == row.ID) || Owns(role, row.WarriorID))
                continue;
            w.Pub.Add(new PubSlot { SeekID = row.ID, Kind = row.Kind, WarriorID = row.WarriorID, Ending = PubEnding(now) });
        }
        Reply r = new Reply().Byte((byte)w.Pub.Count);
        foreach (PubSlot p in w.Pub)
            r.Byte(p.Kind).Word(p.WarriorID).Word(p.Feeling).Byte(0).Double(p.Ending.ToOADate());
        Send(s, 3, 21, r);
    }

    bool Owns(Role role, ushort warriorID)
    {
        return role.WarriorID == warriorID || ItemsOf(role).Warriors.Values.Any(x => x.ID == warriorID);
    }

    /// <summary>
    /// 003-022 [word seek row][word item][word count]: gifts (items of kind 162 of what the warrior
    /// likes, SeekWarrior.Need, or any for 99) to a pub warrior still there; each adds its
    /// BaseValueAy[0].UpBound to the feeling, up to the row's LimitValue, where the warrior joins
    /// the role. [byte result][word seek row][word feeling][byte n] then [word item][dword num]
    /// each of what the role got (the warrior as item 15 with its ID); result 1 given, 2 the gift
    /// is not held, 3 it can't be given.
    /// </summary>
    void PubGift(Session s, Role role, ref ByteArray buf)
    {
        ushort seekID = TPacket.GetBufToWord(ref buf);
        ushort itemID = TPacket.GetBufToWord(ref buf);
        ushort count = TPacket.GetBufToWord(ref buf);
        WarriorState w = WarriorsOf(role);
        PubSlot slot = w.Pub.FirstOrDefault(p => p.SeekID == seekID && p.Ending > DateTime.Now);
        sSeekWarrior row = default(sSeekWarrior);
        sItemType gift = default(sItemType);
        ShopState st = BagOf(role);
        byte result = 1;
        if (slot == null || !WarriorTables.Seek.TryGetValue(seekID, out row) || slot.Feeling >= row.LimitValue || count == 0
            || !mItemTypes.TryGetValue(itemID, out gift) || gift.Kind != GIFT_KIND || gift.BaseValueAy == null
            || (row.Need != GIFT_FOR_ALL && gift.BaseValueAy[0].Kind != row.Need))
            result = 3;
        else if (Held(st, itemID) < count)
            result = 2;
        Reply r = new Reply().Byte(result).Word(seekID);
        if (result != 1)
        {
            Send(s, 3, 22, r.Word(slot != null ? slot.Feeling : (ushort)0).Byte(0));
            return;
        }
        List<ushort> changed = new List<ushort>();
        TakeFromBag(st, itemID, count, changed);
        SendSlots(s, st, changed, false);
        slot.Feeling = (ushort)Math.Min(row.LimitValue, slot.Feeling + gift.BaseValueAy[0].UpBound * count);
        r.Word(slot.Feeling);
        // the warrior joins at its table star (WarriorType.Rank, as UI086 shows it)
        sWarriorType type;
        mWarriorTypes.TryGetValue(row.WarriorID, out type);
        int idx = slot.Feeling >= row.LimitValue ? GiveWarrior(s.Account.Name, row.WarriorID, type.Rank) : -1;
        if (idx < 0)
        {
            Send(s, 3, 22, r.Byte(0));
            return;
        }
        SendWarriors(s, role, new[] { (byte)idx }, false);
        Send(s, 3, 22, r.Byte(1).Word((ushort)ItemSys.eItemKind.Warrior_15).DWord(row.WarriorID));
    }

    #endregion

    #region 004-026 promotion

    /// <summary>
    /// 004-026 [byte warrior][4 x byte]: the warrior takes the next rank (RankType officer + 1)
    /// when the role's level reaches its Lvlimit and the rank's four slots are paid: items from the
    /// bag, or for a slot asking a warrior (65535) the warrior of the role named there, a twin of
    /// the one promoted, which leaves. [byte result]: 1 done, 2 level, 4 items, 5 the rank or a
    /// named warrior is wrong. The changed warriors (003-020) and bag slots (003-001) come first.
    /// </summary>
    void Promote(Session s, Role role, ref ByteArray buf)
    {
        byte idx = TPacket.GetBufToByte(ref buf);
        byte[] pack = new byte[4];
        for (int i = 0; i < pack.Length; i++)
            pack[i] = TPacket.GetBufToByte(ref buf);
        sSaveMan man = ManOf(role, idx);
        ItemState items = ItemsOf(role);
        ShopState st = BagOf(role);
        sRankType next = default(sRankType);
        byte result = 1;
        List<byte> twins = new List<byte>();
        if (man.ID == 0 || !WarriorTables.Ranks.TryGetValue((byte)(man.Officer + 1), out next))
            result = 5;
        else if (role.Lv < next.Lvlimit)
            result = 2;
        else
        {
            for (int i = 0; i < next.Item.Length && i < pack.Length; i++)
            {
                sRankItem need = next.Item[i];
                if (need.ID == NEED_WARRIOR)
                {
                    sSaveMan twin;
                    if (pack[i] == idx || twins.Contains(pack[i]) || !items.Warriors.TryGetValue(pack[i], out twin) || twin.ID != man.ID)
                        result = 5;
                    twins.Add(pack[i]);
                }
                else if (need.ID != 0 && Held(st, need.ID) < need.Num && result == 1)
                    result = 4;
            }
        }
        if (result == 1)
        {
            List<ushort> changed = new List<ushort>();
            foreach (sRankItem need in next.Item.Where(x => x.ID != 0 && x.ID != NEED_WARRIOR))
                TakeFromBag(st, need.ID, need.Num, changed);
            foreach (byte t in twins)
                items.Warriors.Remove(t);
            man.Officer = next.ID;
            if (idx == GConst.MainRole)
                WarriorsOf(role).MainOfficer = next.ID;
            else
                items.Warriors[idx] = man;
            if (changed.Count > 0)
                SendSlots(s, st, changed, false);
            SendWarriors(s, role, new[] { idx }.Concat(twins), false);
        }
        Send(s, 4, 26, new Reply().Byte(result));
    }

    #endregion

    #region 004-036, 004-060 talents

    /// <summary>
    /// Talent points: one for each star the role has won in the chapter stages.
    /// </summary>
    uint TalentPoints(Role role)
    {
        PlayState p = Play(role);
        uint stars = 0;
        foreach (sChapterStage st in Tables.Stages.Values)
        {
            foreach (ushort f in new[] { st.PassFlag, st.TwoStarFlag, st.ThreeStarFlag })
                if (f != 0 && HasFlag(p.StageAchieve, f))
                    stars++;
        }
        return stars;
    }

    static uint TalentPointsUsed(WarriorState w)
    {
        uint used = 0;
        foreach (byte[] page in w.Talents)
            foreach (byte lv in page)
                for (int k = 0; k < lv && k < TALENT_STARS.Length; k++)
                    used += TALENT_STARS[k];
        return used;
    }

    /// <summary>
    /// 004-060: [dword talent points][byte pages] then [byte n][n x byte level] each page.
    /// </summary>
    void SendTalents(Session s, Role role)
    {
        WarriorState w = WarriorsOf(role);
        Reply r = new Reply().DWord(TalentPoints(role)).Byte((byte)w.Talents.Length);
        foreach (byte[] page in w.Talents)
        {
            r.Byte((byte)page.Length);
            foreach (byte lv in page)
                r.Byte(lv);
        }
        Send(s, 4, 60, r);
    }

    /// <summary>
    /// 004-036 [word talent]: the talent (OfficeTanlent) goes up a level when the role's level
    /// opens its page (GConst.TALENT_NEED_PAGE_LIMIT) and the talent, the talents it requires on
    /// its page have their levels, and the points left and the money pay for the level.
    /// [byte result][word talent][byte level]: 1 learnt, 2 points or money short, 3 not open.
    /// </summary>
    void LearnTalent(Session s, Role role, ref ByteArray buf)
    {
        ushort id = TPacket.GetBufToWord(ref buf);
        WarriorState w = WarriorsOf(role);
        sOfficeTanlent t;
        byte result = 1, lv = 0;
        if (!WarriorTables.Talents.TryGetValue(id, out t) || t.OfficeType >= w.Talents.Length || t.PagePos == 0 || t.PagePos > 48)
            result = 3;
        else
        {
            byte[] page = w.Talents[t.OfficeType];
            lv = page[t.PagePos - 1];
            uint money = TALENT_MONEY * (1u + lv);
            if (lv >= TALENT_MAX || role.Lv < GConst.TALENT_NEED_PAGE_LIMIT[t.OfficeType] || role.Lv < t.Lvlimlt
                || (t.Require ?? new sTanlentRequire[0]).Any(q => (q.Id != 0 || q.Lv != 0) && (q.Id == 0 || q.Id > 48 || page[q.Id - 1] < q.Lv)))
                result = 3;
            else if (TalentPoints(role) < TalentPointsUsed(w) + TALENT_STARS[lv] || role.Money < money)
                result = 2;
            else
            {
                role.Money -= money;
                lv = ++page[t.PagePos - 1];
                SendValues(s, role, new[] { (byte)ItemSys.eItemValueKind.Money_3 });
            }
        }
        Send(s, 4, 36, new Reply().Byte(result).Word(id).Byte(lv));
    }

    #endregion

    #region tables

    sealed class WarriorTableSet
    {
        public Dictionary<ushort, sSeekWarrior> Seek;
        public Dictionary<byte, sRankType> Ranks;
        public Dictionary<ushort, sOfficeTanlent> Talents;
    }

    WarriorTableSet mWarriorTables;

    WarriorTableSet WarriorTables
    {
        get
        {
            if (mWarriorTables == null)
            {
                mWarriorTables = new WarriorTableSet
                {
                    Seek = StructReader.ReadsSeekWarriorArray(Table("SeekWarrior")).ToDictionary(x => x.ID),
                    Ranks = StructReader.ReadsRankTypeArray(Table("RankType")).ToDictionary(x => x.ID),
                    Talents = StructReader.ReadsOfficeTanlentArray(Table("OfficeTanlent")).ToDictionary(x => x.ID),
                };
            }
            return mWarriorTables;
        }
    }

    #endregion
}
