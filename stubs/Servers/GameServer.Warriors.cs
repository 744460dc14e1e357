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
        public sId2nLv[] MainSkills;                            // the main warrior's worn class skills
        public Dictionary<byte, byte> ClassLv = new Dictionary<byte, byte>();   // class skill Sort -> level
        public byte[][] Talents = Enumerable.Range(0, 5).Select(_ => new byte[48]).ToArray();
        public List<PubSlot> Pub = new List<PubSlot>();
        public ushort[] Trainers;                               // UI025's three trainers (TrainingWarrior ids)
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
            case 4 * 256 + SUB_WARRIOR_SKILL: WarriorSkillUp(s, role, ref buf); return true;
            case 4 * 256 + 23: ClassSkillUp(s, role, ref buf); return true;
            case 4 * 256 + 24: ClassSkillChange(s, role, ref buf); return true;
            case 4 * 256 + 25: SendClassSkills(s, role, 25); return true;
            case 4 * 256 + 26: Promote(s, role, ref buf); return true;
            case 4 * 256 + 21: InheritSkill(s, role, ref buf); return true;
            case 4 * 256 + 30: RefreshTrainers(s, role); return true;
            case 4 * 256 + 31: SendTrainers(s, role); return true;
            case MSG_C_W.SeekWarror * 256 + MSG_W_C.B_SeekWarrior_UseItem: SeekWithTokens(s, role, ref buf); return true;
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
        byte[] trained = ItemsOf(role).Warriors.Where(kv => !kv.Value.TransProp.Equals(default(sProperty))).Select(kv => kv.Key).ToArray();
        if (trained.Length > 0)
            SendTrained(s, role, trained);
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
            man.SkillAy = MainSkills(role);
        }
        else if (!ItemsOf(role).Warriors.TryGetValue(idx, out man))
            man = new sSaveMan(true);
        return man;
    }

    /// <summary>
    /// 003-020 [byte whole][byte count] then [byte idx][word id][byte state][byte rank][word lv]
    /// [dword exp][byte evolution lv][byte officer][5 x ([word skill][word skill lv])] each; id 0
    /// is a warrior gone.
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
            foreach (sId2nLv sk in man.SkillAy ?? new sSaveMan(true).SkillAy)
                r.Word(sk.Id).Word(sk.Lv);
        }
        Send(s, 3, NetMsgRegister.SUB_WARRIORS, r);
    }

    #endregion

    #region 004-022..025 skills

    const byte SUB_WARRIOR_SKILL = (byte)GameStructure.Game.RoleMsg.KindEnum.Skill;
    const ushort SKILL_LV_MONEY = 100;                          // money a warrior's skill level takes, times the level

    static ushort At(ushort[] ay, int i) => ay != null && i < ay.Length ? ay[i] : (ushort)0;

    /// <summary>
    /// The skills a warrior starts with, at level 1 (sSaveMan.SkillAy as UI017 reads it): its
    /// type's two (WarriorType.SkillAy), then the first of each of its three faction groups
    /// (SkillAy_1..3).
    /// </summary>
    sId2nLv[] StartSkills(ushort warriorID)
    {
        sId2nLv[] skills = new sSaveMan(true).SkillAy;
        sWarriorType t;
        if (!mWarriorTypes.TryGetValue(warriorID, out t))
            return skills;
        ushort[] ids = { At(t.SkillAy, 0), At(t.SkillAy, 1), At(t.SkillAy_1, 0), At(t.SkillAy_2, 0), At(t.SkillAy_3, 0) };
        for (int i = 0; i < skills.Length; i++)
        {
            skills[i].Id = ids[i];
            skills[i].Lv = (ushort)(ids[i] != 0 ? 1 : 0);
        }
        return skills;
    }

    /// <summary>
    /// The class skills (ClassSkill rows) of the main warrior's job.
    /// </summary>
    List<sClassSkill> ClassSkills(Role role)
    {
        sWarriorType t;
        mWarriorTypes.TryGetValue(role.WarriorID, out t);
        return WarriorTables.ClassSkills.Where(c => c.ClassKind == t.Job).OrderBy(c => c.Sort).ToList();
    }

    static byte ClassLevel(WarriorState w, byte sort)
    {
        byte lv;
        return w.ClassLv.TryGetValue(sort, out lv) ? lv : (byte)1;
    }

    /// <summary>
    /// The main warrior's worn skills, each class skill at its class level.
    /// </summary>
    sId2nLv[] MainSkills(Role role)
    {
        WarriorState w = WarriorsOf(role);
        if (w.MainSkills == null)
            w.MainSkills = StartSkills(role.WarriorID);
        sId2nLv[] skills = (sId2nLv[])w.MainSkills.Clone();
        foreach (sClassSkill c in ClassSkills(role))
            for (int i = 0; i < skills.Length; i++)
                if (skills[i].Id == c.SkillNo)
                    skills[i].Lv = ClassLevel(w, c.Sort);
        return skills;
    }

    /// <summary>
    /// 004-025 (asked, and after a class skill went up): [byte n] then [byte Sort][byte level] of
    /// each class skill of the main warrior's job.
    /// </summary>
    void SendClassSkills(Session s, Role role, byte sub)
    {
        WarriorState w = WarriorsOf(role);
        List<sClassSkill> list = ClassSkills(role);
        Reply r = new Reply().Byte((byte)list.Count);
        foreach (sClassSkill c in list)
            r.Byte(c.Sort).Byte(ClassLevel(w, c.Sort));
        Send(s, 4, sub, r);
    }

    /// <summary>
    /// Raises the class skill of this Sort count levels: each takes its SpendAy (level - 1) skill
    /// points (value SkillBook_26), while the level is below the row's SkillMaxLv and the main
    /// warrior's level reaches its LockLv. The points (003-002), the levels (004-025) and the main
    /// warrior (003-020) go first. 1 raised, 2 points short, 3 not the job's, locked or at the top.
    /// </summary>
    byte RaiseClassSkill(Session s, Role role, byte sort, ushort count)
    {
        WarriorState w = WarriorsOf(role);
        sClassSkill c = ClassSkills(role).FirstOrDefault(x => x.Sort == sort);
        if (c.SkillNo == 0)
            return 3;
        byte lv = ClassLevel(w, sort);
        if (count == 0 || role.Lv < c.LockLv || lv + count > c.SkillMaxLv)
            return 3;
        uint cost = 0;
        for (int i = 0; i < count; i++)
            cost += At(c.SpendAy, lv - 1 + i);
        byte points = (byte)ItemSys.eItemValueKind.SkillBook_26;
        if (ValueOf(role, points) < cost)
            return 2;
        SetValue(role, points, ValueOf(role, points) - cost);
        w.ClassLv[sort] = (byte)(lv + count);
        SendValues(s, role, new[] { points });
        SendClassSkills(s, role, 25);
        SendWarriors(s, role, new[] { (byte)GConst.MainRole }, false);
        return 1;
    }

    /// <summary>
    /// 004-023 [byte Sort][word count] (UI131): a class skill of the main warrior raised ->
    /// [byte result] (RaiseClassSkill).
    /// </summary>
    void ClassSkillUp(Session s, Role role, ref ByteArray buf)
    {
        byte sort = TPacket.GetBufToByte(ref buf);
        ushort count = TPacket.GetBufToWord(ref buf);
        Send(s, 4, 23, new Reply().Byte(RaiseClassSkill(s, role, sort, count)));
    }

    /// <summary>
    /// 004-024 [byte worn slot][byte Sort] (UI131): the main warrior wears the class skill of this
    /// Sort in the slot instead (a skill of the same SkillKind it does not wear yet). The main
    /// warrior (003-020) first, then [byte result]: 1 changed, 2 no such slot, 4 no such skill.
    /// </summary>
    void ClassSkillChange(Session s, Role role, ref ByteArray buf)
    {
        byte slot = TPacket.GetBufToByte(ref buf);
        byte sort = TPacket.GetBufToByte(ref buf);
        sId2nLv[] worn = MainSkills(role);
        List<sClassSkill> list = ClassSkills(role);
        sClassSkill next = list.FirstOrDefault(x => x.Sort == sort);
        sClassSkill old = slot < worn.Length ? list.FirstOrDefault(x => x.SkillNo == worn[slot].Id) : default(sClassSkill);
        byte result = 1;
        if (old.SkillNo == 0)
            result = 2;
        else if (next.SkillNo == 0 || next.SkillKind != old.SkillKind || role.Lv < next.LockLv || worn.Any(x => x.Id == next.SkillNo))
            result = 4;
        else
        {
            WarriorsOf(role).MainSkills[slot].Id = next.SkillNo;
            SendWarriors(s, role, new[] { (byte)GConst.MainRole }, false);
        }
        Send(s, 4, 24, new Reply().Byte(result));
    }

    /// <summary>
    /// 004-022 [byte warrior][byte slot][word count] (UI015's hold on a skill's level-up): the
    /// main warrior's skill is a class skill (RaiseClassSkill); another warrior's skill, in a slot
    /// its star opens (slots 0, 1 always, slot n at star n + 2), goes up while it stays below the
    /// warrior's level and GConst.MAX_WARRIOR_SKILL_LV, each level taking level x 100 money.
    /// The warrior (003-020) and money (003-002) first, then [byte result]: 1 raised, 2 money
    /// short, 3 no such skill, at the warrior's level or shut.
    /// </summary>
    void WarriorSkillUp(Session s, Role role, ref ByteArray buf)
    {
        byte idx = TPacket.GetBufToByte(ref buf);
        byte slot = TPacket.GetBufToByte(ref buf);
        ushort count = TPacket.GetBufToWord(ref buf);
        sSaveMan man = ManOf(role, idx);
        byte result;
        if (man.ID == 0 || slot >= man.SkillAy.Length || man.SkillAy[slot].Id == 0)
            result = 3;
        else if (idx == GConst.MainRole)
        {
            sClassSkill c = ClassSkills(role).FirstOrDefault(x => x.SkillNo == man.SkillAy[slot].Id);
            result = RaiseClassSkill(s, role, c.Sort, count);
        }
        else
        {
            ushort lv = man.SkillAy[slot].Lv;
            uint cost = 0;
            for (int i = 0; i < count; i++)
                cost += (uint)(lv + i) * SKILL_LV_MONEY;
            if (count == 0 || !Singleton<WarriorSys>.Inst.CheckOffOpenSkill(slot, man.Rank) || lv + count > Math.Min((int)man.Level.Lv, GConst.MAX_WARRIOR_SKILL_LV))
                result = 3;
            else if (role.Money < cost)
                result = 2;
            else
            {
                result = 1;
                role.Money -= cost;
                man.SkillAy[slot].Lv = (ushort)(lv + count);
                ItemsOf(role).Warriors[idx] = man;
                SendValues(s, role, new[] { (byte)ItemSys.eItemValueKind.Money_3 });
                SendWarriors(s, role, new[] { idx }, false);
            }
        }
        Send(s, 4, SUB_WARRIOR_SKILL, new Reply().Byte(result));
    }

    #endregion

    #region paid features: levels, stars, recruiting (UIUse)

    const uint WARRIOR_LV_MONEY = 50;                           // money a warrior's level takes, times the level
    const uint STAR_MONEY = 100;                                // money a star takes, times the star reached
    const byte SEEK_FULL = 4;

    static bool IsStarFeature(EUISell f) => f >= EUISell.UI022_WarriorStarUI_0 && f <= EUISell.UI022_WarriorStarUI_5;

    static bool IsWarriorsFeature(EUISell f) => f == EUISell.WarriorLvUp || f == EUISell.UI022_WarriorUpgrade || IsStarFeature(f) || f == EUISell.BuyPractice;

    /// <summary>
    /// The price of a paid UI feature (UIQuery, UIUse): a warrior's level (universal = the
    /// warrior) WARRIOR_LV_MONEY x its level, the star of UI022_WarriorStarUI_n (n + 1 -> n + 2)
    /// STAR_MONEY x (n + 2), both in money (UIPriceKind); the others' UIPrice.
    /// </summary>
    uint UIPrice(Role role, byte id, ushort universal)
    {
        EUISell f = (EUISell)id;
        if (role == null || !IsWarriorsFeature(f))
            return UIPrice(role, id);
        if (IsStarFeature(f))
            return STAR_MONEY * (uint)(f - EUISell.UI022_WarriorStarUI_0 + 2);
        if (f == EUISell.BuyPractice)
            return PRACTICE_MONEY;
        return WARRIOR_LV_MONEY * ManOf(role, (byte)universal).Level.Lv;
    }

    static byte UIPriceKind(byte id)
    {
        return IsWarriorsFeature((EUISell)id) || IsFormationTrain((EUISell)id) ? (byte)ItemSys.eItemValueKind.Money_3 : UI_PRICE_KIND;
    }

    /// <summary>
    /// The warriors' paid features, before UIUse pays the price (false: nothing done, nothing
    /// paid). WarriorLvUp / UI022_WarriorUpgrade [byte 1][byte warrior][byte levels]: a warrior
    /// (not the main one, whose level is the role's) goes up to the role's level at most, each
    /// level taking its PrestigeExpType Exp from the exp pool (value Exp_6) and WARRIOR_LV_MONEY x
    /// the level in money (the first level's is the price). UI022_WarriorStarUI_n [byte warrior]
    /// [4 x byte]: the warrior at star n + 1 takes the next (WarriorStar row n + 2: a slot 0 takes
    /// the named twin warrior, which leaves; 65535 nothing; else bag items); the client raises the
    /// star itself on the answer, the twins gone (003-020) and the items (003-001) are sent.
    /// SeekWarriorOne/Ten [byte area][byte buy kind]: a recruit (Recruit) paid in gold.
    /// TalentRestLv: every talent page of the main warrior cleared (the client clears its own on the answer).
    /// UI025's BuyPractice [byte warrior][byte trainer 1-3] a training (Practice, in money), BuyPracticeRefresh
    /// new trainers (004-031) and PracticeGoldPay the day's trainings again (count 29 to 0, count 23
    /// the day's resets, DAILY_MAX), both in gold.
    /// </summary>
    bool UseWarriorsFeature(Session s, Role role, EUISell feature, ushort universal, ref ByteArray buf)
    {
        if (feature == EUISell.BuyPractice)
            return Practice(s, role, TPacket.GetBufToByte(ref buf), TPacket.GetBufToByte(ref buf));
        if (feature == EUISell.BuyPracticeRefresh)
        {
            DrawTrainers(WarriorsOf(role));
            SendTrainers(s, role);
            return true;
        }
        if (feature == EUISell.PracticeGoldPay)
        {
            byte resets;
            role.ByteCounts.TryGetValue(PRACTICE_GOLD_COUNT, out resets);
            if (resets >= DAILY_MAX)
                return false;
            role.ByteCounts[PRACTICE_GOLD_COUNT] = (byte)(resets + 1);
            role.ByteCounts[PRACTICE_COUNT] = 0;
            SendByteCount(s, role, PRACTICE_GOLD_COUNT);
            SendByteCount(s, role, PRACTICE_COUNT);
            return true;
        }
        if (feature == EUISell.SeekWarriorOne || feature == EUISell.SeekWarriorTen)
        {
            byte area = TPacket.GetBufToByte(ref buf);
            TPacket.GetBufToByte(ref buf);
            return Recruit(s, role, area, feature == EUISell.SeekWarriorTen ? SeekWarriorSys.ITEM_SEEKWARRIOR_TEN : SeekWarriorSys.ITEM_SEEKWARRIOR);
        }
        if (feature == EUISell.WarriorLvUp || feature == EUISell.UI022_WarriorUpgrade)
        {
            TPacket.GetBufToByte(ref buf);
            byte idx = TPacket.GetBufToByte(ref buf);
            byte levels = TPacket.GetBufToByte(ref buf);
            sSaveMan man = ManOf(role, idx);
            if (idx == GConst.MainRole || man.ID == 0 || levels == 0 || man.Level.Lv + levels > role.Lv)
                return false;
            uint exp = 0, money = 0;
            for (int i = 0; i < levels; i++)
            {
                sPrestigeExpType row;
                Tables.Levels.TryGetValue((ushort)(man.Level.Lv + i), out row);
                exp += row.Exp;
                money += WARRIOR_LV_MONEY * (uint)(man.Level.Lv + i);
            }
            byte pool = (byte)ItemSys.eItemValueKind.Exp_6;
            if (ValueOf(role, pool) < exp || role.Money < money)
                return false;
            SetValue(role, pool, ValueOf(role, pool) - exp);
            role.Money -= money - UIPrice(role, (byte)feature, idx);
            man.Level.Lv += levels;
            man.Level.Exp = 0;
            ItemsOf(role).Warriors[idx] = man;
            SendValues(s, role, new[] { pool });
            SendWarriors(s, role, new[] { idx }, false);
            return true;
        }
        if (IsStarFeature(feature))
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            byte[] pack = new byte[4];
            for (int i = 0; i < pack.Length; i++)
                pack[i] = TPacket.GetBufToByte(ref buf);
            sSaveMan man = ManOf(role, idx);
            sWarriorStar next;
            ItemState items = ItemsOf(role);
            ShopState st = BagOf(role);
            if (idx == GConst.MainRole || man.ID == 0 || man.Rank != feature - EUISell.UI022_WarriorStarUI_0 + 1
                || !WarriorTables.Stars.TryGetValue((byte)(man.Rank + 1), out next))
                return false;
            List<byte> twins = new List<byte>();
            for (int i = 0; i < next.Item.Length && i < pack.Length; i++)
            {
                sRankItem need = next.Item[i];
                sSaveMan twin;
                if (need.ID == 0)
                {
                    if (pack[i] == idx || twins.Contains(pack[i]) || !items.Warriors.TryGetValue(pack[i], out twin) || twin.ID != man.ID)
                        return false;
                    twins.Add(pack[i]);
                }
                else if (need.ID != NEED_WARRIOR && Held(st, need.ID) < need.Num)
                    return false;
            }
            List<ushort> changed = new List<ushort>();
            foreach (sRankItem need in next.Item.Where(x => x.ID != 0 && x.ID != NEED_WARRIOR))
                TakeFromBag(st, need.ID, need.Num, changed);
            foreach (byte t in twins)
                items.Warriors.Remove(t);
            man.Rank++;
            items.Warriors[idx] = man;
            if (changed.Count > 0)
                SendSlots(s, st, changed, false);
            if (twins.Count > 0)
                SendWarriors(s, role, twins, false);
            return true;
        }
        if (feature == EUISell.TalentRestLv)
            foreach (byte[] page in WarriorsOf(role).Talents)
                Array.Clear(page, 0, page.Length);
        return true;
    }

    /// <summary>
    /// 026-002 [byte area][byte buy kind 0 one, 1 ten] (UI073): a recruit paid with recruit
    /// tokens (item 6451, one a warrior) -> Recruit; refused: [byte 2] tokens short.
    /// </summary>
    void SeekWithTokens(Session s, Role role, ref ByteArray buf)
    {
        byte area = TPacket.GetBufToByte(ref buf);
        int count = TPacket.GetBufToByte(ref buf) == (byte)SeekWarriorSys.ESeekWarrior_BuyKind.SEEK_TEN ? SeekWarriorSys.ITEM_SEEKWARRIOR_TEN : SeekWarriorSys.ITEM_SEEKWARRIOR;
        ShopState st = BagOf(role);
        if (Held(st, SeekWarriorSys.ITEM_ID_SEEKWARRIOR) < count)
        {
            Send(s, MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, new Reply().Byte(2).Byte(0));
            return;
        }
        if (!Recruit(s, role, area, count))
            return;
        List<ushort> changed = new List<ushort>();
        TakeFromBag(st, SeekWarriorSys.ITEM_ID_SEEKWARRIOR, count, changed);
        SendSlots(s, st, changed, false);
    }

    /// <summary>
    /// count draws in an area (SeekWarrior rows of Kind = area with a warrior, or without one and
    /// with an ItemID - one of that item -, not hidden, whose Lv the role reaches), each drawn at
    /// random, a warrior joining at its table star; the warriors (003-020) and bag slots (003-001)
    /// go first, then 026-002 [byte result][byte n] then [word item 15][dword warrior] each
    /// warrior, [word item][dword 1] each item. Refused (false, nothing given): 3 nobody to
    /// recruit there, SEEK_FULL the role has no room for that many warriors.
    /// </summary>
    bool Recruit(Session s, Role role, byte area, int count)
    {
        List<sSeekWarrior> rows = WarriorTables.Seek.Values
            .Where(x => x.Kind == area && (mWarriorTypes.ContainsKey(x.WarriorID) || x.WarriorID == 0 && mItemTypes.ContainsKey(x.ItemID))
                && x.IsHide == 0 && role.Lv >= x.Lv).OrderBy(x => x.ID).ToList();
        byte result = rows.Count == 0 ? (byte)3 : GConst.Max_GETWARRIORNUM - 1 - ItemsOf(role).Warriors.Count < count ? SEEK_FULL : (byte)1;
        Reply r = new Reply().Byte(result);
        if (result != 1)
        {
            Send(s, MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, r.Byte(0));
            return false;
        }
        List<byte> got = new List<byte>();
        List<ushort> ids = new List<ushort>(), items = new List<ushort>(), changed = new List<ushort>();
        for (int i = 0; i < count; i++)
        {
            sSeekWarrior row = rows[mRandom.Next(rows.Count)];
            if (row.WarriorID == 0 && AddToBag(role, BagOf(role), row.ItemID, 1, changed))
                items.Add(row.ItemID);
            else if (row.WarriorID != 0)
            {
                got.Add((byte)GiveWarrior(s.Account.Name, row.WarriorID, mWarriorTypes[row.WarriorID].Rank));
                ids.Add(row.WarriorID);
            }
        }
        SendWarriors(s, role, got, false);
        if (changed.Count > 0)
            SendSlots(s, BagOf(role), changed, true);
        r.Byte((byte)(ids.Count + items.Count));
        foreach (ushort id in ids)
            r.Word((ushort)ItemSys.eItemKind.Warrior_15).DWord(id);
        foreach (ushort id in items)
            r.Word(id).DWord(1);
        Send(s, MSG_C_W.SeekWarror, MSG_W_C.B_SeekWarrior_UseItem, r);
        return true;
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

    const uint PROMOTE_MONEY = 1000;                            // money a promotion takes (UI022 WarriorOffice.mPayCoin)

    /// <summary>
    /// The rank after a warrior's, as UI022 shows it: from rank 1 the start of its line (the main
    /// warrior's from 101, another's from 2; 27 further for JobKind 1), else the next one.
    /// </summary>
    byte NextRank(byte idx, sSaveMan man)
    {
        sWarriorType t;
        mWarriorTypes.TryGetValue(man.ID, out t);
        if (man.Officer != 1)
            return (byte)(man.Officer + 1);
        return (byte)(1 + (idx == GConst.MainRole ? 100 : 1) + (t.JobKind == 1 ? 27 : 0));
    }

    /// <summary>
    /// 004-026 [byte warrior][4 x byte]: the warrior takes the next rank (NextRank) for
    /// PROMOTE_MONEY money when the role's level reaches its Lvlimit and the rank's four slots are
    /// paid: items from the bag, or for a slot asking a warrior (65535) the warrior of the role
    /// named there, a twin of the one promoted, which leaves. [byte result]: 1 done, 2 level,
    /// 3 money, 4 items, 5 the rank or a named warrior is wrong. The changed warriors (003-020),
    /// bag slots (003-001) and money (003-002) come first.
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
        if (man.ID == 0 || !WarriorTables.Ranks.TryGetValue(NextRank(idx, man), out next))
            result = 5;
        else if (role.Lv < next.Lvlimit)
            result = 2;
        else if (role.Money < PROMOTE_MONEY)
            result = 3;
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
            role.Money -= PROMOTE_MONEY;
            SendValues(s, role, new[] { (byte)ItemSys.eItemValueKind.Money_3 });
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

    #region 004-021 skill inheriting

    const ushort SKILL_PELLET = 6551, AVOID_REEL = 6586;         // UI027's items: the rate x 1.5 / the giver kept on a failure

    /// <summary>
    /// 004-021 [byte warrior][byte giver][byte slot 2-4][word pellet or 0][word reel or 0] (UI027):
    /// the warrior learns the giver's skill of that slot at its level, by chance: the skill's
    /// InheritRate percent x (100 + (100 - the two's Idea gap on a circle of 256) / 2)% x 1.5 with
    /// the pellet, as UI027 shows it. The giver leaves, unless the try fails with the reel; the
    /// items named are used up. Neither is the main warrior, the giver is free, its skill is
    /// inheritable, not special, of the warrior's skill's use but another, and of a level the
    /// warrior's reaches. The warriors (003-020) and bag slots (003-001) come first, then
    /// [byte result]: 1 learnt, 2 failed, 3 refused.
    /// </summary>
    void InheritSkill(Session s, Role role, ref ByteArray buf)
    {
        byte idx = TPacket.GetBufToByte(ref buf), from = TPacket.GetBufToByte(ref buf), slot = TPacket.GetBufToByte(ref buf);
        ushort pellet = TPacket.GetBufToWord(ref buf), reel = TPacket.GetBufToWord(ref buf);
        sSaveMan man = ManOf(role, idx), giver = ManOf(role, from);
        ShopState st = BagOf(role);
        sSkillType mine = default(sSkillType), given = default(sSkillType);
        if (idx == GConst.MainRole || from == GConst.MainRole || idx == from || man.ID == 0 || giver.ID == 0 || slot < 2 || slot > 4
            || giver.State != (byte)WarriorsState.Free || !WarriorTables.Skills.TryGetValue(giver.SkillAy[slot].Id, out given)
            || !WarriorTables.Skills.TryGetValue(man.SkillAy[slot].Id, out mine) || given.InheritRate == 0
            || given.Kind == (byte)eSkillKind.Spacial || given.UseType != mine.UseType || given.ID == mine.ID
            || man.Level.Lv < giver.SkillAy[slot].Lv || (pellet != 0 && (pellet != SKILL_PELLET || Held(st, pellet) == 0))
            || (reel != 0 && (reel != AVOID_REEL || Held(st, reel) == 0)))
        {
            Send(s, 4, 21, new Reply().Byte(3));
            return;
        }
        sWarriorType a, b;
        mWarriorTypes.TryGetValue(man.ID, out a);
        mWarriorTypes.TryGetValue(giver.ID, out b);
        int gap = Math.Abs(a.Idea - b.Idea);
        gap = gap > 128 ? 256 - gap : gap;
        bool learnt = mRandom.NextDouble() < given.InheritRate / 100.0 * (100 + (100 - gap) * 0.5) / 100 * (pellet != 0 ? 1.5 : 1);
        List<ushort> changed = new List<ushort>();
        foreach (ushort item in new[] { pellet, reel }.Where(x => x != 0))
            TakeFromBag(st, item, 1, changed);
        ItemState items = ItemsOf(role);
        if (learnt)
        {
            man.SkillAy[slot] = giver.SkillAy[slot];
            items.Warriors[idx] = man;
        }
        if (learnt || reel == 0)
            items.Warriors.Remove(from);
        if (changed.Count > 0)
            SendSlots(s, st, changed, false);
        SendWarriors(s, role, new[] { idx, from }, false);
        Send(s, 4, 21, new Reply().Byte((byte)(learnt ? 1 : 2)));
    }

    #endregion

    #region 004-030, 004-031, 003-031 warrior practice

    const byte PRACTICE_COUNT = 29, PRACTICE_GOLD_COUNT = 23;  // UI025's byte counts: trainings today, gold resets today
    const byte PRACTICE_TIME = 3;                               // its time count: the free refreshes' clock
    const byte PRACTICE_MAX = 15;                               // trainings a day (UI025.StartTrain)
    const uint PRACTICE_MONEY = 100;                            // money a training takes
    const ushort PRACTICE_REFRESH_ITEM = 6556;                  // a trainers' refresh when no free one is left

    /// <summary>
    /// Three trainers (TrainingWarrior rows, different ones) drawn anew at random; 0 where the table has none.
    /// </summary>
    void DrawTrainers(WarriorState w)
    {
        List<byte> ids = WarriorTables.Trainers.Keys.OrderBy(_ => mRandom.Next()).Take(3).ToList();
        w.Trainers = Enumerable.Range(0, 3).Select(i => i < ids.Count ? (ushort)ids[i] : (ushort)0).ToArray();
    }

    /// <summary>
    /// 004-031 (UI025's opening) -> [3 x word] the role's trainers, drawn the first time.
    /// </summary>
    void SendTrainers(Session s, Role role)
    {
        WarriorState w = WarriorsOf(role);
        if (w.Trainers == null)
            DrawTrainers(w);
        Reply r = new Reply();
        foreach (ushort id in w.Trainers)
            r.Word(id);
        Send(s, 4, 31, r);
    }

    /// <summary>
    /// 004-030: new trainers for a free refresh (one an hour, two at most: the hours since time
    /// count 3, which each free one moves on an hour), else for a refresh item 6556 the bag holds.
    /// The clock (012-003) or bag slots and the trainers (004-031) first, then [byte 1]; [byte 2] none left.
    /// </summary>
    void RefreshTrainers(Session s, Role role)
    {
        double now = DateTime.Now.ToOADate(), hour = 1 / 24.0, last;
        role.TimeCounts.TryGetValue(PRACTICE_TIME, out last);
        ShopState st = BagOf(role);
        if (now - last >= hour)
        {
            role.TimeCounts[PRACTICE_TIME] = Math.Max(last, now - 2 * hour) + hour;
            SendTimeCount(s, role, PRACTICE_TIME);
        }
        else if (Held(st, PRACTICE_REFRESH_ITEM) > 0)
        {
            List<ushort> changed = new List<ushort>();
            TakeFromBag(st, PRACTICE_REFRESH_ITEM, 1, changed);
            SendSlots(s, st, changed, false);
        }
        else
        {
            Send(s, 4, 30, new Reply().Byte(2));
            return;
        }
        DrawTrainers(WarriorsOf(role));
        SendTrainers(s, role);
        Send(s, 4, 30, new Reply().Byte(1));
    }

    /// <summary>
    /// A warrior's values by UI025's kinds (1 STR, 2 INT, 3 POL, 4 LED, 5 SEP).
    /// </summary>
    static int[] ByKind(sProperty p) => new int[] { 0, p.STR, p.INT, p.POL, p.LED, p.SEP };

    /// <summary>
    /// UI025's training (UIUse BuyPractice): each of the trainer's three values moves the warrior's
    /// trained value (TransProp) by a random amount of its arrow (1-3 down by 8-10, 4-6, 1-3; 4-6 up
    /// by 1-3, 4-6, 8-10, as UI025 shows them), within 0 and its type's TransProp; one of
    /// PRACTICE_MAX a day (count 29, pushed). Refused (false): the main warrior, no trainer there,
    /// the day's trainings used or no value moved. The new values (003-031) and the trainers again
    /// (004-031: UI025 shows the warrior anew) go first.
    /// </summary>
    bool Practice(Session s, Role role, byte idx, byte slot)
    {
        WarriorState w = WarriorsOf(role);
        sSaveMan man = ManOf(role, idx);
        sTrainingWarrior trainer = default(sTrainingWarrior);
        sWarriorType type;
        byte used;
        role.ByteCounts.TryGetValue(PRACTICE_COUNT, out used);
        if (idx == GConst.MainRole || man.ID == 0 || slot < 1 || slot > 3 || w.Trainers == null || used >= PRACTICE_MAX
            || !WarriorTables.Trainers.TryGetValue((byte)w.Trainers[slot - 1], out trainer) || !mWarriorTypes.TryGetValue(man.ID, out type))
            return false;
        int[] now = ByKind(man.TransProp), most = ByKind(type.TransProp), next = (int[])now.Clone();
        int[] low = { 0, 8, 4, 1, 1, 4, 8 }, high = { 0, 10, 6, 3, 3, 6, 10 };
        foreach (sTrainingPorp p in trainer.Porp.Where(x => x.Kind >= 1 && x.Kind <= 5 && x.Arrow >= 1 && x.Arrow <= 6))
            next[p.Kind] = Math.Max(0, Math.Min(most[p.Kind], next[p.Kind] + mRandom.Next(low[p.Arrow], high[p.Arrow] + 1) * (p.Arrow >= 4 ? 1 : -1)));
        if (next.SequenceEqual(now))
            return false;
        man.TransProp = new sProperty { STR = (ushort)next[1], INT = (ushort)next[2], POL = (ushort)next[3], LED = (ushort)next[4], SEP = (ushort)next[5] };
        ItemsOf(role).Warriors[idx] = man;
        role.ByteCounts[PRACTICE_COUNT] = (byte)(used + 1);
        SendByteCount(s, role, PRACTICE_COUNT);
        SendTrained(s, role, new[] { idx });
        SendTrainers(s, role);
        return true;
    }

    /// <summary>
    /// 003-031 (server, unasked) warriors' trained values: [byte n]{[byte idx][word STR][word INT]
    /// [word LED][word POL][word SEP]}; after a training and at entry (the warriors trained).
    /// </summary>
    void SendTrained(Session s, Role role, byte[] idxs)
    {
        Reply r = new Reply().Byte((byte)idxs.Length);
        foreach (byte idx in idxs)
        {
            sProperty p = ManOf(role, idx).TransProp;
            r.Byte(idx).Word(p.STR).Word(p.INT).Word(p.LED).Word(p.POL).Word(p.SEP);
        }
        Send(s, 3, 31, r);
    }

    #endregion

    #region 004-036, 004-060 talents

    /// <summary>
    /// Talent points: one for each star the role has won in the chapter stages (an award stage's flags are no
    /// stars, as the client's star sums leave them out).
    /// </summary>
    uint TalentPoints(Role role)
    {
        PlayState p = Play(role);
        uint stars = 0;
        foreach (sChapterStage st in Tables.Stages.Values.Where(x => x.Kind != EChapterBaseKind.Award))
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
    /// 004-036 [word talent]: the talent (OfficeTanlent) goes up a level when it is below its top
    /// level (Lvlimlt), the role's level opens its page (GConst.TALENT_NEED_PAGE_LIMIT), the talents
    /// it requires on its page have their levels, and the points left and the money pay for the level.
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
            if (lv >= TALENT_MAX || lv >= t.Lvlimlt || role.Lv < GConst.TALENT_NEED_PAGE_LIMIT[t.OfficeType]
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
        public List<sClassSkill> ClassSkills;
        public Dictionary<byte, sWarriorStar> Stars;
        public Dictionary<ushort, sSkillType> Skills;
        public Dictionary<byte, sTrainingWarrior> Trainers;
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
                    ClassSkills = StructReader.ReadsClassSkillArray(Table("ClassSkill")).ToList(),
                    Stars = StructReader.ReadsWarriorStarArray(Table("WarriorStar")).ToDictionary(x => x.ID),
                    Skills = StructReader.ReadsSkillTypeArray(Table("SkillType")).ToDictionary(x => x.ID),
                    Trainers = StructReader.ReadsTrainingWarriorArray(Table("TrainingWarrior")).ToDictionary(x => x.ID),
                };
            }
            return mWarriorTables;
        }
    }

    #endregion
}
