/*
 * Hosts both the achievement window and the faction path mission window in one prefab, switching
 * behaviour through UISwitch. OnShow with a page array picks the mode from its first value, sets
 * the title text, fetches the matching handler with GFunction.GetUnit and calls InitUI. Button,
 * toggle and close handlers, plus the per-frame timer, then forward to whichever handler is
 * active. The handlers that do not check the handler's type rely on OnShow(int[]) having set
 * UISwitch first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

public class UI036_Arch : BaseUGUI
{
    #region
    public const int BTN_COUNT = 2;
    public byte mNowPage = 0;
    public GameObject mInfoPageObj;
    public GameObject mTitlePageObj;
    public UI_MailButton[] mAptBtnObj = new UI_MailButton[BTN_COUNT];
    bool mIsShow = false;
    public Text TitleText;
    public Text mCountText;
    Slider m_sderRate;
    public Text mTitleNameText;
    public Text mAddValueText;
    public Text mTitleCountText;
    public Button TitleBtn;
    public Toggle HaveTog;
    public InfiniteScrollSys MenuSCRsys;
    public InfiniteScrollSys ArchSCRsys;
    public InfiniteScrollSys TitleSCRsys;
    public InfiniteScrollSys DownSCRsys;
    private static Dictionary<string, int> aqm;
    public eUIState mUIKind = eUIState.None;
    public IArchUI UISwitch;

    NormalArch mNormalArch;
    FactionPathMission mFactionPathMission;
    #endregion

    #region Method

    /// <summary>
    /// The button name maps to a page index: B01 gives 0, B02 gives 1, and any other name falls
    /// back to 0.
    /// </summary>
    public void SetPage(GameObject obj)
    {
        byte Num = 0;
        switch (obj.name)
        {
            case "B01":
                Num = 0;
                break;

            case "B02":
                Num = 1;
                break;
        }
        (UISwitch as IArchPage).SetPage(Num);
    }

    public void selectUpdate(Toggle toggle)
    {
        if (UISwitch is NormalArch)
        {
            (UISwitch as NormalArch).selectUpdate(toggle);
        }
    }

    public void EquipTitleBtnHandler()
    {
        if (UISwitch is NormalArch)
        {
            (UISwitch as NormalArch).EquipTitleBtnHandler();
        }
    }

    #endregion

    #region 事件
    public List<sAppellation> gTitleList = new List<sAppellation>();

    #endregion

    public void CloseUI()
    {
        UISwitch.CloseUI();
    }

    public enum eUIState
    {
        Arch,
        PathMission,
        None = 255,
    }

    [System.Serializable]
    public struct UI_MailButton
    {
        public Image Image_BG;
        public Image Image_now;
        public Text Text;
        public Image Dot;
    }

    public struct UI_Reward
    {
        public GameObject Obj_Rewrd;
        public Image Image_Reward;
    }

    /// <summary>
    /// Only the path mission handler has a countdown to tick, so the call is skipped in achievement
    /// mode.
    /// </summary>
    void Update()
    {
        if (mUIKind == eUIState.PathMission && UISwitch is FactionPathMission)
        {
            (UISwitch as FactionPathMission).UpdateTime();
        }
    }

    protected override void OnShow(bool show)
    {
        // Hiding the window clears HaveTog so that it starts unchecked the next time the window
        // opens.
        if (!show)
        {
            HaveTog.isOn = false;
        }
    }

    protected override void OnShow(int[] pageAy)
    {
        mUIKind = EnumUtil.ToEnum<eUIState>(pageAy[0]);

        // Values other than Arch and PathMission leave UISwitch as it was before InitUI runs.
        switch (mUIKind)
        {
            case eUIState.Arch:
                TitleText.text = GText.Get(20513);
                 UISwitch = GFunction.GetUnit(ref mNormalArch);
                break;
            case  eUIState.PathMission:
                // Camps 1 and 2 each get their own title; any other camp keeps the previous title
                // text.
                switch (Singleton<GPlayerData>.Inst.Camp)
                {
                    case 1:
                        TitleText.text = GText.Get(210305);
                        break;
                    case 2:
                        TitleText.text = GText.Get(210307);
                        break;
                }
                UISwitch = GFunction.GetUnit(ref mFactionPathMission);
                break;
        }
        UISwitch.InitUI();

    }
    public override string ResName
    {
        get
        {
            return "UI036";
        }
    }
}
