// Stand-in for the game's server: the role's formations (teams), formation books and their training.
using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;

/// <summary>
/// The role's teams (004-020) are kept as the client last sent them and sent again at every
/// entry. A formation book is a bag item of kind 151 (ItemSys.eItemKind.FormationBook_151; its
/// ItemType SetOfEquip the FormationType row, AttrAy[0] its rank 0-2, AttrAy[1] its experience,
/// GrowLv its level); a team uses one by its bag index. A book trains in one of the two level-up
/// slots with a warrior for 1, 4 or 8 hours (UIUse FormationTrain*, the warrior's State 2, the
/// slot's end as role time count 5/6); a bought quick finish (FormationQuickL/R) ends it now, and
/// 004-051 takes it back: the book gets the session's experience. A book's rank rises by another
/// book of the same kind used up (UIUse FormationExpress, 004-053).
/// </summary>
public sealed partial class GameServer
{
    const ushort NO_BOOK = ushort.MaxValue;                 // FormationSys.NO_USE
    const int TEAM_SLOTS = GConst.Num_BattleFormation;
    const int TEAM_POS = 9;                                 // FormationSys.MAX_POS
    const byte BOOK_MAX_RANK = 2;
    const byte BOOK_MAX_LV = 4;                             // GrowLv 0-4 (UI029: 4 is the top level)
    static readonly byte[] TRAIN_TIMER = { 5, 6 };          // UI028_FormationLvUp.TIMER_ID, by slot
    static readonly int[] TRAIN_HOURS = { 1, 4, 8 };        // by time kind 1-3
    static readonly ushort[] TRAIN_EXP = { 150, 500, 1600 };
    static readonly byte[,] EXPRESS_RATE = { { 100, 50, 25 }, { 100, 100, 50 }, { 100, 100, 100 } };  // [material rank, book rank] %

    sealed class TeamLayout
    {
        public ushort Use = NO_BOOK;
        public byte[] Pos = new byte[TEAM_SLOTS];
        public byte[] WIdx = new byte[TEAM_SLOTS];
    }

    sealed class TrainSlot
    {
        public byte WIdx = byte.MaxValue;
        public ushort Book = NO_BOOK;
        public byte TimeKind;                               // 0: the slot is free
    }

    sealed class FormationState
    {
        public SortedDictionary<byte, TeamLayout> Teams = new SortedDictionary<byte, TeamLayout>();
        public byte Now;                                    // the team in use: the last one kept
        public TrainSlot[] Train = { new TrainSlot(), new TrainSlot() };
    }

    readonly Dictionary<Role, FormationState> mFormation = new Dictionary<Role, FormationState>();

    FormationState FormationOf(Role r) => StateOf(mFormation, r);

    bool HandleFormation(Session s, byte m, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        if (role == null || m != 4)
            return false;
        switch (sub)
        {
            case 51: TrainTaken(s, role, ref buf); return true;
            case 52: TrainSlotInfo(s, role, ref buf); return true;
            case 152: PartyFormation(s, role); return true;
            case 153: PartyPlaces(s, role, ref buf); return true;
        }
        return false;
    }

    /// <summary>
    /// After entering: each team kept, as the answer to its 004-020 (the client's warriors came before).
    /// </summary>
    void FormationEnter(Session s)
    {
        foreach (KeyValuePair<byte, TeamLayout> t in FormationOf(s.Account.Role).Teams)
            Send(s, 4, 20, TeamReply(1, t.Key, t.Value));
    }

    static Reply TeamReply(byte result, byte team, TeamLayout t)
    {
        Reply r = new Reply().Byte(result).Byte(team);
        if (t == null)
            return r.Word(NO_BOOK).Byte(0);
        r.Word(t.Use).Byte(TEAM_SLOTS);
        for (int i = 0; i < TEAM_SLOTS; i++)
            r.Byte(t.Pos[i]).Byte(t.WIdx[i]);
        return r;
    }

    bool IsBook(ShopState st, ushort idx)
    {
        sSaveItem it;
        sItemType type;
        return st.Bag.TryGetValue(idx, out it) && mItemTypes.TryGetValue(it.ID, out type) && type.Kind == (byte)ItemSys.eItemKind.FormationBook_151;
    }

