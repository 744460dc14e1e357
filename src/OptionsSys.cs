/*
 * Opens the options window at a chosen page kind and helps callers build lists of option entries,
 * each a display name paired with a UnityAction. The overload of OpenNextPage that takes a ticket
 * kind stores TicketKind before opening, so the page can read it. InitDisableData fills Disable
 * from the grow item table, and isDisable checks a kind against that list.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;

public class OptionsSys : Singleton<OptionsSys>
{
    public enum eOptionsUI
    {
        GrowItem,
        GrowItemTicket,
    }

    public struct sOptionsData
    {
        public string Name;
        public UnityAction Action;
    }
    public UI126_Options UI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Options) as UI126_Options; }
    }

    public void OpenNextPage(eOptionsUI Kind)
    {
        // eOptionsUI values are passed on as ints, so reordering the enum changes which page
        // opens.
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Options, GUtil.ToInt(Kind));
    }

    public void OpenUI(eOptionsUI Kind)
    {
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.Options, GUtil.ToInt(Kind));
    }

    public void OpenNextPage(eOptionsUI Kind,GrowItemSys.eTicketKind  ticketKind) {
        TicketKind = ticketKind;
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.Options, GUtil.ToInt(Kind));
    }

    public GrowItemSys.eTicketKind TicketKind = GrowItemSys.eTicketKind.Tiger;
    public List<byte> Disable = new List<byte>();
    public void InitDisableData()
    {
        // A missing table returns early and keeps the previous Disable list.
        if (Singleton<GData>.Inst.GetGrowItemAy() == null)
            return;

        Disable.Clear();

        for (int c = 0; c < Singleton<GData>.Inst.GetGrowItemAy().Count; c++)
        {
            // Only non-zero kinds are collected, and duplicates are kept.
            if (Singleton<GData>.Inst.GetGrowItemAy()[c].unGrowKind > 0)
                Disable.Add(Singleton<GData>.Inst.GetGrowItemAy()[c].unGrowKind);
        }
    }

    /// <summary>
    /// Returns false when Kind is in Disable and true otherwise, including when the list is empty.
    /// </summary>
    public bool isDisable(byte Kind)
    {
        for (int c = 0; c < this.Disable.Count; c++)
        {
            if (this.Disable[c] == Kind)
                return false;
        }
        return true;
    }

    public void Add(ref List<sOptionsData> List, sOptionsData Data)
    {
        List.Add(Data);
    }

    public void Add(ref List<sOptionsData> List, List<sOptionsData> dataList)
    {
        List.AddRange(dataList);
    }

    public void Add(ref List<sOptionsData> List, uint name, UnityAction Action)
    {
        sOptionsData optionData;
        optionData = new sOptionsData();
        // The numeric name is turned into display text through GText.
        optionData.Name = GText.Get(name);
        optionData.Action = Action;
        List.Add(optionData);
    }

    public void Add(ref List<sOptionsData> List, string name, UnityAction Action)
    {
        sOptionsData optionData;
        optionData = new sOptionsData();
        optionData.Name = name;
        optionData.Action = Action;
        List.Add(optionData);
    }

}
