// Stand-in for the game's server: speaks the client's packet format over TCP on 127.0.0.1 and answers each request from a small in-memory state per account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MyIails;
using NetProto;

/// <summary>
/// Each packet is a TGateHeader (Header GSocket.GATE_HEADER, PacketLen counting the 6 header
/// bytes, MsgNo, SubNo) and a payload; payloads are read with the game's own TPacket readers and
/// replies are written in the layouts the client's handlers (NetMsgRegister and the systems'
/// Protocol_Rec*) read. An account is made at its first login and kept, with its role, for the
/// life of the process. A request with no rule here is logged and gets no reply.
/// </summary>
public sealed partial class GameServer
{
    sealed class Role
    {
        public uint ManID;
        public string Name;
        public byte Sex;
        public byte Arms;
        public ushort WarriorID;
        public ushort Lv = 1;
        public uint Exp;
        public uint Money = 1000;
        public uint GoldMoney;
        public ushort BagNum = 50;
        public ushort SceneID;
        public float X;
        public float Z;
        public Dictionary<byte, byte> ByteCounts = new Dictionary<byte, byte> { [(byte)ERoleCount.BuyBag] = 1 };   // the bag's buying step starts at 1
        public Dictionary<byte, ushort> WordCounts = new Dictionary<byte, ushort>();
        public Dictionary<byte, uint> DWordCounts = new Dictionary<byte, uint>();
        public Dictionary<byte, double> TimeCounts = new Dictionary<byte, double>();
        public Dictionary<byte, uint> UIUses = new Dictionary<byte, uint>();    // uses of each paid UI feature (EUISell) on UIUsesDay
        public DateTime UIUsesDay;
        public HashSet<ushort> ArchReached = new HashSet<ushort>();
        public HashSet<ushort> ArchTaken = new HashSet<ushort>();
        public ushort TitleID;
        public DateTime LastEnter;
    }

    sealed class Account
    {
        public string Name;
        public string Password;
        public Role Role;
        public bool Online;
    }

    /// <summary>
    /// Where a new role starts, and its main warrior (by sex and arms, as UI102 numbers them).
    /// </summary>
    public ushort StartSceneID = 1;
    public float StartX = 0f;
    public float StartZ = 0f;
    public Func<byte, byte, ushort> MainWarriorID = (sex, arms) => (ushort)(1 + sex * 3 + arms);

    readonly int mPort;
    readonly IPAddress mBind;
    readonly Dictionary<string, Account> mAccounts = new Dictionary<string, Account>();
    readonly object mLock = new object();
    TcpListener mListener;
    Thread mAcceptThread;
    volatile bool mRunning;
    readonly Dictionary<TcpClient, Thread> mSessions = new Dictionary<TcpClient, Thread>();
    uint mNextManID = 10001;
    int mNextQuick = 1;

    public GameServer(int port, IPAddress bind = null)
    {
        mPort = port;
        mBind = bind ?? IPAddress.Loopback;
    }

    public int Port { get { return mListener != null ? ((IPEndPoint)mListener.LocalEndpoint).Port : mPort; } }

    public void Start()
    {
        mListener = new TcpListener(mBind, mPort);
        mListener.Start();
        mRunning = true;
        mAcceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
        mAcceptThread.Start();
        Console.WriteLine("[GameServer] listening on " + mBind + ":" + Port);
    }

    /// <summary>
    /// Stops listening and ends every session: when it returns no request is being answered.
    /// </summary>
    public void Stop()
    {
        mRunning = false;
        if (mListener != null)
            mListener.Stop();
        if (mAcceptThread != null)
            mAcceptThread.Join();
        KeyValuePair<TcpClient, Thread>[] sessions;
        lock (mSessions)
            sessions = new List<KeyValuePair<TcpClient, Thread>>(mSessions).ToArray();
        foreach (var session in sessions)
        {
            session.Key.Close();
            session.Value.Join();
        }
    }

    void AcceptLoop()
    {
        while (mRunning)
        {
            TcpClient client;
            try { client = mListener.AcceptTcpClient(); }
            catch (Exception) { break; }
            client.NoDelay = true;
            Thread thread = new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer client" };
            lock (mSessions)
                mSessions.Add(client, thread);
            thread.Start();
        }
    }

    #region Connection

