using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Melting page (warriors or equipment, MeltingSys.MeltingKind): the candidates on the left
/// (WarriorListUnit rows), the picked ones on the right (WarriorSelectUnit rows), what melting
/// them gives, and the currencies at the top. The part for the current kind (UISwitch:
/// MeltingWarrior or MeltingEquip) fills it through the Set... calls.
/// </summary>
public class UI018_WarriorMulti : BaseUGUI
{
    public const int MAIN_PAGE_COUNT = 3;
    public const int VALUE_COUNT = 2;

    public GameObject G_TOP01;
    public GameObject G_TOP02;
    public GameObject LongTouchMsg;
    public Button[] MainPageBtnAy = new Button[MAIN_PAGE_COUNT];
    public Text[] MainPageNameAy = new Text[MAIN_PAGE_COUNT];
    public Image[] MainPageBGAy = new Image[MAIN_PAGE_COUNT];
    public Text Title;
    public Text LittleTitle;
    public Text GetValueTitle;
    public Text[] ValueTextAy = new Text[VALUE_COUNT];
    public Image[] ValueImageAy = new Image[VALUE_COUNT];
    public Image[] Top02InfoIconAy = new Image[VALUE_COUNT];
    public Text[] Top02InfoValueAy = new Text[VALUE_COUNT];
    public GameObject NoSelectObj;
    public Text NoSelectText;
    public Button LeftBtn;
    public Text LeftBtnText;
    public Button RightBtn;
    public Text RightBtnText;
    public InfiniteScrollSys LeftDrag;
    public InfiniteScrollSys RightDrag;
    public Transform EffectPos;
    public Button BtnClose;

    /// <summary>The part of the page for the current melting kind.</summary>
    public IMeltingUI UISwitch;

    MeltingWarrior mMeltingWarrior;
    MeltingEquip mMeltingEquip;
    int mLeftCount;

    public override string ResName { get { return "UI018"; } }

