/*
 * Runs the buttons of the item growth page: it checks the growth conditions in GrowItemSys and
 * then sends the growth request through it. ConditionEnough checks in a fixed order: level limit,
 * money, grow value (only when SelectUseGrowValue is set), then ticket. It stops at the first
 * check that fails. RightButton sends a single growth and LeftButton starts or cancels a
 * continuous run. Both read ContinuousFlag first, so RightButton does nothing while a run is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class GrowItem : IGrowItem {

    //判斷條件是否成立
    bool ConditionEnough()
    {
        if (Singleton<GrowItemSys>.Inst.CheckGrowLvLimit() == false)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(21163));
            return false;
        }
        if (Singleton<GrowItemSys>.Inst.CheckMoneyEnough() == false)
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.Money_3);
            return false;
        }

        if (Singleton<GrowItemSys>.Inst.SelectUseGrowValue && (Singleton<GrowItemSys>.Inst.CheckGrowValueEnough() == false))
        {
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.GrowValue_42);
            return false;
        }
        // A ticket shortfall calls UseGoldMoneyGrowItem instead of showing a hint, and the growth
        // request is still not sent from here.
        if (Singleton<GrowItemSys>.Inst.CheckTicketEnough(Singleton<GrowItemSys>.Inst.TicketKind) == false)
        {
            Singleton<GrowItemSys>.Inst.UseGoldMoneyGrowItem();
            return false;
        }
        return true;
    }

    /// <summary>
    /// 關閉此頁面
    /// </summary>
    public void CloseUI()
    {
        // Any continuous run is cancelled before the page returns to the main UI, and the effect
        // is cancelled last.
        Singleton<GrowItemSys>.Inst.UI.CancelContinuous();
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
        Singleton<GrowItemSys>.Inst.CancelEffect();
    }

    /// <summary>
    /// 回上一頁
    /// </summary>
    public void ReturnPage()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// 點擊強化按鈕
    /// </summary>
    public void RightButton()
    {
   
        //如果沒有正在連強
        if (!Singleton<GrowItemSys>.Inst.ContinuousFlag)
        {
            Singleton<GrowItemSys>.Inst.GrowItemTime = GrowItemSys.eGrowItemTime.One;
            Singleton<GrowItemSys>.Inst.ContinuousFlag = false;
            if (ConditionEnough())
            {
                Singleton<GrowItemSys>.Inst.GrowItemProtocal();
                // Both buttons are disabled right after the request, so a second tap cannot send
                // it again.
                Singleton<GrowItemSys>.Inst.UI.SetLeftBtnInteractable(false);
                Singleton<GrowItemSys>.Inst.UI.SetRightBtnInteractable(false);
            }    
        }
    }

    /// <summary>
    /// 左邊時的強化(中間踢掉了，所以看左邊)
    /// </summary>
    public void LeftButton()
    {
  
        // The mode is set before the flag check, so a tap that cancels a run still leaves
        // GrowItemTime as Continuous.
        Singleton<GrowItemSys>.Inst.GrowItemTime = GrowItemSys.eGrowItemTime.Continuous;
        //如果沒有正在連強
        if (!Singleton<GrowItemSys>.Inst.ContinuousFlag)
        {
            if (ConditionEnough())
            {
                if (Singleton<GrowItemSys>.Inst.SelectUseGrowValue == true)
                {
                    Singleton<GrowItemSys>.Inst.UI.StartContinuous();
                    Singleton<GrowItemSys>.Inst.GrowItemProtocal();
                }
                else
                {
                    // Without SelectUseGrowValue, the run starts only when the message box button
                    // calls Sned, which repeats the start-and-send steps above.
                    Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(20134), GText.Get(20854), null, 0,Sned);
                }    
            }
        }
        else
        {
            // A tap during a running continuous growth acts as a stop button.
            Singleton<GrowItemSys>.Inst.UI.CancelContinuous();
        }

    }

    private void Sned(GameObject Obj ,int Num)
    {
        Singleton<GrowItemSys>.Inst.UI.StartContinuous();
        Singleton<GrowItemSys>.Inst.GrowItemProtocal();
    }
    /// <summary>
    /// 初始化此頁面
    /// </summary>
    public void InitData()
    {
        Singleton<GrowItemSys>.Inst.UI.SetTitle(20134);
        Singleton<GrowItemSys>.Inst.UI.ResetAllBtn();
        Singleton<GrowItemSys>.Inst.UI.InitData();
    }
}
