/*
 * Panel for the gold-exchange feature, backed by MidasTouchSys. Showing it runs UpdateUI, which
 * copies prices, counts and the multi-use bonus from MidasTouchSys into the texts. The VIP line is
 * filled later, when VipSys returns the level. The single action stores its mode and then checks
 * the remaining count. The multi action first asks UIConsumeSys for the current price and takes
 * the same path in the reply.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI085_MidasTouch : BaseUGUI
{
    [SerializeField]
    Text Count;
    [SerializeField]
    Text GoldMoney;
    [SerializeField]
    Text Money;
    [SerializeField]
    Text PluraTimes;
    [SerializeField]
    Text Infomation;

    void SetGoldMoney()
    {
        GoldMoney.text = Singleton<MidasTouchSys>.Inst.PriceOneTime.ToString();
    }


    void SetMoney()
    {
        Money.text = Singleton<MidasTouchSys>.Inst.OneTimeMoney.ToString();
    }


    void SetCount()
    {
        // The current and maximum counts are joined as "now/max", for example "3/10", and placed
        // into text 28089.
        Count.text = string.Format(GText.Get(28089), Singleton<MidasTouchSys>.Inst.NowCount.ToString() + "/" + Singleton<MidasTouchSys>.Inst.MaxCount.ToString());
    }


    void SetPluraTimes()
    {
        PluraTimes.text = string.Format(GText.Get(21283), Singleton<MidasTouchSys>.Inst.PluralTimes.ToString());
    }


    void SetInfomation()
    {
        // The information text is filled only when the VIP data callback arrives.
        Singleton<VipSys>.Inst.GetVipInfo(UpdateVipData);
    }

    void UpdateVipData(byte lv, uint nowexp, uint nextexp, uint maxexp)
    {
        // The text combines the VIP level with the current VIP crit value from MidasTouchSys.
        Infomation.text = string.Format(GText.Get(38232), lv, Singleton<MidasTouchSys>.Inst.NowVIPCrit);
    }

    public void Close()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }


    public void OneTime()
    {        
        // The mode is stored on MidasTouchSys before any check runs. When the count is not enough,
        // CheckGotoUI083 is called instead of the exchange.
        Singleton<MidasTouchSys>.Inst.MidasTouchKind = MidasTouchSys.eMidasTouch.OneTime;
        if (Singleton<MidasTouchSys>.Inst.CheckCountEnough())
        {            
            Singleton<MidasTouchSys>.Inst.CheckOneTime();
        }
        else
        {
            Singleton<MidasTouchSys>.Inst.CheckGotoUI083();
        }
    }


    public void PluralTimes()
    {
        // The price query is asynchronous, and the rest of the multi action runs in
        // QueryPluralPrice.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.MidasTouchPluralTimes, QueryPluralPrice);        
    }

    void QueryPluralPrice(bool success , EUISell[] id)
    {
        // On a failed query nothing happens, and no mode or price is stored.
        if (success)
        {
            // The fresh price is stored before the mode is set and before the count check.
            Singleton<MidasTouchSys>.Inst.PricePluralTimes = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.MidasTouchPluralTimes);
            

            Singleton<MidasTouchSys>.Inst.MidasTouchKind = MidasTouchSys.eMidasTouch.PluralTimes;
            if (Singleton<MidasTouchSys>.Inst.CheckCountEnough())
            {
                Singleton<MidasTouchSys>.Inst.CheckPluralTimes();
            }
            else
            {
                Singleton<MidasTouchSys>.Inst.CheckGotoUI083();
            }
        }
    }

    public void UpdateUI()
    {       
        SetGoldMoney();
        SetMoney();
        SetCount();
        SetPluraTimes();
        SetInfomation();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            UpdateUI();
        }
           
    }

    public override string ResName
    {
        get
        {
            return name;
        }
    }


}
