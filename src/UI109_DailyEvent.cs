/*
 * Shows a mission list for a day, week or month tab in an infinite scroll, an activity total with
 * a progress bar, and four reward chests drawn as opened, openable or closed. When the screen is
 * shown, DailyEventSys.Inst.Initial receives ShowDailyEvent as a callback. That callback opens the
 * Day tab, shows the week and month tab buttons only when their lists have entries, and refreshes
 * the scroll, the activity text and the chests. Within this class only ClickBox sets
 * DailyEventSys.Inst.TargetPrize, and ShowBox, OpenBox, BuyBox and ShowPromptMessage all read that
 * chest afterwards. A buy goes through a consume request whose success callback closes the popup
 * and redraws the chests.
 */
using System;
using UnityEngine.UI;

using UnityEngine;

public class UI109_DailyEvent : BaseUGUI
{
    #region UI
    [SerializeField]
    InfiniteScrollSys mEventScrollSys;
    [SerializeField]
    Text mActiveAmount;
    [SerializeField]
    Slider mProgress;
    [SerializeField]
    UIBox[] mBox;
    [SerializeField]
    Text[] TextContent;

    /// <summary>
    /// Copy of DailyEventSys.Inst.ActiveAmount taken in ShowDailyEvent; UpdatePrizeBox and ClickBox
    /// compare chest limits against this copy, so it is only as current as the last tab refresh.
    /// </summary>
    ushort ActiveAmount;
    public MultiGroupManager m_TabGroupManager;
    #endregion
    /// <summary>
    /// Current tab; its integer value is the tab index given to OnTabBtnClickEvent and compared
    /// with the OnBtnTabClick argument.
    /// </summary>
    DailyEventSys.MissionType m_ShowTab;

    #region Prize
    /// <summary>
    /// Starts as four empty slots and is replaced by the DailyEventSys array in UpdatePrizeBox;
    /// ClickBox and OpenBox index into it by UI box position.
    /// </summary>
    DailyEventSys.RewardBox[] Prizes = new DailyEventSys.RewardBox[4];


    enum BoxStatus
    {
        Close = 0,
        Open = 1,
        Openable = 2,
    }

    [System.Serializable]
    struct UIBox
    {
        public Image Picture;
        public Animator Shack;
        public Text Label;
        public EffectData Shining;

        public void SetActiveAmount(uint num)
        {
			Label.text = string.Format(GText.Get(110076), num);
        }

        /// <summary>
        /// Close and Open reset the rotation and stop the shake animator, differing only in sprite;
        /// Openable keeps the closed sprite and leaves rotation to the animator while the effect
        /// plays.
        /// </summary>
        public void SetStatus(BoxStatus status)
        {
            switch (status)
            {
                case BoxStatus.Close:
                    Picture.transform.rotation = Quaternion.identity;
                    Picture.sprite = UGUIManager.Inst.GetSprite("Item_01439");
                    Shack.enabled = false;
                    Shining.Hide();
                    break;
                case BoxStatus.Open:
                    Picture.transform.rotation = Quaternion.identity;
                    Picture.sprite = UGUIManager.Inst.GetSprite("Item_01440");
                    Shack.enabled = false;
                    Shining.Hide();
                    break;
                case BoxStatus.Openable:
                    Picture.sprite = UGUIManager.Inst.GetSprite("Item_01439");
                    Shack.enabled = true;
                    Shining.Play();
                    break;
            }
        }

        /// <summary>
        /// Replaces Shining with a permanent particle under the picture; SetStatus calls Play or
        /// Hide on Shining, so this must run first.
        /// </summary>
        public void InitEffect()
        {
            Shining = EffectSys.Inst.Play(EShowParticle.Permanent, 31, true, Picture.transform);
        }
    }
    #endregion

    #region Function
    void InitialUI()
    {
        mEventScrollSys.Init();
        // Calling through the array element updates the stored struct in place; copying the struct
        // to a local first would drop the new effect reference. The loop expects at least four
        // boxes.
        for (int i = 0; i < 4; i++)
        {
            mBox[i].InitEffect();
        }
    }

