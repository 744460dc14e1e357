/*
 * Fills the row widgets of the celebration panel's vertical reward list and horizontal button
 * list, and builds the row data for three activities. An activity object gets SetActiveData, then
 * InitData, then InitUI. InitData turns prize tables and player flags into rows with statusShow
 * values and an ActiveState. InitUI hands the rows to UpdateDragVerticalInit or writes fixed slots
 * in mUI088 directly. The init methods keep a sorted copy in VerticalRewardAy or HorizontalAy,
 * store the click callback in uintButton and ask mUI088 to rebuild, while the per-slot Update*Unit
 * methods read those lists by slot number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MyIails;

public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify>
{
    #region DragVerticalFunction
    /// <summary>
    /// Slot 0 is a leading header that has no reward, and slot n shows reward n-1; that is why
    /// UpdateDragVerticalInit asks for data.Count + 1 slots. Example: with 3 rewards, slots 0 to 3
    /// give index -1 (return after the header handling), then 0, 1 and 2. The unit is passed by ref
    /// so its icon entries can be handed on by ref to ItemIconManager.
    /// </summary>
    public void UpdateVerticalUnit(int count, ref CelDragVertical.CelebrationItem mUnit)
    {
        int index = count;

        // The background shows for every slot except the header slot 0.
        mUnit.mBGObj.SetActive(count > 0);
        // Only the unit under a parent named "0" drives the mid-top group, showing it while that
        // unit fills the header slot. The test uses count before it is lowered to a data index.
        if (mUnit.mBGObj.transform.parent.name == "0")
        {
            mUI088.MoveMidTopGroupSetActive(index == 0);
        }
        index -= 1;

        // Slots at or past the data count are left untouched, and the header slot returns here
        // after the background step.
        if (index < GetVerticalRewardCount)
        {
            if (index < 0) return;
            ActDragVertical data = GetVerticalReward(index);
            int icoLength = mUnit.mItemIcon.Length;
            // The layout is set on every fill because a unit keeps whatever positions a previous
            // fill gave it. Kind 1 moves only the first icon, kinds 2 and 3 place four icons at
            // fixed x offsets, and any other kind keeps the previous layout.
            switch (GetActDragKind)
            {
                case 1:                   //單行
                    mUnit.mItemIcon[0].ColorLv.rectTransform.anchoredPosition = new Vector2(64, 0);
                    mUnit.mItemIcon[0].ColorLv.rectTransform.sizeDelta = new Vector2(80, 80);
                    mUnit.mItemIcon[0].Num.rectTransform.anchoredPosition = new Vector2(-1, -27);
                    mUnit.mItemIcon[0].Num.rectTransform.sizeDelta = new Vector2(66, 20);
                    mUnit.mItemIcon[0].Num.fontSize = 20;
                    mUnit.mItemIcon[0].MuitlImage.rectTransform.anchoredPosition = new Vector2(30, 30);
                    mUnit.mItemIcon[0].MuitlImage.rectTransform.sizeDelta = new Vector2(32, 32);
                    mUnit.mItemIcon[0].StarLv.rectTransform.anchoredPosition = new Vector2(0, -28);
                    mUnit.mItemIcon[0].StarLv.rectTransform.sizeDelta = new Vector2(73, 16);
                    mUnit.titleText.rectTransform.anchoredPosition = new Vector2(-15, 17);
                    mUnit.titleText.rectTransform.sizeDelta = new Vector2(390, 24);
                    mUnit.LimitInfoText.rectTransform.anchoredPosition = new Vector2(80, -18);
                    mUnit.LimitInfoText.rectTransform.sizeDelta = new Vector2(200, 18);
                    mUnit.LimitInfoText.alignment = TextAnchor.UpperRight;
                    mUnit.Arrow.SetActive(false);
                    break;
                // Kinds 2 and 3 address icons 0 to 3 directly, so the unit needs at least four
                // icons; the loop then sizes all of them, including any beyond the fourth.
                case 2:                   //一排多行
                    mUnit.mItemIcon[0].ColorLv.rectTransform.anchoredPosition = new Vector2(285, -4);
                    mUnit.mItemIcon[1].ColorLv.rectTransform.anchoredPosition = new Vector2(351, -4);
                    mUnit.mItemIcon[2].ColorLv.rectTransform.anchoredPosition = new Vector2(417, -4);
                    mUnit.mItemIcon[3].ColorLv.rectTransform.anchoredPosition = new Vector2(483, -4);
                    for (int i = 0; i < icoLength; ++i)
                    {
                        mUnit.mItemIcon[i].ColorLv.rectTransform.sizeDelta = new Vector2(62, 62);
                        mUnit.mItemIcon[i].Num.rectTransform.anchoredPosition = new Vector2(-1.6f, -21);
                        mUnit.mItemIcon[i].Num.rectTransform.sizeDelta = new Vector2(50, 20);
                        mUnit.mItemIcon[i].Num.fontSize = 16;
                        mUnit.mItemIcon[i].MuitlImage.rectTransform.anchoredPosition = new Vector2(22, 24);
                        mUnit.mItemIcon[i].MuitlImage.rectTransform.sizeDelta = new Vector2(25, 25);
                        mUnit.mItemIcon[i].StarLv.rectTransform.anchoredPosition = new Vector2(0, -22);
                        mUnit.mItemIcon[i].StarLv.rectTransform.sizeDelta = new Vector2(60, 13);
                    }
                    mUnit.titleText.rectTransform.anchoredPosition = new Vector2(-78, 17);
                    mUnit.titleText.rectTransform.sizeDelta = new Vector2(460, 24);
                    mUnit.LimitInfoText.rectTransform.anchoredPosition = new Vector2(-206, -18);
                    mUnit.LimitInfoText.rectTransform.sizeDelta = new Vector2(200, 18);
                    mUnit.LimitInfoText.alignment = TextAnchor.UpperLeft;
                    mUnit.Arrow.SetActive(false);
                    break;
                // Kind 3 packs the icons to the left and moves the title to the right. It is the
                // only kind that shows the arrow.
                case 3:                  //多行
                    mUnit.mItemIcon[0].ColorLv.rectTransform.anchoredPosition = new Vector2(52, -4);
                    mUnit.mItemIcon[1].ColorLv.rectTransform.anchoredPosition = new Vector2(112, -4);
                    mUnit.mItemIcon[2].ColorLv.rectTransform.anchoredPosition = new Vector2(172, -4);
                    mUnit.mItemIcon[3].ColorLv.rectTransform.anchoredPosition = new Vector2(272, -4);
                    for (int i = 0; i < icoLength; ++i)
                    {
                        mUnit.mItemIcon[i].ColorLv.rectTransform.sizeDelta = new Vector2(62, 62);
                        mUnit.mItemIcon[i].Num.rectTransform.anchoredPosition = new Vector2(-1.6f, -21);
                        mUnit.mItemIcon[i].Num.rectTransform.sizeDelta = new Vector2(50, 20);
                        mUnit.mItemIcon[i].Num.fontSize = 16;
                        mUnit.mItemIcon[i].MuitlImage.rectTransform.anchoredPosition = new Vector2(22, 24);
                        mUnit.mItemIcon[i].MuitlImage.rectTransform.sizeDelta = new Vector2(25, 25);
                        mUnit.mItemIcon[i].StarLv.rectTransform.anchoredPosition = new Vector2(0, -22);
                        mUnit.mItemIcon[i].StarLv.rectTransform.sizeDelta = new Vector2(60, 13);
                    }
                    mUnit.titleText.rectTransform.anchoredPosition = new Vector2(214, 17);
                    mUnit.titleText.rectTransform.sizeDelta = new Vector2(460, 24);
                    mUnit.LimitInfoText.rectTransform.anchoredPosition = new Vector2(84, -18);
                    mUnit.LimitInfoText.rectTransform.sizeDelta = new Vector2(200, 18);
                    mUnit.LimitInfoText.alignment = TextAnchor.UpperLeft;
                    mUnit.Arrow.SetActive(true);
                    break;
            }
            mUnit.titleText.text = data.titleInfo;
            mUnit.LimitInfoText.text = data.LimitInfo;
            mUnit.CostInfoText.text = data.CostInfo;

            bool setNumColor = true;
            // The loop reads data.mItemAy at the same positions as the icons, so the reward array
            // must be at least as long as the icon array. An ItemID of 0 closes the icon.
            for (int i = 0; i < icoLength; ++i)
            {
                if (data.mItemAy[i].ItemID != 0)
                {
                    // Each icon gets its own one-element array and its own temp, so each click
                    // listener opens the item it was built for rather than the last one of the
                    // loop. Listeners are cleared first so clicks don't stack when the unit is
                    // filled again.
                    sPrizeReward[] mPrize = { data.mItemAy[i] };
                    RewardSys.sRewardInfo[] temp = ItemIconManager.GetRewardData(mPrize);
                    mUnit.mItemIcon[i].Button.onClick.RemoveAllListeners();
                    mUnit.mItemIcon[i].Button.onClick.AddListener(() =>
                    {
                        // Rewards that resolve to a warrior open the role view; anything else
                        // shows the item hint.
                        if (temp[0].IsWarrior)
                            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(temp[0].ID, null);
                        else
                            GFunction.ItemHint(temp[0].ID);
                    });
                    ItemIconManager.ProcessReward(ref mUnit.mItemIcon[i], temp[0]);
                    // On the SignInPrize panel, items of type ID 2903 get text 38026 in FateStr.
                    // Other types, and all other panels, clear FateStr so a refilled unit keeps no
                    // old text.
                    if (NowCelID == GUtil.ToByte(CelID.SignInPrize))
                    {
                        sItemType mType = Singleton<GData>.Inst.GetItemType(data.mItemAy[i].ItemID);
                        mUnit.FateStr[i].text = (mType.ID == 2903) ? GText.Get(38026) : string.Empty;
                    }
                    else
                        mUnit.FateStr[i].text = string.Empty;

                    // On the Exchange panel every icon except the last is checked with
                    // CheckCompoundNum against its count, and one failure clears setNumColor. The
                    // last icon's number then takes that combined result. Example with four icons:
                    // if icon 1 fails, icons 1 and 3 turn LightRed while 0 and 2 stay
                    // Game_Color_0. An earlier icon whose ID is not above 0 skips the check and
                    // counts as passed.
                    if (NowCelID == GUtil.ToByte(CelID.Exchange))
                    {
                        bool hasItemNum = true;
                        if (temp[0].ID > 0 && i < icoLength - 1)
                        {
                            hasItemNum = Singleton<CompoundItemSys>.Inst.CheckCompoundNum(temp[0].ID, temp[0].Num);
                            if (hasItemNum == false)
                                setNumColor = hasItemNum;
                        }
                        else if (i == icoLength - 1)
                            hasItemNum = setNumColor;
                        mUnit.mItemIcon[i].Num.color = (hasItemNum == true) ? GColor.Game_Color_0 : GColor.LightRed;
                    }
                }
                else
                    ItemIconManager.ProcessClose(ref mUnit.mItemIcon[i]);
            }
            // statusShow drives the row. A value of 0 shows text 20516 in a fixed green without
            // outline. A value of 1 shows text 20006 and is the only state with an enabled button.
            // A value of 2 shows an empty status text and the mReceive object.
            byte statusShow = data.statusShow;
            mUnit.mReceive.SetActive((statusShow == 2));
            mUnit.statusTxt.text = ((statusShow == 0) ? GText.Get(20516) : ((statusShow == 1) ? GText.Get(20006) : string.Empty));
            // Dividing by 255 turns the byte-style channel values into Color's 0 to 1 range.
            mUnit.statusTxt.color = (statusShow == 0) ? new Color(162f, 228f, 97f, 255f) / 255f : GColor.Game_Color_21;
            mUnit.statusOutline.enabled = !(statusShow == 0);
            mUnit.mButton.enabled = (statusShow == 1);
            mUnit.mButtonSpr.gameObject.SetActive(statusShow == 1);
            // The listener passes the data index, not the slot number, so callbacks such as
            // BuyItem can index the same sorted list.
            if (statusShow == 1)
            {
                mUnit.mButton.onClick.RemoveAllListeners();
                mUnit.mButton.onClick.AddListener(() =>
                {
                    DragButtonFunction(index);
                });
            }
        }
    }

    /// <summary>
    /// Number of stored rows; the vertical list itself has one slot more, for the header.
    /// </summary>
    public int GetVerticalRewardCount
    {
        get
        {
            return VerticalRewardAy.Count;
        }
    }
    /// <summary>
    /// Out-of-range or empty lookups yield a fresh ActDragVertical(true) instead of throwing.
    /// </summary>
    public ActDragVertical GetVerticalReward(int index)
    {
        if (VerticalRewardAy.Count > 0 && GUtil.CheckIndex(VerticalRewardAy, index))
        {
            return VerticalRewardAy[index];
        }

        return new ActDragVertical(true);
    }

    /// <summary>
    /// The caller's list is sorted in place through ref before it is copied, so an activity's own
    /// list ends up in display order. Its BuyItem can then map a display index straight back to the
    /// row and that row's Index. A null mButtonFtn installs a callback that only shows message
    /// 20541. The list view is then rebuilt from slot 0, with one extra slot for the header.
    /// </summary>
    public void UpdateDragVerticalInit(ref List<ActDragVertical> data, UIDragButton mButtonFtn = null)
    {
        // Both init and data updates store a new copy, so clearing the old stored list leaves the
        // caller's list intact.
        VerticalRewardAy.Clear();
        data.Sort(SortEvet);

        VerticalRewardAy = new List<ActDragVertical>(data);

        if (mButtonFtn != null)
        {
            uintButton = mButtonFtn;
        }
        else
        {
            uintButton = (int index) =>
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Fix, GText.Get(20541));
            };
        }

        UpdateDragVerticalIndex(0, data.Count + 1);
    }

    /// <summary>
    /// Orders rows by Index but moves rows with statusShow 2 behind all others. Example: Index 0
    /// with status 2, Index 1 with status 1 and Index 2 with status 0 sort as 1, 2, 0. Rows with
    /// equal Index compare as 0 whatever their status.
    /// </summary>
    int SortEvet(ActDragVertical x, ActDragVertical y)
    {
        if (x.Index < y.Index)
        {
            if (x.statusShow == 2 && y.statusShow != 2)
                return 1;
            else
                return -1;
        }
        else if (x.Index > y.Index)
        {
            if (x.statusShow != 2 && y.statusShow == 2)
                return -1;
            else
                return 1;
        }
        return 0;
    }

    /// <summary>
    /// Same in-place sort and copy as the init, but it keeps uintButton and does not rebuild the
    /// view. Pair it with UpdateDragVerticalRefresh, as the sign-in callback does.
    /// </summary>
    public void UpdateDragVerticalData(ref List<ActDragVertical> data)
    {
        VerticalRewardAy.Clear();
        data.Sort(SortEvet);

        VerticalRewardAy = new List<ActDragVertical>(data);
    }

    public void UpdateDragVerticalRefresh()
    {
        mUI088.RefreshDragVertical();
    }

    public void UpdateDragVerticalIndex(int idx, int count)
    {
        mUI088.UpdateDragVertical(idx, count);
    }
    #endregion

    #region DragHorizontalFunction
    /// <summary>
    /// There is no header slot here: count is the data index itself, and slots at or past the data
    /// count are left as they are.
    /// </summary>
    public void UpdateHorizontalUnit(int count, ref CelDragHorizontal.CelebrationItem mUnit)
    {
        if (count < GetHorizontalAyCount)
        {
            if (count < 0) return;

            ActDragHorizontal data = GetHorizontalAy(count);
            // buttonColor 0 highlights only the button at HorizontalNowIdx, and 1 gives a fixed
            // color. Other values keep whatever color the button already had.
            if (data.buttonColor == 0)
            {
                mUnit.mButton.image.color = (HorizontalNowIdx == count) ? GColor.Game_Color_0 : GColor.Game_Color_91;
            }
            else if (data.buttonColor == 1)
            {
                mUnit.mButton.image.color = GColor.Game_Color_3;
            }
            mUnit.mButtonTxt.text = data.buttonTxt;

            mUnit.mButton.onClick.RemoveAllListeners();
            // Listeners are cleared first so a refilled unit fires only its current row, passing
            // the data index to DragButtonFunction.
            mUnit.mButton.onClick.AddListener(() =>
            {
                DragButtonFunction(count);
            });
        }
    }

    public int GetHorizontalAyCount
    {
        get
        {
            return HorizontalAy.Count;
        }
    }

    /// <summary>
    /// An empty list yields a default ActDragHorizontal; otherwise callers pass an index below
    /// GetHorizontalAyCount, as UpdateHorizontalUnit does.
    /// </summary>
    public ActDragHorizontal GetHorizontalAy(int index)
    {
        if (HorizontalAy.Count > 0)
        {
            return HorizontalAy[index];
        }

        return new ActDragHorizontal();
    }

    /// <summary>
    /// Stores a copy of data and the callback as given, then picks the first visible slot so that a
    /// window of five buttons stays filled and HorizontalNowIdx stays inside it. Example: 8 buttons
    /// with HorizontalNowIdx 6 start at 8 - 5 = 3 and show 3 to 7, while 5 or fewer buttons always
    /// start at 0. data must not be null, since it is copied and counted.
    /// </summary>
    public void UpdateDragHorizontalInit(List<ActDragHorizontal> data = null, UIDragButton mButtonFtn = null)
    {
        HorizontalAy.Clear();
        HorizontalAy = new List<ActDragHorizontal>(data);
        uintButton = mButtonFtn;
        int idx = HorizontalNowIdx;
        int max = data.Count;
        if (max <= 5)
        {
            idx = 0;
        }
        else
        {
            idx = (idx > max - 5) ? max - 5 : idx;
        }
        UpdateDragHorizontalIndex(idx, data.Count);
    }

    public void UpdateDragHorizontalIndex(int idx, int count)
    {
        mUI088.UpdateDragHorizontal(idx, count);
    }

    public void RefreshDragHorizontal()
    {
        mUI088.RefreshDragHorizontal();
    }
    #endregion
#region .xls Active
    #region 冲级有奖
    /// <summary>
    /// Level-gated prize rows. SetActiveData sets ACTIVE and caches the activity data and prize
    /// table, InitData builds the rows and refines the state, InitUI shows them in the vertical
    /// list, and a row button sends the claim.
    /// </summary>
    public class LevelPrizeUIData : ActUIDataBase
    {
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;

        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;

            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
        }

        /// <summary>
        /// Builds one row per prize entry with a nonzero PrizeID, and Index keeps the entry's
        /// position in InfoAy, which BuyItem sends back. Rewards are copied only where ItemID is
        /// above 0 and the row has room. Once the player level reaches Value, a row becomes 2 when
        /// PrizeFlag is set or 1 otherwise, and any 1 makes the state POINT. Rows below the level
        /// keep the statusShow from the ActDragVertical(true) constructor.
        /// </summary>
        public void InitData()
        {
            int nGotCount = 0;
            mMultiRewardAy.Clear();

            for (byte i = 0; i < mActPrize.InfoAy.Length; ++i)
            {
                if (mActPrize.InfoAy[i].PrizeID != 0)
                {
                    ActDragVertical uiData = new ActDragVertical(true);
                    uiData.Index = i;
                    uiData.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);

                    sPrizeType mPrizeType = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrizeType.ID > 0)
                    {
                        for (byte j = 0; j < mPrizeType.Reward.Length; ++j)
                        {
                            if (mPrizeType.Reward[j].ItemID > 0 && uiData.mItemAy.Length > j)
                            {
                                uiData.mItemAy[j] = mPrizeType.Reward[j];
                            }
                        }
                    }

                    if (Singleton<GPlayerData>.Inst.Lv >= mActPrize.InfoAy[i].Value)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                        {
                            uiData.statusShow = 2;
                            ++nGotCount;
                        }
                        else
                        {
                            uiData.statusShow = 1;
                            mState = ActiveState.POINT;
                        }
                    }

                    mMultiRewardAy.Add(uiData);
                }
            }
            // All rows claimed, including the case of no rows at all (0 == 0), marks the activity
            // NOTACTIVE. InitData never sets ACTIVE itself, so SetActiveData must run first.
            if (mMultiRewardAy.Count == nGotCount)
            {
                mState = ActiveState.NOTACTIVE;
            }
        }
        
        public void InitUI()
        {
            // Passes its own list by ref, so the sort in UpdateDragVerticalInit reorders it too
            // and BuyItem's display index stays aligned with this list.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        /// <summary>
        /// index is the row's position in the sorted list. The packet carries a byte 1 and the
        /// row's InfoAy position, is copied into TPacket.TempBuf and is sent with the activity's
        /// ActID.
        /// </summary>
        void BuyItem(int index)
        {
            byte bIndex = mMultiRewardAy[index].Index;

            TPacket.PushByte(1);
            TPacket.PushByte(bIndex);
            TPacket.SendBufToTemp();

            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        public void UpdateTime()
        {
        }
    }
    #endregion

    #region 登入有獎
    /// <summary>
    /// Follows the same row flow as the level prize, but rows are gated by a sign-in day count
    /// delivered to a callback of a RoleCountSys request for counter 64.
    /// </summary>
    public class SignInPrizeUIData : ActUIDataBase
    {
        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        /// <summary>
        /// Holds the last received day count and starts at 0. Rows are built against whatever value
        /// it holds at that moment until the callback updates them.
        /// </summary>
        ushort ContestSignInDay;

        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;

            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
        }

        public void InitData()
        {
            // The callback fills ContestSignInDay only when success is true and the reply holds
            // key 64. A failed or missing reply leaves both the day count and the rows as they
            // are.
            Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo((byte)64, delegate (bool success, Dictionary<byte, sRoleWordCountInfo> infoAy) 
            {
                sRoleWordCountInfo countInfo;
                if (success && infoAy.TryGetValue((byte)64, out countInfo))
                {
                    ContestSignInDay = countInfo.Now;
                    D.warn("取得登入天數 :" + ContestSignInDay);

                    // Rows built before this answer arrived are brought up to the new day count.
                    bool changed = false;
                    for (int k = 0; k < mMultiRewardAy.Count; ++k)
                    {
                        ActDragVertical row = mMultiRewardAy[k];
                        if (row.statusShow == 0 && mActPrize.InfoAy[row.Index].Value <= ContestSignInDay)
                        {
                            row.statusShow = 1;
                            // Written back so the list keeps the change even when its elements are
                            // handed out as copies.
                            mMultiRewardAy[k] = row;
                            mState = ActiveState.POINT;
                            changed = true;
                        }
                    }
                    // The shared list view is updated only while the sign-in panel is the one
                    // shown; otherwise the new statuses appear at the next InitUI.
                    if (changed && Singleton<CelebrationActiveSys>.Inst.NowCelID == GUtil.ToByte(CelID.SignInPrize))
                    {
                        Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalData(ref mMultiRewardAy);
                        Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalRefresh();
                    }
                }
            });

            int nGotCount = 0;
            mMultiRewardAy.Clear();

            for (byte i = 0; i < mActPrize.InfoAy.Length; ++i)
            {
                if (mActPrize.InfoAy[i].PrizeID != 0)
                {
                    ActDragVertical uiData = new ActDragVertical(true);
                    uiData.Index = i;
                    uiData.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);

                    sPrizeType mPrizeType = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrizeType.ID > 0)
                    {
                        for (byte j = 0; j < mPrizeType.Reward.Length; ++j)
                        {
                            if (mPrizeType.Reward[j].ItemID > 0 && uiData.mItemAy.Length > j)
                            {
                                uiData.mItemAy[j] = mPrizeType.Reward[j];
                            }
                        }
                    }
                    
                    // The flag is checked before the day count, so a claimed entry shows 2 even if
                    // the stored count is below its Value. An unclaimed entry becomes 1 once the
                    // count reaches Value and 0 before that.
                    if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                    {
                        uiData.statusShow = 2;
                        ++nGotCount;
                    }
                    else if (mActPrize.InfoAy[i].Value <= ContestSignInDay)
                    {
                        uiData.statusShow = 1;
                        mState = ActiveState.POINT;
                    }
                    else
                    {
                        uiData.statusShow = 0;
                    }
                   
                    mMultiRewardAy.Add(uiData);
                }
            }
            // As with the level prize, no rows or all rows claimed gives NOTACTIVE.
            if (mMultiRewardAy.Count == nGotCount)
            {
                mState = ActiveState.NOTACTIVE;
            }
        }


        public void InitUI()
        {
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);

            // Button 1 of the panel runs Preview, which opens role 113.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(1, Preview);
        }

        public void OutUI()
        {
        }

        /// <summary>
        /// Sends the same claim packet as the level prize: the sorted-list index is mapped back to
        /// the InfoAy position before sending.
        /// </summary>
        void BuyItem(int index)
        {
            byte bIndex = mMultiRewardAy[index].Index;

            TPacket.PushByte(1);
            TPacket.PushByte(bIndex);
            TPacket.SendBufToTemp();

            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        void Preview()
        {
            Singleton<WarriorSys>.Inst.OpenSimpleRoleUI((ushort)113, null);
        }

        public void UpdateTime()
        {
        }
    }
    #endregion

    #region 成長基金
    public partial class GrowUpPlanUIData : ActUIDataBase
    {
        /// <summary>
        /// Entries at InfoAy position 8 or above are dropped because InitUI writes into eight fixed
        /// slot groups: labels 3 to 10, labels 11 to 18, and items and sprites 1 to 8.
        /// </summary>
        const byte prizeNumMax = 8;

        ActiveState mState;
        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        private List<GetPrizze> mPrizelist = new List<GetPrizze>();//用來存資料的清單
        private List<EffectData> mEffectDataList = new List<EffectData>();

        /// <summary>
        /// Set from the player flag named by mActData.ValueAy[0]. Without it no row becomes
        /// claimable, and InitUI shows button 1 and label 20 instead of label 19 and sprite 10.
        /// </summary>
        bool VipAgree;
        /// <summary>
        /// showMoney sums PrizeID over claimed rows and showMoneyMax over all rows, because this
        /// activity treats PrizeID as an amount.
        /// </summary>
        int showMoney;
        int showMoneyMax;
        uint OldGoldMoney;

        public ActiveState state { get { return mState; } set { mState = value; } }

        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;

            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
        }

        /// <summary>
        /// A row moves off the GetPrizze default only when both the level and VipAgree allow it. It
        /// then becomes 2 when PrizeFlag is set, else 1 with the state set to POINT.
        /// </summary>
        public void InitData()
        {
            int nGotCount = 0;
            VipAgree = Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)mActData.ValueAy[0]);

            mPrizelist.Clear();
            for (int i = 0; i < mActPrize.InfoAy.Length; ++i)
            {
                if (mActPrize.InfoAy[i].PrizeID == 0)
                {
                    continue;
                }

                // The cap is on the InfoAy position, not on the row count, so entries skipped for
                // a zero PrizeID don't make room for later ones.
                if (i >= prizeNumMax)
                {
                    continue;
                }

                GetPrizze mPrize = new GetPrizze();
                mPrize.mPrize = mActPrize.InfoAy[i];

                if (Singleton<GPlayerData>.Inst.Lv >= mActPrize.InfoAy[i].Value && VipAgree)
                {
                    if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                    {
                        mPrize.statusShow = 2;
                        ++nGotCount;
                    }
                    else
                    {
                        mPrize.statusShow = 1;
                        mState = ActiveState.POINT;
                    }
                }

                mPrizelist.Add(mPrize);
            }

            // No rows or all rows claimed gives NOTACTIVE.
            if (mPrizelist.Count == nGotCount)
            {
                mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            //數值ui
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelOutlineActive(1, true);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(1, 28);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelGradientColor(1, UiEffect.GradientColor.DIRECTION.Vertical,
                GColor.Game_Color_0,
                new Color32(255, 118, 42, 255),
                new Color32(255, 0, 0, 255),
                new Color32(0, 0, 255, 255)
                );

            //Vip贊助文字特效ui
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(2, 22, 1);
            #region 未貢獻
            // Without the sponsor flag, button 1 runs VipConsume and label 20 shows text 38122
            // formatted with mActData.VIPLimit.
            bool notDone = VipAgree == false;
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnActive(1, notDone);
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelActive(20, notDone);
            if (notDone)
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetBtnFun(1, VipConsume);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(4, 20);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(20, string.Format(GText.Get(38122), mActData.VIPLimit));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(20, new Color32(205, 255, 90, 255));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(20, 20, TextAnchor.MiddleCenter);
            }
            #endregion
            //Vip贊助按鈕ui
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(9, new Color32(20, 62, 39, 196));
            #region 未貢獻
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(10, new Color32(20, 62, 39, 196));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(10, VipAgree);
            #endregion
            //Vip貢獻數量文字
            #region 未貢獻
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelActive(19, VipAgree);
            #endregion

            // Effects from a previous InitUI are returned first so reopening doesn't stack them,
            // and both sums restart at 0 before the loop adds to them.
            ClearAllEffect();
            showMoney = 0;
            showMoneyMax = 0;

            // Row i of mPrizelist uses labels i+3 and i+11 and items and sprites i+1. The sprite
            // at i+1 is hidden, then shown only for claimed rows.
            for (byte i = 0; i < mPrizelist.Count; i++)
            {
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(i + 3, 18, TextAnchor.MiddleCenter);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(i + 3, GColor.Game_Color_51);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemSprColor(i + 1, 4);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(i + 11, 22, TextAnchor.MiddleCenter);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(i + 11, GText.Get(38131));
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteColor(i + 1, new Color32(0, 0, 0, 125));

                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(i + 1, false);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(i + 3, string.Format(GText.Get(38179), mPrizelist[i].mPrize.Value));

                //抓特效
                if (mPrizelist[i].statusShow == 1)
                {
                    // Claimable rows get a UI effect on their item, and the handle is kept so
                    // ClearAllEffect can return it.
                    mEffectDataList.Add(MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI, 31, true, Singleton<CelebrationActiveSys>.Inst.mUI088.GetItemTransform(i + 1)));
                }

                Singleton<CelebrationActiveSys>.Inst.mUI088.SetSpriteActive(i + 1, mPrizelist[i].statusShow == 2);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemSprColor(i + 1, 4);
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemBtnFun2(i + 1, BuyItem, i);
                // PrizeID is shown, shortened, as the slot's number.
                Singleton<CelebrationActiveSys>.Inst.mUI088.SetItemNumStr(i + 1, GFunction.GetShortenerNumber(mPrizelist[i].mPrize.PrizeID));
          
                showMoneyMax += mPrizelist[i].mPrize.PrizeID;
                if (mPrizelist[i].statusShow == 2)
                {
                    showMoney += mPrizelist[i].mPrize.PrizeID;
                }
            }
          
            // Example: PrizeIDs 100, 200 and 300 with only the first claimed give showMoney 100
            // and showMoneyMax 600, so label 19 is formatted with 100 and 600 - 100 = 500.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(19, string.Format(GText.Get(38010), showMoney, showMoneyMax - showMoney));
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelFontSize(19, 20, 1);
        }

        /// <summary>
        /// Returns each held effect to EffectSys and empties the list. InitUI and OutUI both call
        /// it, so effects are released when the panel is redrawn or left.
        /// </summary>
        private void ClearAllEffect()
        {
            for (byte i = 0; i < mEffectDataList.Count; i++)
            {
                MonoSingleton<EffectSys>.Inst.Return(mEffectDataList[i]);
            }
            mEffectDataList.Clear();
        }

        public void OutUI()
        {
            ClearAllEffect();
        }
    }
    #endregion
#endregion
}
