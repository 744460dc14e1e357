/*
 * Runs the client side of login: connecting to a game server, sending login, quick-login,
 * create-role and logout packets, and tearing down every client system when the connection goes
 * offline. DoLogin, DoFBLogin and DoQuickLogin each connect through DoConnect and then wait for
 * RMSGlobal.CheckSameDataVersion. Only then does the matching Act method set LoginFlag and
 * GSocket.ProtocalFlag and send its packet, and either flag makes later login attempts return
 * early. A separate flow, CheckAllServerActLv, connects to each listed server in turn to ask for
 * one value per server, and keeps the results in mServerActLv.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

public class LoginManager : Singleton<LoginManager>
{
    const int SERVER_PORT = 15800;
    public string mNomalAcc = string.Empty;
    public string mNomalPwd = string.Empty;

    public bool IsLogin { get; set; }

    public bool isGetQuickLoginAcc { get; set; }

    public bool LoginFlag { get; set; }

    int mGetServerIdx = -1;
    int mServerCount = -1;

    byte[] mActServerLvAy;
    ushort[] mServerActLv;
    Action mCheckServerActLvEnd;

    public bool CheckFB()
    {
        if (Singleton<GPlayerData>.Inst.LastLoginKind == EAccount.Facebook)
        {
            return true;
        }
        return false;
    }

    public bool CheckLastAccAndPassWord()
    {
        if (string.IsNullOrEmpty(Singleton<GPlayerData>.Inst.LastAccount) || string.IsNullOrEmpty(Singleton<GPlayerData>.Inst.LastPassWord))
        {
            return false;
        }
        return true;
    }

    void PolicyServer(string ip, int port, bool testconnect = false, Action<bool> callback = null)
    {
        GSocket.Connect(ip, port, testconnect, callback);
    }

    /// <summary>
    /// Yields one frame before connecting. It returns without connecting or calling success when
    /// success is null, or when no ip is given and no last server IP is stored; the caller then
    /// gets no reply at all.
    /// </summary>
    public IEnumerator DoConnect(Action<bool> success, string ip = "")
    {
        if (success == null)
        {
            yield break;
        }

        IsLogin = false;
        if (string.IsNullOrEmpty(ip))
        {
            if (string.IsNullOrEmpty(Singleton<GPlayerData>.Inst.LastServerIP))
            {
                yield break;
            }
            ip = Singleton<GPlayerData>.Inst.LastServerIP;
        }

        yield return null;
        PolicyServer(ip, SERVER_PORT, false, success);
    }

    /// <summary>
    /// The typed account is saved through SettingSys before the login packet goes out.
    /// </summary>
    void ActNomalLogin()
    {
        LoginFlag = true;
        Singleton<SettingSys>.Inst.SaveAccount(mNomalAcc, mNomalPwd);
        SendLogin(0, mNomalAcc, mNomalPwd);
        GSocket.ProtocalFlag = true;
    }

    void ActQuickLogin()
    {
        LoginFlag = true;
        SendQuickLogin();
        GSocket.ProtocalFlag = true;
    }

    void ActFBLogin()
    {
        LoginFlag = true;
        SendLogin(1, mNomalAcc, mNomalPwd, CheckHaveFBAccout());
        GSocket.ProtocalFlag = true;
    }
    #region FB add

    /// <summary>
    /// Returns true only when no saved account key starts with the current account. If an account
    /// is already stored under that prefix, the login sends false.
    /// </summary>
    bool CheckHaveFBAccout()
    {
        string[] accouts = Singleton<SettingSys>.Inst.AccountsDic().Keys.ToArray();
        for (int i = 0; i < accouts.Length; i++)
        {
            if (accouts[i].StartsWith(mNomalAcc)) return false;
        }
        return true;
    }
    #endregion
    /// <summary>
    /// Ignored while LoginFlag or GSocket.ProtocalFlag is set, or when either string is empty. The
    /// credentials are stored before connecting because ActNomalLogin reads them later, once the
    /// version check passes.
    /// </summary>
    public void DoLogin(string acc, string pwd)
    {
        if (LoginFlag) return;

        if (GSocket.ProtocalFlag) return;
        if (string.IsNullOrEmpty(acc) || string.IsNullOrEmpty(pwd)) return;

        mNomalAcc = acc;
        mNomalPwd = pwd;

        CoroutineMgr.StartCoroutineEx(DoConnect(isconnect =>
        {
            if (isconnect)
            {
                CoroutineMgr.StartCoroutineEx(RMSGlobal.CheckSameDataVersion(ActNomalLogin));
            }
        }));
    }
    public void DoFBLogin(string acc, string pwd)
    {
        if (LoginFlag) return;

        if (GSocket.ProtocalFlag) return;
        if (string.IsNullOrEmpty(acc) || string.IsNullOrEmpty(pwd)) return;

        mNomalAcc = acc;
        mNomalPwd = pwd;

        CoroutineMgr.StartCoroutineEx(DoConnect(isconnect =>
        {
            if (isconnect)
            {
                CoroutineMgr.StartCoroutineEx(RMSGlobal.CheckSameDataVersion(ActFBLogin));
            }
        }));
    }

    /// <summary>
    /// Unlike the other two entries it takes no credentials, and it marks isGetQuickLoginAcc at
    /// once, before the connection is even tried.
    /// </summary>
    public void DoQuickLogin()
    {
        if (LoginFlag) return;

        if (GSocket.ProtocalFlag) return;
        isGetQuickLoginAcc = true;

        CoroutineMgr.StartCoroutineEx(DoConnect(isconnect =>
        {
            if (isconnect)
            {
                CoroutineMgr.StartCoroutineEx(RMSGlobal.CheckSameDataVersion(ActQuickLogin));
            }
        }));
    }

    /// <summary>
    /// With clearall false, only the login state and typed credentials are reset; the scan text,
    /// the per-server values and the Facebook session survive. Clearing mGetAct lets the next
    /// CheckAllServerActLv call scan again.
    /// </summary>
    public void DoLogout(bool clearall = true)
    {
        IsLogin = false;
        isGetQuickLoginAcc = false;
        LoginFlag = false;
        mNomalAcc = string.Empty;
        mNomalPwd = string.Empty;
        if (clearall)
        {
            mGetAct = string.Empty;
            if (mServerActLv != null)
            {
                Array.Clear(mServerActLv, 0, mServerActLv.Length);
            }
            if (Singleton<FBManager>.Inst.isLogin())
            {
                Singleton<FBManager>.Inst.LogOut();
            }
        }
    }

    public void LoginSuccess(sLoginType role)
    {
        IsLogin = true;
        Singleton<GPlayerData>.Inst.Role = role;
        Singleton<GPlayerData>.Inst.InitRole();
    }

    /// <summary>
    /// SendLogout must come before GPlayerData.Clear, since it reads ManID from the player data.
    /// LoadingSys.Clear at the end drops all busy entries and closes UILock.
    /// </summary>
    void OffLineDo()
    {
        Singleton<SettingSys>.Inst.isSend001_080 = false;
        Singleton<SettingSys>.Inst.bindSuccess = false;
        SendLogout();
        // The login flag and account go as at a logout from UI101, so the next login is sent.
        DoLogout(false);

        CoroutineMgr.StopAllCoroutineEx();
        MonoSingleton<UGUIManager>.Inst.ReturnToLogoin();
        MonoSingleton<MultimediaSys>.Inst.PlayAudio(1);
        Singleton<GPlayerData>.Inst.Clear();
        Singleton<RoleCountSys>.Inst.Clear();
        Singleton<UIConsumeSys>.Inst.Clear();
        MonoSingleton<SceneSys>.Inst.ResetFirstTimeEnterScene();
        Singleton<FriendsSys>.Inst.Clear();
        Singleton<MailSys>.Inst.Clear();
        Singleton<ArchSys>.Inst.Clear();
        Singleton<DailyEventSys>.Inst.Clear();
        MonoSingleton<BattleSys>.Inst.OffLine();
        Singleton<TeamMemberSys>.Inst.Clear();
        Singleton<PowerSys>.Inst.Clear();

        Singleton<MagicBoxSys>.Inst.Clear();
        Singleton<MeltingSys>.Inst.Clear();
        Singleton<BagSys>.Inst.ClearWarriorEquipData();
        Singleton<ItemSys>.Inst.Clear();
        Singleton<StoreSys>.Inst.Clear();
        Singleton<AuctionSys>.Inst.ClearAllLaunchDatAy();
        Singleton<AuctionSys>.Inst.ClearAucionDataList();
        Singleton<TeachSys>.Inst.ClearTeach(true, false);
        Singleton<LvUpGuideSys>.Inst.Clear();
        Singleton<PubSys>.Inst.Clear();

        Singleton<ChatRoomSys>.Inst.Clear();
        MonoSingleton<CreateSceneSys>.Inst.Clear();
        Singleton<BufSys>.Inst.Clear();
        Singleton<JailSys>.Inst.Clear();
        Singleton<CashFlowManager>.Inst.Clear();
        Singleton<FormationSys>.Inst.Clear();

        Singleton<FactionSys>.Inst.Clear();
        Singleton<FactionActivitySys>.Inst.Clear();

        Singleton<ChangeSkillSys>.Inst.Clear();
        Singleton<CardSys>.Inst.Clear();

        Singleton<FeedBoBoSys>.Inst.Clear();
        Singleton<PurchaseSys>.Inst.Clear();

        Singleton<CelebrationActiveSys>.Inst.Clear();
        Singleton<ChapterLevelSys>.Inst.Clear();
        Singleton<AttackCitySys>.Inst.Clear();
        Singleton<CelebrationEventSys>.Inst.Clear();
        Singleton<BingoSys>.Inst.Clear();


        Singleton<LoadingSys>.Inst.Clear();

    }

    /// <summary>
    /// IsLogin drops at once, but the teardown in OffLineDo waits until ChangeScene(0, 0) has
    /// completed.
    /// </summary>
    public IEnumerator DoOffLine()
    {
        IsLogin = false;

        yield return CoroutineMgr.StartCoroutineEx(MonoSingleton<SceneSys>.Inst.ChangeScene(0, 0)).coroutine;

        OffLineDo();
    }

    /// <summary>
    /// Does nothing while ProtocalFlag is set. It sends two messages back to back: 1-72 with name,
    /// sex and arms, then 1-86 with a single byte 1. Only after both does it set the flag.
    /// </summary>
    public void SendCreateRole(string name, byte sex, byte arms)
    {
        if (GSocket.ProtocalFlag) return;
        TPacket.PushString(name);
        TPacket.PushByte(sex);
        TPacket.PushByte(arms);
        GSocket.SendMsg(1, 72);

        TPacket.PushByte(1);//trueOk,falseCancel
        GSocket.SendMsg(1, 86);
        GSocket.ProtocalFlag = true;

    }

    /// <summary>
    /// Packet order is the release version as a dword, the platform byte, loginType, account,
    /// password, then one trailing byte. That byte is the Inquire flag for loginType 1 and a fixed
    /// 1 otherwise.
    /// </summary>
    void SendLogin(byte loginType, string acc, string pwd, bool Inquire = false)
    {
        TPacket.PushDWord(Convert.ToInt32(GConst.ReleaseVersion));
        TPacket.PushByte(Convert.ToByte(GConst.GAME_PLAYFORM));
        TPacket.PushByte(loginType);
        TPacket.PushString(acc);
        TPacket.PushString(pwd);

        if (loginType == 1)
        {
            TPacket.PushByte(Convert.ToByte(Inquire));
        }
        else
        {
            TPacket.PushByte(1);//trueOk,falseCancel
        }

        GSocket.SendMsg(1, 71);
    }

    void SendQuickLogin()
    {
        TPacket.PushDWord(Convert.ToInt32(GConst.ReleaseVersion));
        TPacket.PushByte(Convert.ToByte(GConst.GAME_PLAYFORM));
        GSocket.SendMsg(1, 80);
    }

    /// <summary>
    /// Disconnects right after sending, with Clear set to false, unlike the Clear true used between
    /// servers in GetNextActLv.
    /// </summary>
    void SendLogout()
    {
        TPacket.PushDWord(Singleton<GPlayerData>.Inst.ManID);
        GSocket.SendMsg(1, 9);     // 001-009
        GSocket.Disconnect(Clear: false);
    }

    public void GetQuickAccountStr(string acc, string pw)
    {
        mNomalAcc = acc;
        mNomalPwd = pw;
        isGetQuickLoginAcc = true;
    }

    public void DoTakePhoto()
    {
        PhotoSys.SaveCaptureScreenshot();
    }

    /// <summary>
    /// True when every character is an ASCII letter, a digit or ©, and an empty string passes too.
    /// IsNumandOnlyEG is the same test without ©.
    /// </summary>
    public bool IsNumandEG(string word)
    {
        return !Regex.IsMatch(word, @"[^A-Za-z0-9©]");
    }
    public bool IsNumandOnlyEG(string word)
    {
        return !Regex.IsMatch(word, @"[^a-zA-Z0-9]");
    }

    #region CheckAllServerActLv
    string mGetAct = string.Empty;

    /// <summary>
    /// An empty act, or the same act as the last scan, returns at once through endevent, so the
    /// stored values are reused until DoLogout clears mGetAct. mGetAct is set before the scan
    /// starts, so a repeated call during a scan also returns at once.
    /// </summary>
    public void CheckAllServerActLv(string act, Action endevent)
    {
        if (string.IsNullOrEmpty(act) || (string.Compare(act, mGetAct) == 0))
        {
            endevent();
            return;
        }

        mGetAct = act;
        mCheckServerActLvEnd = endevent;
        mGetServerIdx = -1;

        mServerCount = Singleton<GData>.Inst.ServerListAy.Count;
        mServerActLv = new ushort[mServerCount];
        GetNextActLv();
    }

    /// <summary>
    /// Stores actlv for the server just queried (skipped on the first call, when the index is -1),
    /// drops the socket, then moves on. Example with three servers: indices 0, 1 and 2 are
    /// connected in turn. After the third result the index becomes 3, which equals mServerCount,
    /// and the end event runs. With no servers, the end event runs on the first call.
    /// </summary>
    public void GetNextActLv(ushort actlv = 0)
    {
        if (mGetServerIdx >= 0)
        {
            mServerActLv[mGetServerIdx] = actlv;
        }
        GSocket.Disconnect(Clear: true);

        ++mGetServerIdx;
        if (mGetServerIdx >= mServerCount)
        {
            mCheckServerActLvEnd();
        }
        else
        {
            PolicyServer(Singleton<GData>.Inst.ServerListAy[mGetServerIdx].IP, SERVER_PORT, true, CallBack);
        }
    }

    /// <summary>
    /// A failed connection leaves that server's value at 0 and goes straight to the next server.
    /// </summary>
    private void CallBack(bool isconnect)
    {
        if (isconnect)
        {
            TPacket.PushString(mGetAct);
            GSocket.SendMsg(1, 50, true, OverTimeEvent);
        }
        else
        {
            GetNextActLv();
        }
    }

    /// <summary>
    /// Kind 1 closes the SendSocket busy entry tagged 1-50 and moves to the next server, storing 0
    /// for the current one. Kind 0 does nothing here.
    /// </summary>
    public void OverTimeEvent(byte kind)
    {
        // 1~ : Normal
        // 0: Time Out
        if (kind == 1)
        {
            Singleton<LoadingSys>.Inst.CloseBusyLoading(EBusyLoadingKind.SendSocket, 1, 50);
            GetNextActLv();
        }
    }

    /// <summary>
    /// An index that GUtil.CheckIndex rejects gives 0.
    /// </summary>
    public int GetServerActLv(int idx)
    {
        if (GUtil.CheckIndex<int>(mServerActLv, idx))
        {
            return mServerActLv[idx];
        }
        else
        {
            return 0;
        }
    }

    #endregion
}