    void ShowDailyEvent()
    {
        ShowDailyEvent(DailyEventSys.MissionType.Day);

		// Tab buttons 1 and 2 belong to the week and month lists; the length checks skip a button
		// array with fewer entries.
		if(m_TabGroupManager != null
			&& m_TabGroupManager.m_ButtonGroup.BtnColorManagerAy.Length > 1)
			m_TabGroupManager.m_ButtonGroup.BtnColorManagerAy[1].BtnColorControl.gameObject.SetActive(DailyEventSys.Inst.WeekMissionList.Count > 0);
		if(m_TabGroupManager != null
			&& m_TabGroupManager.m_ButtonGroup.BtnColorManagerAy.Length > 2)
			m_TabGroupManager.m_ButtonGroup.BtnColorManagerAy[2].BtnColorControl.gameObject.SetActive(DailyEventSys.Inst.MonthMissionList.Count > 0);
    }

    /// <summary>
    /// Any type other than Week or Month falls through to the day list. The scroll is resized to
    /// the list count, jumped to the first item and then refreshed.
    /// </summary>
    void ShowDailyEvent(DailyEventSys.MissionType EventType)
    {
        m_ShowTab = EventType;
        m_TabGroupManager.OnTabBtnClickEvent((int)m_ShowTab);
        if (m_ShowTab == DailyEventSys.MissionType.Week)
            mEventScrollSys.CommonExpand(DailyEventSys.Inst.WeekMissionList.Count);
        else if (m_ShowTab == DailyEventSys.MissionType.Month)
            mEventScrollSys.CommonExpand(DailyEventSys.Inst.MonthMissionList.Count);
        else
            mEventScrollSys.CommonExpand(DailyEventSys.Inst.DayMissionList.Count);

        mEventScrollSys.MoveToSomeOneForOneUnit(0);
        mEventScrollSys.RefreshData();
        // The cache is refreshed before UpdatePrizeBox because the chest states are judged against
        // it.
        ActiveAmount = DailyEventSys.Inst.ActiveAmount;
        RefreshActiveAmount(ActiveAmount);

        UpdatePrizeBox();
    }

    void RefreshActiveAmount(ushort num)
    {
		mActiveAmount.text = string.Format(GText.Get(110074), num);
        // Fill is the amount above BeforeValue over 100; for example 130 with BeforeValue 100
        // gives 0.3.
        mProgress.value = (num - DailyEventSys.Inst.BeforeValue) / 100f;
    }

    void ShowBox()
    {
        DailyEventSys.RewardBox prize = DailyEventSys.Inst.TargetPrize;
        if (prize == null)
            return;

        // Title key is 110027 plus chest ID, so ID 2 reads key 110029. Only an unopened chest
        // within the player's VIP level gets a price button wired to OpenBox; otherwise the popup
        // has no callback.
        if (GPlayerData.Inst.VipLv >= prize.VIPLevel && !prize.isOpen)
            RewardBoxSys.Inst.OpenRewardBox(GText.Get(110027u + prize.ID), string.Format(GText.Get(110095), prize.ActiveLimit), string.Format(GText.Get(21287), prize.Price), OpenBox);        
		else RewardBoxSys.Inst.OpenRewardBox(GText.Get(110027u + prize.ID), string.Format(GText.Get(110095), prize.ActiveLimit), GText.Get(110096), null);        
    }

    void OpenBox()
    {
        // Matches by reference against TargetPrize. Index 0 and -1 (not found) skip the order
        // check; any later chest needs the chest before it opened first.
        int Index = System.Array.FindIndex(Prizes, (DailyEventSys.RewardBox x) => { return x == DailyEventSys.Inst.TargetPrize; });
        if (Index > 0 && !Prizes[Index - 1].isOpen)
            GMessage.Inst.ShowMessage(EMessageType.Caution, GText.Get(110092));
        else
        {
            // HidePopup skips the confirmation box and buys directly.
            if (DailyEventSys.Inst.HidePopup)
                BuyBox();
            else ShowPromptMessage();
        }
    }

    public void SuccessOpenBox()
    {
        UpdatePrizeBox();
    }

