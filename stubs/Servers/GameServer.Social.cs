// Stand-in for the game's server: social requests (chat, friends, mail, rank boards, teams, guilds, other players' info).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NetWork;
using _HotfixScripts;

/// <summary>
/// The social state lives beside the accounts, keyed by role id: who is whose friend, the mail
/// waiting for each role, whom each role blocks in chat, the teams and the guilds. Replies use
/// the layouts the client's NetMsgRegister.Social decoders read; what one role does that another
/// must see (a chat line, a friend request, a team invitation) is pushed to that role's session
/// when it is on line.
/// </summary>
public sealed partial class GameServer
{
    sealed class FriendRec { public byte Status; public ushort Dear; public byte Flag; }

    // Prize: a system item mail of that prize row (GameServer.Prizes), else a player's mail
    sealed class MailRec { public uint ID; public string From; public string Text; public double Date; public bool Read; public ushort Prize; }

    sealed class TeamRec { public List<uint> Members = new List<uint>(); public byte Limit; public byte Kind; public byte[] Places = new byte[2 * TEAM_MAX]; }

    sealed class GuildRec
    {
        public ushort ID; public string Name; public byte Camp; public string Bulletin = string.Empty;
        public Dictionary<uint, byte> Ranks = new Dictionary<uint, byte>();
        public List<uint> Applicants = new List<uint>();
    }

    const int TEAM_MAX = (int)eTeamMemberNumber.TMN_Other;
    const int MAIL_TEXT_MAX = 100;
    const int GUILD_NAME_MAX = 8;
    const int GUILD_MEMBER_MAX = 30;
    const int RANK_PAGE = 10;

    readonly Dictionary<uint, Session> mSocialSessions = new Dictionary<uint, Session>();
    readonly Dictionary<uint, Dictionary<uint, FriendRec>> mFriends = new Dictionary<uint, Dictionary<uint, FriendRec>>();
    readonly Dictionary<uint, List<MailRec>> mMails = new Dictionary<uint, List<MailRec>>();
    readonly Dictionary<uint, List<uint>> mBlocks = new Dictionary<uint, List<uint>>();
    readonly Dictionary<uint, TeamRec> mTeamOf = new Dictionary<uint, TeamRec>();
    readonly Dictionary<uint, uint> mTeamAsk = new Dictionary<uint, uint>();       // asked role -> who asked
    readonly HashSet<uint> mTeamInvites = new HashSet<uint>();                     // asked roles that were invited
    readonly Dictionary<ushort, GuildRec> mGuilds = new Dictionary<ushort, GuildRec>();
    uint mNextMailID = 1;
    ushort mNextGuildID = 1;

    /// <summary>
    /// The role has entered the game: its session is where what others do reaches it, it gets
    /// its friend list (008-012 kind 0) and the day's rank prizes are mailed.
    /// </summary>
    void SocialEnter(Session s)
    {
        Role me = s.Account.Role;
        mSocialSessions[me.ManID] = s;
        MailRankPrizes(me);
        Dictionary<uint, FriendRec> mine = FriendsOf(me.ManID);
        Reply r = new Reply().Byte(0).Byte(0).Byte((byte)mine.Count);
        foreach (KeyValuePair<uint, FriendRec> f in mine)
            r.Byte(f.Value.Status).DWord(f.Key).Word(f.Value.Dear).Word(0).Byte(f.Value.Flag);
        Send(s, 8, 12, r);
    }

    bool HandleSocial(Session s, byte m, byte sub, ref ByteArray buf)
    {
        if (s.Account == null || s.Account.Role == null)
            return false;
        Role me = s.Account.Role;
        mSocialSessions[me.ManID] = s;
        switch (m)
        {
            case 1:
                if (sub == 5) { SimpleInfo(s, ref buf); return true; }
                break;
            case 8:
                switch (sub)
                {
                    case 1: Chat(s, me, ref buf); return true;
                    case 2:
                        {
                            // Voice: asking to record (kind 1) is allowed, the data sent (kind 2) is taken.
                            byte kind = TPacket.GetBufToByte(ref buf);
                            Send(s, 8, 2, new Reply().Byte(kind).Byte((byte)(kind == 1 ? 1 : 0)));
                            return true;
                        }
                    case 10: MailSend(s, me, ref buf); return true;
                    case 11: MailBox(s, me, ref buf); return true;
                    case 12: Friends(s, me, ref buf); return true;
                    case 13: FriendDel(s, me, ref buf); return true;
                    case 54: ChatBlock(s, me, ref buf); return true;
                }
                break;
            case (byte)ReqSubGType.Rank:
                Rank(s, me, sub, ref buf);
                return true;
            case (byte)eNetGroup.Team:
                return Team(s, me, (eNetTeam)sub, ref buf);
            case (byte)NetCmdSysType.CmdGuild:
                return Guild(s, me, (EGuildSubCmd)sub, ref buf);
            case 10:
                if (sub == 30) { Celebrity(s, me); return true; }
                break;
            case (byte)EMsgCM.RequestSummonList:
                if (sub == (byte)EMsgSC.RequestSummonList) { SummonList(s, ref buf); return true; }
                if (sub == (byte)EMsgSC.RequestFightActTime || sub == (byte)EMsgSC.RoleActivePeizeChangeInfo) { GuildFight(s, me, sub, ref buf); return true; }
                break;
            case (byte)NetCmdSysType.CmdConfig:
                if (sub == (byte)EConfigSubCmd.GetGuildBounsStatus) { Send(s, m, sub, new Reply().Byte((byte)(SalaryDue(me) ? 1 : 0))); return true; }
                break;
            case (byte)NetCmdSysType.CmdGwoup:
                if (sub == (byte)EReqBasicSubCmd.PlayerInfo)
                {
                    byte screen = TPacket.GetBufToByte(ref buf);
                    byte type = TPacket.GetBufToByte(ref buf);
                    Reply r = new Reply().Byte(screen).Byte(type);
                    PutSimple(r, RoleByID(TPacket.GetBufToDWord(ref buf)));
                    Send(s, m, sub, r);
                    return true;
                }
                break;
        }
        return false;
    }

