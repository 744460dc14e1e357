using System;
using System.Collections.Generic;
using UnityEngine;
using MyIails;
using NetProto;

/// <summary>
/// The table of what the client does with each server message, filled into
/// GSocket.Cmds.NetMsgProcs by GSocket.Initialization, and the decoders of the replies whose
/// systems have no reading method of their own. A reply carries the numbers of its request
/// (001-071 is answered by 001-071); messages the server sends unasked have numbers of their own,
/// listed below. Every payload is read in the order the server writes it.
/// </summary>
public static partial class NetMsgRegister
{
    delegate void TBufProc(ref ByteArray buf);

    // Messages the server sends unasked.
    public const byte MSG_ACCOUNT = 1;
    public const byte SUB_ROLE_DATA = 73;           // 001-073 the role, its warriors, bag and place
    public const byte SUB_FIX_PLAYER = 74;          // 001-074 the role's data reset as it enters
    public const byte MSG_SCENE = 2;
    public const byte SUB_SCENE_PLAYER = 3;         // 002-003 the players in the scene
    public const byte SUB_COLLECTION_ALL = 61;      // 003-061 all collection counts
    public const byte SUB_COLLECTION_COUNT = 62;    // 003-062 one collection count
    public const byte MSG_MAGICBOX_TREASURE = 110;  // 110-010 the magic box's prizes
    public const byte MSG_ARCHIVE_ALL = 17;         // 017-ArchiveOption every role count of that width

