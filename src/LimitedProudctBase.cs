/*
 * Fills the limited-product list. Init copies background and titles from LimitedProductSys, and
 * UpdateUnit draws one cell from the entry GetData returns for an index. Each filled cell gets its
 * item icon, option markers from the ComplexSelect flags, a buy button and an icon tap handler.
 * Data and mItemType are reused and overwritten on every call.
 */
using GameDLL;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public abstract class LimitedProudctBase
{
    /// <summary>
    /// Reused buffer that GetData fills by reference for each cell.
    /// </summary>
    protected LimitedProductSys.sLimitedProductData Data;

    private sItemType mItemType = new sItemType(true);

    protected LimitedProudctBase()
    {
        Data = new LimitedProductSys.sLimitedProductData(true);
    }

    public virtual void Init()
    {
        Singleton<LimitedProductSys>.Inst.UI.SetRawImageBG(Singleton<LimitedProductSys>.Inst.BG);
        Singleton<LimitedProductSys>.Inst.UI.SetMainTitle(Singleton<LimitedProductSys>.Inst.MainTitle);
        Singleton<LimitedProductSys>.Inst.UI.SetSubTitle(Singleton<LimitedProductSys>.Inst.SubTitel);
    }

    /// <summary>
    /// A false result from GetData hides the cell; otherwise every part of it is redrawn from Data.
    /// </summary>
    public virtual void UpdateUnit(int Idx, ref LimitedProudctUnit.sLimitedProudctUnit Unit)
    {
        if (Singleton<LimitedProductSys>.Inst.GetData(Idx, ref Data))
        {
            Unit.Self.SetActive(true);
            Unit.Price.text = Data.Price;
            Unit.ExplanationPrice.text = Data.ExplanationPrice;

            // A failed lookup is logged but drawing continues with whatever mItemType holds.
            if (!Singleton<GData>.Inst.TryGetItemType(Data.ItemID, out mItemType))
            {
                D.error("ItemInfo No Data");
            }


            // Marker i is tied to flag value 2^i: i = 0, 1, 2 test flags 1, 2 and 4.
            for (int i = 0; i < Unit.ComplexSelect.Length; i++)
            {
                Unit.ComplexSelect[i].SetActive(Data.ComplexSelect.Have(EnumUtil.ToEnum<eComplexSelect>((int) System.Math.Pow(2, i))));
            }

            ItemIconManager.ProcessNormal(ref Unit.ItemIcon, mItemType, Data.ItemNum);

            Buy(ref Unit.Btn, Data.PurchaseIdx, Data.CanBuy);
            BuyDisplay(ref Unit.Btn, ref Unit.BtnName, Data.CanBuy);

            Hint(ref Unit.ItemIcon.Button, mItemType, Data.ItemNum);
        }
        else Unit.Self.SetActive(false);
    }

    /// <summary>
    /// Old listeners are removed first so a reused button never stacks handlers; the closure
    /// captures Idx and canBuy as they are now.
    /// </summary>
    private void Buy(ref Button Btn, ushort Idx,bool canBuy)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            if (!canBuy)
            {
                return;
            }
            Singleton<CashFlowSelectSys>.Inst.OpenUI(Idx);
        });
    }

    /// <summary>
    /// With Flag false the button is both non-interactable and greyed, text included.
    /// </summary>
    private void BuyDisplay(ref Button Btn, ref Text btnName, bool Flag)
    {
        Btn.interactable = Flag;
        Btn.image.color = Flag ? GColor.Game_Color_0 : GColor.Game_Color_91;
        btnName.color = Flag ? GColor.Game_Color_21 : GColor.Game_Color_91;
    }

    /// <summary>
    /// A Warrior_15 item opens a role view with Num as the id; Convert.ToUInt16 throws if Num
    /// exceeds 65535. Other kinds open an item hint by item ID.
    /// </summary>
    private void Hint(ref Button Btn, sItemType itemType, uint Num)
    {
        Btn.onClick.RemoveAllListeners();
        Btn.onClick.AddListener(() =>
        {
            if (itemType.Kind == ItemSys.eItemKind.Warrior_15.ToByte())
            {
                Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(System.Convert.ToUInt16(Num), WarriorSys.eOpenKind.OpenUI);
            }
            else
            {
                GFunction.ItemHint(itemType.ID);
            }
        });
    }
}