    /// <summary>
    /// Takes the chest array from DailyEventSys on every call; a UI box whose entry is empty (a
    /// group of fewer than four chests) is left as it is.
    /// </summary>
    void UpdatePrizeBox()
    {
        Prizes = DailyEventSys.Inst.DailyEventPrize;

        for (int i = 0; i < 4; ++i)
        {
            if (Prizes[i] == null)
                continue;
            mBox[i].SetActiveAmount(Prizes[i].ActiveLimit);
            if (Prizes[i].isOpen)
                mBox[i].SetStatus(BoxStatus.Open);
            else if (ActiveAmount >= Prizes[i].ActiveLimit)
                mBox[i].SetStatus(BoxStatus.Openable);
            else mBox[i].SetStatus(BoxStatus.Close);
        }
    }

    void BuyBox()
    {
        // Too little gold closes the popup and shows the shortage hint; a failed consume reply
        // does nothing here.
        if (GPlayerData.Inst.GoldMoney < DailyEventSys.Inst.TargetPrize.Price)
        {
            RewardBoxSys.Inst.CloseBox();
            GFunction.NotEnoughHint(ItemSys.eItemValueKind.GoldMoney_1);
        }
        else UIConsumeSys.Inst.Send_UIConsume(DailyEventSys.Inst.TargetPrize.ConsumeID, (bool success, EUISell id) =>
        {
            if(success)
            {               
                RewardBoxSys.Inst.CloseBox();
                SuccessOpenBox();
            }
        });
    }

    void ShowPromptMessage()
    {
        DailyEventSys.RewardBox prize = DailyEventSys.Inst.TargetPrize;
        if (prize == null)
            return;
        GMessage.Inst.ShowPromptMessageBox(GText.Get(110027u + prize.ID), GText.Get(110040), string.Empty,
             null, prize.Price.ToString(), null,
             ConfirmString: GText.Get(110094), ConfirmEvent: ClickBuy,
             CancelString: GText.Get(110093));
    }

    void CheckToggle(int num)
    {
		// Only an index of exactly 1000 sets the flag; any other index clears it, so each confirm
		// rewrites it.
		DailyEventSys.Inst.HidePopup = num == 1000;
    }
    #endregion

    #region Button Click
    public void CloseUI()
    {
        RewardBoxSys.Inst.CloseBox();
        UGUIManager.Inst.LastPage();
    }

    public void OnBtnTabClick(int Click)
    {
        // Clicking the current tab does nothing; the integer is cast straight to MissionType.
        if ((int)m_ShowTab != Click)
        {
            m_ShowTab = (DailyEventSys.MissionType)Click;
            ShowDailyEvent(m_ShowTab);
        }
    }

    public void OpenComplexStore()
    {
        StoreSys.Inst.OpenStoreUI(StoreSys.eStoreUI.Merit, StoreSys.eMeritNum.Product, 0);        
    }

    public void ClickBox(int num)
    {
        DailyEventSys.RewardBox prize = Prizes[num];
        if (prize == null)
            return;
        // The target and reward list are set before either branch so the popup or claim works on
        // this chest.
        DailyEventSys.Inst.TargetPrize = prize;
        RewardBoxSys.Inst.SetRewards(prize.Rewards);

        // A chest that is reachable and unopened is claimed at once without a popup: its ID byte
        // is pushed into the packet buffer, then sent with the pair 4, 19.
        if (ActiveAmount >= prize.ActiveLimit && !prize.isOpen)
        {
            TPacket.PushByte(prize.ID);
            GSocket.SendMsg(4, 19, true, null);
        }
        else ShowBox();
    }

    void ClickBuy(GameObject obj, int index)
    {
		CheckToggle(index);
        BuyBox();
    }
    #endregion

    #region Overwrite
    protected override void OnLoadComplete()
    {
        // TextContent needs at least six labels; InitialUI runs after they are filled.
        TextContent[0].text = GText.Get(110072);
        TextContent[1].text = GText.Get(110073);
        TextContent[2].text = GText.Get(110080);
        TextContent[3].text = GText.Get(110077);
        TextContent[4].text = GText.Get(110078);
        TextContent[5].text = GText.Get(110079);
        InitialUI();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
            DailyEventSys.Inst.Initial(ShowDailyEvent);
        else DailyEventSys.Inst.CheckRedDot();
    }
    #endregion
    public override string ResName { get { return name; } }
}
