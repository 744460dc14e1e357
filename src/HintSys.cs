/*
 * Keeps the red-dot flags for the main screen and pushes them into the main UI component, which is
 * fetched from UGUIManager the first time one of the refresh methods needs it. Setting
 * ShowFactionDot refreshes the bottom and right dots together.
 */
using UnityEngine;

public class HintSys : Singleton<HintSys>
{
    public HintSys()
    { }

    #region ShowLogic

    public UI002_Main MainUI;

    public bool showDailyEventDot = false;//日常玩法小紅點
    public bool showDailySignDot = false;//簽到小紅點

    /// <summary>
    /// Static, so one right-side dot state is shared; GetG_RightDot rewrites it on each call.
    /// </summary>
    static bool showG_RightDot = false;

    public bool showArchDot = false;
    public bool showFriendsDot = false;

    public bool showSwornDot = false;

    bool mShowFactionDot = false;
    /// <summary>
    /// The setter refreshes both dot groups right away, since the faction flag feeds both.
    /// </summary>
    public bool ShowFactionDot
    {
        get
        {
            return mShowFactionDot;
        }
        set
        {
            mShowFactionDot = value;
            Refresh_G_DownDot();
            Refresh_G_RightDot();
        }
    }

    /// <summary>
    /// 更新底部的
    /// </summary>
    public void Refresh_G_DownDot()
    {
        // Fetched only while the field is null; each refresh below queries its own system at call
        // time.
        if (MainUI == null)
        {
            MainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
        }
        //背包
        MainUI.mBagDot.SetActive(Singleton<ItemSys>.Inst.GetBagDot());
        //訓練
        Singleton<TrainOverviewSys>.Inst.GetTrainDot(MainUI.mTrainDot);
        //武將(升級為主)
        MainUI.mWarriorDot.SetActive(Singleton<WarriorSys>.Inst.GetWarriorIconDot());
        //陣型
        Singleton<FormationSys>.Inst.SetFormatiomDot(Singleton<WarriorSys>.Inst.GetFormationDot());
        // The formation flag is stored in FormationSys first and then read back for the dot.
        MainUI.mFormationDot.SetActive(Singleton<FormationSys>.Inst.mFormationDotFlag);
        //招募
        MainUI.mSeekDot.SetActive(Singleton<SeekWarriorSys>.Inst.GetSeekDot());
        //結界之門
        MainUI.mActiveDoorDot.SetActive(Singleton<ActiveDoorSys>.Inst.GetRedDot());
        //章節
        MainUI.mChapterLevelDot.SetActive(Singleton<ChapterLevelSys>.Inst.ChapterClearDot());
        //派系更換
        MainUI.mFactionDot.SetActive(mShowFactionDot);
    }

    /// <summary>
    /// 更新右側的
    /// </summary>
    public void Refresh_G_RightDot()
    {
        // The flag is recomputed before the main UI is fetched, so the dot reflects the current
        // flags.
        GetG_RightDot();
        if (MainUI == null)
        {
            MainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
        }
        MainUI.mG_RightDot.SetActive(showG_RightDot);
    }

    public void Refresh_BtnPub()
    {
        if (MainUI == null)
        {
            MainUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.Main) as UI002_Main;
        }
        MainUI.btnPub.gameObject.SetActive(GFunction.CheckMainUIShow((byte)MainTypeKind.Pub) && Singleton<PubSys>.Inst.isShowPubBtn);
    }

    //右側的
    public bool GetG_RightDot()
    {
        // The dot is on if any of the daily event, arch, friends or faction flags is set; the
        // sign-in and sworn flags are not checked.
        if (showDailyEventDot)
            showG_RightDot = true;
        else if (showArchDot)
            showG_RightDot = true;
        else if (showFriendsDot)
            showG_RightDot = true;
        else if (mShowFactionDot)
            showG_RightDot = true;
        else
            showG_RightDot = false;
        return showG_RightDot;
    }

    #endregion
}