    #region roles, sessions, struct writing

    Role RoleByID(uint id)
    {
        foreach (Account a in mAccounts.Values)
            if (a.Role != null && a.Role.ManID == id)
                return a.Role;
        return null;
    }

    Role RoleByName(string name)
    {
        foreach (Account a in mAccounts.Values)
            if (a.Role != null && string.Equals(a.Role.Name, name, StringComparison.OrdinalIgnoreCase))
                return a.Role;
        return null;
    }

    /// <summary>
    /// The session of a role on line, or null.
    /// </summary>
    Session OnLine(uint id)
    {
        Session s;
        if (mSocialSessions.TryGetValue(id, out s) && s.Account.Online && s.Account.Role != null && s.Account.Role.ManID == id)
            return s;
        return null;
    }

    void SendTo(uint id, byte m, byte sub, Reply r)
    {
        Session s = OnLine(id);
        if (s != null)
            Send(s, m, sub, r);
    }

    /// <summary>
    /// sSimpleInfo of a role (all zero for none): its id, name, sex, level, main warrior, guild
    /// name and whether it is on line.
    /// </summary>
    void PutSimple(Reply r, Role role)
    {
        sSimpleInfo info = new sSimpleInfo(true);
        if (role != null)
        {
            info.ManID = role.ManID;
            info.Name = role.Name;
            info.Sex = role.Sex;
            info.Lv = role.Lv;
            info.WarriorID = role.WarriorID;
            GuildRec g = GuildOf(role.ManID);
            info.GuildName = g != null ? g.Name : string.Empty;
            info.IsOnline = OnLine(role.ManID) != null;
        }
        Put(r, info, null);
    }

    /// <summary>
    /// A value in the client's struct layout (TPacket's): fields in declaration order, strings as
    /// a byte count and UTF-16, arrays of [myatt(n)] n elements, other arrays a word count first.
    /// </summary>
    static void Put(Reply r, object v, FieldInfo field)
    {
        Type t = v.GetType();
        if (t.IsEnum) { t = Enum.GetUnderlyingType(t); v = Convert.ChangeType(v, t); }
        if (t == typeof(byte)) r.Byte((byte)v);
        else if (t == typeof(bool)) r.Byte((byte)((bool)v ? 1 : 0));
        else if (t == typeof(ushort)) r.Word((ushort)v);
        else if (t == typeof(short)) r.Word((ushort)(short)v);
        else if (t == typeof(uint)) r.DWord((uint)v);
        else if (t == typeof(int)) r.DWord((uint)(int)v);
        else if (t == typeof(float)) r.Float((float)v);
        else if (t == typeof(double)) r.Double((double)v);
        else if (t == typeof(string)) r.Str((string)v);
        else if (t.IsArray)
        {
            Array ay = (Array)v;
            int count = ay.Length;
            CustomAttributeData att = field == null ? null : field.GetCustomAttributesData().FirstOrDefault(a => a.AttributeType.Name == "myattAttribute");
            if (att != null)
                count = Convert.ToInt32(att.ConstructorArguments[0].Value);
            else
                r.Word((ushort)count);
            Type elem = t.GetElementType();
            for (int i = 0; i < count; i++)
                Put(r, i < ay.Length && ay.GetValue(i) != null ? ay.GetValue(i) : (elem == typeof(string) ? string.Empty : Activator.CreateInstance(elem)), null);
        }
        else
        {
            FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
            foreach (FieldInfo f in fields)
            {
                object fv = f.GetValue(v);
                if (fv == null)
                    fv = f.FieldType == typeof(string) ? string.Empty : (object)Array.CreateInstance(f.FieldType.GetElementType(), 0);
                Put(r, fv, f);
            }
        }
    }

    #endregion

    #region 001-005 simple info

    /// <summary>
    /// 001-005 [byte kind] then [byte mode][dword role] (one role), or for kinds 100 and 36
    /// [byte count][dword] each: the sSimpleInfo of each, in the order asked.
    /// </summary>
    void SimpleInfo(Session s, ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        byte b = TPacket.GetBufToByte(ref buf);
        List<uint> ids = new List<uint>();
        int count = kind == 100 || kind == 36 ? b : 1;
        for (int i = 0; i < count; i++)
            ids.Add(TPacket.GetBufToDWord(ref buf));
        Reply r = new Reply().Byte(kind).Byte((byte)ids.Count);
        foreach (uint id in ids)
        {
            Role role = RoleByID(id);
            if (role == null && kind == 100)
            {
                // A blocked id with no role still takes its row, so the list keeps it.
                sSimpleInfo none = new sSimpleInfo(true);
                none.ManID = id;
                Put(r, none, null);
            }
            else
            {
                PutSimple(r, role);
            }
        }
        Send(s, 1, 5, r);
    }

    #endregion

    #region 008 chat

