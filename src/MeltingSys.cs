/*
 * Keeps the state of the melting screen: which tab is shown (warrior, equipment or exchange), an
 * ordered toggle set of selected indices and the equipment list fetched from ItemSys. OpenUI picks
 * a tab through AutoSelect and opens the WarriorMulti page in its Melting state. SendMelting reads
 * the selection list as warrior positions, and MeltingEquip reads it as item list positions; each
 * writes a count byte and per-entry data into TPacket before GSocket.SendMsg. Reward estimates
 * come from two fixed value tables. InitFlag is set by OpenUI and reset by Clear, and it gates the
 * exchange reply handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeltingSys : Singleton<MeltingSys>
{
    public const byte RIGHT_ONE_ROW = 5;
    public const byte RIGHT_MAX_NUM = 10;

    //INIT
    private bool InitFlag = false;
    //右邊分頁狀態
    public eUIState UIState = eUIState.None;
    /// <summary>
    /// Requested tab; AutoSelect can replace it when the matching list is empty.
    /// </summary>
    public eMeltingKind MeltingKind = eMeltingKind.Warrior;
    public int NowSelectIdx = 0;

    //是否是兌換UI跳回的
    public bool ExChangeUI = false;
    //目前被選的星數價值
    private readonly byte[] RATE_START_VALUE = new byte[] { 0, 5, 15, 60, 100 };
    //裝備的價值
    private readonly byte[] EQUIP_VALUE = new byte[] { 0, 2, 5, 10, 30 };

    //儲存目前狀態為
    private List<int> mMulitSelectList = new List<int>();

    //Item的資訊
    private List<ItemInfo> mItemDataList = new List<ItemInfo>();

    public enum eMeltingKind
    {
        Warrior,
        Equip,
        Exchange
    }

    public enum eUIState
    {
        None,
        Train,
        Melting,
    }

    /// <summary>
    /// Values are powers of two, so groups can be combined with bitwise OR.
    /// </summary>
    [System.FlagsAttribute]
    public enum eUIGroup
    {
        None = 0,
        G_TOP01 = 1,
        G_TOP02 = 2,
        Long_Touch_MSG = 4,
    }

    public enum eMeltingPageKind
    {
        All,
        Weapon,
        Helmet,
        Armor,
        InnerArmor,
        Shoe,
        Treasure,
        None
    }

    /// <summary>
    /// Looked up on every access; the as cast yields null if the registered component is not a
    /// UI018_WarriorMulti.
    /// </summary>
    public UI018_WarriorMulti MeltingUI
    {
        get
        {
            return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.WarriorMulti) as UI018_WarriorMulti;
        }
    }

    public int ItemDataCount
    {
        get
        {
            return mItemDataList.Count;
        }
    }

    /// <summary>
    /// Replaces the list reference but keeps the selected indices, so they now point into the new
    /// list.
    /// </summary>
    public List<ItemInfo> ItemDataList
    {
        set
        {
            mItemDataList = value;
        }
    }

    /// <summary>
    /// InitFlag is set on the first call and stays set until Clear. When returning from the
    /// exchange UI (ExChangeUI true), the item list and tab are not reloaded, so the earlier state
    /// is kept.
    /// </summary>
    public void OpenUI(eMeltingKind meltingKind)
    {
        if (InitFlag == false)
        {
            InitFlag = true;
        }

        MeltingKind = meltingKind;

        if (ExChangeUI == false)
        {
            AutoSelect();
        }

        // The page is only opened when hidden, so calling again while it is visible just changes
        // MeltingKind.
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.WarriorMulti) == false)
            MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorMulti, (int)(eUIState.Melting));
    }

    /// <summary>
    /// Reloads both lists, then falls back to a tab that has content. Example: Equip requested with
    /// 0 items and 3 warriors gives Warrior; Warrior requested with 0 warriors and 2 items gives
    /// Equip; both lists empty gives Warrior; Exchange is kept unless both are empty.
    /// </summary>
    private void AutoSelect()
    {
        ItemDataList = Singleton<ItemSys>.Inst.GetMeltingResult(eMeltingPageKind.All);
        Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.NoUse, WarriorSys.OutListKind.NoPlayer, true);

        if (ItemDataCount == 0 && Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0)
        {
            MeltingKind = eMeltingKind.Warrior;
        }
        else if (MeltingKind == eMeltingKind.Equip)
        {
            if (ItemDataCount == 0)
            {
                MeltingKind = eMeltingKind.Warrior;
            }
        }
        else if (MeltingKind == eMeltingKind.Warrior)
        {
            if (Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0)
            {
                if (ItemDataCount != 0)
                {
                    MeltingKind = eMeltingKind.Equip;
                }
            }
        }
    }

    /// <summary>
    /// Toggles membership: a second call with the same Idx removes it, so entries added here stay
    /// unique and keep click order, which is the order later sent to the server.
    /// </summary>
    public void AddMultiSelect(int Idx)
    {
        if (mMulitSelectList.Contains(Idx) == true)
        {
            mMulitSelectList.Remove(Idx);
        }
        else
        {
            mMulitSelectList.Add(Idx);
        }
    }

    /// <summary>
    /// Does nothing when Idx is absent.
    /// </summary>
    public void RemoveMultiSelect(int Idx)
    {
        if (mMulitSelectList.Contains(Idx) == true)
        {
            mMulitSelectList.Remove(Idx);
        }
    }

    public void ClearAllMultiData()
    {
        mMulitSelectList.Clear();
    }

    /// <summary>
    /// Idx is a position in the selection, not a selected value: with selections [4, 9], Idx 1
    /// returns 9 and Idx 2 returns int.MaxValue. The value is whatever GUtil.CheckIndex writes into
    /// RealIdx; when that check fails, an error is logged and int.MaxValue is returned.
    /// </summary>
    public int GetMulitSelect(int Idx)
    {
        int RealIdx = int.MaxValue;

        if (mMulitSelectList.Count != 0 && mMulitSelectList.Count > Idx)
        {
            if (GUtil.CheckIndex(mMulitSelectList, Idx, ref RealIdx) == true)
            {
                return RealIdx;
            }
            else
            {
                D.error("GetMulitSelect Error");
            }
        }

        return RealIdx;
    }

    public bool CheckMultiSelect(int Idx)
    {
        return mMulitSelectList.Contains(Idx);
    }

    public int GetMultiSelectCount()
    {
        return mMulitSelectList.Count;
    }

    public bool TryGetItemData(int Idx, ref ItemInfo itemInfo)
    {
        return GUtil.CheckIndex(mItemDataList, Idx, ref itemInfo);
    }

    /// <summary>
    /// Slots 0 and 1 and empty slots (Id 0) are skipped; the warrior fails as soon as any other
    /// slot holds a skill of kind QTE.
    /// </summary>
    public bool CheckSkill(byte manIdx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        for (int i = 0; i < man.SkillAy.Length; i++)
        {
            if (man.SkillAy[i].Id == 0)                 continue;
            if (i == 0)                                 continue;
            if (i == 1)                                 continue;

            sSkillType Skill = Singleton<GData>.Inst.GetSkillData(man.SkillAy[i].Id);
            if (Skill.Kind == (byte)ESkillKind.QTE)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Maps each selection position to a warrior data index and requires every warrior to pass
    /// CheckSkill; an empty selection returns true.
    /// </summary>
    public bool CheckLastHaveSkill()
    {
        for (int i = 0; i < mMulitSelectList.Count; ++i)
        {
            if (CheckSkill(Singleton<WarriorSys>.Inst.GetWarriorDataIdx((ushort)GetMulitSelect(i))) == false) return false;
        }

        return true;
    }

    /// <summary>
    /// Like CheckLastHaveSkill, but each warrior must also pass CheckApt; the first failure returns
    /// false.
    /// </summary>
    public bool CheckListSkill()
    {
        for (int i = 0; i < mMulitSelectList.Count; ++i)
        {
            if (CheckSkill(Singleton<WarriorSys>.Inst.GetWarriorDataIdx((ushort)GetMulitSelect(i))) == false) return false;
            if (CheckApt(Singleton<WarriorSys>.Inst.GetWarriorDataIdx((ushort)GetMulitSelect(i))) == false) return false;
        }

        return true;
    }

    /// <summary>
    /// Passes only warriors of rarity 0 to 2; rarity 3 returns false.
    /// </summary>
    public bool CheckApt(byte manIdx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        sWarriorType data = Singleton<GData>.Inst.GetWarriorData(man.ID);

        if (data.Rarity > 2)
            return false;

        return true;
    }

    /// <summary>
    /// True when any selected item has GrowLv 10 or more; selections that TryGetItemData rejects
    /// are skipped.
    /// </summary>
    public bool CheckGrowLv()
    {
        ItemInfo itemInfo = null;
        for (int i = 0; i < mMulitSelectList.Count; ++i)
        {
            if (TryGetItemData(mMulitSelectList[i], ref itemInfo) == true)
            {
                if (itemInfo.GrowLv >= 10)
                    return true;
            }
        }

        return false;
    }

    public void GrowLvAsk()
    {
        // The dialog's button callback is GrowLvEvent, which sends the equipment melt request.
        Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21386), GText.Get(21387), null, 0, this.GrowLvEvent, 0, GText.Get(20001), TextAnchor.MiddleCenter);
    }

    void GrowLvEvent(UnityEngine.GameObject Obj, int Num)
    {
        MeltingEquip();
    }

    /// <summary>
    /// Matches the (GameObject, int) button callback signature and forwards to the parameterless
    /// overload.
    /// </summary>
    public void SendMelting(UnityEngine.GameObject Obj, int Num)
    {
        SendMelting();
    }

    public void SendMelting()
    {
        // The layout is a count byte, then one byte per selection holding that warrior's data
        // index. Convert.ToByte throws OverflowException for values above 255. An empty selection
        // still sends a count of 0.
        TPacket.PushByte(System.Convert.ToByte(mMulitSelectList.Count));
        for (int i = 0; i < mMulitSelectList.Count; ++i)
        {
            TPacket.PushByte(System.Convert.ToByte(Singleton<WarriorSys>.Inst.GetWarriorDataIdx((ushort)mMulitSelectList[i])));
        }
        GSocket.SendMsg(CG_CMD.MELT, (byte)CG_MELT_CMD.WARRIOR_REQ, true);
    }

    public void MeltingEquip()
    {
        // Sends nothing when the selection is empty.
        int nLength = mMulitSelectList.Count;
        if (nLength == 0)
            return;

        // All positions are validated before anything is pushed, so an invalid selection returns
        // without leaving partial data in TPacket.
        for (int i = 0; i < nLength; ++i)
        {
            if (GUtil.CheckIndex<ItemInfo>(mItemDataList, mMulitSelectList[i]) == false)
                return;
        }

        ItemInfo itemInfo = null;
        // The layout is a count byte, then, for each selected item in selection order, its RealIdx
        // word followed by its ID word.
        TPacket.PushByte((byte)nLength);
        for (int i = 0; i < nLength; ++i)
        {
            itemInfo = mItemDataList[mMulitSelectList[i]];

            TPacket.PushWord(itemInfo.RealIdx);
            TPacket.PushWord(itemInfo.ID);
        }

        GSocket.SendMsg(CG_CMD.ITEM, (byte)CG_ITEM_CMD.MELT_REQ, true);
    }

    public void SendInquiryExcangeData()
    {
        // The inquiry carries a single zero byte.
        TPacket.PushByte((sbyte)0);
        GSocket.SendMsg(CG_CMD.ITEM, (byte)CG_ITEM_CMD.EXCHANGE_ITEM_INQUIRY_REQ, true);
    }

    public void GetExcangeDataSuccess()
    {
        // Ignored unless OpenUI has run since the last Clear. If the store is showing, its
        // exchange list and button are refreshed in place. Otherwise the selection is cleared, the
        // UI goes back one page and the store opens on the exchange product tab.
        if (InitFlag == false) return;

        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(EUINum.Store) == true)
        {
            Singleton<StoreSys>.Inst.UI.ScrollRefreshData();
            Singleton<StoreSys>.Inst.RefreshExChangeBtn();
        }
        else
        {
            ClearAllMultiData();
            MonoSingleton<UGUIManager>.Inst.LastPage();
            Singleton<StoreSys>.Inst.OpenStoreUI(StoreSys.eStoreUI.Exchange, StoreSys.eExchangeNum.Product, 0);
        }
    }

    #region Money

    /// <summary>
    /// Weight per equipment kind: helmet, armor and shoe 3, kinds in the weapon range 4, inner
    /// armor and mounts 5, treasure 6. Any other kind gives 0, which makes GetEquipSoldStone return
    /// 0.
    /// </summary>
    private byte EquipValue(byte Kind)
    {
        byte Kin_Value = 0;
        if (Kind == GUtil.ToByte(ItemSys.eEquipKind.Helmet) ||
            Kind == GUtil.ToByte(ItemSys.eEquipKind.Armor) ||
            Kind == GUtil.ToByte(ItemSys.eEquipKind.Shoe))
        {
            Kin_Value = 3;
        }
        else if (Singleton<ItemSys>.Inst.CheckKindRange(Kind, ItemSys.eItemKindRange.WeaponRangeStart_101, ItemSys.eItemKindRange.WeaponRangeEnd_109))
        {
            Kin_Value = 4;
        }
        else if (Kind == GUtil.ToByte(ItemSys.eEquipKind.InnerArmor) ||
            Kind == GUtil.ToByte(ItemSys.eEquipKind.Mounts))
        {
            Kin_Value = 5;
        }
        else if (Kind == GUtil.ToByte(ItemSys.eEquipKind.Treasure))
        {
            Kin_Value = 6;
        }

        return Kin_Value;
    }

    /// <summary>
    /// 分解出來可以獲得的武將棋盤格數
    /// </summary>
    public uint GetWarriroSoldStone(int rarity, int nowStart)
    {
        // The result is 10 × RATE_START_VALUE[rarity] × (nowStart − rarity), since the + 1 cancels
        // the newRarity offset. Example: rarity 2 and nowStart 5 give 10 × 15 × 3 = 450. A rarity
        // that the index check rejects leaves 0.
        byte RateStartValue = 0;
        int newRarity = rarity + 1;
        int MoneyCount = 0;

        if (GUtil.CheckIndex<byte>(this.RATE_START_VALUE, rarity, ref RateStartValue))
        {
            MoneyCount = 10 * RateStartValue * ((nowStart - newRarity) + 1);
        }

        // A star count below the rarity makes the product negative: rarity 2 with nowStart 1 gives
        // −150. It is clamped to 0 before the unsigned cast.
        if (MoneyCount < 0)
            MoneyCount = 0;

        return (uint)MoneyCount;
    }

    public uint GetWarriorExp(ushort lv)
    {
        uint exp = 0;

        // Takes 70% of the prestige exp for lv, rounded down: an Exp of 15 gives 10.
        exp = System.Convert.ToUInt32(System.Math.Floor(Singleton<GData>.Inst.GetPrestigeExpData(lv).Exp * 0.7f));
        if (exp < 0)
            exp = 0;

        return exp;
    }

    public uint GetEquipSoldStone(byte kind, int rarity, int start)
    {
        byte Star = 0;
        int MoneyCount = 0;
        // EQUIP_VALUE is indexed by rarity − 1, so rarity 1 reads the first entry, 0, and yields
        // 0. Example: a helmet (weight 3) of rarity 3 with start 2 gives 10 × 3 × 5 × 3 = 450.
        // When the index check rejects rarity − 1, the result is 0.
        if (GUtil.CheckIndex<byte>(EQUIP_VALUE, rarity - 1, ref Star))
        {
            MoneyCount = 10 * EquipValue(kind) * Star * (start + 1);
        }

        return (uint)MoneyCount;
    }
    #endregion

    #region GetDismantleGrowItemValue
    /// <summary>
    /// 分解出成長獎牌可以獲得的庫存上限數
    /// </summary>
    public uint GetDismantleGrowItemValue(byte growLv, byte colorLv)
    {
        //該等級的培養吧有可能會有3種顏色，依顏色取得對應的庫存
        uint oldrowValue = 0;
        // colorLv is 1-based: colorLv 1 reads GrowDataAy[0], so it must be at least 1.
        oldrowValue = Singleton<GData>.Inst.GetGrowItem(growLv).GrowDataAy[colorLv - 1].GetValue;
        return oldrowValue;
    }
    #endregion

    #region 顯示花費的溝通方法
    public void ShowItemDisplay(sPrizeReward[] prizeReward)
    {
        // Equipment results: 2 rewards show a short message, and 3 rewards show a one-button box
        // with all three amounts; any other count shows nothing.
        if (MeltingKind == eMeltingKind.Equip)
        {
            string Temp = string.Empty;

            Temp = (prizeReward.Length == 2) ? GText.Get(21389) : GText.Get(21390);
            if (prizeReward.Length == 2)
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.ShowLong7, string.Format(Temp, prizeReward[0].Num, prizeReward[1].Num));
            else if (prizeReward.Length == 3)
            {
                Temp = string.Format(Temp, prizeReward[0].Num, prizeReward[1].Num, prizeReward[2].Num);
                Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21385), Temp, null, 0, null, 0, string.Empty, TextAnchor.MiddleCenter);
            }
        }
        else if (MeltingKind == eMeltingKind.Warrior)
        {
            // Warrior results need exactly 2 rewards, and the text receives the second reward's
            // amount before the first's. The Exchange tab shows nothing.
            if (prizeReward.Length == 2)
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.ShowLong7, string.Format(GText.Get(21388), prizeReward[1].Num, prizeReward[0].Num));
        }
    }
    #endregion

    public void PlayEffect()
    {
        // Needs the WarriorMulti UI, since the effect is placed at its effect transform.
        MonoSingleton<EffectSys>.Inst.Play(EShowParticle.Show, EFFECT_ID.MELTING, 0, false, MeltingUI.GetEffectPosTransform());
    }

    public void Clear()
    {
        // Only resets InitFlag; the tab, selection and item list are kept.
        InitFlag = false;
    }
}
