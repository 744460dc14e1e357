/*
 * Shows a payment-method picker with one row for each method flagged in CashFlowSelectSys.Select,
 * each with its price string. MyCard and Alipay start a purchase through CashFlowManager, and
 * NineCard opens the serial-number input; every button then closes the panel. If IsInit is false
 * when the panel is shown, it closes at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyIails;
using MyIails.Plugin;

public class UI092_CashFlowSelect : BaseUGUI
{
    [Serializable]
    public struct sUint
    {
        public GameObject Self;
        public Text Price;
    }

    [SerializeField]
    private sUint[] mUnitAy = new sUint[3];

    public void Close()
    {
        // Clearing IsInit first means any later show closes straight away until the selection is
        // set up again.
        Singleton<CashFlowSelectSys>.Inst.IsInit = false;

        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.CashFlowSelect, true);
    }

    public void MyCardBtn()
    {
        Singleton<CashFlowManager>.Inst.BuyProduct(Singleton<CashFlowSelectSys>.Inst.Idx, eCashFlowType.MyCard);

        Close();
    }

    public void AlipayBtn()
    {
        Singleton<CashFlowManager>.Inst.BuyProduct(Singleton<CashFlowSelectSys>.Inst.Idx, eCashFlowType.Alipay);

        Close();
    }

    public void NineCardBtn()
    {
        Singleton<SerialNumberInputSys>.Inst.OpenUI(SerialNumberInputSys.eSNKind.NineCard);

        Close();
    }

    public void SetUI()
    {
        for (int i = 0; i < mUnitAy.Length; i++)
        {
            // Row i is shown when bit 1 << i is set in Select, so row 0 tests 1, row 1 tests 2 and
            // row 2 tests 4. PriceStrAy needs at least as many entries as mUnitAy.
            mUnitAy[i].Self.SetActive(GUtil.Have(Singleton<CashFlowSelectSys>.Inst.Select, (eComplexSelect)(1 << i)));
            mUnitAy[i].Price.text = Singleton<CashFlowSelectSys>.Inst.PriceStrAy[i];
        }
    }

    public override string ResName
    {
        get
        {
            return name;
        }
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            if(!Singleton<CashFlowSelectSys>.Inst.IsInit)
            {
                Close();
                return;
            }

            SetUI();
        }
    }
}