    /// <summary>
    /// 004-020 [byte team][word book][byte count] then [byte pos][byte warrior] each: kept when the
    /// team is one of the role's, the book (65535 none) a formation book in its bag, each warrior
    /// (255 none) its own, in the team once, the leader (the role's own) in the first slot, and
    /// each place on the field (0-8) taken once; else refused (0) with the layout kept. The answer
    /// is [byte result][byte team][word book][byte count] then the slots (count 0: none kept).
    /// </summary>
    void Formation(Session s, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        byte team = TPacket.GetBufToByte(ref buf);
        TeamLayout t = new TeamLayout { Use = TPacket.GetBufToWord(ref buf) };
        byte count = TPacket.GetBufToByte(ref buf);
        bool ok = role != null && team < GConst.Num_BattlePosAy && count == TEAM_SLOTS;
        for (int i = 0; i < count; i++)
        {
            byte pos = TPacket.GetBufToByte(ref buf), w = TPacket.GetBufToByte(ref buf);
            if (i < TEAM_SLOTS)
            {
                t.Pos[i] = pos;
                t.WIdx[i] = w;
            }
        }
        if (ok)
        {
            List<byte> men = t.WIdx.Where(w => w != byte.MaxValue).ToList();
            List<byte> places = Enumerable.Range(0, TEAM_SLOTS).Where(i => t.WIdx[i] != byte.MaxValue).Select(i => t.Pos[i]).ToList();
            ok = t.WIdx[0] == GConst.MainRole && men.All(w => HasWarrior(role, w)) && men.Distinct().Count() == men.Count
                 && places.All(p => p < TEAM_POS) && places.Distinct().Count() == places.Count
                 && (t.Use == NO_BOOK || IsBook(BagOf(role), t.Use));
        }
        if (!ok)
        {
            TeamLayout kept = null;
            if (role != null)
                FormationOf(role).Teams.TryGetValue(team, out kept);
            Send(s, 4, 20, TeamReply(0, team, kept));
            return;
        }
        FormationOf(role).Teams[team] = t;
        FormationOf(role).Now = team;
        Send(s, 4, 20, TeamReply(1, team, t));
    }

    #region party (a training team's formation, UI013's party page)

    /// <summary>
    /// The party's six warriors by slot (member k's own 2k, its sub warrior 2k + 1: the second of
    /// the team it uses; ID 0 none), each on the team's kept place (1-9) while free, else on the
    /// first free one. The battle point is the level's hundredfold, as Fight.
    /// </summary>
    FormationSys.MemberVaule[] PartyMen(TeamRec team)
    {
        FormationSys.MemberVaule[] men = new FormationSys.MemberVaule[2 * TEAM_MAX];
        bool[] used = new bool[TEAM_POS + 1];
        for (int j = 0; j < men.Length; j++)
        {
            Role m = MemberAt(team, j / 2);
            TeamLayout t;
            byte w = j % 2 == 0 ? (byte)GConst.MainRole : m != null && FormationOf(m).Teams.TryGetValue(FormationOf(m).Now, out t) ? t.WIdx[1] : byte.MaxValue;
            sSaveMan man = m != null ? ManOf(m, w) : new sSaveMan(true);
            if (man.ID == 0)
                continue;
            men[j] = new FormationSys.MemberVaule { ID = man.ID, EvoLevel = (byte)Math.Max(1, (int)man.EvoLevel.Lv), Lv = man.Level.Lv, BattlePoint = man.Level.Lv * 100u };
            if (team.Places[j] >= 1 && team.Places[j] <= TEAM_POS && !used[team.Places[j]])
                used[men[j].Pos = team.Places[j]] = true;
        }
        for (int j = 0; j < men.Length; j++)
            if (men[j].ID != 0 && men[j].Pos == 0)
                used[men[j].Pos = (byte)Array.IndexOf(used, false, 1)] = true;
        return men;
    }

    /// <summary>
    /// The team's k-th member (the leader 0), null past its members or with no team.
    /// </summary>
    Role MemberAt(TeamRec team, int k)
    {
        return team != null && k < team.Members.Count ? RoleByID(team.Members[k]) : null;
    }

    /// <summary>
    /// 004-152: the party of the asker's team, its three member places in the team's order (the
    /// leader first; an empty one role 0) [dword role][string name], each followed by its two
    /// warriors (PartyMen) [word warrior][byte place 1-9, 0 none][byte evolution lv][word lv]
    /// [dword battle point].
    /// </summary>
    void PartyFormation(Session s, Role role)
    {
        TeamRec team = TeamOfOrNull(role.ManID);
        FormationSys.MemberVaule[] men = PartyMen(team);
        Reply r = new Reply();
        for (int k = 0; k < TEAM_MAX; k++)
        {
            Role m = MemberAt(team, k);
            r.DWord(m != null ? m.ManID : 0).Str(m != null ? m.Name : string.Empty);
            Put(r, men[2 * k], null);
            Put(r, men[2 * k + 1], null);
        }
        Send(s, 4, 152, r);
    }

