using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Options menu: one button per entry of OptionData, built for the option kind the page was
/// opened with (OptionsSys.eOptionsUI).
/// </summary>
public class UI126_Options : BaseUGUI, IOptions
{
    public const int MAX_OPTION = 8;

    public Button[] OptionBtnAy = new Button[MAX_OPTION];
    public Text[] OptionNameAy = new Text[MAX_OPTION];
    public Button BtnClose;

    OptionsSys.eOptionsUI mKind = OptionsSys.eOptionsUI.GrowItem;
    List<OptionsSys.sOptionsData> mOptionData = new List<OptionsSys.sOptionsData>();
    bool mInitFlag;

    public override string ResName { get { return "UI126"; } }

    public List<OptionsSys.sOptionsData> OptionData { get { return mOptionData; } }

    public bool InitFlag { get { return mInitFlag; } }

    protected override void InitBtnFunc()
    {
        BtnClose.onClick.AddListener(CloseUI);
    }

    /// <summary>
    /// One entry per equipment kind that can grow (mounts cannot, and kinds whose growth is
    /// turned off are left out); each opens the growth page on that kind, keeping the chosen
    /// ticket kind for ticket growth.
    /// </summary>
    public void InitData()
    {
        mOptionData.Clear();
        Singleton<OptionsSys>.Inst.InitDisableData();
        foreach (ItemSys.eEquipKind kind in System.Enum.GetValues(typeof(ItemSys.eEquipKind)))
        {
            if (kind == ItemSys.eEquipKind.Mounts || !Singleton<OptionsSys>.Inst.isDisable((byte)kind))
                continue;
            int itemKind = (int)kind;
            Singleton<OptionsSys>.Inst.Add(ref mOptionData, kind.ToString(), () =>
            {
                if (mKind == OptionsSys.eOptionsUI.GrowItemTicket)
                    Singleton<GrowItemSys>.Inst.OpenGrowItemUI(itemKind, Singleton<OptionsSys>.Inst.TicketKind);
                else
                    Singleton<GrowItemSys>.Inst.OpenGrowItemUI(itemKind);
            });
        }
        mInitFlag = true;
        ShowOptions();
    }

    void ShowOptions()
    {
        for (int i = 0; i < OptionBtnAy.Length; i++)
        {
            bool show = i < mOptionData.Count;
            OptionBtnAy[i].gameObject.SetActive(show);
            OptionBtnAy[i].onClick.RemoveAllListeners();
            if (!show)
                continue;
            OptionNameAy[i].text = mOptionData[i].Name;
            OptionBtnAy[i].onClick.AddListener(mOptionData[i].Action);
        }
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// pageAy[0] is the OptionsSys.eOptionsUI kind.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        if (pageAy.Length > 0)
            mKind = (OptionsSys.eOptionsUI)pageAy[0];
        InitData();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
            InitData();
    }
}
