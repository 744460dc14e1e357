/*
 * Shows a series of three notice images one after another, skipping any page whose player flag in
 * UseFlag is already set. ShowPage checks a page and starts a coroutine that downloads and caches
 * its texture. LoadEnd then either opens the notice UI for that page or moves on through NextPage.
 * When the toggle is on, NextPage also sends the page's flag to the server. Going past the last
 * page, or calling Clear, closes the UI, drops the cached textures and stops any download.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// 公告通知 - 页面逻辑
/// </summary>
public class PlacardSys : Singleton<PlacardSys>
{
    /// <summary>
    /// Page indices start at zero but file numbers start at one, so page 0 loads
    /// "T_LoginPic_001.png".
    /// </summary>
    private const string LOAD_TEXTURENAME = "T_LoginPic_{0:000}.png";

    readonly ushort[] UseFlag = new ushort[] { 7079, 7080, 7081 };

    /// <summary>
    /// True only while a download is being awaited; NextPage ignores calls during that time.
    /// </summary>
    bool mIsLoading = false;
    Texture[] mTextureData = new Texture[3];
    bool mToggle = false;

    /// <summary>
    /// -1 means no page is shown, and ShowPage ignores a request for the page that is already
    /// current.
    /// </summary>
    int mPage = -1;

    #region => 协程控制
    CoroutineMgr.CoroutineEx mCoroutine;
    WWW mWWW;
    #endregion


    #region => property
    public bool UseToggle
    {
        get { return mToggle; }
        set { mToggle = value; }
    }
    #endregion

    #region => function
    public Texture GetTexture(int page)
    {
        if (GUtil.CheckIndex(mTextureData, page))
            return mTextureData[page];
        return null;
    }
    public bool CheckShow(int page)
    {
        if (GUtil.CheckIndex(UseFlag, page))
            return !Singleton<GPlayerData>.Inst.CheckFlagAy(UseFlag[page]);
        return false;
    }

    public void ShowPage(int page = 0)
    {
        if(!Singleton<TeachSys>.Inst.HaveTeachFlag)
            return;

        if (mPage == page) return;

        // An out-of-range page advances from the current one instead; for example, ShowPage(5)
        // with mPage at -1 goes on to page 0.
        if (!GUtil.CheckIndex(UseFlag, page))
        {
            NextPage();
            return;
        }

        // Set before the flag check so that a skipped page still lets NextPage move past it.
        mPage = page;
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(UseFlag[page]))
        {
            NextPage();
            return;
        }

        // Any earlier download is cancelled so that only one load is writing into mTextureData.
        if (mCoroutine != null)
        {
            ClearLoad();
        }
        mCoroutine = CoroutineMgr.StartCoroutineEx(LoadPlacardTexture(mPage, LoadEnd));
    }
    public void NextPage()
    {
        if (mIsLoading)
            return;
        // With the toggle on, the current page's flag id is sent to the server before moving on.
        if (mToggle)
        {
            TPacket.PushWord(UseFlag[mPage]);
            GSocket.SendMsg(4, 55);
        }
        mToggle = false;
        int tPage = mPage + 1;
        if (tPage >= UseFlag.Length)
        {
            Clear();
            return;
        }

        ShowPage(tPage);
    }

    public void Clear()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.PlacardUI);
        mToggle = false;
        mPage = -1;
        for (int i = 0; i < mTextureData.Length; i++)
        {
            mTextureData[i] = null;
        }
        ClearLoad();
    }

    void ClearLoad()
    {
        if (mWWW != null)
        {
            mWWW.Dispose();
            mWWW = null;
        }
        if (mCoroutine != null)
        {
            mCoroutine.Stop();
            mCoroutine = null;
        }
        mIsLoading = false;

    }

    IEnumerator LoadPlacardTexture(int idx, Action<int> callback)
    {
        // A cached texture is not downloaded again; the callback still runs so that LoadEnd
        // decides what to show.
        if (GUtil.CheckIndex(mTextureData, idx) && mTextureData[idx] == null)
        {
            mIsLoading = true;
            string texturename = string.Format(LOAD_TEXTURENAME, idx + 1);
            mWWW = new WWW(RMSGlobal.GetBaseServerUrl(texturename));
            yield return mWWW;
            mIsLoading = false;

            if (string.IsNullOrEmpty(mWWW.error))
            {
                mTextureData[idx] = mWWW.texture;
            }
            else
            {
                // A failed download leaves the slot null, which makes LoadEnd skip this page.
                mTextureData[idx] = null;
            }
            mWWW.Dispose();
            mWWW = null;
            mIsLoading = false;
        }
        if(callback != null)
            callback(idx);
    }


    void LoadEnd(int page)
    {
        if (GUtil.CheckIndex(mTextureData, page) && mTextureData[page] != null)
        {
            MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.PlacardUI, page);
        }
        else
        {
            NextPage();
        }
    }
    #endregion

    #region override
    protected override void Init()
    {
    }
    #endregion
}