    /// <summary>
    /// 008-001 [byte channel][string name][byte kind][string text] then by kind: 2 [string file]
    /// [dword length], 4 sSaveItem, 5 sAuctionData, 6 [byte warrior], 7 [dword guild], 8 [byte
    /// invite mode]. Channel 4 is private (to the role named), 5 the team, 3 the guild, the others
    /// everyone on line. Each hearer, the speaker too, gets the line; a hearer who blocks the
    /// speaker does not.
    /// </summary>
    void Chat(Session s, Role me, ref ByteArray buf)
    {
        byte chan = TPacket.GetBufToByte(ref buf);
        string name = TPacket.GetBufToStr(ref buf);
        byte kind = TPacket.GetBufToByte(ref buf);
        string text = TPacket.GetBufToStr(ref buf);

        Reply extra = new Reply();
        switch ((EMessageKind)kind)
        {
            case EMessageKind.Audio:
                extra.Str(TPacket.GetBufToStr(ref buf)).DWord(TPacket.GetBufToDWord(ref buf));
                break;
            case EMessageKind.ItemHint:
                {
                    sSaveItem item = new sSaveItem(true);
                    TPacket.GetBufToType(ref buf, ref item);
                    Put(extra, item, null);
                    break;
                }
            case EMessageKind.Auction:
                {
                    sAuctionData auction = new sAuctionData(true);
                    TPacket.GetBufToType(ref buf, ref auction);
                    Put(extra, auction, null);
                    break;
                }
            case EMessageKind.WarriorInfo:
                {
                    // Only the main warrior is known here: any index shows it.
                    TPacket.GetBufToByte(ref buf);
                    sWarShowInfo war = new sWarShowInfo(true);
                    war.SaveMan.ID = me.WarriorID;
                    war.SaveMan.Level.Lv = me.Lv;
                    Put(extra, war, null);
                    break;
                }
            case EMessageKind.Faction:
                extra.DWord(TPacket.GetBufToDWord(ref buf));
                break;
            case EMessageKind.InviteTeam:
                extra.Byte(TPacket.GetBufToByte(ref buf));
                break;
        }

        Role to = null;
        List<uint> hearers = new List<uint>();
        switch (chan)
        {
            case 4:
                to = RoleByName(name);
                if (to == null || OnLine(to.ManID) == null || to == me)
                {
                    Send(s, 8, 1, new Reply().Byte(6));
                    return;
                }
                hearers.Add(me.ManID);
                hearers.Add(to.ManID);
                break;
            case 5:
                TeamRec team;
                if (!mTeamOf.TryGetValue(me.ManID, out team))
                {
                    Send(s, 8, 1, new Reply().Byte(4));
                    return;
                }
                hearers.AddRange(team.Members);
                break;
            case 3:
                GuildRec guild = GuildOf(me.ManID);
                if (guild == null)
                {
                    Send(s, 8, 1, new Reply().Byte(5));
                    return;
                }
                hearers.AddRange(guild.Ranks.Keys);
                break;
            default:
                hearers.AddRange(mSocialSessions.Keys.Where(id => OnLine(id) != null));
                break;
        }

        Reply line = new Reply().Byte(0).Byte(chan).Byte(kind).DWord(me.ManID).DWord(to != null ? to.ManID : 0);
        PutSimple(line, me);
        PutSimple(line, to);
        line.Double(DateTime.Now.ToOADate()).Str(text);
        byte[] head = line.ToArray();
        byte[] tail = extra.ToArray();
        Reply full = new Reply();
        foreach (byte x in head) full.Byte(x);
        foreach (byte x in tail) full.Byte(x);

        foreach (uint id in hearers.Distinct())
        {
            List<uint> blocked;
            if (id != me.ManID && mBlocks.TryGetValue(id, out blocked) && blocked.Contains(me.ManID))
                continue;
            SendTo(id, 8, 1, full);
        }
    }

    /// <summary>
    /// 008-054 [byte count][byte kind 1 add, 2 remove][dword] each: the block list changed and
    /// sent back whole.
    /// </summary>
    void ChatBlock(Session s, Role me, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        byte kind = TPacket.GetBufToByte(ref buf);
        List<uint> list;
        if (!mBlocks.TryGetValue(me.ManID, out list))
            mBlocks[me.ManID] = list = new List<uint>();
        for (int i = 0; i < count; i++)
        {
            uint id = TPacket.GetBufToDWord(ref buf);
            if (kind == 1 && id != me.ManID && id != 0 && !list.Contains(id))
                list.Insert(0, id);
            else if (kind == 2)
                list.Remove(id);
        }
        Reply r = new Reply().Byte(0).Byte((byte)list.Count);
        foreach (uint id in list)
            r.DWord(id);
        Send(s, 8, 54, r);
    }

    #endregion

    #region 008 mail

    /// <summary>
    /// 008-010 [string name][string text]: the mail goes to that role's box (1), or 2 there is no
    /// such role, 3 the text is empty or too long.
    /// </summary>
    void MailSend(Session s, Role me, ref ByteArray buf)
    {
        string name = TPacket.GetBufToStr(ref buf);
        string text = TPacket.GetBufToStr(ref buf);
        Role to = RoleByName(name);
        byte result;
        if (to == null)
            result = 2;
        else if (string.IsNullOrEmpty(text) || text.Length > MAIL_TEXT_MAX)
            result = 3;
        else
        {
            MailsOf(to.ManID).Add(new MailRec { ID = mNextMailID++, From = me.Name, Text = text, Date = DateTime.Now.ToOADate() });
            result = 1;
        }
        Send(s, 8, 10, new Reply().Byte(result));
    }

    List<MailRec> MailsOf(uint id)
    {
        List<MailRec> list;
        if (!mMails.TryGetValue(id, out list))
            mMails[id] = list = new List<MailRec>();
        return list;
    }