    /// <summary>
    /// 004-153 [6 x byte place 1-9, 255 none] (the party's slots, a drop on the party page): kept
    /// when the asker leads a training team and its warriors stand on six different places. The
    /// answer is the places as 004-152 gives them [6 x byte place, 0 none].
    /// </summary>
    void PartyPlaces(Session s, Role role, ref ByteArray buf)
    {
        TeamRec team = TeamOfOrNull(role.ManID);
        byte[] places = new byte[2 * TEAM_MAX];
        for (int j = 0; j < places.Length; j++)
            places[j] = TPacket.GetBufToByte(ref buf);
        FormationSys.MemberVaule[] men = PartyMen(team);
        List<byte> standing = Enumerable.Range(0, men.Length).Where(j => men[j].ID != 0).Select(j => places[j]).ToList();
        if (team != null && team.Members[0] == role.ManID && team.Kind == (byte)ETeamKind.BeTrain
            && standing.All(p => p >= 1 && p <= TEAM_POS) && standing.Distinct().Count() == standing.Count)
            team.Places = places;
        Reply r = new Reply();
        foreach (FormationSys.MemberVaule m in PartyMen(team))
            r.Byte(m.Pos);
        Send(s, 4, 153, r);
    }

    #endregion

    #region training and express

    /// <summary>
    /// A training's three lengths are paid in money (UI028_FormationLvUp.StartTrain weighs their price
    /// against the role's money); the quick finish stays gold.
    /// </summary>
    static bool IsFormationTrain(EUISell f)
    {
        return f == EUISell.FormationTrain1Hr || f == EUISell.FormationTrain4Hr || f == EUISell.FormationTrain8Hr;
    }

    /// <summary>
    /// 004-052 [byte slot 1-2][byte 1]: the level-up slot's [byte warrior][word book][byte skill
    /// bonus][dword lead][byte time kind 1-3], all 0 when nothing trains there. Lead is the
    /// warrior's leading (its WarriorType's base LED).
    /// </summary>
    void TrainSlotInfo(Session s, Role role, ref ByteArray buf)
    {
        byte slot = TPacket.GetBufToByte(ref buf);
        TPacket.GetBufToByte(ref buf);
        TrainSlot t = slot >= 1 && slot <= TRAIN_TIMER.Length ? FormationOf(role).Train[slot - 1] : null;
        if (t == null || t.TimeKind == 0)
        {
            Send(s, 4, 52, new Reply().Byte(0).Word(0).Byte(0).DWord(0).Byte(0));
            return;
        }
        sWarriorType type;
        uint lead = mWarriorTypes.TryGetValue(ManOf(role, t.WIdx).ID, out type) ? type.BaseProp.LED : 0u;
        Send(s, 4, 52, new Reply().Byte(t.WIdx).Word(t.Book).Byte(0).DWord(lead).Byte(t.TimeKind));
    }

