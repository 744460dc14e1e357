/*
 * Prepares the payment-method choice for one cash-flow entry. OpenUI formats three price strings
 * from the entry's display amounts and enables a selection bit for each method with a nonzero
 * amount. It then marks the data ready and opens the selection window.
 */
using UnityEngine;
using MyIails;

public class CashFlowSelectSys : Singleton<CashFlowSelectSys>
{
    public const byte MAX_NUM = 3;

    public ushort Idx;
    public eComplexSelect Select;
    public bool IsInit;

    public string[] PriceStrAy = new string[MAX_NUM];

    private const uint RMB = 38223;
    private const uint POINTS = 38224;

    public void OpenUI(ushort dataIdx)
    {
        Idx = dataIdx;
        Select = eComplexSelect.None;
        // Convert.ToByte throws for an index above 255, and the dictionary indexer throws if the
        // entry is absent.
        var data = Singleton<GData>.Inst.CashFlowDataDic[System.Convert.ToByte(dataIdx)];
        // Slots 0 and 2 share one text format; slot 1 uses the other.
        PriceStrAy[0] = string.Format(GText.Get(POINTS), data.MyCardDisPlay);
        PriceStrAy[1] = string.Format(GText.Get(RMB), data.AlipayDisPlay);
        PriceStrAy[2] = string.Format(GText.Get(POINTS), data.NineCardDisPlay);
        if (data.MyCardDisPlay != 0) GFunction.AddComplexSelect(eComplexSelect.MyCard, ref Select);
        if (data.AlipayDisPlay != 0) GFunction.AddComplexSelect(eComplexSelect.Alipay, ref Select);
        if (data.NineCardDisPlay != 0) GFunction.AddComplexSelect(eComplexSelect.NineCard, ref Select);
        IsInit = true;
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.CashFlowSelect);
    }
}
