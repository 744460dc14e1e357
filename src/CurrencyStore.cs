using UnityEngine;
using MyIails;

/// <summary>
/// What the gold-ingot, grocery, smithy and portable stores share: one currency in the middle slot
/// of the top bar, close and return, the setup InitData ends with, and the item list two cells a row
/// (each store shows its own price and marks).
/// </summary>
public abstract class CurrencyStore : IStore, IStoreDragUnitG01, IStoreSecondaryPage
{
    public byte SecodaryPageIdx { get; set; }

    /// <summary>
    /// Icon of the store's currency in the top bar.
    /// </summary>
    protected abstract ushort BonusIcon { get; }

    public abstract uint GetBonusValue();

    public abstract void InitData();

    public abstract void SecondaryPageSwitch(ref GameObject Obj);

    public abstract void SetSecondaryPageName();

    /// <summary>
    /// Shows the price (and the marks) of a cell that shows data.
    /// </summary>
    protected abstract void ShowPrice(ref DragUnitG01.sStoreUnitG01 Unit, sStore data);

    /// <summary>
    /// Page T of button Idx: colours its tab, makes it StoreSys's list and remembers it.
    /// </summary>
    protected T SetSecondaryPage<T>(byte Idx) where T : struct
    {
        T kind = GFunction.GetBtnConverKind<T>(Idx);
        Singleton<StoreSys>.Inst.UI.SetSecondaryPageColor<T>(kind);
        Singleton<StoreSys>.Inst.StoreNum = kind.ToInt();
        SecodaryPageIdx = kind.ToByte();
        return kind;
    }

    /// <summary>
    /// The end of InitData: loads the list, shows the currency, hides the page hints and top-bar dots.
    /// </summary>
    protected void InitPage()
    {
        Singleton<StoreSys>.Inst.UI.SetTopType01TitleActive(false);
        Singleton<StoreSys>.Inst.InitStoreData();
        Singleton<StoreSys>.Inst.UI.SetTopType01Icon(new ushort[] {0, BonusIcon, 0});
        RefreshCurrencyInfo();
        for (int i = 0; i < 4; i++)
            Singleton<StoreSys>.Inst.UI.SetPageHint(i, false);
        for (int i = 0; i < 3; i++)
            Singleton<StoreSys>.Inst.UI.SetTopType01Dot(i, false);
    }

    public void RefreshCurrencyInfo()
    {
        Singleton<StoreSys>.Inst.UI.SetTopType01Value(Singleton<StoreSys>.Inst.GetInfoAy(0, GetBonusValue(), 0));
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<StoreSys>.Inst.PreviewFlag = false;
    }

    public void Return()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void UpdateDragUnitG01(int count, ref DragUnitG01.sStoreUnitG01[] Unit)
    {
        for (var i = 0; i < Unit.Length; i++)
        {
            // Two cells a row: row 3 shows items 6 and 7.
            ushort idx = (ushort)(count * 2 + i);
            if (idx >= Singleton<StoreSys>.Inst.StoreList.Count)
            {
                ItemIconManager.ProcessClose(ref Unit[i].ItemIcon);
                Unit[i].Self.gameObject.SetActive(false);
                continue;
            }
            sStore data = Singleton<StoreSys>.Inst.StoreList[idx];
            bool soldOut = Singleton<StoreSys>.Inst.CheckSoldOut(data);
            Unit[i].Self.gameObject.SetActive(true);
            Unit[i].Name.text = Singleton<StoreSys>.Inst.GetName(Singleton<GData>.Inst.GetItemType(data.ItemID), data.Num);
            Unit[i].Name.color = GColor.GetColorLv(GFunction.GetItemColor(data.ItemID));
            Unit[i].SoldOut.gameObject.SetActive(soldOut);
            Unit[i].Mask.SetActive(soldOut);
            ItemIconManager.ProcessNormal(ref Unit[i].ItemIcon, data.ItemID, (uint)data.Num);
            Unit[i].Info.gameObject.SetActive(data.Explain != 0);
            if (data.Explain != 0)
                Unit[i].Info.text = GText.Get(data.Explain);
            ShowPrice(ref Unit[i], data);
            Singleton<StoreSys>.Inst.SetBuyItem(ref Unit[i].Self, idx);
            Singleton<StoreSys>.Inst.SetRewardDisplay(ref Unit[i].IconBtn, idx);
        }
    }
}
