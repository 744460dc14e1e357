/*
 * Shows the player's VIP level, the experience needed for the next level, a progress bar, and a
 * scroll list of the 20 level entries. Each show calls ReSetUI, which blanks the texts and asks
 * VipSys for the data. GetVipCallback then fills the texts and the bar and scrolls the list to the
 * current level. The next and previous buttons move the same list directly. Level 20 is treated as
 * the cap throughout.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI083_VIPMessage : BaseUGUI
{
    public RawImage UIIcon;
    public Text NowLvName;
    public Text NextLvName;
    public Text NextLvValue;
    public Text NextLvBarValue;
    public Image LvBar;


    [SerializeField] private InfiniteScrollSys mScrollSys;


    public void OnClick_CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    public void OnClick_LastUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void OnClick_NextLv()
    {
        // The target is the current item number plus 2, so 3 moves to 5. Targets above 20 are
        // ignored.
        int myLv = mScrollSys.NowItemNo() + 2;
        if (myLv > 20)
            return;

        mScrollSys.MoveToSomeOneForMutil(1, myLv);
        mScrollSys.RefreshData();
    }

    public void OnClick_LastLv()
    {
        // The current item number is passed unchanged as the target, and 0 is the lower stop.
        int myLv = mScrollSys.NowItemNo();
        if (myLv <= 0)
            return;

        mScrollSys.MoveToSomeOneForMutil(1, myLv);
        mScrollSys.RefreshData();
    }

    public void OnClick_OpenPurchase()
    {
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    public void GetVipCallback(byte lv, uint nowexp, uint nextexp, uint maxexp)
    {
        // The next level is capped at 20, so at level 20 it stays 20.
        byte nextVip = (byte)Mathf.Min(lv + 1, 20);
        float nowExpNum = nowexp;
        // The bar fraction is nowexp over nextexp, not maxexp. For example, 300 of 1000 gives a
        // fill of 0.3.
        float maxExpNum = nextexp;
        LvBar.fillAmount = 0;

        NowLvName.text = GFunction.GetVipName(lv);
        GFunction.SetVipNameColor(lv, NowLvName);

        if (lv < 20)
        {
            var needValue = nextexp - nowexp;
            InfoActive(true);
            NextLvName.text = GFunction.GetVipName(nextVip);
            // The next-level name shifts right 12 units per digit of the needed amount. For 500
            // that is 128+3*12=164.
            NextLvName.rectTransform.anchoredPosition = new Vector2((128 + needValue.ToString().Length * 12), 132);
            GFunction.SetVipNameColor(nextVip, NextLvName);
            NextLvValue.text = string.Format(GText.Get(20418), needValue);
            NextLvBarValue.text = string.Format(GText.Get(20146), nowexp, nextexp);
            LvBar.fillAmount = (nowExpNum / maxExpNum);
            // The list scrolls to at least level 1, so a level-0 player sees entry 1.
            ResetScrollGroup((byte)Mathf.Max((int)lv, 1));

            NextLvValue.gameObject.SetActive(true);
        }
        else
        {
            // At the cap the next-level texts are hidden, the bar is full, and the label shows
            // maxexp/maxexp.
            InfoActive(false);
            NextLvBarValue.text = string.Format(GText.Get(20146), maxexp, maxexp);
            LvBar.fillAmount = 1;
            ResetScrollGroup(lv);
        }
    }

    void InfoActive(bool active)
    {
        NextLvName.gameObject.SetActive(active);
        NextLvValue.gameObject.SetActive(active);
    }
    /// <summary>
    /// 初始化UI
    /// </summary>
    public void ReSetUI()
    {
        TextureManager.Load("T_040", UIIcon);
        NowLvName.text = string.Empty;
        NextLvName.text = string.Empty;
        NextLvBarValue.text = string.Empty;
        LvBar.fillAmount = 0;
        NextLvValue.gameObject.SetActive(false);

        // Values arrive later through GetVipCallback. Until then the texts stay blank and the bar
        // stays empty.
        Singleton<VipSys>.Inst.GetVipInfo(GetVipCallback);
    }

    void ResetScrollGroup(byte lv)
    {
        mScrollSys.MoveToSomeOneForMutil(1, lv);
        mScrollSys.RefreshData();
    }

    #region abstract override
    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
        // The list is expanded to 20 entries in one row group, matching the level cap used by the
        // buttons.
        mScrollSys.OneRowMuitItemExpand(1, 20);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow) ReSetUI();
    }

    protected override void OnShow(params int[] pageAy)
    {
        ReSetUI();
    }
    #endregion

    public override string ResName
    {
        get
        {
            return "UI083";
        }
    }

}