    /// <summary>
    /// The level-up slots' paid features, before they are paid (UIUse; false: refused, nothing
    /// paid). FormationTrain1Hr/4Hr/8Hr [byte warrior][byte slot 1-2][word book]: a free slot, an
    /// idle warrior of the role's and a book of its bag start training (the warrior's State 2, the
    /// slot's end pushed as its time count). FormationQuickL/R [byte slot]: a slot training ends now.
    /// FormationExpress [word book][word material]: the material, another book of the same item,
    /// is used up; by EXPRESS_RATE the book's rank rises (004-053 [byte 1], else [byte 2]).
    /// </summary>
    bool UseFormationFeature(Session s, Role role, EUISell feature, ref ByteArray buf)
    {
        FormationState f = FormationOf(role);
        ShopState st = BagOf(role);
        switch (feature)
        {
            case EUISell.FormationTrain1Hr:
            case EUISell.FormationTrain4Hr:
            case EUISell.FormationTrain8Hr:
            {
                byte w = TPacket.GetBufToByte(ref buf), slot = TPacket.GetBufToByte(ref buf);
                ushort book = TPacket.GetBufToWord(ref buf);
                sSaveMan man;
                if (slot < 1 || slot > TRAIN_TIMER.Length || f.Train[slot - 1].TimeKind != 0 || !IsBook(st, book)
                    || !ItemsOf(role).Warriors.TryGetValue(w, out man) || man.State == 2 || f.Train.Any(x => x.TimeKind != 0 && (x.WIdx == w || x.Book == book)))
                    return false;
                byte kind = (byte)(feature - EUISell.FormationTrain1Hr + 1);
                f.Train[slot - 1] = new TrainSlot { WIdx = w, Book = book, TimeKind = kind };
                man.State = 2;
                ItemsOf(role).Warriors[w] = man;
                role.TimeCounts[TRAIN_TIMER[slot - 1]] = DateTime.Now.AddHours(TRAIN_HOURS[kind - 1]).ToOADate();
                SendWarriors(s, role, new[] { w }, false);
                SendTimeCount(s, role, TRAIN_TIMER[slot - 1]);
                return true;
            }
            case EUISell.FormationQuickL:
            case EUISell.FormationQuickR:
            {
                byte slot = TPacket.GetBufToByte(ref buf);
                if (slot < 1 || slot > TRAIN_TIMER.Length || f.Train[slot - 1].TimeKind == 0)
                    return false;
                role.TimeCounts[TRAIN_TIMER[slot - 1]] = DateTime.Now.ToOADate();
                SendTimeCount(s, role, TRAIN_TIMER[slot - 1]);
                return true;
            }
            case EUISell.FormationExpress:
            {
                ushort book = TPacket.GetBufToWord(ref buf), material = TPacket.GetBufToWord(ref buf);
                if (book == material || !IsBook(st, book) || !IsBook(st, material) || st.Bag[book].ID != st.Bag[material].ID
                    || f.Train.Any(x => x.TimeKind != 0 && x.Book == material) || f.Teams.Values.Any(t => t.Use == material))
                    return false;
                sSaveItem it = st.Bag[book];
                byte rank = (byte)Math.Min(BOOK_MAX_RANK, (int)it.AttrAy[0]);
                bool up = rank < BOOK_MAX_RANK && mRandom.Next(100) < EXPRESS_RATE[Math.Min(BOOK_MAX_RANK, (int)st.Bag[material].AttrAy[0]), rank];
                if (up)
                {
                    it.AttrAy[0] = (ushort)(rank + 1);
                    st.Bag[book] = it;
                }
                st.Bag.Remove(material);
                SendSlots(s, st, new List<ushort> { book, material }, false);
                Send(s, 4, 53, new Reply().Byte((byte)(up ? 1 : 2)));
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// 004-051 [byte slot 1-2]: a training whose time is over is taken back: the warrior is idle
    /// again and the book gets the session's experience (levels by GConst.FORMATION_NEED_EXP of its
    /// colour). The answer is [byte bonus 0] (no extra multiplier here), or 255 when nothing is due.
    /// </summary>
    void TrainTaken(Session s, Role role, ref ByteArray buf)
    {
        byte slot = TPacket.GetBufToByte(ref buf);
        FormationState f = FormationOf(role);
        double end;
        if (slot < 1 || slot > TRAIN_TIMER.Length || f.Train[slot - 1].TimeKind == 0
            || !role.TimeCounts.TryGetValue(TRAIN_TIMER[slot - 1], out end) || DateTime.FromOADate(end) > DateTime.Now)
        {
            Send(s, 4, 51, new Reply().Byte(byte.MaxValue));
            return;
        }
        TrainSlot t = f.Train[slot - 1];
        f.Train[slot - 1] = new TrainSlot();
        role.TimeCounts[TRAIN_TIMER[slot - 1]] = 0;
        sSaveMan man;
        if (ItemsOf(role).Warriors.TryGetValue(t.WIdx, out man))
        {
            man.State = 0;
            ItemsOf(role).Warriors[t.WIdx] = man;
            SendWarriors(s, role, new[] { t.WIdx }, false);
        }
        ShopState st = BagOf(role);
        sSaveItem it;
        sItemType type;
        if (st.Bag.TryGetValue(t.Book, out it) && mItemTypes.TryGetValue(it.ID, out type))
        {
            int colour = Math.Max(1, Math.Min(GConst.FORMATION_NEED_EXP.GetLength(0), (int)type.ColorLv));
            int exp = it.AttrAy[1] + TRAIN_EXP[t.TimeKind - 1];
            while (it.GrowLv < BOOK_MAX_LV && exp >= GConst.FORMATION_NEED_EXP[colour - 1, it.GrowLv])
                exp -= GConst.FORMATION_NEED_EXP[colour - 1, it.GrowLv++];
            it.AttrAy[1] = (ushort)Math.Min(ushort.MaxValue, exp);
            st.Bag[t.Book] = it;
            SendSlots(s, st, new List<ushort> { t.Book }, false);
        }
        SendTimeCount(s, role, TRAIN_TIMER[slot - 1]);
        Send(s, 4, 51, new Reply().Byte(0));
    }

    #endregion
}
