/*
 * Tracks the player's power count, purchase count and next regeneration time from server count
 * queries, shows a countdown and runs the buy-power dialog flow. ReSetPowerInfo, triggered by
 * sLv2nExp4 notifications, reads count entries 1 and 118, then time entry 4, and refreshes the
 * main UI. Buying first queries the price, once until sFixPlayerNotify resets it, then rereads the
 * counts, checks fullness, gold and the buy limit, and shows a confirmation box. That box's button
 * spends the price and reports the power gained. AddPowerFunction prefers using bag item 6511 over
 * buying.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MyIails;

public class PowerSys :
    Singleton<PowerSys>,
    IWatcher<sLv2nExp4>,
    IWatcher<sFixPlayerNotify>
{
    bool mIsGetSell;
    bool mIsGetTime;
    /// <summary>
    /// Ensures that CheckPowerTime sends the regeneration request only once; SetUIInfo clears it
    /// after fresh time info arrives.
    /// </summary>
    bool mIsSendGetPower;

    /// <summary>
    /// Power before a purchase, compared with the refreshed count in BuyCallback.
    /// </summary>
    byte mOldPower;
    byte mNowPower;
    byte mMaxPower;
    byte mUseBuy;
    byte mMaxBuy;
    uint mNextMoney;
    DateTime mNextPowerTime;


    #region =>PROPERTY
    /// <summary>
    /// Also true while both counts are zero, for example before any count info has arrived or after
    /// Clear.
    /// </summary>
    public bool IsFull { get { return mNowPower >= mMaxPower; } }
    public byte NowPower { get { return mNowPower; } }
    public byte MaxPower { get { return mMaxPower; } }
    #endregion

    #region =>member function
    //体力计时
    public void CheckPowerTime(UnityEngine.UI.Text text)
    {
        // Called repeatedly with a UI text; does nothing when power is full or no time has been
        // received yet.
        if (IsFull)
        {
            return;
        }
        if (mIsGetTime == false)
        {
            return;
        }
        if (mNextPowerTime > Singleton<GData>.Inst.ServerDateTime)
        {
            // Shows the Minutes and Seconds components of the remaining span; for example, 4 min 7
            // s left shows "04:07".
            text.text = string.Format("{0}:{1}",
                (mNextPowerTime - Singleton<GData>.Inst.ServerDateTime).Minutes.ToString("00"),
                (mNextPowerTime - Singleton<GData>.Inst.ServerDateTime).Seconds.ToString("00"));
        }
        else
        {
            // Once the time has passed, the regeneration request is sent a single time and the
            // text stays blank until SetUIInfo allows another request.
            if (mIsSendGetPower == false)
            {
                mIsSendGetPower = true;
                SendGetPower();
            }
            text.text = string.Empty;
        }
    }

    public void ReSetPowerInfo()
    {
        //接收次数信息，触发体力时间
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(new byte[]{ 1, 118}, (bool success, Dictionary<byte, sRoleCountInfo> infoAy) =>
        {
            if (success == false)
                return;
            // Both entries must be present before either is applied; otherwise nothing changes and
            // the time request is not made.
            if (infoAy.Count != 2)
                return;
            SetBuy(infoAy[1]);

            SetPower(infoAy[118]);

            Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(4, (bool success1, Dictionary<byte, sRoleTimeCountInfo> infoAy1) =>
            {
                if (success1 == false)
                    return;
                if (infoAy1.Count != 1)
                    return;
                // This runs inside the count callback, so the UI refresh happens only after both
                // answers have been stored.
                mIsGetTime = SetTime(infoAy1[4]);
                SetUIInfo();
            });
        });
    }

    public void AddPowerFunction()
    {
        // When item 6511 is in the bag, the player is offered to use it instead of buying.
        if (GFunction.CheckBagItem(6511) == true)
        {
            Singleton<PowerSys>.Inst.UseItem_PowerMeatWindow();
        }
        else
        {
            Singleton<PowerSys>.Inst.BuyPower();
        }
    }

    //购买
    public void BuyPower()
    {
        //1.请求价格
        //2.替换文本
        //3.窗口点击购买请求时间

        if (mIsGetSell == false)
        {
            // The first purchase queries the price, and QueryCallback then continues into
            // GetPowerCount; later purchases go straight to the count query.
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.BuyPower, QueryCallback);
        }
        else
        {
            GetPowerCount();
        }
    }

    public void UseItem_PowerMeatWindow()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(
            GText.Get(28116),
            string.Format(GText.Get(161489), GFunction.GetBagItemTotalNum(6511)),
            null,
            0,
            null,
            0,
            GText.Get(20002),
            UseItem_PowerMeat,
            0,
            GText.Get(20133),
            TextAnchor.MiddleCenter);
    }

    void UseItem_PowerMeat(GameObject obj, int tagIndex)
    {
        ItemInfo[] tInfoAy = GFunction.GetBagItemStackAy(6511);
        // Uses the first stack returned for item 6511.
        Singleton<BagSys>.Inst.UseItemPretreatment(tInfoAy[0]);
    }
    public void Clear()
    {
        // mNextPowerTime is not reset here; with mIsGetTime false the countdown stays idle until
        // ReSetPowerInfo stores a new time.
        mIsGetSell = false;
        mIsGetTime = false;
        mIsSendGetPower = false;
        mOldPower = 0;
        mNowPower = 0;
        mMaxPower = 0;
        mUseBuy = 0;
        mMaxBuy = 0;
        mNextMoney = 0;
    }
    #endregion

    #region =>member function PRIVATE
    //购买颗数信息
    bool SetBuy(sRoleCountInfo info)
    {
        // Each setter checks for the entry id it expects and returns false on a mismatch without
        // changing any state.
        if (info.Idx != 1)
            return false;
        mUseBuy = info.Now;
        mMaxBuy = info.Max;
        return true;
    }

    //体力颗数信息
    bool SetPower(sRoleCountInfo info)
    {
        if (info.Idx != 118)
            return false;
        mNowPower = info.Now;
        mMaxPower = info.Max;
        return true;
    }

    //体力时间
    bool SetTime(sRoleTimeCountInfo info)
    {
        if (info.Idx != 4)
            return false;
        // Stores the next regeneration moment that CheckPowerTime counts down to.
        mNextPowerTime = GFunction.DelphiTimeToDateTime(info.Now);
        return true;
    }

    //请求体力次数
    void GetPowerCount()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(new byte[]{ 1, 118}, CountCallback);
    }

    //回应体力次数
    //消费消息
    void CountCallback(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        // The checks run in order: full power, then gold against the next price, then the purchase
        // limit. The first check that fails shows its message and stops.
        if (success == false)
            return;
        if (infoAy.Count != 2)
            return;
        if (SetBuy(infoAy[1]) == false)
            return;
        if (SetPower(infoAy[118]) == false)
            return;
        //除查是否满体力
        if (mNowPower >= mMaxPower)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Two, GText.Get(20928));
            return;
        }
        //检查金钱
        if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyPower))
        {
            OpenPurchaseMessage();
            return;
        }
        //贵族等级调用消息
        if (mUseBuy >= mMaxBuy)
        {
            // At the limit, a VIP level below 9 gets a prompt that leads to page 78; level 9 and
            // above gets only a message.
            if (Singleton<GPlayerData>.Inst.VipLv < 9)
            {
                OpenVIPMessage();
            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Two, GText.Get(20661));
            }
            return;
        }

        // The price is kept for the confirmation text.
        mNextMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyPower);
        //调用购买体力消息
        OpenBuyPower();
    }

    void OpenPurchaseMessage()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(
            GText.Get(28098),
            GText.Get(28002),
            null,
            0,
            null,
            0,
            string.Empty,
            OpenPurchaseEvent,
            0,
            GText.Get(20004),
            TextAnchor.MiddleCenter);
    }
    void OpenPurchaseEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(78);
    }

    //打开贵族等级
    void OpenVIPMessage()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(
            GText.Get(28116),
            GText.Get(28121),
            null,
            0,
            null,
            0,
            string.Empty,
            OpenVIPEvent,
            0,
            GText.Get(20004),
            TextAnchor.MiddleCenter);
    }
    void OpenVIPEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(78);
    }

    void OpenBuyPower()
    {
        // Remaining purchases are mMaxBuy - mUseBuy; for example, a max of 6 with 2 used shows 4.
        Singleton<GMessage>.Inst.ShowMessageBox(
            GText.Get(28116),
            string.Format(GText.Get(20923), mNextMoney, mMaxBuy - mUseBuy),
            null,
            0,
            null,
            0,
            string.Empty,
            OnClickBuyPower,
            0,
            GText.Get(20005),
            TextAnchor.MiddleCenter);
    }

    void OnClickBuyPower(GameObject Obj, int tagIndex)
    {
        // Snapshot taken before the purchase so that BuyCallback can compute the gain.
        mOldPower = mNowPower;
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.BuyPower, BuyCallback);
    }

    void BuyCallback(bool uisuccess, EUISell id)
    {
        if (uisuccess == true && id == EUISell.BuyPower)
        {
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(118, (bool success, Dictionary<byte, sRoleCountInfo> infoAy) =>
            {
                if (success == false)
                    return;
                // The gain is the refreshed count minus the snapshot; for example, 40 before and
                // 160 after reports 120.
                int count = infoAy[118].Now - mOldPower;
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Two, string.Format(GText.Get(20924), count));
            });
        }
    }

    //回应消费信息
    void QueryCallback(bool success, EUISell[] id)
    {
        if (success == false)
            return;
        mIsGetSell = true;
        GetPowerCount();
    }

    //服务器体力计数
    void SendGetPower()
    {
        GSocket.SendMsg(4, 110);
    }

    //更新界面信息
    void SetUIInfo()
    {
        // Re-arms the one-shot regeneration request in CheckPowerTime.
        mIsSendGetPower = false;
        UI002_Main tMainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.MainUI) as UI002_Main;
        if (tMainUI)
        {
            tMainUI.RefreshMainUIShowInfo(true);
        }
    }

    #endregion

    #region =>member interface override

    public void OnStateChange(sFixPlayerNotify state)
    {
        // Forces the next BuyPower to query the price again.
        mIsGetSell = false;
    }

    public void OnStateChange(sLv2nExp4 state)
    {
        ReSetPowerInfo();
    }

    protected override void Init()
    {
        // These registrations make the two OnStateChange overloads receive their notifications.
        Singleton<NotifyManager>.Inst.Register<sFixPlayerNotify>(this);
        Singleton<NotifyManager>.Inst.Register<sLv2nExp4>(this);
    }
    #endregion
}