    /// <summary>
    /// 008-011 [byte box][byte op][dword id]: op 0 lists the boxes (player mail as sent to the
    /// role, the system item mail of the rank prizes; no GM mail is made here), 1 takes a system
    /// item mail's prize (the mail goes), 2 marks a mail read, 3 deletes one, 4 deletes all player
    /// mail.
    /// </summary>
    void MailBox(Session s, Role me, ref ByteArray buf)
    {
        byte box = TPacket.GetBufToByte(ref buf);
        byte op = TPacket.GetBufToByte(ref buf);
        uint id = TPacket.GetBufToDWord(ref buf);
        List<MailRec> mails = MailsOf(me.ManID);
        MailRec mail = mails.Find(x => x.ID == id);
        Reply r = new Reply().Byte(box).Byte(op);
        switch (op)
        {
            case 0:
                List<MailRec> items = mails.Where(x => x.Prize != 0).ToList();
                r.Byte(1).DWord(id).Word((ushort)(mails.Count - items.Count));
                foreach (MailRec x in mails.Except(items))
                {
                    GetMailData d = new GetMailData(true);
                    d.ID = x.ID;
                    d.MailData.RecManID = me.ManID;
                    d.MailData.Msg.Kind = 1;   // written by a player: UI104 shows the sender and the text
                    d.MailData.MailDate = x.Date;
                    d.MailData.MailText = x.Text;
                    d.SendName = x.From;
                    d.MailFlag = x.Read;
                    Put(r, d, null);
                }
                r.Word(0).Word((ushort)items.Count);
                foreach (MailRec x in items)
                    Put(r, ItemMail(me, x), null);
                r.Word(0).Word(0);
                break;
            case 1:
                r.Byte(TakeMailPrize(s, me, mails, mail)).DWord(id);
                break;
            case 2:
                if (mail != null) mail.Read = true;
                r.Byte((byte)(mail != null ? 1 : 0)).DWord(id);
                break;
            case 3:
                r.Byte((byte)(mail != null && mails.Remove(mail) ? 1 : 0)).DWord(id);
                break;
            case 4:
                if (box != MailSys.BOX_GM)
                    mails.RemoveAll(x => x.Prize == 0);
                r.Byte(1).DWord(id);
                break;
            default:
                r.Byte(0).DWord(id);
                break;
        }
        Send(s, 8, 11, r);
    }

    #endregion

    #region 008 friends

    Dictionary<uint, FriendRec> FriendsOf(uint id)
    {
        Dictionary<uint, FriendRec> d;
        if (!mFriends.TryGetValue(id, out d))
            mFriends[id] = d = new Dictionary<uint, FriendRec>();
        return d;
    }

