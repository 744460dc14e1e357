/*
 * Runs a timed box that the server switches on and off and that pays out rewards at regular steps,
 * plus the flow for buying more of the value it runs on. Requests go out as message 4-40 with
 * sub-code 1 to toggle and 2 to claim, and Protocol_Rec handles the replies. After every reply,
 * ReSetMagicInfo re-reads counters 73 and 74, then time counter 11, and CheckState sets the next
 * claim time. Update sends the claim once server time passes that mark, and mIsGetPrize stops
 * repeats until CheckState runs again. Claimed rewards add up in mExp, mMoney, mValue1, mValue2
 * and mShowItem until Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MagicBoxSys : Singleton<MagicBoxSys>
{
    private bool mIsOpen;

    private bool mIsGetSell;

    private bool mIsGetPrize;

    private ushort mSceneNo;

    private int mValue;

    /// <summary>
    /// Number of 10-second steps used to place the next claim; 0 means it has not been computed
    /// yet.
    /// </summary>
    private int mCount;

    private uint mExp;

    private uint mMoney;

    private uint mValue1;

    private uint mValue2;

    /// <summary>
    /// Year 1899 marks a box that is not running; CheckState clears everything when the time read
    /// from counter 11 has that year.
    /// </summary>
    private DateTime mTime = new DateTime(1899,1,1);

    /// <summary>
    /// Server time after which Update sends the next claim; set by CheckState.
    /// </summary>
    private DateTime mGetPrizeTime = new DateTime(0L);

    private TimeSpan mSpan = new TimeSpan(0L);

    private int mOldMagic;

    private byte mUseBuy;

    private byte mMaxBuy;

    private uint mNextMoney;

    /// <summary>
    /// Items won since the last Clear, one entry per slot index, read through GetShowItemCount and
    /// GetShowItem.
    /// </summary>
    private List<MagicBoxPrize> mShowItem = new List<MagicBoxPrize>();

    public bool IsOpen
    {
        get
        {
            return this.mIsOpen;
        } 
    }

    public int MagicBoxValue
    {
        get
        {
            return this.mValue;
        }
        set
        {
            this.mValue = value;
        }
    }

    public ushort MagicBoxScene
    {
        get
        {
            return this.mSceneNo;
        }
    }

    public string GetTime()
    {
        if (this.mIsOpen)
        {
            return GFunction.DateTimeToString(this.mTime, Singleton<GData>.Inst.ServerDateTime);
        }
        // A closed box shows text 21364 filled with "00" three times.
        return string.Format(GText.Get(21364u, new string[0]), "00", "00", "00");
    }

    public string GetExp()
    {
        return string.Format(GText.Get(20555u, new string[0]), this.mExp);
    }

    public string GetMoney()
    {
        return string.Format(GText.Get(20555u, new string[0]), this.mMoney);
    }

    public string GetValue1()
    {
        return string.Format(GText.Get(20555u, new string[0]), this.mValue1);
    }

    public string GetValue2()
    {
        return string.Format(GText.Get(20555u, new string[0]), this.mValue2);
    }

    public int GetShowItemCount()
    {
        return this.mShowItem.Count;
    }

    public MagicBoxPrize GetShowItem(int idx)
    {
        if (GUtil.CheckIndex<MagicBoxPrize>(this.mShowItem, idx))
        {
            return this.mShowItem[idx];
        }
        // Returns null for an index that GUtil.CheckIndex rejects.
        return null;
    }

    public void Clear()
    {
        this.mIsOpen = false;
        this.mIsGetSell = false;
        this.mIsGetPrize = false;
        this.mExp = 0u;
        this.mMoney = 0u;
        this.mValue1 = 0u;
        this.mValue2 = 0u;
        this.mCount = 0;
        this.mTime = new DateTime(1899, 1, 1);
        this.mGetPrizeTime = new DateTime(0L);
        this.mSpan = new TimeSpan(0L);
        this.mShowItem.Clear();
        this.mPrizeBox.Clear();
        this.mOldMagic = 0;
        this.mUseBuy = 0;
        this.mMaxBuy = 0;
        this.mNextMoney = 0u;
    }

    /// <summary>
    /// Sends sub-code 1 with the opposite of the current open state. mIsOpen itself changes only
    /// when the reply arrives.
    /// </summary>
    public void ChangeSwitch()
    {
        TPacket.PushByte(1);
        TPacket.PushByte(!this.mIsOpen);
        GSocket.SendMsg(4, 40, true, null);
    }

    public void GetPrize()
    {
        TPacket.PushByte(2);
        GSocket.SendMsg(4, 40, true, null);
    }

    /// <summary>
    /// Entries merge by slot index: a second award to the same Idx adds to Num and keeps the first
    /// ID.
    /// </summary>
    private void AddShowItem(ushort idx, ushort id, uint num)
    {
        MagicBoxPrize magicBoxPrize;
        for (int i = 0; i < this.mShowItem.Count; i++)
        {
            if (this.mShowItem[i].Idx == idx)
            {
                magicBoxPrize = this.mShowItem[i];
                magicBoxPrize.Num += num;
                return;
            }
        }
        magicBoxPrize = new MagicBoxPrize(idx, id, num);
        this.mShowItem.Add(magicBoxPrize);
    }

    public void Protocol_Rec(ref ByteArray buf)
    {
        // Each reply starts with a sub-code byte. Codes 1 and 2 are handled here, anything else
        // goes to ShowErrorMessage, and ReSetMagicInfo runs after all of them.
        byte bufToByte = TPacket.GetBufToByte(ref buf);
        switch (bufToByte)
        {
        case 1:
            this.mIsOpen = (TPacket.GetBufToByte(ref buf) == 1);
            UI002_Main ui002_Main = MonoSingleton<UGUIManager>.Inst.GetUIComponent(2) as UI002_Main;
            if (ui002_Main)
            {
                ui002_Main.RefreshMainUIShowInfo(true);
            }
            // Posts the closing time to the system channel only when the box is now closed and the
            // value is 0.
            if (!this.mIsOpen && this.mValue == 0)
            {
                Singleton<ChatRoomSys>.Inst.ShowTextMessageToChannel(string.Format(
                    GText.Get(21372u, new string[0]
                ), (
                    Singleton<GData>.Inst.ServerDateTime.Hour
                ), (
                    Singleton<GData>.Inst.ServerDateTime.Minute
                ), (
                    Singleton<GData>.Inst.ServerDateTime.Second
                )), EMessageType.System);
            }
            break;
        case 2:
            {
                ushort bufToWord = TPacket.GetBufToWord(ref buf);
                // The loop counter is an int, so it covers the full ushort entry count.
                for (int b = 0; b < bufToWord; b += 1)
                {
                    // Each entry is a word kind, a dword amount and a word slot index, read in
                    // that order.
                    ushort bufToWord2 = TPacket.GetBufToWord(ref buf);
                    uint bufToDWord = TPacket.GetBufToDWord(ref buf);
                    ushort bufToWord3 = TPacket.GetBufToWord(ref buf);
                    // Kind 6 adds to mExp, 3 and 11 to mMoney, 16 and 17 to mValue1, and 42 to
                    // mValue2. Any other nonzero kind with a nonzero amount is listed as an item,
                    // and kind 0 is dropped.
                    if (bufToWord2 == 6)
                    {
                        this.mExp += bufToDWord;
                    }
                    else
                    {
                        if (bufToWord2 == 3 || bufToWord2 == 11)
                        {
                            this.mMoney += bufToDWord;
                        }
                        else
                        {
                            if (bufToWord2 == 16 || bufToWord2 == 17)
                            {
                                this.mValue1 += bufToDWord;
                            }
                            else
                            {
                                if (bufToWord2 == 42)
                                {
                                    this.mValue2 += bufToDWord;
                                }
                                else
                                {
                                    if (bufToWord2 != 0)
                                    {
                                        if (bufToDWord != 0u)
                                        {
                                            this.AddShowItem(bufToWord3, bufToWord2, bufToDWord);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (this.mIsOpen && this.mCount != 0)
                {
                    if (GFunction.CheckBagIsFull())
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(28008u, new string[0]));
                    }
                }
                // Moves the next claim one step later, because CheckState keeps a nonzero mCount
                // and places the mark at mTime plus mCount times 10 s. mCount stays 0 until
                // CheckState first sets it.
                if (this.mCount != 0)
                {
                    this.mCount++;
                }
                break;
            }
        default:
            this.ShowErrorMessage(bufToByte);
            break;
        }
        this.ReSetMagicInfo();
    }

    /// <summary>
    /// Codes 6 and 7, and any code not listed, show nothing.
    /// </summary>
    public void ShowErrorMessage(int idx)
    {
        switch (idx)
        {
        case 3:
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(28115u, new string[0]));
            break;
        case 4:
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(21369u, new string[0]));
            break;
        case 5:
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(21368u, new string[0]));
            break;
        case 6:
            break;
        case 7:
            break;
        case 8:
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(161519u, new string[0]));
            break;
        }
    }

    public void Update()
    {
        if (!this.mIsOpen)
        {
            return;
        }
        if (!this.mIsGetPrize)
        {
            this.mSpan = new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks - this.mGetPrizeTime.Ticks);
            // mSpan.Seconds is the whole-second part of the span, so the float test passes once
            // that part is 1 or more.
            if (this.mSpan.Seconds >= 0.25f)
            {
                this.mIsGetPrize = true;
                this.GetPrize();
            }
        }
    }

    /// <summary>
    /// Counters 73 and 74 are asked for in one request. The reply goes on to ask for time counter
    /// 11, so the steps always run in that order.
    /// </summary>
    public void ReSetMagicInfo()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(new byte[]{
            73, 
            74
        }, new RoleCountSys.RoleWordCountCallback(this.GetMagicBoxValueCallBack));
    }

    private void GetMagicBoxValueCallBack(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
    {
        if (success)
        {
            sRoleWordCountInfo sRoleWordCountInfo;
            // 74 sets the scene and 73 the value. Only when 73 is present does the chain go on to
            // the time request, so without it CheckState never runs.
            if (infoAy.TryGetValue(74, out sRoleWordCountInfo))
            {
                this.mSceneNo = sRoleWordCountInfo.Now;
            }
            if (infoAy.TryGetValue(73, out sRoleWordCountInfo))
            {
                this.mValue = sRoleWordCountInfo.Now;
                Singleton<BagSys>.Inst.ShowItemUseHint();
                Singleton<RoleCountSys>.Inst.Send_RoleTimeCountInfo(11, new RoleCountSys.RoleTimeCountCallBack(this.GetMagicBoxTimeCallBack));
            }
        }
    }

    private void GetMagicBoxTimeCallBack(bool success, Dictionary<byte, sRoleTimeCountInfo> infoAy)
    {
        sRoleTimeCountInfo sRoleTimeCountInfo;
        if (success && infoAy.TryGetValue(11, out sRoleTimeCountInfo))
        {
            this.mTime = GFunction.DelphiTimeToDateTime(sRoleTimeCountInfo.Now);
            this.CheckState();
            // UI 19, if visible, is refreshed after CheckState so it shows the new state.
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(19))
            {
                UI019_MagicBox ui019_MagicBox = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.MagicBox) as UI019_MagicBox;
                if (ui019_MagicBox)
                {
                    ui019_MagicBox.SetUI();
                }
            }
        }
    }

    private void CheckState()
    {
        if (this.mTime.Year == 1899)
        {
            this.Clear();
        }
        else
        {
            // The span is taken in whole seconds, divided into 10-second steps, and then one is
            // added. Example: a box started 95 s ago gives 95 / 10 = 9, plus 1 is 10, so the claim
            // falls at mTime plus 100 s, 5 s from now. A nonzero mCount is kept as it is, so the
            // increment after each claim reply pushes the mark 10 s further.
            if (this.mCount == 0)
            {
                this.mSpan = new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks - this.mTime.Ticks);
                this.mCount = (this.mSpan.Days * 86400 + this.mSpan.Hours * 3600 + this.mSpan.Minutes * 60 + this.mSpan.Seconds);
                this.mCount /= 10;
                this.mCount++;
            }
            this.mGetPrizeTime = this.mTime.AddSeconds((double)(this.mCount * 10));
            this.mIsOpen = true;
            // Clearing mIsGetPrize lets Update send the next claim.
            this.mIsGetPrize = false;
        }
    }

    /// <summary>
    /// Drops shown items whose bag slot is now empty or holds a different item ID. Matches are
    /// collected first and removed afterwards, so the list is not changed while it is being walked.
    /// </summary>
    public void CheckItem()
    {
        List<MagicBoxPrize> list = new List<MagicBoxPrize>();
        ItemInfo bagItemInfoData;
        for (int i = 0; i < this.mShowItem.Count; i++)
        {
            bagItemInfoData = GFunction.GetBagItemInfoData(this.mShowItem[i].Idx);
            if (bagItemInfoData != null)
            {
                if (this.mShowItem[i].ID != bagItemInfoData.ID)
                {
                    list.Add(this.mShowItem[i]);
                }
            }
            else
            {
                list.Add(this.mShowItem[i]);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            this.mShowItem.Remove(list[i]);
        }
    }

    public void BuyMagic()
    {
        // The sell query runs only once until Clear resets mIsGetSell; later calls go straight to
        // counter 22.
        if (!this.mIsGetSell)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.BuyMagic, new UIConsumeSys.UIQueryCallback(this.QueryCallback), false, 0);
        }
        else
        {
            this.GetMagicCount();
        }
    }

    private void QueryCallback(bool success, EUISell[] id)
    {
        if (!success)
        {
            return;
        }
        this.mIsGetSell = true;
        this.GetMagicCount();
    }

    private void GetMagicCount()
    {
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(22, new RoleCountSys.RoleCountCallback(this.CountCallback));
    }

    /// <summary>
    /// Acts only on a successful reply with exactly one entry, for counter 22. Then, in order: a
    /// stock of GET_MAGIC_ITEM in the bag offers to use it; gold below the next price offers the
    /// purchase page; buys used at or over the maximum give the VIP prompt below VIP 11 and a hint
    /// from 11 up; otherwise the price is stored and the buy box opens.
    /// </summary>
    private void CountCallback(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        int n = 0;
        if (!success)
        {
            return;
        }
        if (infoAy.Count != 1)
        {
            return;
        }
        if (!this.SetBuy(infoAy[22]))
        {
            return;
        }
        n = GFunction.GetBagItemTotalNum(GConst.GET_MAGIC_ITEM);
        if (n > 0)
        {
            this.OpenEatMagicItemMessage(n);
        }
        else
        {
            if (Singleton<GPlayerData>.Inst.GoldMoney < Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyMagic))
            {
                this.OpenPurchaseMessage();
            }
            else
            {
                if (this.mUseBuy >= this.mMaxBuy)
                {
                    if (Singleton<GPlayerData>.Inst.VipLv < 11)
                    {
                        this.OpenVIPMessage();
                    }
                    else
                    {
                        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, GText.Get(21376u, new string[0]));
                    }
                }
                else
                {
                    this.mNextMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.BuyMagic);
                    this.OpenBuyMagic();
                }
            }
        }
    }

    private bool SetBuy(sRoleCountInfo info)
    {
        if (info.Idx != 22)
        {
            return false;
        }
        this.mUseBuy = info.Now;
        this.mMaxBuy = info.Max;
        return true;
    }

    /// <summary>
    /// The message text gets the item's name, the UpBound of its first base value and the number
    /// held.
    /// </summary>
    private void OpenEatMagicItemMessage(int num)
    {
        sItemType itemType = Singleton<GData>.Inst.GetItemType(GConst.GET_MAGIC_ITEM);
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20926u, new string[0]), string.Format(GText.Get(
            21381u, 
            new string[0]
        ), (
            GText.Get(itemType.Name, new string[0])
        ), (
            itemType.BaseValueAy[0].UpBound
        ), (
            num
        )), null, 0, null, 0, string.Empty, new OnClickEvent3(this.EatMagicItem), 0, GText.Get(20133u, new string[0]), TextAnchor.MiddleCenter);
    }

    private void EatMagicItem(GameObject Obj, int Num)
    {
        ItemInfo[] bagItemStackAy = GFunction.GetBagItemStackAy(GConst.GET_MAGIC_ITEM);
        // Uses only the first stack returned.
        if (bagItemStackAy.Length > 0)
        {
            Singleton<BagSys>.Inst.UseItemPretreatment(bagItemStackAy[0]);
        }
    }

    private void OpenPurchaseMessage()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(28098u, new string[0]), GText.Get(28002u, new string[0]), null, 0, null, 0, string.Empty, new OnClickEvent3(this.OpenPurchaseEvent), 0, GText.Get(20004u, new string[0]), TextAnchor.MiddleCenter);
    }

    private void OpenPurchaseEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(78, new int[0]);
    }

    private void OpenVIPMessage()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21436u, new string[0]), GText.Get(21379u, new string[0]), null, 0, null, 0, string.Empty, new OnClickEvent3(this.OpenVIPEvent), 0, GText.Get(20004u, new string[0]), TextAnchor.MiddleCenter);
    }

    private void OpenVIPEvent(GameObject Obj, int Num)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(78, new int[0]);
    }

    /// <summary>
    /// Shows the stored price and the buys left; for example, 2 used out of 5 shows 3.
    /// </summary>
    private void OpenBuyMagic()
    {
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21436u, new string[0]), string.Format(GText.Get(
            21377u, 
            new string[0]
        ), (
            this.mNextMoney
        ), (
            this.mMaxBuy - this.mUseBuy
        )), null, 0, null, 0, string.Empty, new OnClickEvent3(this.OnClickBuyMagic), 0, GText.Get(20005u, new string[0]), TextAnchor.MiddleCenter);
    }

    private void OnClickBuyMagic(GameObject Obj, int tagIndex)
    {
        // Keeps the value from before buying so that BuyCallback can report the gain.
        this.mOldMagic = this.mValue;
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.BuyMagic, new UIConsumeSys.UIConsumerCallback(this.BuyCallback), 0);
    }

    private void BuyCallback(bool uisuccess, EUISell id)
    {
        // Reads counter 73 again and shows the difference from mOldMagic; for example, 40 before
        // and 90 after shows 50. The new value is then stored, and the MagicBox UI is reset if its
        // component is found.
        if (uisuccess && id == EUISell.BuyMagic)
        {
            Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(73, delegate(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
            {
                sRoleWordCountInfo sRoleWordCountInfo;
                if (success && infoAy.TryGetValue(73, out sRoleWordCountInfo))
                {
                    int num = sRoleWordCountInfo.Now - this.mOldMagic;
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Hint, string.Format(
                        GText.Get(21378u, new string[0]), (
                            num
                        )));
                    Singleton<MagicBoxSys>.Inst.MagicBoxValue = sRoleWordCountInfo.Now;
                    UI019_MagicBox ui019_MagicBox = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.MagicBox) as UI019_MagicBox;
                    if (ui019_MagicBox)
                    {
                        ui019_MagicBox.ResetInfo();
                    }
                }
            });
        }
    }

    protected override void Init()
    {
    }
}
