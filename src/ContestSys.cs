/*
 * Drives the contest screen. It stores three rivals and the points each is worth, keeps the
 * contest counters and diamond prices sent by the server, and pushes them into the contest UI.
 * SetCount starts a refresh by requesting the counters, the score and the two prices. GetCount,
 * GetUshortCount and UIQueryResult handle the replies, and UpdateReFresh requests a counter after
 * reading the price so the refresh button shows the new cost. ContestPlay starts a fight while
 * attacks remain and otherwise offers an attack potion or a paid attack; rival models load through
 * coroutines that count finished loads in mModelCount.
 */
using UnityEngine;
using System.Collections;
using MyIails;
using eUIType = EUINum;
using eType = LeaderboardSys.ELeaderPlayerKind;

public class ContestSys : Singleton<ContestSys>, IWatcher<sLeaderMan>
{
    private UI125_Contest mContestUI;

    /// <summary>
    /// Pairs a used amount with its limit as the server reports them; remaining amounts are
    /// computed as Max - Now.
    /// </summary>
    public struct ContestCount   // 本日战斗计数
    {
        public byte Now;         // 目前数值
        public byte Max;         // 最大数值
    }
    private ContestCount mAtk;         // 攻击
    private ContestCount mAtkEx;       // 扩充攻击
    private ContestCount mPower;       // 攻击力
    private ContestCount mWin;         // 胜利
    private ContestCount mReFresh;     // 个人挑战
    private int mShowPoint;            // 展示点数
    private uint mRefreshPay;          // 重整对手花费的钻石
    private uint mBytAtkPay;           // 购买挑战花费的钻石

    /// <summary>
    /// Indexed by the rival's Idx, 0 to 2, and SetRivalPlayer drops any other index; PointsAy holds
    /// the matching points at the same index.
    /// </summary>
    private sPKRival[] mRivalAy = new sPKRival[3]; // 3个目标的资料
    public ushort[] PointsAy = new ushort[3];     // 3个目标获得的积分

    private ushort mScore;         // 本日积分
    private const byte BASE_POINTS = 15;    // 基础点数
    /// <summary>
    /// The free-refresh limit.
    /// </summary>
    private const byte REFRESH_FREE_NUM = 5;   // 重整免费次数

    /// <summary>
    /// SendGetRivals sets this to 3, and ReflashAllRival resets it to 0 and waits for it to climb
    /// back to 3.
    /// </summary>
    private byte mModelCount;     // 载入完成的模特数量，3则表示3个模特都载入

