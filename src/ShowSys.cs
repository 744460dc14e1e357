/*
 * Queues pop-up messages for UI 9 and opens or closes that UI based on how much is still queued.
 * Equipment messages and power-change messages go into two pending lists. When the UI takes an
 * entry with GetUnitShow or GetPowerShow, the entry moves from its pending list into mShowList. It
 * stays there until DelShow removes it. CheckCanCloseUI closes UI 9 only when all three lists are
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowSys:Singleton<ShowSys>
{
    List<UI009_Show.sShowInfo> mShowUnitList = new List<UI009_Show.sShowInfo>();
    List<UI009_Show.sShowInfo> mShowPowerList = new List<UI009_Show.sShowInfo>();
    List<UI009_Show.sShowInfo> mShowList = new List<UI009_Show.sShowInfo>();

    public int ShowUnitCount
    {
        get { return mShowUnitList.Count; }
    }
    public int ShowPowerList
    {
        get { return mShowPowerList.Count; }
    }

    /// <summary>
    /// Entries are taken first in, first out. A returned entry counts as on screen until DelShow is
    /// called with it.
    /// </summary>
    public UI009_Show.sShowInfo GetUnitShow()
    {
        if (mShowUnitList.Count > 0)
        {
            var tmpInfo = mShowUnitList[0];
            mShowList.Add(tmpInfo);
            //移除
            mShowUnitList.RemoveAt(0);
            return tmpInfo;
        }
        else
        {
            return null;
        }
    }

    public UI009_Show.sShowInfo GetPowerShow()
    {
        if (mShowPowerList.Count > 0)
        {
            var tmpInfo = mShowPowerList[0];
            mShowList.Add(tmpInfo);
            //移除
            mShowPowerList.RemoveAt(0);
            return tmpInfo;
        }
        else
        {
            return null;
        }
    }

    public void AddEquipStep(string str, Color color, Vector3 start)
    {
        AddEquipShow(str, color, start, 1.5f);
    }

    private void AddEquipShow(string str, Color color, Vector3 start, float time)
    {
        var tmpInfo = new UI009_Show.sShowInfo();
        tmpInfo.Str = str;
        tmpInfo.UseColor = color;
        tmpInfo.Start = start;
        tmpInfo.LifeTime = time;

        mShowUnitList.Add(tmpInfo);
    }

    /// <summary>
    /// A rise uses GColor.Game_Color_62 and a fall uses Game_Color_33. An unchanged value adds
    /// nothing.
    /// </summary>
    public void AddPowerStep(uint oldvalue, uint newvalue)
    {
        if (oldvalue == newvalue)
            return;
        AddPowerShow(oldvalue, newvalue, newvalue > oldvalue ? GColor.Game_Color_62 : GColor.Game_Color_33, new Vector3(0, -170, 0), 1.5f);
    }

    /// <summary>
    /// This is the only method that adds to mShowPowerList, and it replaces the last pending entry.
    /// The list therefore never holds more than one power change, and only the newest change is
    /// kept.
    /// </summary>
    private void AddPowerShow(uint oldvalue, uint newvalue, Color color, Vector3 start, float time)
    {
        if (mShowPowerList.Count > 0)
        { 
            // remove old the same type one
            mShowPowerList.RemoveAt(mShowPowerList.Count-1);
        }

        var tmpInfo = new UI009_Show.sShowInfo();
        tmpInfo.OldValue = oldvalue;
        tmpInfo.NewValue = newvalue;
        tmpInfo.Str = string.Empty;
        tmpInfo.UseColor = color;
        tmpInfo.Start = start;
        tmpInfo.LifeTime = time;

        mShowPowerList.Add(tmpInfo);
    }
    public void DelShow(UI009_Show.sShowInfo info)
    {
        mShowList.Remove(info);
    }

    public void Show()
    {
        MonoSingleton<UGUIManager>.Inst.OpenUI(9);//显示ui
    }

    public void StopUnitShow()
    {//用ui时停止
        ClearUnitList();
    }
    /// <summary>
    /// Only pending entries are cleared. mShowList is left as it is, so the UI stays open while
    /// entries taken from it are still on screen.
    /// </summary>
    public void ClearUnitList()
    {
        mShowUnitList.Clear();
        UI009_Show _show = MonoSingleton<UGUIManager>.Inst.GetUIComponent(9) as UI009_Show;
        if (_show)
            _show.ClearUnitShow();

        CheckCanCloseUI();
    }
    public void StopPowerShow()
    {//用ui时停止
        ClearPowerList();
    }
    public void ClearPowerList()
    {
        mShowPowerList.Clear();
        UI009_Show _show = MonoSingleton<UGUIManager>.Inst.GetUIComponent(9) as UI009_Show;
        if (_show)
            _show.ClearPowerShow();
        CheckCanCloseUI();
    }

    public void CheckCanCloseUI()
    {
        if (mShowUnitList.Count == 0 && mShowPowerList.Count == 0 && mShowList.Count == 0)
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(9, true);
        }
    }
}
