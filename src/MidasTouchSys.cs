/*
 * Runs the purchase screen for two sell entries, one-time and plural. OpenUI queries prices
 * through UIConsumeSys, then the count and crit entries through RoleCountSys, and only then opens
 * the page. The callbacks ending in First follow that opening path, while QueryMidastouch and
 * RoleCountQuery refresh an already open UI instead. A purchase sends a consume request; on
 * success it re-runs the query chain and calls UI.UpdateUI at once, so the screen updates again
 * when the new counts arrive.
 */
using System.Collections.Generic;
using UnityEngine;

public class MidasTouchSys : Singleton<MidasTouchSys>
{
    /// <summary>
    /// Every price query uses this same order, and it matches the entries read back in the query
    /// callbacks.
    /// </summary>
    private readonly EUISell[] MidasTouchEnum = { EUISell.MidasTouchOneTime, EUISell.MidasTouchPluralTimes };
    /// <summary>
    /// Both keys are read back by key in the count callbacks, so a reply missing either one throws
    /// KeyNotFoundException.
    /// </summary>
    private readonly byte[] VIP_Crit = { (byte)ERoleCount.MidasTouch, (byte)ERoleCount.MidasTouchCrit };

    /// <summary>
    /// Taken from the Max of the crit entry, not its Now.
    /// </summary>
    public byte NowVIPCrit = 0;
    public byte NowCount = 0;
    public byte MaxCount = 0;
    public byte Chances = 1;
    public uint PriceOneTime = 0;
    public uint PricePluralTimes = 0;
    public uint OneTimeMoney;
    public uint PluralTimesMoney;

    public enum eMidasTouch
    {
        OneTime,
        PluralTimes
    }

    public MidasTouchSys.eMidasTouch MidasTouchKind;

    /// <summary>
    /// UI085介面
    /// </summary>
    public UI085_MidasTouch UI
    {
        get
        {
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.MidasTouch) as UI085_MidasTouch;
        }
    }
    /// <summary>
    /// 今天還可以幾次
    /// </summary>
    public int PluralTimes
    {
        get
        {
            // The byte operands are promoted to int, so the result goes negative when NowCount
            // exceeds MaxCount: 7 and 5 give −2.
            return (MaxCount - NowCount);
        }
    }

    public void OpenUI()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(MidasTouchEnum, QueryMidastouchFirst);
    }

    void QueryMidastouchFirst(bool success, EUISell[] id)
    {
        // A failed query ends the chain silently, and the page does not open.
        if (success)
        {
            PriceOneTime = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MidasTouchOneTime);
            PricePluralTimes = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MidasTouchPluralTimes);

            OneTimeMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchOneTime);
            PluralTimesMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchPluralTimes);
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(VIP_Crit, RoleCountQueryFirst);
        }
    }

    void RoleCountQueryFirst(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success)
        {
            NowCount = infoAy[(byte)ERoleCount.MidasTouch].Now;
            MaxCount = infoAy[(byte)ERoleCount.MidasTouch].Max;
            NowVIPCrit = infoAy[(byte)ERoleCount.MidasTouchCrit].Max;
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.MidasTouch);
        }
    }

    void QueryMidastouch(bool success, EUISell[] id)
    {
        if (success)
        {
            PriceOneTime = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MidasTouchOneTime);
            PricePluralTimes = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MidasTouchPluralTimes);

            OneTimeMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchOneTime);
            PluralTimesMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchPluralTimes);
            Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(VIP_Crit, RoleCountQuery);
        }
    }

    void RoleCountQuery(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success)
        {
            NowCount = infoAy[(byte)ERoleCount.MidasTouch].Now;
            MaxCount = infoAy[(byte)ERoleCount.MidasTouch].Max;
            NowVIPCrit = infoAy[(byte)ERoleCount.MidasTouchCrit].Max;

            // The plural price and money are read again after the count reply, before UpdateUI.
            PricePluralTimes = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MidasTouchPluralTimes);
            PluralTimesMoney = Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.MidasTouchPluralTimes);

            UI.UpdateUI();
        }
    }

    #region COMMON
    /// <summary>
    /// 按下1次 (向伺服器購買一次，取得回傳再去UpdateMidasTouchOneTime更新UI)
    /// </summary>
    public void CheckOneTime()
    {
        BuyMidasTouchOneTimeProtocol();
    }

    /// <summary>
    /// 多次詢問 (確認後向伺服器購買多次，取得回傳再去UpdatePluralTimes更新UI)
    /// </summary>
    public void CheckPluralTimes()
    {
        // The confirmation shows the plural price and remaining count; the purchase is sent only
        // from the box's callback.
        Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20330), string.Format(GText.Get(21282), PricePluralTimes, PluralTimes), null, 0, null, 0, string.Empty, this.BuyPluralTimesProtocol, 0, string.Empty, TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// 去到VIP界面。
    /// </summary>
    public void CheckGotoUI083()
    {
        Singleton<VipSys>.Inst.GetVipInfo(GetVipCallback);
    }

    void GetVipCallback(byte lv, uint nowexp, uint nextexp, uint maxexp)
    {
        // At VIP level 20 only a message appears; any other level asks before opening the VIP
        // page.
        if (lv == 20) Singleton<GMessage>.Inst.ShowMessage(EMessageType.ShowLong7, GText.Get(210167));
        else Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(20330), GText.Get(28087), null, 0, null, 0, string.Empty, this.GotoUI083, 0, GText.Get(20004), TextAnchor.MiddleCenter);
    }

    void GotoUI083(GameObject Obj, int tagIndex)
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.VipUI);
    }

    #endregion COMMON

    /// <summary>
    /// 購買自动抽獎一次
    /// </summary>
    private void BuyMidasTouchOneTimeProtocol()
    {
        // The payload passed on is TPacket.TempBuf after SendBufToTemp.
        TPacket.SendBufToTemp();
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.MidasTouchOneTime, TPacket.TempBuf, UpdateMidasTouchOneTime);
    }

    void UpdateMidasTouchOneTime(bool success, EUISell id)
    {
        // Only a successful reply for this entry refreshes; a failure shows nothing, unlike the
        // plural purchase.
        if (success && id == EUISell.MidasTouchOneTime)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(MidasTouchEnum, QueryMidastouch);
            UI.UpdateUI();
        }
    }

    /// <summary>
    /// 購買自动抽獎多次
    /// </summary>
    private void BuyPluralTimesProtocol(GameObject Obj, int Num)
    {
        TPacket.SendBufToTemp();
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.MidasTouchPluralTimes, TPacket.TempBuf, UpdatePluralTimes);
    }

    void UpdatePluralTimes(bool success, EUISell id)
    {
        // Any failure, or a reply for another entry, shows a message.
        if (success && id == EUISell.MidasTouchPluralTimes)
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(MidasTouchEnum, QueryMidastouch);
            UI.UpdateUI();
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.ShowLong7, GText.Get(36203));
        }
    }

    public bool CheckCountEnough()
    {
        // False once NowCount reaches MaxCount, including 0 of 0.
        if (MaxCount <= NowCount)
        {
            return false;
        }
        return true;
    }
}