    public static void Register(TNetMessageProc[,] procs)
    {
        // 001 account
        Buf(procs, 1, 50, Rec_ServerActLv);
        Buf(procs, 1, 71, Rec_Login);
        Buf(procs, 1, 72, Rec_CreateRole);
        Buf(procs, 1, SUB_FIX_PLAYER, Rec_FixPlayer);
        Buf(procs, 1, SUB_ROLE_DATA, Rec_RoleData);
        Buf(procs, 1, 80, Rec_QuickAccount);
        Buf(procs, 1, 86, Rec_EnterGame);

        // 002 scene
        Buf(procs, 2, 2, Rec_SceneNpc);
        Buf(procs, 2, SUB_SCENE_PLAYER, Rec_ScenePlayer);
        Buf(procs, 2, 6, Rec_Move);
        Buf(procs, 2, 10, Rec_ChangeScene);

        // 003 warriors
        procs[3, (byte)NetSubMsgType.CSMSG_WARRIORCARD] = Rec_WarriorCard;
        Buf(procs, 3, 60, (ref ByteArray b) => Singleton<CollectionSys>.Inst.Protocol_Rec(ref b));
        Buf(procs, 3, SUB_COLLECTION_ALL, (ref ByteArray b) => Singleton<CollectionSys>.Inst.Protocol_AllCount(ref b));
        Buf(procs, 3, SUB_COLLECTION_COUNT, (ref ByteArray b) => Singleton<CollectionSys>.Inst.Protocol_Count(ref b));
        Buf(procs, 3, 50, (ref ByteArray b) => Singleton<JailSys>.Inst.Protocol_RecRooms(ref b));
        Buf(procs, 3, 51, (ref ByteArray b) => Singleton<JailSys>.Inst.Protocol_RecRelease(ref b));

        // 004 role
        Buf(procs, 4, 23, (ref ByteArray b) => Singleton<ChangeSkillSys>.Inst.Protocol_RecSkillUp(ref b));
        Buf(procs, 4, 24, (ref ByteArray b) => Singleton<ChangeSkillSys>.Inst.Protocol_RecSkillChange(ref b));
        Buf(procs, 4, 25, (ref ByteArray b) => Singleton<ChangeSkillSys>.Inst.Protocol_RecSkillLv(ref b));
        Buf(procs, 4, 15, (ref ByteArray b) => { Singleton<ArchSys>.Inst.Protocol_RecTakePrize(ref b); ReadRoleGrowth(ref b); });
        Buf(procs, 4, 16, (ref ByteArray b) => Singleton<ArchSys>.Inst.Protocol_RecReached(ref b));
        Buf(procs, 4, 20, (ref ByteArray b) => Singleton<FormationSys>.Inst.Protocol_RecFormation(ref b));
        Buf(procs, 4, 40, (ref ByteArray b) => Singleton<MagicBoxSys>.Inst.Protocol_Rec(ref b));
        Buf(procs, 4, 118, (ref ByteArray b) => Singleton<ArchSys>.Inst.Protocol_RecTitle(ref b));
        procs[MSG_MAGICBOX_TREASURE, 10] = (ref TNetMsg m) => Singleton<MagicBoxSys>.Inst.OnReceiveTreasure(new TPacket(m.Value));

        // 008 mail
        Buf(procs, 8, 11, (ref ByteArray b) => Singleton<MailSys>.Inst.Protocol_Rec(ref b));

        // 028 serial number
        Buf(procs, MSG_C_W.SerialNumber, MSG_W_C.SerialNumber_ChangePrize, Rec_SerialNumber);

        // paid UI features, vip
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_USE, (ref ByteArray b) => Singleton<UIConsumeSys>.Inst.Protocol_RecUIConsumer(ref b));
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_UI_USE_TIMES, (byte)PacketCMD.PCMD_UI_USE_TIMES, (ref ByteArray b) => Singleton<UIConsumeSys>.Inst.Protocol_RecUIQuery(ref b));
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_UI_USE, (byte)PacketCMD.PCMD_UPDATE_MONEY, (ref ByteArray b) => Singleton<UIConsumeSys>.Inst.Protocol_RecUpdateMoney(ref b));
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_OTHER, (byte)PacketCMD.PCMD_OTHER_VIP_RANGE, (ref ByteArray b) => Singleton<VipSys>.Inst.Protocol_RecVipRange(ref b));
        Buf(procs, (byte)PacketCMDType.PCMD_TYPE_OTHER, (byte)PacketCMD.PCMD_OTHER_VIP_FLAG, (ref ByteArray b) => Singleton<VipSys>.Inst.Protocol_RecVipFlag(ref b));

        // 015 activities: 015-001 answers both queries (all, and one by 015-002); 015-002 from the
        // server is the activity data it rewrote.
        Buf(procs, 15, 1, (ref ByteArray b) => Singleton<ActiveSys>.Inst.Protocol_RecQueryActive(ref b));
        GSocket.SetReplyOf(15, 1, 15, 2);
        Buf(procs, 15, 2, (ref ByteArray b) => Singleton<ActiveSys>.Inst.Protocol_RecSetActInfo(ref b));
        Buf(procs, 15, 3, (ref ByteArray b) => Singleton<ActiveSys>.Inst.Protocol_RecPlayActive(ref b));
        Buf(procs, 15, 4, (ref ByteArray b) => Singleton<ActiveSys>.Inst.Protocol_RecTakeActivePrize(ref b));

        // role counts asked for, and all of them at login
        Buf(procs, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)ArchiveOption.CSGetRoleCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecRoleCounts(ref b));
        Buf(procs, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)ArchiveOption.CSGetRoleWordCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecRoleWordCounts(ref b));
        Buf(procs, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)ArchiveOption.CSGetRoleDWordCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecRoleDWordCounts(ref b));
        Buf(procs, (byte)NetProto.ProtoType.PTYPE_ARCHIVE_GETONE, (byte)ArchiveOption.CSGetRoleTimeCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecRoleTimeCounts(ref b));
        Buf(procs, MSG_ARCHIVE_ALL, (byte)ArchiveOption.CSGetRoleCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecAllRoleCount(ref b));
        Buf(procs, MSG_ARCHIVE_ALL, (byte)ArchiveOption.CSGetRoleWordCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecAllRoleWordCount(ref b));
        Buf(procs, MSG_ARCHIVE_ALL, (byte)ArchiveOption.CSGetRoleDWordCount, (ref ByteArray b) => Singleton<RoleCountSys>.Inst.Protocol_RecAllRoleDWordCount(ref b));
        RegisterShop(procs);
        RegisterPlay(procs);
        RegisterSocial(procs);
        RegisterItems(procs);
        RegisterWorld(procs);
        RegisterActive(procs);
        RegisterWarriors(procs);
        RegisterPvp(procs);
        RegisterFormation(procs);
        RegisterEvents(procs);
        RegisterDebug(procs);
        RegisterPurchase(procs);
    }

    static void Buf(TNetMessageProc[,] procs, byte msgNo, byte subNo, TBufProc proc)
    {
        procs[msgNo, subNo] = (ref TNetMsg m) => proc(ref m.Value);
    }

    #region 001 account

    /// <summary>
    /// 001-050: [word] the account's level on the server being scanned; the scan moves on.
    /// </summary>
    static void Rec_ServerActLv(ref ByteArray buf)
    {
        ushort actlv = TPacket.GetBufToWord(ref buf);
        Singleton<LoginManager>.Inst.GetNextActLv(actlv);
    }

    /// <summary>
    /// 001-071: [byte] 1 logged in with a role (001-073 and 002-010 follow), 2 logged in without a
    /// role (the create-role screen opens), 3 wrong account or password, 4 wrong version.
    /// </summary>
    static void Rec_Login(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        switch (result)
        {
            case 1:
                break;
            case 2:
                MonoSingleton<UGUIManager>.Inst.CloseUI(101);
                MonoSingleton<UGUIManager>.Inst.OpenUI(102);
                break;
            case 4:
                LoginFailed();
                RMS.GameVersionError();
                break;
            default:
                LoginFailed();
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, GText.Get(28072));//帳號或密碼不合法
                break;
        }
    }

    static void LoginFailed()
    {
        Singleton<LoginManager>.Inst.LoginFlag = false;
        Singleton<LoginManager>.Inst.isGetQuickLoginAcc = false;
        GSocket.Disconnect(true);
    }

    /// <summary>
    /// 001-080: [string account][string password] made for a quick login; saved like a typed
    /// one. The 001-071 reply follows.
    /// </summary>
    static void Rec_QuickAccount(ref ByteArray buf)
    {
        string acc = TPacket.GetBufToStr(ref buf);
        string pwd = TPacket.GetBufToStr(ref buf);
        Singleton<LoginManager>.Inst.GetQuickAccountStr(acc, pwd);
        Singleton<SettingSys>.Inst.SaveAccount(acc, pwd);
    }

    /// <summary>
    /// 001-072: [byte] 1 the role is made, else why not (2 name taken, 3 already has a role, 4 bad
    /// name or choice).
    /// </summary>
    static void Rec_CreateRole(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result != 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip_Mini, string.Format(GText.Get(980073), result));
        }
    }

    /// <summary>
    /// 001-086: [byte] 1 the role enters the game (001-073 and 002-010 follow), 0 there is no role
    /// to enter with.
    /// </summary>
    static void Rec_EnterGame(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        if (result == 0)
            D.warn("Enter game refused: no role");
    }

    /// <summary>
    /// 001-074: [byte week][byte month] sent as the role enters, before 001-073: the day's reset of
    /// the role's data (and the week's, the month's when they turned since the last entry).
    /// </summary>
    static void Rec_FixPlayer(ref ByteArray buf)
    {
        bool week = TPacket.GetBufToByte(ref buf) != 0;
        bool month = TPacket.GetBufToByte(ref buf) != 0;
        Singleton<GPlayerData>.Inst.Fix_PlayerData(week, month);
    }

    /// <summary>
    /// 001-073: the role (sLoginType's fields in order), the server time, the warriors, the bag
    /// size, where the role stands and its opened functions. The login is complete once it is read.
    /// </summary>
    static void Rec_RoleData(ref ByteArray buf)
    {
        sLoginType role = new sLoginType();
        role.ManID = TPacket.GetBufToDWord(ref buf);
        role.Account = TPacket.GetBufToStr(ref buf);
        role.Name = TPacket.GetBufToStr(ref buf);
        role.FBBindId = TPacket.GetBufToStr(ref buf);
        role.Sex = TPacket.GetBufToByte(ref buf);
        role.Arms = TPacket.GetBufToByte(ref buf);
        role.Vip.Lv = TPacket.GetBufToByte(ref buf);
        role.Vip.Exp = TPacket.GetBufToDWord(ref buf);
        role.TotalCashAdd = TPacket.GetBufToByte(ref buf);
        role.Money = TPacket.GetBufToDWord(ref buf);
        role.GoldMoney = TPacket.GetBufToDWord(ref buf);
        role.FakeMoney = TPacket.GetBufToDWord(ref buf);
        role.Bonus = TPacket.GetBufToDWord(ref buf);
        role.GrowItemValue = TPacket.GetBufToDWord(ref buf);
        role.ExpPool = TPacket.GetBufToDWord(ref buf);
        role.PKCoin = TPacket.GetBufToDWord(ref buf);
        role.HonorCoin = TPacket.GetBufToDWord(ref buf);
        role.ActivityCoin = TPacket.GetBufToDWord(ref buf);
        role.SoulStone = TPacket.GetBufToDWord(ref buf);
        role.SkillPoint = TPacket.GetBufToDWord(ref buf);
        role.GuildID = TPacket.GetBufToWord(ref buf);
        role.GuildKind = TPacket.GetBufToByte(ref buf);
        role.GuildMoney = TPacket.GetBufToDWord(ref buf);
        role.CampValue = TPacket.GetBufToDWord(ref buf);
        role.GuildWarValue = TPacket.GetBufToDWord(ref buf);
        role.KillNum = TPacket.GetBufToWord(ref buf);

        // [double] server time (OLE automation date)
        Singleton<GData>.Inst.SetServerTime(DateTime.FromOADate(TPacket.GetBufToDouble(ref buf)));

        // [word] warrior slots, [byte] count, then each: [byte idx][word id][byte state][byte rank]
        // [word lv][dword exp]
        GPlayerData player = Singleton<GPlayerData>.Inst;
        player.WarriorNum = TPacket.GetBufToWord(ref buf);
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            byte idx = TPacket.GetBufToByte(ref buf);
            sSaveMan man = new sSaveMan(true);
            man.ID = TPacket.GetBufToWord(ref buf);
            man.State = TPacket.GetBufToByte(ref buf);
            man.Rank = TPacket.GetBufToByte(ref buf);
            man.Level.Lv = TPacket.GetBufToWord(ref buf);
            man.Level.Exp = TPacket.GetBufToDWord(ref buf);
            player.SetWarrior(idx, man, false);
        }

        // [word] bag slots
        player.InitBag(TPacket.GetBufToWord(ref buf));

        // [word scene][float x][float z]
        player.LocalSceneID = TPacket.GetBufToWord(ref buf);
        float x = TPacket.GetBufToFloat(ref buf);
        float z = TPacket.GetBufToFloat(ref buf);
        player.Position = new Vector3(x, 0f, z);

        // [8 bytes] the functions the role has opened (GPlayerData.FunctionLock, bit n = function n)
        for (int i = 0; i < player.FunctionLock.Length; i++)
            player.FunctionLock[i] = TPacket.GetBufToByte(ref buf);

        Singleton<LoginManager>.Inst.LoginSuccess(role);
        MonoSingleton<UGUIManager>.Inst.CloseUI(101);
        MonoSingleton<UGUIManager>.Inst.CloseUI(102);
        // The main screen becomes the first page: the scene change that follows (002-010) returns
        // to it (SceneSys.ExitScene) and shows the HUD when loaded.
        MonoSingleton<UGUIManager>.Inst.NextPage(2);
    }

    #endregion

    #region 002 scene

    /// <summary>
    /// 002-010: [word scene][byte branch][float x][float z][dword face x1000] the scene the role is
    /// in now; the client loads it (and tells the server with 002-002 when done).
    /// </summary>
    static void Rec_ChangeScene(ref ByteArray buf)
    {
        ushort sceneID = TPacket.GetBufToWord(ref buf);
        byte branch = TPacket.GetBufToByte(ref buf);
        float x = TPacket.GetBufToFloat(ref buf);
        float z = TPacket.GetBufToFloat(ref buf);
        uint face = TPacket.GetBufToDWord(ref buf);

        // The role leaves the scene it was in: a path-finding there ends, and the next scene's
        // entry runs once again (GPlayerData.EnterScene).
        Singleton<GPlayerData>.Inst.ExitScene();
        Singleton<GPlayerData>.Inst.LocalSceneID = sceneID;
        Singleton<GPlayerData>.Inst.Position = new Vector3(x, 0f, z);
        CoroutineMgr.StartCoroutineEx(MonoSingleton<SceneSys>.Inst.ChangeScene(sceneID, branch, x, z, face));
    }

    /// <summary>
    /// 002-006: (empty) the server took the move; the next one may be sent.
    /// </summary>
    static void Rec_Move(ref ByteArray buf)
    {
        Singleton<GPlayerData>.Inst.isMoveLock = false;
    }

    /// <summary>
    /// 002-002: [word count] then each scene NPC (sSceneNpc) of the scene just loaded.
    /// </summary>
    static void Rec_SceneNpc(ref ByteArray buf)
    {
        ushort count = TPacket.GetBufToWord(ref buf);
        List<sSceneNpc> npcs = new List<sSceneNpc>(count);
        sSceneNpc npc = new sSceneNpc();
        for (int i = 0; i < count; i++)
        {
            if (!TPacket.GetBufToType(ref buf, ref npc))
                break;
            npcs.Add(npc);
        }
        // NpcManager announces the NPCs built (EnterScene) once their models are made.
        MonoSingleton<NpcManager>.Inst.AddNpc(npcs.ToArray());
    }

    /// <summary>
    /// 002-003: [byte count] then each player in the scene, the role itself among them:
    /// [dword manID][string name][word title][word guildID][byte guildKind][string guildName]
    /// [float x][float z][byte n] and n times [word warriorID][byte evoLv][byte equipLv].
    /// </summary>
    static void Rec_ScenePlayer(ref ByteArray buf)
    {
        byte count = TPacket.GetBufToByte(ref buf);
        for (int i = 0; i < count; i++)
        {
            sSceneMan man = new sSceneMan();
            man.ManID = TPacket.GetBufToDWord(ref buf);
            man.Name = TPacket.GetBufToStr(ref buf);
            man.TitleID = TPacket.GetBufToWord(ref buf);
            man.GuildID = TPacket.GetBufToWord(ref buf);
            man.GuildKind = TPacket.GetBufToByte(ref buf);
            man.GuildName = TPacket.GetBufToStr(ref buf);
            man.X = TPacket.GetBufToFloat(ref buf);
            man.Z = TPacket.GetBufToFloat(ref buf);
            byte n = TPacket.GetBufToByte(ref buf);
            man.WarriorAppearance = new sWarriorAppearanceData[n];
            for (int j = 0; j < n; j++)
            {
                man.WarriorAppearance[j].WarriorID = TPacket.GetBufToWord(ref buf);
                man.WarriorAppearance[j].EvoLv = TPacket.GetBufToByte(ref buf);
                man.WarriorAppearance[j].EquipLv = TPacket.GetBufToByte(ref buf);
            }
            MonoSingleton<PlayerManager>.Inst.AddPlayer(man);
        }
        Singleton<NotifyManager>.Inst.Notify(ESceneStatus.FinishLoadingPlayer);
    }

    #endregion

    #region 003 warriors

    /// <summary>
    /// 003-050: [byte eCmd] then the fields of that command; a reply carries the command of its
    /// request.
    /// </summary>
    static void Rec_WarriorCard(ref TNetMsg Msg)
    {
        CardSys card = Singleton<CardSys>.Inst;
        switch ((eCmd)TPacket.GetBufToByte(ref Msg.Value))
        {
            case eCmd.eRec_NewCard: Rec_NewCard(ref Msg); break;
            case eCmd.eSend_EatCard: card.RecMsg_002(ref Msg); break;
            case eCmd.eSend_CardCombin: card.RecMsg_003(ref Msg); break;
            case eCmd.eRec_CombinOpen: card.RecMsg_004(ref Msg); break;
            case eCmd.eRec_Error: card.RcsMsg_255(ref Msg); break;
        }
    }

    #endregion

    #region 028 serial number

    const uint TEXT_SERIAL_UNKNOWN = 992003;
    const uint TEXT_SERIAL_USED = 992004;
    const uint TEXT_BAG_FULL = 28097;

    /// <summary>
    /// 028-001 (SerialNumberInputSys.ChangePrize): [byte result][word prize row] and the role's growth
    /// (ReadRoleGrowth): 1 the code's prize was given (the bag's slots and values came before; each
    /// reward is told), 2 no such code, 3 the role has used it, 4 the bag can't take it.
    /// </summary>
    static void Rec_SerialNumber(ref ByteArray buf)
    {
        byte result = TPacket.GetBufToByte(ref buf);
        ushort prize = TPacket.GetBufToWord(ref buf);
        ReadRoleGrowth(ref buf);
        switch (result)
        {
            case 1:
                GFunction.GetPrizeShowMessage(Singleton<GData>.Inst.GetPrize(prize).Reward, true);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(TEXT_SERIAL_USED));
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(TEXT_BAG_FULL));
                break;
            default:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Isolate, GText.Get(TEXT_SERIAL_UNKNOWN));
                break;
        }
    }

    #endregion
}