    public byte WinStreak         // 连胜次数
    {
        get { return mWin.Now; }
    }
    public ushort Score          // 积分
    {
        get { return mScore; }
    }
    public bool LoadModelEnd
    {
        get { return mModelCount == 3; }
    }
    /// <summary>
    /// Looks the UI component up again whenever the cached reference tests false, so a screen
    /// destroyed or not yet created is fetched on next use.
    /// </summary>
    public UI125_Contest ContestUI
    {
        get
        {
            if (!mContestUI)
            {
                mContestUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)eUIType.UI125_Contest) as UI125_Contest;
            }
            return mContestUI;
        }
    }

    public ContestSys() { }

    // - 接收服务器发送过来的3个挑战目标的数据
    public byte WinCount;
    public byte NowChoose;     // 目前选择的对手ID

    /// <summary>
    /// 接收3个对手目标的数据
    /// </summary>
    /// <param name="rival">对手数据</param>
    public void SetRivalPlayer(sPKRival rival)
    {
        if (rival.Idx >= 3) return;

        // A rival whose level, warrior and fight are all zero is filled from the player's own
        // data: own level, total battle point, a fixed text name, and the ID and evolution level
        // of warrior 0.
        if (rival.Level == 0 && rival.WarriorID == 0 && rival.Fight == 0)
        {
            rival.Level = Singleton<GPlayerData>.Inst.Lv;
            rival.Fight = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
            rival.Name = GText.Get(21171);
            rival.WarriorID = Singleton<GPlayerData>.Inst.GetWarrior(0).ID;
            sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(0);
            rival.EvoLv = (byte)man.EvoLevel.Lv;
        }

        // Evolution levels outside 1 to 4 fall back to 1, so 0 or 7 both become 1.
        if (rival.EvoLv < 1 || rival.EvoLv > 4)
        {
            rival.EvoLv = 1;
        }

        mRivalAy[rival.Idx] = rival;
        // Points are derived from the stored level and fight, so they must be recomputed whenever
        // either changes, as RivalUpdate also does.
        PointsAy[rival.Idx] = GetPoints(rival.Level, rival.Fight);
    }

    /// <summary>
    /// 对手数据有所更新
    /// </summary>
    /// <param name="index">第几个对手</param>
    /// <param name="lv">等级</param>
    /// <param name="fight">战力</param>
    public void RivalUpdate(byte index, ushort lv, uint fight)
    {
        if (index >= 3)
        {
            return;
        }
        mRivalAy[index].Level = lv;
        mRivalAy[index].Fight = fight;
        PointsAy[index] = GetPoints(lv, fight);

        // Redraws only this rival's name, fight and points; the model is not reloaded here.
        ContestUI.ShowRivalData(index, mRivalAy[index].Name, mRivalAy[index].Fight, PointsAy[index]);
    }

    /// <summary>
    /// 获得PVP点数
    /// </summary>
    public ushort GetPoints(ushort lv, uint fight)
    {
        // Starts from 15, adds the whole number of level limits the rival is above the limit, then
        // scales by the fight ratio. With limit 20, rival level 50 and rival fight 12000 against
        // the player's 10000: a = (50-20)/20 = 1.5, floored to 1, giving 16; b = 1.2, so 16 × 1.2
        // = 19.2, returned as 19.
        float points = BASE_POINTS;

        // 可获得积分基数与等级相关 基数=15+int((对方等级-通关限制等级)/通关限制等级)
        float LvLimit = Singleton<GData>.Inst.GetFirstActDataByID(4).LvLimit;
        // A table limit of 0 is replaced by 20 so the division below has a non-zero divisor.
        if (LvLimit == 0)
        {
            LvLimit = 20;
        }
        
        float a = (lv - LvLimit) / LvLimit;
        // Rivals below the limit level get no bonus, but the base is never reduced by level.
        if (a < 0)
        {
            a = 0;
        }
        points = points + Mathf.Floor(a);

        // 战力高低影响积分的增减
        uint TotalBattlePoint = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
        float b = (float)fight / TotalBattlePoint;
        // A ratio of 1 or more multiplies by 1.2, below 0.8 by 0.9, and anything in between leaves
        // the points unchanged. A rival at 7000 against 10000 gives b = 0.7, so 16 becomes 14.4,
        // floored to 14.
        if (b >= 1f)
        {
            points *= 1.2f;
        }
        else if (b < 0.8)
        {
            points *= 0.9f;
        }

        return (byte)Mathf.Floor(points);
    }

    /// <summary>
    /// 设置 挑战信息
    /// </summary>
    public void SetCount()
    {
        // The five counters go out in one request, and GetCount dispatches on each entry's Idx, so
        // the order here does not matter.
        byte[] indexs = new byte[5];
        indexs[0] = (byte)ERoleCount.ContestAtk;
        indexs[1] = (byte)ERoleCount.ContestWin;
        indexs[2] = (byte)ERoleCount.ContestPower;
        indexs[3] = (byte)ERoleCount.ContestAtkEx;
        indexs[4] = (byte)ERoleCount.ContestReFresh;

        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(indexs, GetCount);
        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(GUtil.ToByte(ERoleWordCount.ContestScore), GetUshortCount);

        // 重整查询    攻击查询
        EUISell[] uiIDs = new EUISell[] { EUISell.ContestAtk, EUISell.ContestReFresh };
        // Both prices come back through UIQueryResult, which fills mBytAtkPay and mRefreshPay.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(uiIDs, UIQueryResult);
    }

    /// <summary>
    /// 取得挑战次数的回调
    /// </summary>
    /// <param name="success">成功与否</param>
    /// <param name="infoAy">请求次数的数组</param>
    private void GetCount(bool success, System.Collections.Generic.Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success)
        {
            foreach (sRoleCountInfo count in infoAy.Values)
            {
                switch ((ERoleCount)count.Idx)
                {
                    case ERoleCount.ContestAtk:
                        mAtk.Now = count.Now;
                        mAtk.Max = count.Max;
                        ContestUI.ShowAtkCount(GetAtkCountString());
                        break;
                    case ERoleCount.ContestPower:
                        mPower.Now = count.Now;
                        mPower.Max = count.Max;
                        // Fraction of the attack-power gauge, e.g. Now 3 and Max 4 gives 0.75.
                        float a = (float)mPower.Now / (float)mPower.Max;
                        ContestUI.ShowAtckPower(a);
                        break;
                    case ERoleCount.ContestWin:
                        mWin.Now = count.Now;
                        mWin.Max = count.Max;
                        WinCount = count.Now;
                        ContestUI.ShowWinStreak(mWin.Now);
                        break;
                    case ERoleCount.ContestAtkEx:
                        mAtkEx.Now = count.Now;
                        mAtkEx.Max = count.Max;
                        break;
                    case ERoleCount.ContestReFresh:
                        mReFresh.Now = count.Now;
                        mReFresh.Max = count.Max;
                        // Needs mRefreshPay to be current, which is why UpdateReFresh reads the
                        // price before it requests this counter.
                        ShowRefreshBtnText();    // 重整按钮显示花费
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 取得玩家积分
    /// </summary>
    private void GetUshortCount(bool success, System.Collections.Generic.Dictionary<byte, sRoleWordCountInfo> infoAy)
    {
        if (success)
        {
            foreach (sRoleWordCountInfo WordCount in infoAy.Values)
            {
                ERoleWordCount index = (ERoleWordCount)WordCount.Idx;
                // Only the contest score entry is used; other entries in the reply are ignored.
                if (index == ERoleWordCount.ContestScore)
                {
                    mScore = WordCount.Now;
                    ContestUI.SelfPoint.text = mScore.ToString();
                }
            }
        }
    }

    /// <summary>
    /// 获得剩余挑战次数的字串
    /// </summary>
    public string GetAtkCountString()
    {
        // Shows remaining over maximum, e.g. Max 5 and Now 2 gives 3 of 5, then wraps that in a
        // second text template.
        string surplus = string.Format(GText.Get(20146), mAtk.Max - mAtk.Now, mAtk.Max);
        return (string.Format(GText.Get(21107), surplus));
    }

    /// <summary>
    /// 重整3个目标
    /// </summary>
    public IEnumerator ReflashAllRival()
    {
        // Resetting first keeps LoadModelEnd false until all three ReflashRival coroutines have
        // counted their models, so ChooseRival runs only after every model has loaded.
        ReSetModelNum();
        for (byte i = 0; i < 3; i++)
        {
            CoroutineMgr.StartCoroutineEx(ReflashRival(i));
        }
        yield return CoroutineUtil.WaitBool(() => { return LoadModelEnd; });
        ContestUI.ChooseRival(NowChoose);
    }

    /// <summary>
    /// 重整目标信息
    /// </summary>
    public IEnumerator ReflashRival(byte index)
    {
        if (index > 3)
        {
            yield break;
        }
        // Waits for the UI coroutine to finish before counting this model as loaded.
        yield return CoroutineMgr.StartCoroutineEx(ContestUI.ShowRival(index, mRivalAy[index])).coroutine;
        mModelCount++;
    }

    /// <summary>
    /// 显示钻石不足的提示
    /// </summary>
    void ShowNoMoney()
    {
        // The single button opens the purchase screen through GoPurchaseUI.
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28098), GText.Get(28002), null, 0, GoPurchaseUI, 0, GText.Get(20001), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// 前往充值界面
    /// </summary>
    void GoPurchaseUI(GameObject Obj, int Num)
    {
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    /// <summary>
    /// 是否食用挑战药水次数
    /// </summary>
    private void ShowUseAtkItem()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20496), string.Format(GText.Get(20734), GetContestItem()), null, 0, UseAtkItemPrtocol, 0, GText.Get(20001), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// 是否购买挑战次数
    /// </summary>
    private void ShowBuyAttackMsg()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20496), string.Format(GText.Get(20735), mBytAtkPay, Singleton<GPlayerData>.Inst.GoldMoney), null, 0, BuyAtkPrtocol, 0, GText.Get(20001), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// 显示重整按钮文字
    /// </summary>
    private void ShowRefreshBtnText()
    {
        // The first five refreshes are free. With Now 2 the button shows 3 of 5 free left; from
        // the fifth refresh on it shows the diamond price held in mRefreshPay.
        if (mReFresh.Now < REFRESH_FREE_NUM)
        {
            string text = string.Format(GText.Get(20990), REFRESH_FREE_NUM - mReFresh.Now, REFRESH_FREE_NUM);
            ContestUI.ShowRefreshStr(true, string.Format(GText.Get(20730), text));
        }
        else
        {
            ContestUI.ShowRefreshStr(false, string.Format(GText.Get(20736), mRefreshPay));
        }
    }

    /// <summary>
    /// 买攻击次数
    /// </summary>
    public void BuyAtkResult(bool success, EUISell sell)
    {
        // A successful purchase only re-queries the price of the next attack; the counters are not
        // requested again here.
        if (success && sell == EUISell.ContestAtk)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.ContestAtk, UIQueryResult);
        }
    }

    /// <summary>
    /// 重整查询
    /// </summary>
    public void ReFreshQuery()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.ContestReFresh, UIQueryResult);
    }

    /// <summary>
    /// 重整结果
    /// </summary>
    public void ReFreshResult(bool success, EUISell sell)
    {
        // A failure, or a reply for another sell type, shows the not-enough-diamonds box with its
        // purchase link.
        if (success && sell == EUISell.ContestReFresh)
        {
            ReFreshQuery();
        }
        else
        {
            ShowNoMoney();
        }
    }

    /// <summary>
    /// 更新重整花费的数值
    /// </summary>
    public void UpdateReFresh()
    {
        // Reads the price first and then requests the refresh counter, so the GetCount reply
        // redraws the button with this price.
        mRefreshPay = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.ContestReFresh);
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo((byte)ERoleCount.ContestReFresh, GetCount);
    }

    /// <summary>
    /// 花费查询结果
    /// </summary>
    public void UIQueryResult(bool success, EUISell[] id)
    {
        if (success)
        {
            for (int i = 0; i < id.Length; i++)
            {
                switch (id[i])
                {
                    case EUISell.ContestAtk:       // 挑战次数
                        UpdateBuyAtk();
                        break;
                    case EUISell.ContestReFresh:     // 重整
                        UpdateReFresh();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 更新购买挑战的花费
    /// </summary>
    public void UpdateBuyAtk()
    {
        // Cached for the text in ShowBuyAttackMsg and for the diamond check in BuyAtkPrtocol.
        mBytAtkPay = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.ContestAtk);
    }

    /// <summary>
    /// 挑战请求
    /// </summary>
    public void ContestPlay()
    {
        // When the attacks are used up, an owned attack potion is offered before a paid attack; in
        // both cases the request is sent by the dialog's confirm handler, not here.
        if (mAtk.Now >= mAtk.Max)
        {
            if (GetContestItem() > 0)
            {
                ShowUseAtkItem();
            }
            else
            {
                ShowBuyAttackMsg();
            }
            return;
        }
        SendContestStart();
    }

    /// <summary>
    /// 重设载入对手模型的数量
    /// </summary>
    public void ReSetModelNum()
    {
        mModelCount = 0;
    }

    /// <summary>
    /// 获得挑战药水数量
    /// </summary>
    int GetContestItem()
    {
        int count = 0;
        // Counts the stacks of bag items of this kind whose first base value has Kind 1, and
        // returns 0 when the bag has none.
        ItemInfo[] itemAy = GFunction.GetBagItemKindkAy(173);    // 道具
        if (itemAy == null)
        {
            return count;
        }
        for (int i = 0; i < itemAy.Length; i++)
        {
            sBaseValue baseValue = Singleton<GData>.Inst.GetItemType(itemAy[i].ID).BaseValueAy[0];
            if (baseValue.Kind == 1)
            {
                count += itemAy[i].NumStack;
            }
        }
        return count;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////// C->S

    /// <summary>
    /// C->S 获取挑战全部对手
    /// </summary>
    public void SendGetRivals()
    {
        // Marks all models as loaded, so LoadModelEnd is true before the rival data arrives.
        mModelCount = 3;
        GSocket.SendMsg((byte)Command.Contest, (byte)ContestCmd.GetRivals);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// 发送数据，开始战斗
    /// </summary>
    public void SendContestData()
    {
        MonoSingleton<BattleSys>.Inst.SetBattleName(GText.Get(21005));  // 名称设为发起挑战
        // Writes the rival index and the rival's points plus the current win streak into the
        // packet buffer, e.g. 16 points and a streak of 3 give 19. With no valid choice it writes
        // 255 and 0. This only fills the buffer; SendContestStart and BuyAtkPrtocol send it.
        if (NowChoose < 4)
        {
            byte rivalId = NowChoose;
            TPacket.PushByte(rivalId);
            TPacket.PushWord((byte)(PointsAy[rivalId] + WinStreak));
        }
        else
        {
            TPacket.PushByte(255);
            TPacket.PushByte(0);
        }
    }

    /// <summary>
    /// C->S 挑战起始
    /// </summary>
    private void SendContestStart()
    {
        // The rival data is pushed first, so it is in the packet buffer when the request goes out.
        SendContestData();
        GSocket.SendMsg((byte)Command.Contest, (byte)ContestCmd.Request);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// C->S 领取胜利奖励
    /// </summary>
    public void SendGetContestPrize()
    {
        GSocket.SendMsg((byte)Command.Contest, (byte)ContestCmd.Prize);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// C->S 重整挑战目标
    /// </summary>
    public void SendReFreshRival()
    {
        // Checks the cached price against the player's diamonds before asking the server to
        // charge; the result comes back in ReFreshResult.
        if (mRefreshPay > Singleton<GPlayerData>.Inst.GoldMoney)
        {
            ShowNoMoney();
        }
        else
        {
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.ContestReFresh, ReFreshResult);
        }
    }

    /// <summary>
    /// 挑战回应
    /// </summary>
    void BuyAtkPrtocol(GameObject Obj, int Num)
    {
        // The contest request is built in the packet buffer, copied to a temporary buffer and
        // passed with the purchase, so buying the attack and starting the fight go out as one
        // consume request.
        if (mBytAtkPay > Singleton<GPlayerData>.Inst.GoldMoney)
        {
            ShowNoMoney();
        }
        else
        {
            SendContestData();
            TPacket.SendBufToTemp();
            Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.ContestAtk, TPacket.TempBuf, BuyAtkResult);
        }
    }

    /// <summary>
    /// 使用药水发起挑战
    /// </summary>
    void UseAtkItemPrtocol(GameObject Obj, int Num)
    {
        // Sends the same start request as an attack that still has count left.
        SendContestStart();
    }

    // - 注册刷新
    public void ResgisterNotify()
    {
        Singleton<NotifyManager>.Inst.Register(this);
    }

    // - 移除注销
    public void UnResgisterNotify()
    {
        // Unregisters only when the notify manager instance exists.
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
    }

    public void OnStateChange(sLeaderMan man)
    {
        // Only the fixed-player leaderboard kind is handled; other kinds are ignored.
        if ((ContestUI == null) || (man.Kind != eType.FixPlayer))
        {
            return;
        }

        // Refreshes the player's own fight value and rank text.
        ContestUI.SelfFight.text = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
        ContestUI.SelfRank.text = Singleton<LeaderboardSys>.Inst.GetRankString(man.Player.Rank);
    }

    protected override void Init()
    {
        // Starts with no rival chosen.
        NowChoose = UI125_Contest.NOTCHOOSE;

        mContestUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)eUIType.UI125_Contest) as UI125_Contest;
    }
}
