/*
 * Queues level-up guide pages and the function teaching that follows them, and feeds the LvUpGuide
 * UI one entry at a time. A sLv2nExp4 notice adds the guide entry for the player's current level
 * to mLvUpDataList. ShowLvUp shows queued level-ups first and falls through to mTeachDataList once
 * that queue is empty. mData holds the entry on screen, and the getters read from it and from
 * mFunctionIdx. UI open and close notices drive the chain, so each closed guide page brings up the
 * next one while Main is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MyIails;

public class LvUpGuideSys : Singleton<LvUpGuideSys>, IWatcher<sUIEvent>, IWatcher<sLv2nExp4>
{
    public bool ShowInMain
    {
        get { return mShowInMain; }
        set { mShowInMain = value; }
    }

    public byte ShowKind
    {
        get { return mShowKind; }
        set { mShowKind = value; }
    }

    public int FunctionIdx
    {
        get { return mFunctionIdx; }
        set { mFunctionIdx = value; }
    }

    byte mShowKind;   // 0=LvUp 1=SkillTeach
    int mFunctionIdx;
    bool mShowInMain = true;

    public class LvUpTeachInfo
    {
        public bool IsLogin;

        public sLvUpGuideType Info;

        public LvUpTeachInfo(bool islogin, sLvUpGuideType info)
        {
            IsLogin = islogin;
            Info = info;
        }
    }

    LvUpTeachInfo mData = new LvUpTeachInfo(false, default(sLvUpGuideType));

    List<sLvUpGuideType> mLvUpDataList = new List<sLvUpGuideType>();
    List<LvUpTeachInfo> mTeachDataList = new List<LvUpTeachInfo>();

    public int LvUpDataListCount
    {
        get
        {
            return mLvUpDataList.Count;
        }
    }

    /// <summary>
    /// With the level-up queue empty, teaching is shown instead, if any is queued.
    /// </summary>
    void ShowLvUp()
    {
        if (mLvUpDataList.Count == 0)
        {
            ShowFunctionAndTeach();
            return;
        }

        mShowKind = 0;
        // Uses a new entry, so one already in the teach queue keeps its own data.
        mData = new LvUpTeachInfo(false, mLvUpDataList[0]);
        mLvUpDataList.RemoveAt(0);

        MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.LvUpGuide);
    }

    /// <summary>
    /// Shows nothing unless Main is visible, and leaves the entry queued in that case. It picks the
    /// first function whose teach info has a nonzero CheckFlag the player has not set yet; if none
    /// qualifies, mFunctionIdx keeps its previous value.
    /// </summary>
    public void ShowFunctionAndTeach()
    {
        if (mTeachDataList.Count == 0)
        {
            return;
        }

        if (!MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIID.Main))
        {
            return;
        }

        mShowKind = 1;
        mData = mTeachDataList[0];
        mTeachDataList.RemoveAt(0);

        sTeachInfo teachinfo = new sTeachInfo();
        for (int i = 0; i < mData.Info.OpenFunctionAy.Length; i++)
        {
            if (mData.Info.OpenFunctionAy[i].TeachNo != 0)
            {
                teachinfo = Singleton<GData>.Inst.GetTeachInfo(mData.Info.OpenFunctionAy[i].TeachNo);
                if (teachinfo.CheckFlag != 0 && !Singleton<GPlayerData>.Inst.CheckFlagAy(teachinfo.CheckFlag))
                {
                    mFunctionIdx = i;
                    break;
                }
            }
        }
        MonoSingleton<UGUIManager>.Inst.OpenUI(UIID.LvUpGuide);
    }

    /// <summary>
    /// With ShowInMain off, the page is shown whatever UI is up; otherwise it is shown only over
    /// Main or CreateRole.
    /// </summary>
    public void CheckAndShow()
    {
        if (mShowInMain)
        {
            if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIID.Main) || MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIID.CreateRole))
            {
                ShowLvUp();
            }
        }
        else
        {
            ShowLvUp();
        }
    }

    /// <summary>
    /// The level is written onto the looked-up entry so GetLv and the duplicate check work. The
    /// functions of every level up to it are unlocked (GPlayerData.FunctionLock): one notice may
    /// bring several levels at once.
    /// </summary>
    void AddShowLvUp()
    {
        sLvUpGuideType info = Singleton<GData>.Inst.GetLvUpGuideInfo(Singleton<GPlayerData>.Inst.Lv);
        info.Lv = Singleton<GPlayerData>.Inst.Lv;
        for (ushort lv = 1; lv <= info.Lv; lv++)
        {
            sLvUpGuideType reached = Singleton<GData>.Inst.GetLvUpGuideInfo(lv);
            if (reached.OpenFunctionAy != null)
                foreach (sLvUpTeachType function in reached.OpenFunctionAy)
                    Singleton<GPlayerData>.Inst.FunctionLock.SetFlag(function.OpenFunction, true);
        }
        mLvUpDataList.Add(info);
    }

    /// <summary>
    /// The login path builds a fresh entry for the current level with IsLogin true and skips the
    /// duplicate check. The other path queues whatever entry ShowLvUp last loaded into mData,
    /// unless a queued entry already has the same level.
    /// </summary>
    public void AddShowTeach(bool isLoginShow = false)
    {
        if (isLoginShow)
        {
            sLvUpGuideType GuideType = Singleton<GData>.Inst.GetLvUpGuideInfo(Singleton<GPlayerData>.Inst.Lv);
            LvUpTeachInfo TeachInfo = new LvUpTeachInfo(true, Singleton<GData>.Inst.GetLvUpGuideInfo(Singleton<GPlayerData>.Inst.Lv));
            mTeachDataList.Add(TeachInfo);
        }
        else
        {
            for (int i = 0; i < mTeachDataList.Count; i++)
            {
                if (mData.Info.Lv == mTeachDataList[i].Info.Lv)
                {
                    return;
                }
            }
            mTeachDataList.Add(mData);
        }
    }

    /// <summary>
    /// A level of 0, as after Clear or at the initial default, falls back to the player's own
    /// level.
    /// </summary>
    public ushort GetLv()
    {
        if (mData.Info.Lv != 0)
        {
            return mData.Info.Lv;
        }
        return Singleton<GPlayerData>.Inst.Lv;
    }

    public string GetMsg1()
    {
        return GText.Get(mData.Info.Msg1);
    }

    public string GetMsg2()
    {
        return GText.Get(mData.Info.Msg2);
    }

    public string GetMsg3()
    {
        return GText.Get(mData.Info.Msg3);
    }

    public bool GetIsLoginTeach()
    {
        return mData.IsLogin;
    }

    public byte GetOpenSkill()
    {
        return mData.Info.OpenSkill;
    }

    /// <summary>
    /// Both this and GetTeachNo index OpenFunctionAy at mFunctionIdx, which ShowFunctionAndTeach
    /// and NextFunction move.
    /// </summary>
    public byte GetOpenFunction()
    {
        return mData.Info.OpenFunctionAy[mFunctionIdx].OpenFunction;
    }

    public byte GetTeachNo()
    {
        return mData.Info.OpenFunctionAy[mFunctionIdx].TeachNo;
    }

    public void OnStateChange(sLv2nExp4 state)
    {
        AddShowLvUp();
    }

    /// <summary>
    /// Closing LvUp or LvUpGuide shows the next queued page, which moves the queue on by one page
    /// per close.
    /// </summary>
    public void OnStateChange(sUIEvent state)
    {
        switch (state.Action)
        {
            case EUIAct.OpenUI:
                if (state.UID == UIID.Main || state.UID == UIID.CreateRole)
                {
                    ShowLvUp();
                }
                break;
            case EUIAct.CloseUI:
                if (state.UID == UIID.LvUp || state.UID == UIID.LvUpGuide)
                {
                    if (MonoSingleton<UGUIManager>.Inst.IsUIVisible(UIID.Main))
                    {
                        ShowLvUp();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Walks down from the current level to 1 and returns the first button named by a level's
    /// NextFunction that still opens above the player's level. Example: at level 12, if level 10
    /// names a button with OpenLv 15, that button is returned; one with OpenLv 12 is skipped, since
    /// 12 is not below 12. If nothing is found, a default button is returned.
    /// </summary>
    public sMainBtnType GetNextFunction()
    {
        sLvUpGuideType LvUpGuideType = new sLvUpGuideType();
        sMainBtnType info = new sMainBtnType();
        for (int i = Singleton<GPlayerData>.Inst.Lv; i > 0; i--)
        {
            LvUpGuideType = Singleton<GData>.Inst.GetLvUpGuideInfo((ushort)i);
            if (LvUpGuideType.NextFunction != 0)
            {
                info = Singleton<GData>.Inst.GetMainBtn(LvUpGuideType.NextFunction);
                if (Singleton<GPlayerData>.Inst.Lv < info.OpenLv)
                {
                    return info;
                }
            }
        }
        return new sMainBtnType();
    }

    /// <summary>
    /// Advances only when the next slot exists and has a nonzero TeachNo; otherwise it resets to 0.
    /// Example: with three functions, from index 2 the next index 3 is out of range, so it returns
    /// false and sets 0.
    /// </summary>
    public bool NextFunction()
    {
        int idx = mFunctionIdx + 1;
        if (GUtil.CheckIndex<sLvUpTeachType>(mData.Info.OpenFunctionAy, idx) && mData.Info.OpenFunctionAy[idx].TeachNo != 0)
        {
            mFunctionIdx = idx;
            return true;
        }
        else
        {
            mFunctionIdx = 0;
            return false;
        }
    }

    public void Clear()
    {
        mShowKind = 0;
        mFunctionIdx = 0;
        mShowInMain = true;
        mData.IsLogin = false;
        mData.Info = default(sLvUpGuideType);
        mLvUpDataList.Clear();
        mTeachDataList.Clear();
    }

    public void Initialization()
    {
    }

    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register<sLv2nExp4>(this);
        Singleton<NotifyManager>.Inst.Register<sUIEvent>(this);
    }

    /// <summary>
    /// Unregisters only while NotifyManager still exists.
    /// </summary>
    protected override void OnDestroyInst()
    {
        if (Singleton<NotifyManager>.IsExist)
        {
            Singleton<NotifyManager>.Inst.UnRegister<sLv2nExp4>(this);
            Singleton<NotifyManager>.Inst.UnRegister<sUIEvent>(this);
        }
    }
}