    sealed class Session
    {
        public NetworkStream Stream;
        public Account Account;
    }

    void Serve(TcpClient client)
    {
        Session s = new Session { Stream = client.GetStream() };
        byte[] header = new byte[GSocket.HEADER_SIZE];
        try
        {
            while (mRunning)
            {
                if (!ReadFull(s.Stream, header, header.Length))
                    break;
                ushort mark = (ushort)(header[0] | (header[1] << 8));
                int len = header[2] | (header[3] << 8);
                if (mark != GSocket.GATE_HEADER || len < GSocket.HEADER_SIZE)
                {
                    Console.WriteLine("[GameServer] bad header, closing");
                    break;
                }
                byte[] payload = new byte[len - GSocket.HEADER_SIZE];
                if (!ReadFull(s.Stream, payload, payload.Length))
                    break;
                ByteArray buf = new ByteArray(payload, payload.Length);
                lock (mLock)
                {
                    // A request the rules fail on gets no reply and is logged; the session goes
                    // on (a lost connection still ends it).
                    try { Handle(s, header[4], header[5], ref buf); }
                    catch (Exception ex) when (!(ex is IOException))
                    {
                        Console.WriteLine(string.Format("[GameServer] {0:D3}-{1:D3} failed, no reply: {2}", header[4], header[5], ex));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            if (mRunning)
                Console.WriteLine("[GameServer] connection error: " + ex.Message);
        }
        lock (mLock)
        {
            if (s.Account != null)
                s.Account.Online = false;
        }
        client.Close();
        lock (mSessions)
            mSessions.Remove(client);
    }

    static bool ReadFull(Stream stream, byte[] buf, int count)
    {
        int got = 0;
        while (got < count)
        {
            int n = stream.Read(buf, got, count - got);
            if (n <= 0)
                return false;
            got += n;
        }
        return true;
    }

    /// <summary>
    /// Builds one reply payload in the client's encodings (little-endian, strings as a word byte
    /// count and UTF-16).
    /// </summary>
    sealed class Reply
    {
        readonly MemoryStream mMs = new MemoryStream();
        readonly BinaryWriter mW;
        public Reply() { mW = new BinaryWriter(mMs); }
        public Reply Byte(byte v) { mW.Write(v); return this; }
        public Reply Word(ushort v) { mW.Write(v); return this; }
        public Reply DWord(uint v) { mW.Write(v); return this; }
        public Reply Float(float v) { mW.Write(v); return this; }
        public Reply Double(double v) { mW.Write(v); return this; }
        public Reply Str(string v)
        {
            byte[] b = Encoding.Unicode.GetBytes(v ?? string.Empty);
            mW.Write((ushort)b.Length);
            mW.Write(b);
            return this;
        }
        public byte[] ToArray() { mW.Flush(); return mMs.ToArray(); }
    }

    static void Send(Session s, byte msgNo, byte subNo, Reply reply)
    {
        byte[] payload = reply != null ? reply.ToArray() : new byte[0];
        int len = GSocket.HEADER_SIZE + payload.Length;
        byte[] packet = new byte[len];
        packet[0] = (byte)(GSocket.GATE_HEADER & 0xFF);
        packet[1] = (byte)(GSocket.GATE_HEADER >> 8);
        packet[2] = (byte)len;
        packet[3] = (byte)(len >> 8);
        packet[4] = msgNo;
        packet[5] = subNo;
        Buffer.BlockCopy(payload, 0, packet, GSocket.HEADER_SIZE, payload.Length);
        s.Stream.Write(packet, 0, packet.Length);
    }

    #endregion

    void Handle(Session s, byte m, byte sub, ref ByteArray buf)
    {
        switch (m)
        {
            case 1:
                switch (sub)
                {
                    case 9: Logout(s); return;
                    case 50: AccountLevel(s, ref buf); return;
                    case 71: Login(s, ref buf); return;
                    case 72: CreateRole(s, ref buf); return;
                    case 80: QuickLogin(s, ref buf); return;
                    case 86: EnterGame(s, ref buf); return;
                }
                break;
            case 2:
                switch (sub)
                {
                    case 2: SceneLoaded(s); return;
                    case 6: Move(s, ref buf); return;
                    case 10: ChangeScene(s, ref buf); return;
                }
                break;
            case (byte)ProtoID.C2M_MasterChannel_Auth:
                if (sub == (byte)MasterChannelAuth.C2M_OFFLINE_UPDATE) { Logout(s); return; }
                break;
            case (byte)PacketCMDType.PCMD_TYPE_UI_USE:
                if (sub == (byte)PacketCMD.PCMD_UI_USE_TIMES) { UIQuery(s, ref buf); return; }
                if (sub == (byte)PacketCMD.PCMD_USE) { UIUse(s, ref buf); return; }
                break;
            case (byte)PacketCMDType.PCMD_TYPE_OTHER:
                if (sub == (byte)PacketCMD.PCMD_OTHER_VIP_RANGE)
                {
                    // The vip levels 1..20 (VipSys reads all 20) with the paid gold each is reached at, 100 n^2;
                    // no vip is sold here, so every role stays at level 0.
                    Reply range = new Reply().Byte(20);
                    for (uint lv = 1; lv <= 20; lv++) range.Byte((byte)lv).DWord(100 * lv * lv);
                    Send(s, m, sub, range);
                    return;
                }
                break;
            case 3:
                if (sub == 50 || sub == 51) { Jail(s, sub, ref buf); return; }
                break;
            case 4:
                if (sub == 15 || sub == 16 || sub == 118) { Achievement(s, sub, ref buf); return; }
                if (sub == 20) { Formation(s, ref buf); return; }
                break;
            case 15:
                if (sub == 1 || sub == 2)
                {
                    ActiveQuery(s, sub, ref buf);
                    return;
                }
                break;
            case (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE:
                RoleCounts(s, sub, ref buf);
                return;
            case (byte)MSG_C_W.Cash:
                if (sub == MSG_W_C.CardCharge)
                {
                    // Billing: nothing is ever paid here.
                    Send(s, m, sub, new Reply().Byte(0));
                    return;
                }
                break;
            case MSG_C_W.SerialNumber:
                if (sub == MSG_W_C.SerialNumber_ChangePrize && s.Account != null && s.Account.Role != null) { SerialNumber(s, ref buf); return; }
                break;
        }
        if (HandleShop(s, m, sub, ref buf)) return;
        if (HandlePlay(s, m, sub, ref buf)) return;
        if (HandleItems(s, m, sub, ref buf)) return;
        if (HandleSocial(s, m, sub, ref buf)) return;
        if (HandleWorld(s, m, sub, ref buf)) return;
        if (HandleActive(s, m, sub, ref buf)) return;
        if (HandleWarriors(s, m, sub, ref buf)) return;
        if (HandlePvp(s, m, sub, ref buf)) return;
        if (HandleFormation(s, m, sub, ref buf)) return;
        if (HandleEvents(s, m, sub, ref buf)) return;
        if (HandleTreasure(s, m, sub, ref buf)) return;
        if (HandleDebug(s, m, sub, ref buf)) return;
        Console.WriteLine(string.Format("[GameServer] no rule for {0:D3}-{1:D3} ({2} bytes), no reply", m, sub, buf.Size));
    }

    #region 001 account

    void Login(Session s, ref ByteArray buf)
    {
        TPacket.GetBufToDWord(ref buf);                 // release version
        TPacket.GetBufToByte(ref buf);                  // platform
        byte loginType = TPacket.GetBufToByte(ref buf);
        string acc = TPacket.GetBufToStr(ref buf);
        string pwd = TPacket.GetBufToStr(ref buf);
        TPacket.GetBufToByte(ref buf);                  // ok / inquire

        Account a;
        if (!mAccounts.TryGetValue(acc, out a))
        {
            a = new Account { Name = acc, Password = pwd };
            mAccounts.Add(acc, a);
            Console.WriteLine("[GameServer] new account " + acc);
        }
        else if (a.Password != pwd)
        {
            Send(s, 1, 71, new Reply().Byte(3));
            return;
        }
        LoginAs(s, a);
    }

    void QuickLogin(Session s, ref ByteArray buf)
    {
        // An account with '@' at index 9 is what the login screen takes for a quick login.
        string acc;
        do { acc = string.Format("guest{0:D4}@ud", mNextQuick++); } while (mAccounts.ContainsKey(acc));
        string pwd = "pw" + (100000 + new Random().Next(900000));
        Account a = new Account { Name = acc, Password = pwd };
        mAccounts.Add(acc, a);
        Send(s, 1, 80, new Reply().Str(acc).Str(pwd));
        LoginAs(s, a);
    }

    void LoginAs(Session s, Account a)
    {
        s.Account = a;
        a.Online = true;
        if (a.Role == null)
        {
            Send(s, 1, 71, new Reply().Byte(2));
            return;
        }
        Send(s, 1, 71, new Reply().Byte(1));
        SendEnter(s);
    }

    void CreateRole(Session s, ref ByteArray buf)
    {
        string name = TPacket.GetBufToStr(ref buf);
        byte sex = TPacket.GetBufToByte(ref buf);
        byte arms = TPacket.GetBufToByte(ref buf);

        byte result;
        if (s.Account == null || sex > 1 || arms > 2 || string.IsNullOrEmpty(name))
            result = 4;
        else if (s.Account.Role != null)
            result = 3;
        else if (NameTaken(name))
            result = 2;
        else
        {
            s.Account.Role = new Role
            {
                ManID = mNextManID++,
                Name = name,
                Sex = sex,
                Arms = arms,
                WarriorID = MainWarriorID(sex, arms),
                SceneID = NewHandSceneID,
                X = StartX,
                Z = StartZ,
            };
            result = 1;
            Console.WriteLine(string.Format("[GameServer] {0} made role {1} ({2})", s.Account.Name, name, s.Account.Role.ManID));
        }
        if (result != 1)
            Console.WriteLine(string.Format("[GameServer] {0} may not make role {1}: {2} (2 name taken, 3 has a role, 4 bad choice)",
                s.Account != null ? s.Account.Name : "(no login)", name, result));
        Send(s, 1, 72, new Reply().Byte(result));
    }

    bool NameTaken(string name)
    {
        foreach (Account a in mAccounts.Values)
        {
            if (a.Role != null && string.Equals(a.Role.Name, name, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    void EnterGame(Session s, ref ByteArray buf)
    {
        byte ok = TPacket.GetBufToByte(ref buf);
        if (s.Account == null || s.Account.Role == null || ok == 0)
        {
            Send(s, 1, 86, new Reply().Byte(0));
            return;
        }
        Send(s, 1, 86, new Reply().Byte(1));
        SendEnter(s);
    }

    /// <summary>
    /// The role data (001-073) and the scene the role is in (002-010).
    /// </summary>
    void SendEnter(Session s)
    {
        Role r = s.Account.Role;
        // the reset of the role's data as it enters; the week's and month's when they turned since the last entry
        DateTime now = DateTime.Now, last = r.LastEnter;
        bool week = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)) != last.Date.AddDays(-(((int)last.DayOfWeek + 6) % 7));
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_FIX_PLAYER, new Reply().Byte((byte)(week ? 1 : 0)).Byte((byte)(now.Month != last.Month || now.Year != last.Year ? 1 : 0)));
        r.LastEnter = now;

        Reply d = new Reply();
        d.DWord(r.ManID).Str(s.Account.Name).Str(r.Name).Str(string.Empty).Byte(r.Sex).Byte(r.Arms);
        d.Byte(0).DWord(0);                                     // vip lv, exp
        d.Byte(0);                                              // total cash add
        d.DWord(r.Money).DWord(r.GoldMoney).DWord(0);           // money, gold, fake money
        d.DWord(0).DWord(0).DWord(0);                           // bonus, grow item value, exp pool
        d.DWord(0).DWord(0).DWord(0).DWord(0).DWord(0);         // pk, honor, activity coins, soul stone, skill point
        PutRoleGuild(d, r).DWord(0).DWord(0).DWord(0).Word(0);  // guild id, kind, money, camp value, guild war value, kills
        d.Double(DateTime.Now.ToOADate());
        WriteWarriors(d, r);
        d.Word(r.BagNum);
        d.Word(r.SceneID).Float(r.X).Float(r.Z);
        foreach (byte b in OpenedFunctions(r))
            d.Byte(b);
        Send(s, NetMsgRegister.MSG_ACCOUNT, NetMsgRegister.SUB_ROLE_DATA, d);
        SendBag(s);
        Reply all = new Reply();
        foreach (byte b in CollectionCounts(r))
            all.Byte(b);
        Send(s, NetMsgRegister.MSG_ITEM, NetMsgRegister.SUB_COLLECTION_ALL, all);
        ActiveEnter(s);
        ArchEnter(s);
        SendPlayEnter(s);
        SocialEnter(s);
        SendWarriorsEnter(s);
        FormationEnter(s);
        PvpEnter(s);
        NewHandEnter(s);
        EventsEnter(s);

        Send(s, 2, 10, new Reply().Word(r.SceneID).Byte(1).Float(r.X).Float(r.Z).DWord(0));
    }

    /// <summary>
    /// The functions the role's level has opened, as the client's GPlayerData.FunctionLock holds
    /// them: each OpenFunction of the level-up rows (LvUpGuideType) up to the role's level.
    /// </summary>
    byte[] OpenedFunctions(Role r)
    {
        byte[] bits = new byte[8];
        foreach (sLvUpGuideType lv in StructReader.ReadsLvUpGuideTypeArray(Table("LvUpGuideType")))
            if (lv.Lv <= r.Lv)
                foreach (sLvUpTeachType function in lv.OpenFunctionAy)
                    bits.SetFlag(function.OpenFunction, true);
        return bits;
    }

    void AccountLevel(Session s, ref ByteArray buf)
    {
        string acc = TPacket.GetBufToStr(ref buf);
        Account a;
        ushort lv = 0;
        if (mAccounts.TryGetValue(acc, out a) && a.Role != null)
            lv = a.Role.Lv;
        Send(s, 1, 50, new Reply().Word(lv));
    }

    void Logout(Session s)
    {
        if (s.Account != null)
            s.Account.Online = false;
    }

    #endregion

    #region 002 scene

    /// <summary>
    /// The client has loaded the scene: its NPCs (SceneNpcs) and the players
    /// in it (those on line in the same scene, the role itself first).
    /// </summary>
    void SceneLoaded(Session s)
    {
        if (s.Account == null || s.Account.Role == null)
            return;
        Role me = s.Account.Role;
        World(me).TownSent = false;
        Send(s, 2, 2, SceneNpcs(me.SceneID));

        List<Role> here = new List<Role> { me };
        foreach (Account a in mAccounts.Values)
        {
            if (a != s.Account && a.Online && a.Role != null && a.Role.SceneID == me.SceneID)
                here.Add(a.Role);
        }
        Reply p = new Reply().Byte((byte)here.Count);
        foreach (Role r in here)
        {
            p.DWord(r.ManID).Str(r.Name).Word(r.TitleID).Word(0).Byte(0).Str(string.Empty).Float(r.X).Float(r.Z);
            p.Byte(1).Word(r.WarriorID).Byte(1).Byte(0);
        }
        Send(s, 2, NetMsgRegister.SUB_SCENE_PLAYER, p);
    }

    void Move(Session s, ref ByteArray buf)
    {
        float x = TPacket.GetBufToFloat(ref buf);
        float z = TPacket.GetBufToFloat(ref buf);
        if (s.Account == null || s.Account.Role == null)
            return;
        // a place in the training ground, reported before the town sent at its end was loaded
        if (!World(s.Account.Role).TownSent)
        {
            s.Account.Role.X = x;
            s.Account.Role.Z = z;
        }
        Send(s, 2, 6, null);
    }

    void ChangeScene(Session s, ref ByteArray buf)
    {
        ushort scene = TPacket.GetBufToWord(ref buf);
        float x = TPacket.GetBufToFloat(ref buf);
        float z = TPacket.GetBufToFloat(ref buf);
        if (s.Account == null || s.Account.Role == null)
            return;
        Role r = s.Account.Role;
        r.SceneID = scene;
        r.X = x;
        r.Z = z;
        Send(s, 2, 10, new Reply().Word(scene).Byte(1).Float(x).Float(z).DWord(0));
    }

    #endregion

    #region UI consume, role counts

    /// <summary>
    /// Prices and use counts of paid UI features: 10 gold (UI_PRICE_KIND) but the warriors' (UIPrice,
    /// UIPriceKind); the last field is the feature's uses today (UIUses), the money a coin draw gives (MidasDraws),
    /// the most resets a day of the collection rows (COLLECTION_RESETS).
    /// </summary>
    void UIQuery(Session s, ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        DateTime now = DateTime.Now;
        Reply r = new Reply().Byte(count);
        Role role = s.Account != null ? s.Account.Role : null;
        uint used;
        for (int i = 0; i < count; i++)
        {
            byte id = TPacket.GetBufToByte(ref buf);
            ushort universal = TPacket.GetBufToWord(ref buf);
            r.Byte(id).Word(universal).Byte(UIPriceKind(id)).DWord(UIPrice(role, id, universal));
            r.Byte((byte)(now.Year % 100)).Byte((byte)now.Month).Byte((byte)now.Day);
            r.Byte((byte)(now.Year % 100)).Byte((byte)now.Month).Byte((byte)now.Day);
            r.Byte(0).Double(0).DWord(IsMidasTouch((EUISell)id) ? MIDAS_MONEY * (uint)MidasDraws(role, id) : (EUISell)id == EUISell.CollectionSpend ? COLLECTION_RESETS
                : role != null && UIUses(role).TryGetValue(id, out used) ? used : 0);
        }
        Send(s, (byte)PacketCMDType.PCMD_TYPE_UI_USE_TIMES, (byte)PacketCMD.PCMD_UI_USE_TIMES, r);
    }

    const uint UI_PRICE = 10;
    const byte UI_PRICE_KIND = (byte)ItemSys.eItemValueKind.GoldMoney_1;

    /// <summary>
    /// Pays for a UI feature in the kind UIQuery reports: state 1 and the next price (the balance
    /// pushed, 003-002), or the generic failure when it is short.
    /// </summary>
    void UIUse(Session s, ref ByteArray buf)
    {
        byte id = TPacket.GetBufToByte(ref buf);
        ushort universal = TPacket.GetBufToWord(ref buf);
        Role role = s.Account != null ? s.Account.Role : null;
        Reply r = new Reply();
        uint price = UIPrice(role, id, universal);
        byte kind = UIPriceKind(id);
        if (role == null || Balance(role, kind) < price || !UseItemsFeature(s, role, id, universal, ref buf) || !UsePvpFeature(s, role, (EUISell)id, ref buf)
            || !UseSignInFeature(s, role, (EUISell)id)
            || !UseFormationFeature(s, role, (EUISell)id, ref buf) || !UseWarriorsFeature(s, role, (EUISell)id, universal, ref buf)
            || !UseTreasureFeature(s, role, (EUISell)id, universal) || !UseWorldFeature(s, role, (EUISell)id, ref buf)
            || !UseMidasTouch(s, role, (EUISell)id) || !UseGuildFeature(s, role, id))
        {
            r.Byte(255);
        }
        else
        {
            Pay(role, kind, price);
            uint used;
            UIUses(role).TryGetValue(id, out used);
            role.UIUses[id] = used + 1;
            SendValues(s, role, new[] { kind });
            SendMidasPrice(s, role, (EUISell)id);
            r.Byte(1).Byte(id).Word(universal).Byte(kind).DWord(UIPrice(role, id, universal));
        }
        Send(s, (byte)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_USE, r);
    }

    /// <summary>
    /// The role's uses of each paid UI feature this game day (UIQuery's count, zeroed at its reset date).
    /// </summary>
    static Dictionary<byte, uint> UIUses(Role role)
    {
        if (role.UIUsesDay != GameDay(DateTime.Now))
        {
            role.UIUses.Clear();
            role.UIUsesDay = GameDay(DateTime.Now);
        }
        return role.UIUses;
    }

    /// <summary>
    /// The asked role counts, from what the role has used (nothing yet unless counted here).
    /// </summary>
    void RoleCounts(Session s, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        byte count = TPacket.GetBufToByte(ref buf);
        Reply r = new Reply().Byte(count);
        for (int i = 0; i < count; i++)
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            r.Byte(idx);
            byte b; ushort w; uint d;
            switch ((ArchiveOption)sub)
            {
                case ArchiveOption.CSGetRoleCount:
                    r.Byte(role != null && role.ByteCounts.TryGetValue(idx, out b) ? b : (byte)0).Byte(CountMax(idx));
                    break;
                case ArchiveOption.CSGetRoleWordCount:
                    r.Word(role != null && role.WordCounts.TryGetValue(idx, out w) ? w : (ushort)0);
                    break;
                case ArchiveOption.CSGetRoleDWordCount:
                    r.DWord(role != null && role.DWordCounts.TryGetValue(idx, out d) ? d : 0u);
                    break;
                default:
                    r.Double(role != null && role.TimeCounts.ContainsKey(idx) ? role.TimeCounts[idx] : 0);
                    break;
            }
        }
        Send(s, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, sub, r);
    }

    const byte DAILY_MAX = 5;

    /// <summary>
    /// The most a byte count reaches in a day: the trainings' PRACTICE_MAX, else DAILY_MAX.
    /// </summary>
    static byte CountMax(byte idx) => idx == PRACTICE_COUNT ? PRACTICE_MAX : DAILY_MAX;

    #endregion

    #region jail, achievements, formation, mail

    /// <summary>
    /// 003-050 the jail rooms: one room open and no prisoner taken here. 003-051 letting a
    /// prisoner go: there is none to let go.
    /// </summary>
    void Jail(Session s, byte sub, ref ByteArray buf)
    {
        if (sub == 50)
        {
            Send(s, 3, 50, new Reply().Byte(1).Byte(0));
            return;
        }
        byte idx = TPacket.GetBufToByte(ref buf);
        Send(s, 3, 51, new Reply().Byte(idx).Byte(0));
    }

    /// <summary>
    /// 004-016 an achievement reached is kept (the level ones the server reaches itself,
    /// ReachLevelArchs); 004-015 its prize (the Achievement row's ItemID, a
    /// PrizeType) is taken once, only when it was reached: the bag's slots and the values it gave
    /// come first (GiveRewards), then the answer [word id][byte 1 taken][word lv][dword exp][dword
    /// money] (the role's growth, read as other prizes' answers are); 004-118 the title worn (any, 0 none) is echoed.
    /// At every entry ArchEnter pushes the flags of those reached and taken (015-040).
    /// </summary>
    void Achievement(Session s, byte sub, ref ByteArray buf)
    {
        Role role = s.Account != null ? s.Account.Role : null;
        ushort id = TPacket.GetBufToWord(ref buf);
        switch (sub)
        {
            case 16:
                byte reached = 0;
                if (role != null && id != 0)
                {
                    role.ArchReached.Add(id);
                    reached = 1;
                }
                Send(s, 4, 16, new Reply().Word(id).Byte(reached));
                break;
            case 15:
                sAchievement arch = Array.Find(Archs, x => x.ID == id);
                bool ok = role != null && arch.ID != 0 && role.ArchReached.Contains(id) && role.ArchTaken.Add(id);
                if (ok)
                    GivePrize(s, role, arch.ItemID, 1, new List<sPrizeReward>());
                Reply r = new Reply().Word(id).Byte((byte)(ok ? 1 : 0));
                if (role != null)
                    RoleGrowth(r, role);   // as other prizes' answers end
                Send(s, 4, 15, r);
                break;
            default:
                if (role != null)
                    role.TitleID = id;
                Send(s, 4, 118, new Reply().Word(id));
                break;
        }
    }

    sAchievement[] mArchs;

    sAchievement[] Archs
    {
        get { return mArchs ?? (mArchs = StructReader.ReadsAchievementArray(Table("Achievement"))); }
    }

    /// <summary>
    /// The role's level rose: each level achievement (LvCheck, level r1) it now meets is reached and
    /// told as 004-016's yes, when the role is on line.
    /// </summary>
    void ReachLevelArchs(Role role)
    {
        foreach (sAchievement arch in Archs.Where(x => x.condition == (byte)ArchSys.EArchType.LvCheck && role.Lv >= x.r1))
            if (role.ArchReached.Add(arch.ID))
                SendTo(role.ManID, 4, 16, new Reply().Word(arch.ID).Byte(1));
    }

    /// <summary>
    /// The flags of the achievements the role reached (archFlag) and whose prize it took (addFlag),
    /// as 015-040: the client drops its flags at the new-hand part's end and reports a reached one
    /// only once a session; then the title worn (004-118, 0 none).
    /// </summary>
    void ArchEnter(Session s)
    {
        Role r = s.Account.Role;
        SendActFlags(s, Archs.Where(x => r.ArchReached.Contains(x.ID)).Select(x => x.archFlag)
            .Concat(Archs.Where(x => r.ArchTaken.Contains(x.ID)).Select(x => x.addFlag)).Where(f => f != 0).ToList());
        Send(s, 4, 118, new Reply().Word(r.TitleID));
    }

    #endregion
}