    protected override void OnLoadComplete()
    {
        LeftDrag.Init();
        RightDrag.Init();
    }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < MainPageBtnAy.Length; i++)
        {
            GameObject obj = MainPageBtnAy[i].gameObject;
            MainPageBtnAy[i].onClick.AddListener(() =>
            {
                if (UISwitch is IMeltingMainPage)
                    (UISwitch as IMeltingMainPage).MainPageSwitch(ref obj);
            });
        }
        LeftBtn.onClick.AddListener(() => { if (UISwitch is IMeltingBtn) (UISwitch as IMeltingBtn).LeftBtn(); });
        RightBtn.onClick.AddListener(() => { if (UISwitch is IMeltingBtn) (UISwitch as IMeltingBtn).RightBtn(); });
        BtnClose.onClick.AddListener(() =>
        {
            if (UISwitch != null)
                UISwitch.CloseUI();
            else
                MonoSingleton<UGUIManager>.Inst.LastPage();
        });
    }

    /// <summary>
    /// Picks the part for MeltingSys.MeltingKind and lets it lay the page out.
    /// </summary>
    public void SwitchUI()
    {
        switch (Singleton<MeltingSys>.Inst.MeltingKind)
        {
            case MeltingSys.eMeltingKind.Equip:
                if (mMeltingEquip == null)
                    mMeltingEquip = new MeltingEquip();
                UISwitch = mMeltingEquip;
                break;
            case MeltingSys.eMeltingKind.Exchange:
                // The exchange tab is the exchange store: its goods are asked for, and the answer
                // (GetExcangeDataSuccess) leaves this page for the store.
                Singleton<MeltingSys>.Inst.SendInquiryExcangeData();
                return;
            default:
                if (mMeltingWarrior == null)
                    mMeltingWarrior = new MeltingWarrior();
                UISwitch = mMeltingWarrior;
                break;
        }
        if (UISwitch is IMeltingMainPage)
            (UISwitch as IMeltingMainPage).SetMainPageName();
        UISwitch.InitUI();
    }

    public void SetMainPageName(uint[] names)
    {
        for (int i = 0; i < MainPageBtnAy.Length; i++)
        {
            bool show = names != null && i < names.Length && names[i] != 0;
            MainPageBtnAy[i].gameObject.SetActive(show);
            if (show)
                MainPageNameAy[i].text = GText.Get(names[i]);
        }
    }

    public void SetMainPageColor<T>(T nowPage)
    {
        int idx = EnumUtil.AutoSelectConverToIdx(nowPage);
        for (int i = 0; i < MainPageBGAy.Length; i++)
        {
            MainPageBGAy[i].color = (i == idx) ? GColor.Game_Color_1 : GColor.Game_Color_91;
            MainPageNameAy[i].color = (i == idx) ? GColor.Game_Color_1 : GColor.Game_Color_91;
        }
    }

    public void SetUIGroup(MeltingSys.eUIGroup group)
    {
        G_TOP01.SetActive((group & MeltingSys.eUIGroup.G_TOP01) != 0);
        G_TOP02.SetActive((group & MeltingSys.eUIGroup.G_TOP02) != 0);
        LongTouchMsg.SetActive((group & MeltingSys.eUIGroup.Long_Touch_MSG) != 0);
    }

    public void SetTitle(uint textID) { Title.text = GText.Get(textID); }

    public void SetLittleTitle(uint textID) { LittleTitle.text = GText.Get(textID); }

    public void SetGetValueText(uint textID) { GetValueTitle.text = GText.Get(textID); }

    public void SetBtnText(uint leftID, uint rightID)
    {
        LeftBtnText.text = GText.Get(leftID);
        RightBtnText.text = GText.Get(rightID);
    }

    /// <summary>What melting the picked entries gives, e.g. experience and soul stones.</summary>
    public void SetValueText(uint value1, uint value2)
    {
        ValueTextAy[0].text = value1.ToString();
        ValueTextAy[1].text = value2.ToString();
    }

    public void SetValueImage(ushort[] icons)
    {
        for (int i = 0; i < ValueImageAy.Length && i < icons.Length; i++)
            ValueImageAy[i].overrideSprite = GFunction.GetItemIcon(icons[i]);
    }

    public void SetTop02InfoIcon(ushort[] icons)
    {
        for (int i = 0; i < Top02InfoIconAy.Length && i < icons.Length; i++)
            Top02InfoIconAy[i].overrideSprite = GFunction.GetItemIcon(icons[i]);
    }

    public void SetInfoValue(uint[] values)
    {
        for (int i = 0; i < Top02InfoValueAy.Length && i < values.Length; i++)
            Top02InfoValueAy[i].text = values[i].ToString();
    }

    /// <summary>Shows the "nothing to melt" note (text textID) when noSelect.</summary>
    public void SetNoSelect(bool noSelect, uint textID)
    {
        NoSelectObj.SetActive(noSelect);
        NoSelectText.text = noSelect ? GText.Get(textID) : string.Empty;
    }

    public void SetLeftDrag(int count)
    {
        mLeftCount = count;
        LeftDrag.CommonExpand(count);
        LeftDrag.RefreshData();
    }

    public void SetRightDrag()
    {
        RightDrag.CommonExpand(mLeftCount);
        RightDrag.RefreshData();
    }

    public void MoveToSomeOneLeftDrag(int idx)
    {
        if (mLeftCount > 0)
            LeftDrag.MoveToSomeOneForOneUnit(Mathf.Clamp(idx, 0, mLeftCount - 1));
    }

    public void RefreshLeftDrag() { LeftDrag.RefreshData(); }

    public void RefreshRightDrag() { RightDrag.RefreshData(); }

    /// <summary>
    /// Rows are filled by the current part; without one a row shows nothing.
    /// </summary>
    public void SetLeftData(int count, ref WarriorListUnit.sWarriorListUnit unit)
    {
        unit.Name.text = string.Empty;
        unit.Lv.text = string.Empty;
        unit.HeadImge.overrideSprite = null;
    }

    public void SetRihtData(int count, ref WarriorSelectUnit.sWarriorSelectUnit[] unit)
    {
        for (int i = 0; i < unit.Length; i++)
            unit[i].Btn.gameObject.SetActive(false);
    }

    public Transform GetEffectPosTransform()
    {
        return EffectPos;
    }

    /// <summary>
    /// pageAy[0] is MeltingSys.eUIState; the melting state shows the part of the current kind.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        SwitchUI();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
            SwitchUI();
    }
}