    /// <summary>
    /// 008-012 [byte kind] then: 1 [dword role] ask to be friends (the role asked sees the ask),
    /// 2 [string name] find up to four roles by name, 3 [dword role] take an ask, 4 [byte count]
    /// [dword] each the infos of roles, 12 [byte count][dword] each greet friends. Answered
    /// [byte kind][byte 0 or FriendsSys' error code] and the kind's data.
    /// </summary>
    void Friends(Session s, Role me, ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        Dictionary<uint, FriendRec> mine = FriendsOf(me.ManID);
        switch (kind)
        {
            case 1:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    Role other = RoleByID(id);
                    if (other == null || other == me)
                    {
                        Send(s, 8, 12, new Reply().Byte(kind).Byte(1));
                        return;
                    }
                    if (mine.ContainsKey(id))
                    {
                        Send(s, 8, 12, new Reply().Byte(kind).Byte(3));
                        return;
                    }
                    mine[id] = new FriendRec { Status = 1 };
                    FriendsOf(id)[me.ManID] = new FriendRec { Status = 2 };
                    Send(s, 8, 12, new Reply().Byte(kind).Byte(0).DWord(id).Byte(1));
                    SendTo(id, 8, 12, new Reply().Byte(kind).Byte(0).DWord(me.ManID).Byte(2));
                    return;
                }
            case 2:
                {
                    string name = TPacket.GetBufToStr(ref buf);
                    Reply r = new Reply().Byte(kind).Byte(0);
                    List<uint> found = mAccounts.Values
                        .Where(a => a.Role != null && a.Role != me && a.Role.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                        .Select(a => a.Role.ManID).Take(4).ToList();
                    for (int i = 0; i < 4; i++)
                        r.DWord(i < found.Count ? found[i] : 0);
                    Send(s, 8, 12, r);
                    return;
                }
            case 3:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    FriendRec f;
                    if (!mine.TryGetValue(id, out f) || f.Status != 2)
                    {
                        Send(s, 8, 12, new Reply().Byte(kind).Byte(5));
                        return;
                    }
                    f.Status = 3;
                    FriendsOf(id)[me.ManID] = new FriendRec { Status = 3 };
                    Send(s, 8, 12, new Reply().Byte(kind).Byte(0).DWord(id));
                    SendTo(id, 8, 12, new Reply().Byte(kind).Byte(0).DWord(me.ManID));
                    return;
                }
            case 4:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    List<Role> roles = new List<Role>();
                    for (int i = 0; i < count; i++)
                    {
                        Role role = RoleByID(TPacket.GetBufToDWord(ref buf));
                        if (role != null)
                            roles.Add(role);
                    }
                    Reply r = new Reply().Byte(kind).Byte(0).Byte((byte)roles.Count);
                    foreach (Role role in roles)
                    {
                        FriendInfo info = new FriendInfo(true);
                        info.ManID = role.ManID;
                        info.manName = role.Name;
                        info.Lv = role.Lv;
                        info.Job = role.Arms;
                        info.WarriorID = role.WarriorID;
                        info.IsOnline = OnLine(role.ManID) != null;
                        Put(r, info, null);
                    }
                    Send(s, 8, 12, r);
                    return;
                }
            case 12:
                {
                    byte count = TPacket.GetBufToByte(ref buf);
                    List<uint> greeted = new List<uint>();
                    for (int i = 0; i < count; i++)
                    {
                        uint id = TPacket.GetBufToDWord(ref buf);
                        FriendRec f;
                        if (mine.TryGetValue(id, out f) && f.Status == 3 && (f.Flag & 1) == 0 && !greeted.Contains(id))
                        {
                            f.Flag |= 1;
                            greeted.Add(id);
                        }
                    }
                    if (greeted.Count == 0)
                    {
                        Send(s, 8, 12, new Reply().Byte(kind).Byte(12));
                        return;
                    }
                    Reply r = new Reply().Byte(kind).Byte(0).Byte((byte)greeted.Count);
                    foreach (uint id in greeted)
                        r.DWord(id);
                    Send(s, 8, 12, r);
                    return;
                }
            default:
                Send(s, 8, 12, new Reply().Byte(kind).Byte(6));
                return;
        }
    }

    /// <summary>
    /// 008-013 [byte status][dword role]: the friendship (or ask) ends on both sides; both are
    /// told. 5 when there was none.
    /// </summary>
    void FriendDel(Session s, Role me, ref ByteArray buf)
    {
        TPacket.GetBufToByte(ref buf);
        uint id = TPacket.GetBufToDWord(ref buf);
        if (!FriendsOf(me.ManID).Remove(id))
        {
            Send(s, 8, 13, new Reply().Byte(5).DWord(id));
            return;
        }
        FriendsOf(id).Remove(me.ManID);
        Send(s, 8, 13, new Reply().Byte(0).DWord(id));
        SendTo(id, 8, 13, new Reply().Byte(0).DWord(me.ManID));
    }

    #endregion

    #region 031 rank boards

    /// <summary>
    /// 031-001 [byte kind][word sub] and 031-002 [byte kind][word sub][word from rank]: every
    /// board ranks the roles by its points (RankPoints: the level but on the rival pages' boards),
    /// then by who came first.
    /// </summary>
    void Rank(Session s, Role me, byte sub, ref ByteArray buf)
    {
        byte kind = TPacket.GetBufToByte(ref buf);
        ushort board0 = TPacket.GetBufToWord(ref buf);
        List<Role> board = Board(kind, board0);
        if (sub == (byte)ReqGRank.GetRankSelf)
        {
            Send(s, (byte)ReqSubGType.Rank, sub, new Reply().Word((ushort)(board.IndexOf(me) + 1)).DWord(RankPoints(me, kind, board0)));
            return;
        }
        int start = Math.Max(1, (int)TPacket.GetBufToWord(ref buf));
        List<Role> page = board.Skip(start - 1).Take(RANK_PAGE).ToList();
        Reply r = new Reply().Byte((byte)page.Count);
        for (int i = 0; i < page.Count; i++)
        {
            sLeaderPlayer p = new sLeaderPlayer(true);
            p.ManID = page[i].ManID;
            p.Rank = (ushort)(start + i);
            p.Lv = page[i].Lv;
            p.WarriorID = page[i].WarriorID;
            p.Score1 = RankPoints(page[i], kind, board0);
            p.Name = page[i].Name;
            Put(r, p, null);
        }
        Send(s, (byte)ReqSubGType.Rank, sub, r);
    }

    List<Role> Board(byte kind, ushort sub)
    {
        return mAccounts.Values.Where(a => a.Role != null).Select(a => a.Role)
            .OrderByDescending(x => RankPoints(x, kind, sub)).ThenBy(x => x.ManID).ToList();
    }

    #endregion

    #region 007 team

    /// <summary>
    /// Every member gets the team as it is now (007-002 op 0), the leader in slot 0.
    /// </summary>
    void SendTeam(TeamRec team)
    {
        Reply r = new Reply().Byte(0).Byte((byte)team.Members.Count);
        for (int i = 0; i < team.Members.Count; i++)
        {
            Role role = RoleByID(team.Members[i]);
            r.DWord(role.ManID).Byte((byte)i).Str(role.Name).Word(role.SceneID).Word(role.Lv).Word(role.WarriorID);
            r.Byte((byte)(OnLine(role.ManID) != null ? 1 : 0));
        }
        foreach (uint id in team.Members)
            SendTo(id, (byte)eNetGroup.Team, (byte)eNetTeam.TeamMemberUpdate, r);
    }

    /// <summary>
    /// 007-001 invite [dword role] and 007-004 ask to join [dword captain]: the other role is
    /// asked (007-004 [255][dword asker][string name]) and answers with 007-007 [byte 1 yes, 0 no]
    /// [dword asker]; yes puts the invited one in the inviter's team (made if need be), or the
    /// asker in the captain's. 007-002 [byte 1 self, 2 other][dword role] leaves (a leader may put
    /// others out); a team of one is no more. 003 the join limit, 005 finding a captain (free),
    /// 006 [byte menu] the list: the teams to join, a lone role's being one to make with it
    /// (NoneTeam, what the main screen's team button asks for when the role has no team), or the
    /// roles to invite (Recruit); 008 a new leader, 009 the kind.
    /// </summary>
    bool Team(Session s, Role me, eNetTeam sub, ref ByteArray buf)
    {
        byte m = (byte)eNetGroup.Team;
        TeamRec mine;
        mTeamOf.TryGetValue(me.ManID, out mine);
        switch (sub)
        {
            case eNetTeam.InviteAnswer:
            case eNetTeam.SimpleTeamAdd:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    bool invite = sub == eNetTeam.InviteAnswer;
                    Role other = RoleByID(id);
                    byte code = 0;
                    if (other == null || other == me || OnLine(id) == null)
                        code = (byte)eNetTeam.InviteFail_No;
                    else if (invite ? mTeamOf.ContainsKey(id) : mine != null)
                        code = (byte)eNetTeam.InviteFail_AlreadyJoin;
                    else if ((invite ? mine : TeamOfOrNull(id)) != null && (invite ? mine : TeamOfOrNull(id)).Members.Count >= TEAM_MAX)
                        code = (byte)eNetTeam.InviteFail_CantJoin;
                    if (code == 0)
                    {
                        mTeamAsk[id] = me.ManID;
                        if (invite) mTeamInvites.Add(id); else mTeamInvites.Remove(id);
                        SendTo(id, m, (byte)eNetTeam.SimpleTeamAdd, new Reply().Byte(byte.MaxValue).DWord(me.ManID).Str(me.Name));
                    }
                    if (invite)
                        Send(s, m, (byte)sub, new Reply().Byte(code).DWord(id));
                    else
                        Send(s, m, (byte)sub, new Reply().Byte(code));
                    return true;
                }
            case eNetTeam.RequestAnswer:
                {
                    bool yes = TPacket.GetBufToByte(ref buf) == (byte)eSimpleTeamAnswerType.Accpet;
                    uint asker = TPacket.GetBufToDWord(ref buf);
                    uint asked;
                    bool wasAsked = mTeamAsk.TryGetValue(me.ManID, out asked) && asked == asker;
                    bool invited = mTeamInvites.Remove(me.ManID);
                    mTeamAsk.Remove(me.ManID);
                    Send(s, m, (byte)sub, new Reply().Byte(1));
                    if (!wasAsked || !yes)
                    {
                        SendTo(asker, m, (byte)sub, new Reply().Byte(2));
                        return true;
                    }
                    uint host = invited ? asker : me.ManID;
                    uint guest = invited ? me.ManID : asker;
                    TeamRec team = TeamOfOrNull(host);
                    if (mTeamOf.ContainsKey(guest) || (team != null && team.Members.Count >= TEAM_MAX))
                    {
                        SendTo(asker, m, (byte)sub, new Reply().Byte(4));
                        return true;
                    }
                    if (team == null)
                    {
                        team = new TeamRec();
                        team.Members.Add(host);
                        mTeamOf[host] = team;
                    }
                    team.Members.Add(guest);
                    mTeamOf[guest] = team;
                    SendTeam(team);
                    return true;
                }
            case eNetTeam.TeamMemberUpdate:
                {
                    TPacket.GetBufToByte(ref buf);
                    uint id = TPacket.GetBufToDWord(ref buf);
                    if (mine == null || !mine.Members.Contains(id) || (id != me.ManID && mine.Members[0] != me.ManID))
                    {
                        Send(s, m, (byte)sub, new Reply().Byte(0).Byte(0));
                        return true;
                    }
                    foreach (uint member in mine.Members)
                        SendTo(member, m, (byte)sub, new Reply().Byte(1).DWord(id));
                    mine.Members.Remove(id);
                    mTeamOf.Remove(id);
                    if (mine.Members.Count == 1)
                    {
                        SendTo(mine.Members[0], m, (byte)sub, new Reply().Byte(2));
                        mTeamOf.Remove(mine.Members[0]);
                    }
                    else
                    {
                        SendTeam(mine);
                    }
                    return true;
                }
            case eNetTeam.ChangeConditionReqest:
                {
                    byte limit = TPacket.GetBufToByte(ref buf);
                    if (mine != null)
                        mine.Limit = limit;
                    Send(s, m, (byte)sub, new Reply().Byte((byte)(mine != null ? 0 : 1)).Byte(limit));
                    return true;
                }
            case eNetTeam.SimpleTeamRequest:
                {
                    byte menu = TPacket.GetBufToByte(ref buf);
                    List<Role> list = new List<Role>();
                    foreach (uint id in mSocialSessions.Keys)
                    {
                        if (id == me.ManID || OnLine(id) == null)
                            continue;
                        TeamRec t = TeamOfOrNull(id);
                        if (menu == (byte)eSimpleTeamMenu.Recruit ? t == null : (t == null || t.Members[0] == id))
                            list.Add(RoleByID(id));
                    }
                    Reply r = new Reply().Byte(menu).Byte((byte)list.Count);
                    foreach (Role role in list)
                    {
                        SimpleTeamData d = new SimpleTeamData(true);
                        d.CaptainID = role.ManID;
                        d.CaptainName = role.Name;
                        d.Level = role.Lv;
                        d.WarriorID = role.WarriorID;
                        d.SceneID = role.SceneID;
                        TeamRec t = TeamOfOrNull(role.ManID);
                        d.Status = (byte)(t != null && t.Members.Count >= TEAM_MAX ? 2 : 1);
                        Put(r, d, null);
                    }
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case eNetTeam.SearchLeaderPosition:
                TPacket.GetBufToDWord(ref buf);
                Send(s, m, (byte)sub, new Reply().DWord(0));
                return true;
            case eNetTeam.ChangeLeaderRequest:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    if (mine != null && mine.Members[0] == me.ManID && mine.Members.Remove(id))
                    {
                        mine.Members.Insert(0, id);
                        SendTeam(mine);
                    }
                    else
                    {
                        Send(s, m, (byte)eNetTeam.RequestAnswer, new Reply().Byte(7));
                    }
                    return true;
                }
            case eNetTeam.SpecializeTrain:
                {
                    byte kind = TPacket.GetBufToByte(ref buf);
                    if (mine == null)
                    {
                        Send(s, m, (byte)sub, new Reply().Byte((byte)ETeamKind.Normal));
                        return true;
                    }
                    mine.Kind = kind;
                    foreach (uint id in mine.Members)
                        SendTo(id, m, (byte)sub, new Reply().Byte(kind));
                    return true;
                }
        }
        return false;
    }

    TeamRec TeamOfOrNull(uint id)
    {
        TeamRec t;
        return mTeamOf.TryGetValue(id, out t) ? t : null;
    }

    #endregion

    #region 020 guild

    GuildRec GuildOf(uint id)
    {
        foreach (GuildRec g in mGuilds.Values)
            if (g.Ranks.ContainsKey(id))
                return g;
        return null;
    }

    /// <summary>
    /// 001-073's [word guild id][byte guild kind]: the guild the role is in and its camp, so a
    /// role taken into a guild while away has it at its next entry (0, 0 for none).
    /// </summary>
    Reply PutRoleGuild(Reply d, Role r)
    {
        GuildRec g = GuildOf(r.ManID);
        return g == null ? d.Word(0).Byte(0) : d.Word(g.ID).Byte(g.Camp);
    }

    void PutGuildMenu(Reply r, GuildRec g, uint asker)
    {
        Role leader = RoleByID(g.Ranks.First(x => x.Value == (byte)eFAMembers.Leader).Key);
        byte state = g.Applicants.Contains(asker) ? (byte)eFactionState.Applying
            : g.Ranks.Count >= GUILD_MEMBER_MAX ? (byte)eFactionState.CantApply : (byte)eFactionState.CanApply;
        r.Word(g.ID).Str(g.Name).DWord(1).Byte(g.Camp).DWord((uint)g.Ranks.Count).DWord(GUILD_MEMBER_MAX);
        r.Str(leader.Name).Word(0).Byte(state);
    }

    /// <summary>
    /// 020-...: a role makes a guild (it leads it), others ask to join and the leader takes them,
    /// members leave (the next one leads when the leader goes; a guild with no one is gone). The
    /// layouts are those NetMsgRegister.Social's Rec_Guild reads.
    /// </summary>
    bool Guild(Session s, Role me, EGuildSubCmd sub, ref ByteArray buf)
    {
        byte m = (byte)NetCmdSysType.CmdGuild;
        GuildRec mine = GuildOf(me.ManID);
        bool leader = mine != null && mine.Ranks[me.ManID] == (byte)eFAMembers.Leader;
        switch (sub)
        {
            case EGuildSubCmd.Create:
                {
                    string name = TPacket.GetBufToStr(ref buf).Trim();
                    byte camp = TPacket.GetBufToByte(ref buf);
                    eCreateFactionResults result = eCreateFactionResults.Success;
                    if (mine != null)
                        result = eCreateFactionResults.PreConditionError;
                    else if (name.Length == 0 || name.Length > GUILD_NAME_MAX)
                        result = eCreateFactionResults.NameError;
                    else if (mGuilds.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                        result = eCreateFactionResults.NameExist;
                    Reply r = new Reply().Byte((byte)result);
                    if (result == eCreateFactionResults.Success)
                    {
                        GuildRec g = new GuildRec { ID = mNextGuildID++, Name = name, Camp = camp };
                        g.Ranks[me.ManID] = (byte)eFAMembers.Leader;
                        mGuilds[g.ID] = g;
                        foreach (GuildRec other in mGuilds.Values)
                            other.Applicants.Remove(me.ManID);
                        r.Word(g.ID).Byte(camp).Str(name);
                    }
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.List:
                {
                    byte camp = TPacket.GetBufToByte(ref buf);
                    List<GuildRec> list = mGuilds.Values.Where(g => camp == 0 || g.Camp == camp).ToList();
                    Reply r = new Reply().Byte((byte)list.Count);
                    foreach (GuildRec g in list)
                        PutGuildMenu(r, g, me.ManID);
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.JoinReq:
            case EGuildSubCmd.JoinCancel:
                {
                    ushort id = TPacket.GetBufToWord(ref buf);
                    GuildRec g;
                    byte result;
                    if (!mGuilds.TryGetValue(id, out g))
                        result = 2;
                    else if (sub == EGuildSubCmd.JoinCancel)
                        result = (byte)(g.Applicants.Remove(me.ManID) ? 1 : 3);
                    else if (mine != null)
                        result = (byte)eRequestFaction.PreConditionError;
                    else if (g.Ranks.Count >= GUILD_MEMBER_MAX)
                        result = 2;
                    else if (g.Applicants.Contains(me.ManID))
                        result = 4;
                    else
                    {
                        g.Applicants.Add(me.ManID);
                        result = 1;
                    }
                    Send(s, m, (byte)sub, new Reply().Byte(result));
                    return true;
                }
            case EGuildSubCmd.Quiry:
                {
                    byte type = TPacket.GetBufToByte(ref buf);
                    GuildRec g;
                    if (type == (byte)eInquiryType.ID)
                        mGuilds.TryGetValue(TPacket.GetBufToWord(ref buf), out g);
                    else
                    {
                        string name = TPacket.GetBufToStr(ref buf);
                        g = mGuilds.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                    }
                    Reply r = new Reply().Byte((byte)(g != null ? 1 : 0)).Byte(g != null ? g.Camp : (byte)0);
                    if (g != null)
                        PutGuildMenu(r, g, me.ManID);
                    else
                        r.Word(0).Str(string.Empty).DWord(0).Byte(0).DWord(0).DWord(0).Str(string.Empty).Word(0).Byte(0);
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.Leave:
                {
                    if (mine == null)
                    {
                        Send(s, m, (byte)sub, new Reply().Byte(0));
                        return true;
                    }
                    mine.Ranks.Remove(me.ManID);
                    if (mine.Ranks.Count == 0)
                        mGuilds.Remove(mine.ID);
                    else if (leader)
                        mine.Ranks[mine.Ranks.Keys.First()] = (byte)eFAMembers.Leader;
                    Send(s, m, (byte)sub, new Reply().Byte(1));
                    return true;
                }
            case EGuildSubCmd.Info:
                {
                    Reply r = new Reply();
                    if (mine == null)
                        r.Word(0).DWord(0).Str(string.Empty).Byte(0).DWord(0).DWord(0).DWord(0).Str(string.Empty).Byte(0).DWord(0);
                    else
                    {
                        uint lead = mine.Ranks.First(x => x.Value == (byte)eFAMembers.Leader).Key;
                        r.Word(mine.ID).DWord(lead).Str(mine.Name).Byte(mine.Camp).DWord(1).DWord((uint)mine.Ranks.Count).DWord(WelfareOf(mine).Money);
                        r.Str(mine.Bulletin).Byte(GUILD_MEMBER_MAX);
                        PutWelfare(r, mine);
                    }
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.EditBulletin:
                {
                    string text = TPacket.GetBufToStr(ref buf);
                    if (leader)
                        mine.Bulletin = text;
                    Send(s, m, (byte)sub, new Reply().Byte((byte)(leader ? 1 : 0)).Str(mine != null ? mine.Bulletin : string.Empty));
                    return true;
                }
            case EGuildSubCmd.LimitGet:
                {
                    // No level limit to join; ranks below the leader (deputy, adviser, member) may
                    // do (1) or not (0) each FactionOpeType, and the leader may change each.
                    const int RANKS = 3, KINDS = 5;
                    Reply r = new Reply().Byte(0).Byte(0).Byte(0).Byte(RANKS).Byte(KINDS);
                    for (int rank = 0; rank < RANKS; rank++)
                        for (int k = 0; k < KINDS; k++)
                            r.Byte((byte)(rank == 0 ? 1 : 0));
                    for (int i = 0; i < RANKS * KINDS; i++)
                        r.Byte((byte)FactionOpeState.Able);
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.Member:
                {
                    Reply r = new Reply().Byte((byte)(mine != null ? mine.Ranks.Count : 0));
                    if (mine != null)
                    {
                        foreach (KeyValuePair<uint, byte> x in mine.Ranks)
                        {
                            Role role = RoleByID(x.Key);
                            r.DWord(role.ManID).Str(role.Name).Byte(x.Value).Word(role.Lv).Byte(role.Arms).DWord(Dues(WelfareOf(mine).All, x.Key));
                            r.Byte((byte)(OnLine(role.ManID) != null ? 1 : 0));
                            PutDues(r, mine, x.Key);
                        }
                    }
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.EditApplyAdd:
                {
                    List<Role> apply = mine == null ? new List<Role>() : mine.Applicants.Select(RoleByID).Where(x => x != null).ToList();
                    Reply r = new Reply().Byte((byte)apply.Count);
                    foreach (Role role in apply)
                        r.DWord(role.ManID).Str(role.Name).Word(role.Lv).Byte(role.Arms).Str(string.Empty);
                    Send(s, m, (byte)sub, r);
                    return true;
                }
            case EGuildSubCmd.Refuse:
                if (leader)
                    mine.Applicants.Clear();
                Send(s, m, (byte)sub, new Reply().Byte((byte)(leader ? 1 : 0)));
                return true;
            case EGuildSubCmd.AgreeJoin:
            case EGuildSubCmd.Sign:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    bool ok = leader && mine.Applicants.Remove(id) && GuildOf(id) == null && mine.Ranks.Count < GUILD_MEMBER_MAX;
                    if (ok)
                    {
                        mine.Ranks[id] = (byte)(eFAMembers.ArmyAdviser + 1);
                        foreach (GuildRec other in mGuilds.Values)
                            other.Applicants.Remove(id);
                    }
                    Send(s, m, (byte)sub, new Reply().Byte((byte)(ok ? 1 : 0)));
                    return true;
                }
            case EGuildSubCmd.RankChg:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    byte rank = TPacket.GetBufToByte(ref buf);
                    if (leader && id != me.ManID && mine.Ranks.ContainsKey(id) && rank != (byte)eFAMembers.Leader)
                        mine.Ranks[id] = rank;
                    byte now;
                    Send(s, m, (byte)sub, new Reply().DWord(id).Byte(mine != null && mine.Ranks.TryGetValue(id, out now) ? now : rank));
                    return true;
                }
            case EGuildSubCmd.KickOut:
                {
                    uint id = TPacket.GetBufToDWord(ref buf);
                    bool ok = leader && id != me.ManID && mine.Ranks.Remove(id);
                    Send(s, m, (byte)sub, new Reply().Byte((byte)(ok ? 1 : 0)).DWord(id));
                    return true;
                }
            case EGuildSubCmd.InviteAdd:
                TPacket.GetBufToDWord(ref buf);
                Send(s, m, (byte)sub, new Reply().Byte((byte)(mine != null ? 1 : 0)));
                return true;
            case EGuildSubCmd.News:
                Send(s, m, (byte)sub, new Reply().Byte(0));
                return true;
            case EGuildSubCmd.UpdateTask:
                Send(s, m, (byte)sub, new Reply().Byte(0));
                return true;
        }
        return false;
    }

    #endregion
    #region 010-030 guild hall of fame

    // the rank boards whose first places make a guild's hall of fame: [kind, sub] (the level board, the contest's, the tourney's)
    static readonly ushort[][] CELEBRITY_BOARDS = { new ushort[] { 1, 0 }, new ushort[] { ACT_BOARD, CONTEST_ACT }, new ushort[] { ACT_BOARD, TOURNEY_ACT } };
    const int CELEBRITY_PLACES = 10;

    /// <summary>
    /// 010-030: the hall of fame of the role's guild: [byte n]{[word board's sub][byte place][dword role]}, each member
    /// placed in the first CELEBRITY_PLACES of a CELEBRITY_BOARDS board with points on it, board by board (none for a
    /// guildless role).
    /// </summary>
    void Celebrity(Session s, Role me)
    {
        List<Tuple<ushort, byte, uint>> fame = Fame(GuildOf(me.ManID));
        Reply r = new Reply().Byte((byte)fame.Count);
        foreach (var f in fame)
            r.Word(f.Item1).Byte(f.Item2).DWord(f.Item3);
        Send(s, 10, 30, r);
    }

    List<Tuple<ushort, byte, uint>> Fame(GuildRec g)
    {
        var fame = new List<Tuple<ushort, byte, uint>>();
        foreach (ushort[] b in CELEBRITY_BOARDS)
        {
            List<Role> board = Board((byte)b[0], b[1]).Where(x => RankPoints(x, (byte)b[0], b[1]) > 0).Take(CELEBRITY_PLACES).ToList();
            for (int i = 0; g != null && i < board.Count; i++)
                if (g.Ranks.ContainsKey(board[i].ManID))
                    fame.Add(Tuple.Create(b[1], (byte)(i + 1), board[i].ManID));
        }
        return fame;
    }

    /// <summary>
    /// 023-002 [byte system (ESys)][byte n]{[dword role]} -> [byte system][byte n] sSimpleInfo each, in the order asked.
    /// </summary>
    void SummonList(Session s, ref ByteArray buf)
    {
        byte sys = TPacket.GetBufToByte(ref buf);
        byte n = TPacket.GetBufToByte(ref buf);
        Reply r = new Reply().Byte(sys).Byte(n);
        for (int i = 0; i < n; i++)
            PutSimple(r, RoleByID(TPacket.GetBufToDWord(ref buf)));
        Send(s, (byte)EMsgCM.RequestSummonList, (byte)EMsgSC.RequestSummonList, r);
    }

    #endregion
}
