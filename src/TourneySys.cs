/*
 * Client side of a ranked tournament mode: it holds three rivals and their ranks, the player's
 * attack and purchase counters, cooldown, prices and battle reports. Data comes back through
 * GSocket messages and RoleCountSys/UIConsumeSys callbacks and is pushed into UI130_Tourney. A
 * rival refresh resets the model counter and requests rivals, and ReflashAllRival then loads the
 * three rival models. AddModel counts finished loads until the third one sets ModelStatus to
 * Complete. TourneyPlay gates every battle start on cooldown, remaining attacks, remaining
 * purchases and held tourney items. OnStateChange, fed by NotifyManager once RegisterNotify is
 * called, refreshes the player's rank and re-requests rivals while the tourney UI is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyIails;
using eLeaderManKind = LeaderboardSys.ELeaderPlayerKind;

public class TourneySys : Singleton<TourneySys>, IWatcher<sLeaderMan>
{
    private const byte BASE_POINTS = 15;

    private const byte REFRESH_FREE_NUM = 5;

    private const byte TourneyACTID = 18;

    private UI130_Tourney mTourneyUI;

    /// <summary>
    /// Now counts attacks used and Max the daily allowance, so attacks left is Max - Now.
    /// </summary>
    private TourneySys.TourneyCount mAtk;

    /// <summary>
    /// Purchases of extra attacks, with the same Now/Max meaning as mAtk.
    /// </summary>
    private TourneySys.TourneyCount mAtkBuy;

    private double mCDTime;

    /// <summary>
    /// Gold price of the next attack purchase, as last reported by UIConsumeSys.
    /// </summary>
    private uint mBytAtkPay;

    private uint mClearCDPay;

    /// <summary>
    /// Indexed by sPKRival.Idx; PointsAy holds the matching rank for each slot.
    /// </summary>
    private sPKRival[] mRivalAy = new sPKRival[3];

    private List<TourneySys.sReport> mReportList = new List<TourneySys.sReport>();

    /// <summary>
    /// Number of rival models finished since the last ReSetModelNum.
    /// </summary>
    private byte mModelCount;

    public sLeaderPlayer SelfLeader;

    public TourneySys.eModelStatus ModelStatus;

    public ushort[] PointsAy = new ushort[3];

    public ushort SelfPkLv;

    public ushort SelfPkExp;

    public byte NowChoose;

    public bool IsCD;

    /// <summary>
    /// True both before any load (None) and after one finishes (Complete).
    /// </summary>
    public bool LoadModelEnd
    {
        get
        {
            return this.ModelStatus != TourneySys.eModelStatus.Loading;
        }
    }

    public double CDTime
    {
        get
        {
            return this.mCDTime;
        }
    }

    /// <summary>
    /// Fetched lazily. Unity's overloaded != also treats a destroyed component as null, so it is
    /// fetched again.
    /// </summary>
    public UI130_Tourney TourneyUI
    {
        get
        {
            if (!(this.mTourneyUI != null))
            {
                this.mTourneyUI = (MonoSingleton<UGUIManager>.Inst.GetUIComponent(0x82) as UI130_Tourney);
            }
            return this.mTourneyUI;
        }
    }

    /// <summary>
    /// Ignores indices of 3 or more. A rival with zero level, warrior and fight is filled in with
    /// the player's own data. EvoLv outside 1 to 4 is reset to 1.
    /// </summary>
    public void SetRivalPlayer(sPKRival rival)
    {
        if (rival.Idx >= 3)
        {
            return;
        }
        if (rival.Level == 0 && rival.WarriorID == 0 && rival.Fight == 0u)
        {
            rival.Level = Singleton<GPlayerData>.Inst.Lv;
            rival.Fight = Singleton<GPlayerData>.Inst.GetTotalBattlePoint();
            rival.Name = GText.Get(21171u);
            rival.WarriorID = Singleton<GPlayerData>.Inst.GetWarrior(0).ID;
            sSaveMan warrior = Singleton<GPlayerData>.Inst.GetWarrior(0);
            rival.EvoLv = (byte)warrior.EvoLevel.Lv;
        }
        if (rival.EvoLv < 1 || rival.EvoLv > 4)
        {
            rival.EvoLv = 1;
        }
        this.mRivalAy[rival.Idx] = rival;
        this.PointsAy[rival.Idx] = GFunction.GetPkLv(rival.ActScore, 1);
    }

    /// <summary>
    /// Only level, fight and rank change here; the stored name is reused for the redraw.
    /// </summary>
    public void RivalUpdate(byte index, ushort lv, uint fight, uint score)
    {
        if (index >= 3)
        {
            return;
        }
        this.mRivalAy[index].Level = lv;
        this.mRivalAy[index].Fight = fight;
        this.PointsAy[index] = GFunction.GetPkLv(score, 1);
        this.TourneyUI.ShowRivalData(index, this.mRivalAy[index].Name, this.mRivalAy[index].Fight, this.PointsAy[index]);
    }

    /// <summary>
    /// Sends three independent requests. Their results arrive asynchronously in GetCount,
    /// GetUshortCount and UIQueryResult, in any order.
    /// </summary>
    public void SetCount()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(new byte[]
        {
            32,
            33
        }, new RoleCountSys.RoleCountCallback(this.GetCount));
        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(GUtil.ToByte<ERoleWordCount>(ERoleWordCount.TourneyScore), new RoleCountSys.RoleWordCountCallback(this.GetUshortCount));
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(new EUISell[]
        {
            EUISell.TourneyBuy,
            EUISell.TourneyClearCD
        }, new UIConsumeSys.UIQueryCallback(this.UIQueryResult), false, new ushort[0]);
    }

    private void GetCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (!success)
        {
            return;
        }
        foreach (sRoleCountInfo current in infoAy.Values)
        {
            switch ((ERoleCount)current.Idx)
            {
                case ERoleCount.TourneyAtk:
                    this.mAtk.Now = current.Now;
                    this.mAtk.Max = current.Max;
                    this.TourneyUI.ShowAtkCount(this.GetAtkCountString());
                    break;
                case ERoleCount.TourneyBuy:
                    this.mAtkBuy.Now = current.Now;
                    this.mAtkBuy.Max = current.Max;
                    break;
            }
        }
    }

    private void GetUshortCount(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
    {
        if (!success)
        {
            return;
        }
        foreach (sRoleWordCountInfo current in infoAy.Values)
        {
            ERoleWordCount idx = (ERoleWordCount)current.Idx;
            if (idx == ERoleWordCount.TourneyScore)
            {
                // SelfPkExp keeps the raw score and SelfPkLv the rank derived from it.
                this.SelfPkLv = GFunction.GetPkLv(current.Now, 1);
                this.SelfPkExp = current.Now;
                this.TourneyUI.SelfPKLv.text = this.SelfPkLv.ToString();
                this.TourneyUI.SelfPKExp.text = current.Now.ToString();
            }
        }
    }

    /// <summary>
    /// With Max 5 and Now 2 this formats "3" and "5" as attacks left and total.
    /// </summary>
    public string GetAtkCountString()
    {
        string[] value = new string[]
        {
            (this.mAtk.Max - this.mAtk.Now).ToString(),
            this.mAtk.Max.ToString()
        };
        return string.Format(GText.Get(21333u), string.Format(GText.Get(20146u), value));
    }

    /// <summary>
    /// Returns at once while a load is running, so two refreshes never overlap. mModelCount must
    /// have been reset by ReSetModelNum first; otherwise AddModel's == 3 test is passed over and
    /// the wait below never ends.
    /// </summary>
    public IEnumerator ReflashAllRival()
    {
        if (!this.LoadModelEnd)
        {
            yield break;
        }
        this.ModelStatus = TourneySys.eModelStatus.Loading;
        yield return new WaitForSeconds(0.2f);
        for (byte i = 0; i < 3; i++)
        {
            CoroutineMgr.StartCoroutineEx(this.ReflashRival(i));
        }
        // Selects the current rival only after all three models have reported through AddModel.
        yield return CoroutineUtil.WaitBool(() => this.LoadModelEnd);
        this.TourneyUI.ChooseRival(this.NowChoose);
    }

    public IEnumerator ReflashRival(byte index)
    {
        if (index > 3)
        {
            yield break;
        }
        // Waits until the UI has shown this rival's model before counting it as loaded.
        yield return CoroutineMgr.StartCoroutineEx(this.TourneyUI.ShowRival(index, this.mRivalAy[index])).coroutine;
        this.AddModel();
        yield break;
    }

    private void AddModel()
    {
        this.mModelCount += 1;
        if (this.mModelCount == 3)
        {
            this.ModelStatus = TourneySys.eModelStatus.Complete;
        }
    }

    private void ShowNoMoney()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(28098u), GText.Get(28002u), null, 0, new OnClickEvent3(this.GoPurchaseUI), 0, GText.Get(20001u), TextAnchor.MiddleCenter);
    }

    private void GoPurchaseUI(GameObject Obj, int Num)
    {
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    /// <summary>
    /// Offers to use a held tourney item; confirming goes straight to SendStart.
    /// </summary>
    private void ShowUseAtkItem()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20496u), string.Format(GText.Get(21340u), this.mAtkBuy.Now, this.GetTourneyItem()), null, 0, new OnClickEvent3(this.UseAtkItemPrtocol), 0, GText.Get(20001u), TextAnchor.MiddleCenter);
    }

    private void ShowBuyAttackMsg()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20496u), string.Format(GText.Get(21341u), this.mAtkBuy.Now, Singleton<GPlayerData>.Inst.GoldMoney), null, 0, new OnClickEvent3(this.BuyAtkPrtocol), 0, GText.Get(20001u), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// After a successful purchase the price is queried again, so mBytAtkPay holds the next price.
    /// </summary>
    public void BuyAtkResult(bool success, EUISell sell)
    {
        if (!success)
        {
            return;
        }
        if (sell == EUISell.TourneyBuy)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.TourneyBuy, new UIConsumeSys.UIQueryCallback(this.UIQueryResult), false, 0);
        }
    }

    /// <summary>
    /// Re-queries the clear-cooldown price so mClearCDPay reflects the next purchase.
    /// </summary>
    private void ClearCDResult(bool success, EUISell sell)
    {
        if (!success)
        {
            return;
        }
        if (sell == EUISell.TourneyClearCD)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.TourneyClearCD, new UIConsumeSys.UIQueryCallback(this.UIQueryResult), false, 0);
        }
    }

    private void ShowClearCDMsg()
    {
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21342u), string.Format(GText.Get(21343u), Singleton<GPlayerData>.Inst.GoldMoney), null, 0, new OnClickEvent3(this.ClearCDPrtocol), 0, GText.Get(20001u), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Re-queries the ContestAtk price when that sale succeeds.
    /// </summary>
    public void BuyClearCDResult(bool success, EUISell sell)
    {
        if (!success)
        {
            return;
        }
        if (sell == EUISell.ContestAtk)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.ContestAtk, new UIConsumeSys.UIQueryCallback(this.UIQueryResult), false, 0);
        }
    }

    /// <summary>
    /// TourneyBuy refreshes mBytAtkPay and TourneyClearCD refreshes mClearCDPay; other ids are
    /// ignored.
    /// </summary>
    public void UIQueryResult(bool success, EUISell[] id)
    {
        if (!success)
        {
            return;
        }
        for (int i = 0; i < id.Length; i++)
        {
            switch (id[i])
            {
                case EUISell.TourneyBuy:
                    this.UpdateBuyAtk();
                    break;
                case EUISell.TourneyClearCD:
                    this.mClearCDPay = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.TourneyClearCD);
                    break;
            }
        }
    }

    public void UpdateBuyAtk()
    {
        this.mBytAtkPay = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.TourneyBuy);
    }

    /// <summary>
    /// Checks run in order: cooldown first, then spent attacks. When attacks are spent, exhausted
    /// purchases only show a hint, held tourney items are offered next, and a gold purchase is
    /// offered last.
    /// </summary>
    public void TourneyPlay()
    {
        if (this.IsCD)
        {
            this.ShowClearCDMsg();
            return;
        }
        if (this.mAtk.Now >= this.mAtk.Max)
        {
            if (this.mAtkBuy.Now >= this.mAtkBuy.Max)
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(21345u));
            }
            else if (this.GetTourneyItem() > 0)
            {
                this.ShowUseAtkItem();
            }
            else
            {
                this.ShowBuyAttackMsg();
            }
            return;
        }
        this.SendStart();
    }

    /// <summary>
    /// Fills mCDTime from role time count 7 once the reply arrives; IsCD is not changed here.
    /// </summary>
    public void SetCDTime()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(7, delegate(bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy)
        {
            if (!success)
            {
                return;
            }
            this.mCDTime = infoAy[7].Now;
        });
    }

    public void ReSetModelNum()
    {
        this.mModelCount = 0;
        this.ModelStatus = TourneySys.eModelStatus.None;
    }

    /// <summary>
    /// Sums stack sizes of bag items of kind 173 whose first base value has Kind 2, and returns 0
    /// when the bag has none.
    /// </summary>
    private int GetTourneyItem()
    {
        int num = 0;
        ItemInfo[] bagItemKindkAy = GFunction.GetBagItemKindkAy(173);
        if (bagItemKindkAy == null)
        {
            return num;
        }
        for (int i = 0; i < bagItemKindkAy.Length; i++)
        {
            if (Singleton<GData>.Inst.GetItemType(bagItemKindkAy[i].ID).BaseValueAy[0].Kind == 2)
            {
                num += (int)bagItemKindkAy[i].NumStack;
            }
        }
        return num;
    }

    public void AddReport(uint replayID, sPkResult result)
    {
        TourneySys.sReport item = default(TourneySys.sReport);
        item.ReplayID = replayID;
        item.Result = result;
        this.mReportList.Add(item);
    }

    public int GetReportNum()
    {
        if (this.mReportList != null)
        {
            return this.mReportList.Count;
        }
        return 0;
    }

    /// <summary>
    /// Out-of-range indices return an empty default report.
    /// </summary>
    public TourneySys.sReport GetReportData(int idx)
    {
        if (idx > -1 && idx < this.mReportList.Count)
        {
            return this.mReportList[idx];
        }
        return default(TourneySys.sReport);
    }

    /// <summary>
    /// The leading byte 0 distinguishes this request from SendReFreshRival, which sends 1 in the
    /// same message. The model counter is reset first so the coming load counts from zero.
    /// </summary>
    public void SendGetRivals()
    {
        this.ReSetModelNum();
        TPacket.PushByte(0);
        GSocket.SendMsg(15, 0x15, true, null);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Pushes the chosen rival index, or 255 when NowChoose is 4 or more. It only fills the packet;
    /// the caller decides which message carries it.
    /// </summary>
    public void SendData()
    {
        MonoSingleton<BattleSys>.Inst.SetBattleName(GText.Get(21005u));
        if (this.NowChoose < 4)
        {
            TPacket.PushByte(this.NowChoose);
        }
        else
        {
            TPacket.PushByte(255);
        }
    }

    private void SendStart()
    {
        this.SendData();
        GSocket.SendMsg(15, 0x16, true, null);
        GSocket.ProtocalFlag = true;
    }

    public void SendGetPrize()
    {
        GSocket.SendMsg(15, 0x17, true, null);
        GSocket.ProtocalFlag = true;
    }

    public void SendReFreshRival()
    {
        this.ReSetModelNum();
        TPacket.PushByte(1);
        GSocket.SendMsg(15, 0x15, true, null);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Compares gold with the last queried price before buying. The payload pushed by SendData is
    /// handed to the purchase through TPacket.TempBuf.
    /// </summary>
    private void BuyAtkPrtocol(GameObject Obj, int Num)
    {
        if (this.mBytAtkPay > Singleton<GPlayerData>.Inst.GoldMoney)
        {
            this.ShowNoMoney();
            return;
        }
        this.SendData();
        TPacket.SendBufToTemp();
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.TourneyBuy, TPacket.TempBuf, new UIConsumeSys.UIConsumerCallback(this.BuyAtkResult), 0);
    }

    private void ClearCDPrtocol(GameObject Obj, int Num)
    {
        if (this.mClearCDPay > Singleton<GPlayerData>.Inst.GoldMoney)
        {
            this.ShowNoMoney();
            return;
        }
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.TourneyClearCD, new UIConsumeSys.UIConsumerCallback(this.ClearCDResult), 0);
    }

    private void UseAtkItemPrtocol(GameObject Obj, int Num)
    {
        this.SendStart();
    }

    /// <summary>
    /// Clears the list first so AddReport rebuilds it from the replies.
    /// </summary>
    public void SendReportData()
    {
        this.mReportList.Clear();
        GSocket.SendMsg(5, 0x33, true, null);
        GSocket.ProtocalFlag = true;
    }

    public void SendReportReplay(uint id)
    {
        TPacket.PushDWord(id);
        GSocket.SendMsg(5, 0x34, true, null);
        GSocket.ProtocalFlag = true;
    }

    public void RegisterNotify()
    {
        Singleton<NotifyManager>.Inst.Register(this);
    }

    /// <summary>
    /// Checks IsExist so Inst is not touched when the notify manager is absent.
    /// </summary>
    public void UnRegisterNotify()
    {
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister(this);
        }
    }

    /// <summary>
    /// Ignores non-player entries, updates during a model load, and changes while UI 0x82 is
    /// hidden. Otherwise it shows the new rank and fight and requests rivals again.
    /// </summary>
    public void OnStateChange(sLeaderMan man)
    {
        if (man.Kind != eLeaderManKind.Player)
        {
            return;
        }
        if (this.ModelStatus == TourneySys.eModelStatus.Loading)
        {
            return;
        }
        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(0x82))
        {
            return;
        }
        this.SelfLeader = man.Player;
        this.TourneyUI.SelfRank.text = Singleton<LeaderboardSys>.Inst.GetRankString(this.SelfLeader.Rank);
        this.TourneyUI.SelfFight.text = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
        this.SendGetRivals();
    }

    protected override void Init()
    {
        this.NowChoose = 0;
        this.mTourneyUI = (MonoSingleton<UGUIManager>.Inst.GetUIComponent(0x82) as UI130_Tourney);
    }

    /// <summary>
    /// None after ReSetModelNum, Loading while ReflashAllRival runs, and Complete after the third
    /// model.
    /// </summary>
    public enum eModelStatus : byte
    {
        None,
        Loading,
        Complete
    }

    public struct TourneyCount
    {
        public byte Now;

        public byte Max;
    }

    public struct sReport
    {
        public uint ReplayID;

        public sPkResult Result;
    }
}
