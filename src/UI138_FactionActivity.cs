/*
 * Drives a faction activity window whose page kind is picked by the first value passed to OnShow:
 * faction box, punch-in, salaries, celebrity, donate or fight. OnShow finds the activity and its
 * prize table for that page, sets up the fixed texts and asks for fresh faction data.
 * ServerUpdateUI then fills in the live numbers for the current page. The scroll lists call
 * SetActivityOnlineMembersData and SetActivityConditionData to fill their rows, using MembersCount
 * or actprizeNum as their row count. Button handlers and server callbacks share the same fields,
 * so mUIKind, actprize and mNowPrizeFlag must be set by OnShow before any of them run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MyIails;

public class UI138_FactionActivity : BaseUGUI
{
    [SerializeField]
    private Text mTitle;
    [SerializeField]
    private FactionBoxInfo mFactionBoxInfo;
    [SerializeField]
    private DonateInfo mDonateInfo;
    [SerializeField]
    private WelfareInfo mWelfareInfo;
    /// <summary>
    /// Activity id of the current page; OnShow sets it and the prize requests send it.
    /// </summary>
    private ushort ActID;
    private sActData actdata;
    private sActPrize actprize;
    public int MembersCount;
    /// <summary>
    /// Row count of the welfare scroll list, and the upper bound checked by
    /// SetActivityConditionData. On the celebrity page it equals the number of entries in
    /// Celebritylist.
    /// </summary>
    public int actprizeNum;
    /// <summary>
    /// Player flag tested with CheckFlagAy; when it is set, the welfare button shows the "but04"
    /// sprite and SendWelfareInfoBtn sends nothing.
    /// </summary>
    private ushort mNowPrizeFlag;
    /// <summary>
    /// PrizeFlag of the highest prize threshold reached by the faction's total contribution last
    /// week, shown on the faction box page.
    /// </summary>
    private ushort AddRewardBoxNum;
    private uint GetSalaries;
    /// <summary>
    /// Sign-up state reported by FightSignUp; once true, the fight button does nothing.
    /// </summary>
    private bool SignUpSuccess;
    /// <summary>
    /// Set only by the fight button, so FightSignUp can tell a button press from the request that
    /// OnShow makes.
    /// </summary>
    private bool SendBtn;
    /// <summary>
    /// Donations still allowed to the player, worked out in GetRoleCount; zero or less blocks
    /// SendDonateBtn.
    /// </summary>
    private int DonateConut;
    /// <summary>
    /// Order matches the three donate buttons and their texts: SendDonateBtn indexes it by button
    /// and UIQueryResult reads the prices back in the same order.
    /// </summary>
    private static EUISell[] DAILYEVENT_CONSUME_ID = new EUISell[]
    {
        EUISell.DonateMoney1,
        EUISell.DonateMoney2,
        EUISell.DonateMoney3,
    };

    private UIKind mUIKind = UIKind.FactionBox;
    private List<CelebrityInfo> Celebritylist = new List<CelebrityInfo>();
    /// <summary>
    /// Maps a prize entry's Value, cut to ushort, to its explanation text, which is used as a
    /// format string for the rank. Entries are only added, never removed, so the first text seen
    /// for a key stays for the life of the window.
    /// </summary>
    private Dictionary<uint, string> RankingInfoDic = new Dictionary<uint, string>();
    [System.Serializable]
    private struct FactionBoxInfo
    {
        public GameObject GroupSelf;
        public InfiniteScrollSys mScrollSys;
        public Text AddRewardBox;
        public Text HasRewardBox;
    }

    [Serializable]
    private struct WelfareInfo
    {
        public GameObject GroupSelf;
        public Text mActExplain;
        [myatt(2)]
        public ColumnInfo[] mColumnInfoAy;
        public Button mBtn;
        public Text mBtnText;
        public Text RewardTitle;
        public InfiniteScrollSys mScrollSys;
    }

    public struct CelebrityInfo
    {
        public byte Idx;
        public GuilCelebrity mGuilCelebrity;
        public string Title;
        public string PlayerName;
    }

    [Serializable]
    private struct ColumnInfo
    {
        public GameObject ColumnSelf;
        public Text Name;
        public Text Num;
    }

    [Serializable]
    private struct DonateInfo
    {
        public GameObject GroupSelf;
        [myatt(3)]
        public Button[] mBtn;
        [myatt(3)]
        public Text[] mShowInfo;
        [myatt(3)]
        public Text[] mBtnText;
        public Text Personal;
        public Text Corps;
        public Text Number;
    }

    private enum UIKind : int
    {
        None,
        FactionBox,
        FactionPunchIn,
        Salaries,
        Celebrity,
        Donate,
        Fight,
    }

    /// <summary>
    /// Row filler for the faction box member list. The member at position count fills the unit, and
    /// the send button is shown only while that member's GetAward is zero.
    /// </summary>
    public void SetActivityOnlineMembersData(int count, ref ActivityOnlineMembersUnit.SOnlineMembersUnit unit)
    {
        if (count > MembersCount)
        {
            return;
        }

        FactionMemberData currfactionmember = Singleton<FactionSys>.Inst.GetMemberData(count);
        unit.mID = currfactionmember.ID;
        unit.txtMemberName.text = currfactionmember.Name;
        unit.txtLevel.text = string.Format(GText.Get(20008), currfactionmember.Level);
        unit.txtJob.text = GFunction.GetJobStr(currfactionmember.Job);
        unit.txtRank.text = GFunction.GetGuildRankStr(currfactionmember.Rank);

        unit.DonateNum.text = currfactionmember.ContributionLastWeek.ToString();

        bool mType = (currfactionmember.GetAward == 0);
        unit.btnSend.gameObject.SetActive(mType);
        // Scroll units are reused, so old listeners are removed first; otherwise one click would
        // send for every member the unit ever showed.
        unit.btnSend.onClick.RemoveAllListeners();
        unit.btnSend.onClick.AddListener(() => OnClicEvent(currfactionmember.ID));
    }

    /// <summary>
    /// Sends the faction box prize for one member, but only while the faction still has boxes left
    /// (ActBoxdNum above zero); otherwise it shows a tip. The member id is pushed into TPacket and
    /// copied to the temp buffer, which goes out with ActID.
    /// </summary>
    void OnClicEvent(uint ManID)
    {
        if (Singleton<FactionSys>.Inst.MyFaction.ActBoxdNum<=0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.MyTip, GText.Get(210392));
            return;
        }

        TPacket.PushDWord(ManID);
        TPacket.SendBufToTemp();
        Singleton<ActiveSys>.Inst.Send_TackActivePrize(ActID, TPacket.TempBuf);
    }

    /// <summary>
    /// Row filler for the welfare list. For punch-in, salaries and fight, row count shows the prize
    /// entry's explanation and the first reward's name, colour and amount. For the celebrity page
    /// it shows the prepared title and player name.
    /// </summary>
    public void SetActivityConditionData(int count, ref ActivityConditionUnit.SActivityConditionUnit unit)
    {
        if (count > actprizeNum)
        {
            return;
        }

        switch (mUIKind)
        {
            case UIKind.FactionPunchIn:
            case UIKind.Salaries:
            case UIKind.Fight:
                unit.mTitle.text = GText.Get(actprize.InfoAy[count].Explan);
                sPrizeType mPrizeType = Singleton<GData>.Inst.GetPrize(actprize.InfoAy[count].PrizeID);
                // A prize lookup that returns id 0 means no prize, so the condition text is
                // cleared and the row is left with only its title.
                if (mPrizeType.ID==0)
                {
                    unit.mConditionInfo.text = string.Empty;
                    return;
                }
                var rewards = ItemIconManager.GetRewardDataNoSort(mPrizeType.Reward);
                if (rewards.Length > 0)
                {
                    unit.mConditionInfo.text = string.Format(GText.Get(21249),GColor.FormatStringColor(GColor.GetColorLv(rewards[0].ColorLv), rewards[0].Name),rewards[0].Num);
                }
                break;
            case UIKind.Celebrity:
                if (GUtil.CheckIndex(Celebritylist, count))
                {
                    unit.mTitle.text = Celebritylist[count].Title;
                    unit.mConditionInfo.text = Celebritylist[count].PlayerName;
                }
                break;
            default:
                break;
        }
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Handler for the welfare button. SendType true means the claim is blocked. It starts as the
    /// prize flag, the salaries page also blocks it when there is no salary, and the fight page
    /// sends a sign-up time request instead of a claim.
    /// </summary>
    public void SendWelfareInfoBtn()
    {
        if (actprizeNum==0)
        {
            return;
        }

        bool SendType = Singleton<GPlayerData>.Inst.CheckFlagAy(mNowPrizeFlag);

        switch (mUIKind)
        {
            case UIKind.Salaries:
                SendType = GetSalaries > 0 ? SendType : true;
                break;
            case UIKind.Fight:
                if (SignUpSuccess)
                {
                    return;
                }
                SendBtn = true;
                GSocket.SendMsg(EMsgCM.RequestActTime, EMsgSC.RequestFightActTime, true);
                return;
            default:
                break;
        }

        if (SendType)
        {
            return;
        }
        Singleton<ActiveSys>.Inst.Send_TackActivePrize(ActID);
    }

    /// <summary>
    /// Idx must be 0 to 2, matching DAILYEVENT_CONSUME_ID. On success, Inquiry asks again for
    /// faction data, which refreshes the donate page through ServerUpdateUI.
    /// </summary>
    public void SendDonateBtn(int Idx)
    {
        if (DonateConut <= 0)
        {
            return;
        }
        Singleton<UIConsumeSys>.Inst.Send_UIConsume(DAILYEVENT_CONSUME_ID[Idx], Inquiry);
    }

    void Inquiry(bool success, EUISell id)
    {
        if (success)
        {
            Singleton<FactionSys>.Inst.ObtainFactionData(false);
        }
    }

    /// <summary>
    /// Refreshes the live parts of the current page, expected to be called once faction data has
    /// arrived.
    /// </summary>
    public void ServerUpdateUI()
    {
        switch (mUIKind)
        {
            case UIKind.FactionBox:
                uint AddValue = 0;
                // Adds up last week's contribution of every member to compare against the prize
                // thresholds.
                for (int i = 0; i < Singleton<FactionSys>.Inst.MembersCount; i++)
                {
                    FactionMemberData factionMemberData = Singleton<FactionSys>.Inst.GetMemberData(i);
                    AddValue += factionMemberData.ContributionLastWeek;
                }

                // Entries with Value 0 are skipped. The last entry whose Value is at or below the
                // total wins, so thresholds are taken to rise through the table. For example, with
                // values 100, 300 and 600 and a total of 400, the second entry's PrizeFlag is
                // used. If no threshold is reached, AddRewardBoxNum keeps its earlier value.
                for (int i = 0; i < actprize.InfoAy.Length; i++)
                {
                    if (actprize.InfoAy[i].Value == 0)
                    {
                        continue;
                    }
                    if (actprize.InfoAy[i].Value <= AddValue)
                    {
                        AddRewardBoxNum = actprize.InfoAy[i].PrizeFlag;
                    }
                }

                MembersCount = Singleton<FactionSys>.Inst.MembersCount;
                mFactionBoxInfo.mScrollSys.CommonExpand(MembersCount);
                mFactionBoxInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
                mFactionBoxInfo.mScrollSys.RefreshData();
                mFactionBoxInfo.AddRewardBox.text = string.Format(GText.Get(210347),AddRewardBoxNum);
                mFactionBoxInfo.HasRewardBox.text = string.Format(GText.Get(210348),Singleton<FactionSys>.Inst.MyFaction.ActBoxdNum);
                break;
            case UIKind.Donate:
                // The donate numbers come from role count 38, which is handled in GetRoleCount.
                Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(38, GetRoleCount);
                break;
            case UIKind.FactionPunchIn:
            case UIKind.Salaries:
            case UIKind.Celebrity:
                SeverUpdateWelfareInfo();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Updates the welfare group for punch-in, salaries and celebrity. The button sprite shows
    /// "but04" when the prize flag is already set and "but02" when it is not.
    /// </summary>
    void SeverUpdateWelfareInfo()
    {
        bool SendType = Singleton<GPlayerData>.Inst.CheckFlagAy(mNowPrizeFlag);

        mWelfareInfo.mBtn.image.sprite = SendType ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but02");


        switch (mUIKind)
        {
            case UIKind.FactionPunchIn:
                mWelfareInfo.mColumnInfoAy[0].Num.text = Singleton<FactionSys>.Inst.MyFaction.PunchCardYesterday.ToString();
                mWelfareInfo.mColumnInfoAy[1].Num.text = Singleton<FactionSys>.Inst.MyFaction.PunchCardToday.ToString();
                break;
            case UIKind.Salaries:
                // The player's own contribution last week decides the salary.
                uint ContributionLastWeek = Singleton<FactionSys>.Inst.GetMemberData(Singleton<GPlayerData>.Inst.ManID).ContributionLastWeek;

                actprizeNum = 0;
                GetSalaries = 0;
                // Every entry with a PrizeID becomes a list row. The salary is the first reward
                // amount of the last entry whose Value is at or below the contribution. For
                // example, with values 0, 50 and 100 and a contribution of 70, the second entry's
                // prize is paid. If none qualifies, GetSalaries stays 0.
                for (ushort i = 0; i < actprize.InfoAy.Length; i++)
                {
                    if (actprize.InfoAy[i].PrizeID == 0)
                    {
                        continue;
                    }

                    if (actprize.InfoAy[i].Value <= ContributionLastWeek)
                    {
                        var mPrizeType = Singleton<GData>.Inst.GetPrize(actprize.InfoAy[i].PrizeID);
                        GetSalaries = mPrizeType.Reward[0].Num;
                    }

                    actprizeNum++;
                }

                // A salary of zero greys the button just like an already-claimed flag, matching
                // the check in SendWelfareInfoBtn.
                SendType = GetSalaries > 0 ? SendType : true;
                mWelfareInfo.mBtn.image.sprite = SendType ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
                mWelfareInfo.mScrollSys.CommonExpand(actprizeNum);
                mWelfareInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
                mWelfareInfo.mScrollSys.RefreshData();
                mWelfareInfo.mColumnInfoAy[0].Num.text = ContributionLastWeek.ToString();
                mWelfareInfo.mColumnInfoAy[1].Num.text = GetSalaries.ToString();
                break;
            case UIKind.Celebrity:
                // If today's celebrity list is already held by the activity system it is used at
                // once; otherwise the system is only asked to check, and no list is built here.
                if (Singleton<FactionActivitySys>.Inst.TodayCheckCelebrity)
                {
                    GetGuilCelebrityList(Singleton<FactionActivitySys>.Inst.GuilCelebrityList);
                }
                else
                {
                    Singleton<FactionActivitySys>.Inst.CheckCelebrity();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the celebrity rows from the given list. Each row gets its position as Idx and a title
    /// made from the ranking text for its SubKind, filled with its Rank; the player name is left
    /// empty. It does nothing unless the celebrity page is open.
    /// </summary>
    public void GetGuilCelebrityList(List<GuilCelebrity> templist)
    {
        if (mUIKind != UIKind.Celebrity)
        {
            return;
        }

        for (ushort i = 0; i < actprize.InfoAy.Length; i++)
        {
            if (actprize.InfoAy[i].PrizeID == 0)
            {
                continue;
            }

            if (!RankingInfoDic.ContainsKey((ushort)actprize.InfoAy[i].Value))
            {
                RankingInfoDic.Add((ushort)actprize.InfoAy[i].Value, GText.Get(actprize.InfoAy[i].Explan));
            }
        }

        Celebritylist.Clear();
        for (byte i = 0; i < templist.Count; i++)
        {
            CelebrityInfo mCelebrityInfo;
            mCelebrityInfo = new CelebrityInfo();
            mCelebrityInfo.Idx = i;
            mCelebrityInfo.mGuilCelebrity = templist[i];

            if (RankingInfoDic.ContainsKey(templist[i].SubKind))
            {
                mCelebrityInfo.Title = string.Format(RankingInfoDic[templist[i].SubKind], templist[i].Rank);
            }
            else
            {
                mCelebrityInfo.Title = string.Empty;
            }

            mCelebrityInfo.PlayerName = string.Empty;

            Celebritylist.Add(mCelebrityInfo);
        }

        // With no celebrities the page is drawn at once with zero rows. Otherwise the names are
        // asked for, and SendCelebrityInfo draws the page once they arrive.
        if (templist.Count <= 0)
        {
            actprizeNum = Celebritylist.Count;

            mWelfareInfo.mBtn.image.sprite = (Singleton<GPlayerData>.Inst.CheckFlagAy(mNowPrizeFlag) || actprizeNum <= 0 || Singleton<FactionSys>.Inst.MyFaction.ActRankdNum == 0) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
            mWelfareInfo.mScrollSys.CommonExpand(actprizeNum);
            mWelfareInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
            mWelfareInfo.mScrollSys.RefreshData();
            mWelfareInfo.mColumnInfoAy[0].Num.text = actprizeNum.ToString();
            mWelfareInfo.mColumnInfoAy[1].Num.text = (actprizeNum > 0) ? Singleton<FactionSys>.Inst.MyFaction.ActRankdNum.ToString() : "0";
        }
        else
        {
            // The name request is the ESys.Summon byte, the count as a byte, then one dword ManID
            // for each celebrity, in list order.
            TPacket.PushByte((byte)ESys.Summon);
            TPacket.PushByte((byte)templist.Count);
            for (byte i = 0; i < templist.Count; i++)
            {
                TPacket.PushDWord(templist[i].ManID);
            }
            GSocket.SendMsg(EMsgCM.RequestSummonList, EMsgSC.RequestSummonList, true);
        }
    }

    /// <summary>
    /// Puts the received names into the celebrity rows by position, then redraws the welfare list.
    /// The button is greyed if the prize flag is set, there are no rows, or the faction's
    /// ActRankdNum is zero.
    /// </summary>
    public void SendCelebrityInfo(sSimpleInfo[] infoAy)
    {
        List<sSimpleInfo> templist = new List<sSimpleInfo>(infoAy);
        for (int i = 0; i < templist.Count; i++)
        {
            var mCelebrityInfo = Celebritylist[i];
            var index = mCelebrityInfo.Idx;
            mCelebrityInfo.PlayerName = templist[i].Name;
            // CelebrityInfo is a struct, so the list indexer returns a copy; the changed copy must
            // be written back or the name is lost. Idx equals the position because
            // GetGuilCelebrityList set it that way.
            Celebritylist[index] = mCelebrityInfo;
        }


        actprizeNum = Celebritylist.Count;

        mWelfareInfo.mBtn.image.sprite = (Singleton<GPlayerData>.Inst.CheckFlagAy(mNowPrizeFlag) || actprizeNum <= 0 || Singleton<FactionSys>.Inst.MyFaction.ActRankdNum == 0) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
        mWelfareInfo.mScrollSys.CommonExpand(actprizeNum);
        mWelfareInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
        mWelfareInfo.mScrollSys.RefreshData();
        mWelfareInfo.mColumnInfoAy[0].Num.text = actprizeNum.ToString();
        mWelfareInfo.mColumnInfoAy[1].Num.text = (actprizeNum > 0) ? Singleton<FactionSys>.Inst.MyFaction.ActRankdNum.ToString() : "0";
    }

    protected override void OnLoadComplete()
    {
        // Both scroll systems must be initialised before OnShow expands or refreshes them.
        mFactionBoxInfo.mScrollSys.Init();
        mWelfareInfo.mScrollSys.Init();
    }

    /// <summary>
    /// Picks the activity entry whose ActID matches and whose UIKind field equals the player's
    /// camp. If several match, the last one in dictionary order wins; if none does, an empty
    /// sActData is returned.
    /// </summary>
    sActData GetActivitiesAndService(ushort ActID)
    {
        Dictionary<ushort, sActData> dictionary = Singleton<GData>.Inst.GetActData();
        sActData[] mArray = new sActData[dictionary.Count];
        dictionary.Values.CopyTo(mArray, 0);
        byte Camp = Singleton<GPlayerData>.Inst.Camp;
        sActData mActData = new sActData();
        for (int i = 0; i < mArray.Length; i++)
        {
            if (Camp == mArray[i].UIKind && mArray[i].ActID == ActID)
            {
                mActData = mArray[i];
            }
        }
        return mActData;
    }

    /// <summary>
    /// pageAy[0] selects the page; values outside the UIKind range are not handled by any case.
    /// ActID and actprizeNum are reset so that nothing from the page shown before carries over.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        mUIKind = pageAy[0].ToEnum<UIKind>();

        mFactionBoxInfo.GroupSelf.SetActive(mUIKind == UIKind.FactionBox);
        mDonateInfo.GroupSelf.SetActive(mUIKind == UIKind.Donate);
        mWelfareInfo.GroupSelf.SetActive(mUIKind == UIKind.FactionPunchIn || mUIKind == UIKind.Salaries || mUIKind == UIKind.Celebrity || mUIKind == UIKind.Fight);
        ActID = 0;
        actprizeNum = 0;

        switch (mUIKind)
        {
            case UIKind.FactionBox:
                ActID = (byte)EFuncOpen.FuncOpen_35;
                actdata = GetActivitiesAndService(ActID);
                actprize = Singleton<GData>.Inst.GetActPrize(actdata.PrizeID);
                mTitle.text = GText.Get(210174);

                Singleton<FactionSys>.Inst.ObtainFactionData(false);
                break;
            case UIKind.FactionPunchIn:
                ActID = (byte)EFuncOpen.FuncOpen_07;
                actdata = GetActivitiesAndService(ActID);
                actprize = Singleton<GData>.Inst.GetActPrize(actdata.PrizeID);
                // Only entries with a PrizeID count as rows.
                for (ushort i = 0; i < actprize.InfoAy.Length; i++)
                {
                    if (actprize.InfoAy[i].PrizeID == 0)
                    {
                        continue;
                    }
                    actprizeNum++;
                }

                mNowPrizeFlag = 7002;
                mWelfareInfo.mBtn.image.sprite = Singleton<GPlayerData>.Inst.CheckFlagAy(mNowPrizeFlag) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
                mWelfareInfo.mScrollSys.CommonExpand(actprizeNum);
                mWelfareInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
                mWelfareInfo.mScrollSys.RefreshData();
                mTitle.text = GText.Get(210291);
                mWelfareInfo.mActExplain.text = GText.Get(210358);
                mWelfareInfo.mColumnInfoAy[0].Name.text = GText.Get(210359);
                mWelfareInfo.mColumnInfoAy[1].Name.text = GText.Get(210360);
                mWelfareInfo.RewardTitle.text = GText.Get(210362);
                mWelfareInfo.mBtnText.text = GText.Get(210361);

                Singleton<FactionSys>.Inst.ObtainFactionData(false);
                break;
            case UIKind.Salaries:
                ActID = (byte)EFuncOpen.FuncOpen_32;
                actdata = GetActivitiesAndService(ActID);
                actprize = Singleton<GData>.Inst.GetActPrize(actdata.PrizeID);
                mNowPrizeFlag = 8003;
                mTitle.text = GText.Get(210296);
                mWelfareInfo.mActExplain.text = GText.Get(210363);
                mWelfareInfo.mColumnInfoAy[0].Name.text = GText.Get(210364);
                mWelfareInfo.mColumnInfoAy[1].Name.text = GText.Get(210365);
                mWelfareInfo.RewardTitle.text = GText.Get(210362);
                mWelfareInfo.mBtnText.text = GText.Get(210361);

                Singleton<FactionSys>.Inst.ObtainFactionData(false);
                break;
            case UIKind.Celebrity:
                ActID = (byte)EFuncOpen.FuncOpen_34;
                actdata = GetActivitiesAndService(ActID);
                actprize = Singleton<GData>.Inst.GetActPrize(actdata.PrizeID);
                mNowPrizeFlag = 7017;
                mTitle.text = GText.Get(210293);
                mWelfareInfo.mActExplain.text = GText.Get(210366);
                mWelfareInfo.mColumnInfoAy[0].Name.text = GText.Get(210413);
                mWelfareInfo.mColumnInfoAy[1].Name.text = GText.Get(210414);
                mWelfareInfo.RewardTitle.text = GText.Get(210367);
                mWelfareInfo.mBtnText.text = GText.Get(210361);

                Singleton<FactionSys>.Inst.ObtainFactionData(false);
                break;
            case UIKind.Donate:
                ActID = (byte)EFuncOpen.FuncOpen_31;
                // The donate page takes the first activity entry with this id, without the camp
                // filter.
                actdata = Singleton<GData>.Inst.GetFirstActDataByID(ActID);
                actprize = Singleton<GData>.Inst.GetActPrize(actdata.PrizeID);
                var mPrizeType = new sPrizeType(true);
                mTitle.text = GText.Get(210314);
                // Prize entries 0 to 2 describe the three donate tiers, each showing its first two
                // reward amounts. Entry 3 holds the per-rank donate limits read in GetRoleCount.
                for (byte i = 0; i < 3; i++)
                {
                    mPrizeType = Singleton<GData>.Inst.GetPrize(actprize.InfoAy[i].PrizeID);
                    mDonateInfo.mShowInfo[i].text = string.Format(GText.Get(210353),mPrizeType.Reward[0].Num,mPrizeType.Reward[1].Num);
                }

                Singleton<UIConsumeSys>.Inst.Send_UIQuery(DAILYEVENT_CONSUME_ID, UIQueryResult);
                Singleton<FactionSys>.Inst.ObtainFactionData(false);
                break;
            case UIKind.Fight:
                ActID = (byte)EFuncOpen.FuncOpen_38;
                actdata = GetActivitiesAndService(ActID);
                // The fight page reads a fixed prize table id instead of the activity's PrizeID.
                actprize = Singleton<GData>.Inst.GetActPrize(57);
                for (ushort i = 0; i < actprize.InfoAy.Length; i++)
                {
                    if (actprize.InfoAy[i].PrizeID == 0)
                    {
                        continue;
                    }
                    actprizeNum++;
                }
                mTitle.text = GText.Get(210449);
                mWelfareInfo.mActExplain.text = GText.Get(210471);
                mWelfareInfo.mColumnInfoAy[0].Name.text = GText.Get(210472);
                mWelfareInfo.mColumnInfoAy[1].Name.text = GText.Get(210474);
                mWelfareInfo.mColumnInfoAy[0].Num.text = GText.Get(210473);
                mWelfareInfo.mColumnInfoAy[1].Num.text = GText.Get(210475);
                mWelfareInfo.RewardTitle.text = GText.Get(210478);
                SendBtn = false;
                // SendBtn was cleared just above, so the reply to this request only updates the
                // button and does not claim anything.
                GSocket.SendMsg(EMsgCM.RequestActTime, EMsgSC.RequestFightActTime, true);
                mWelfareInfo.mScrollSys.CommonExpand(actprizeNum);
                mWelfareInfo.mScrollSys.MoveToSomeOneForOneUnit(0);
                mWelfareInfo.mScrollSys.RefreshData();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reflects the fight sign-up state on the button. If the request came from the button
    /// (SendBtn), it then sends the prize claim for ActID as a word.
    /// </summary>
    public void FightSignUp(bool success)
    {
        mWelfareInfo.mBtn.image.sprite = success ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
        mWelfareInfo.mBtnText.text = success ? GText.Get(210477) : GText.Get(210476);
        SignUpSuccess = success;
        if (SendBtn)
        {
            SendBtn = false;
            TPacket.PushWord(ActID);
            GSocket.SendMsg(EMsgCM.ReceiveActivePrize, EMsgSC.RoleActivePeizeChangeInfo, true);
        }
    }

    /// <summary>
    /// Shows the next price of each of the three donate items; id must hold at least three entries,
    /// in button order.
    /// </summary>
    public void UIQueryResult(bool success, EUISell[] id)
    {
        if (success)
        {
            mDonateInfo.mBtnText[0].text = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[0]).ToString();
            mDonateInfo.mBtnText[1].text = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[1]).ToString();
            mDonateInfo.mBtnText[2].text = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(id[2]).ToString();
        }
    }

    /// <summary>
    /// Works out how many donations are left. The limit is taken from a different field of prize
    /// entry 3 depending on the member's Rank (0 to 3); any other rank gets a limit of 0. The count
    /// is the limit minus the value of role count 38, never below zero. For example, a limit of 5
    /// and a count of 2 leave 3.
    /// </summary>
    void GetRoleCount(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        if (success)
        {
            // Convert.ToByte throws OverflowException if the value is above 255.
            byte mLastRemain = Convert.ToByte(infoAy[38].Now);

            FactionMemberData mFactionMemberData = Singleton<FactionSys>.Inst.GetMemberData(Singleton<GPlayerData>.Inst.ManID);
            int mMaxDonate = 0;
            switch (mFactionMemberData.Rank)
            {
                case 0:
                    mMaxDonate = GUtil.ToInt(actprize.InfoAy[3].Value);
                    break;
                case 1:
                    mMaxDonate = GUtil.ToInt(actprize.InfoAy[3].Explan);
                    break;
                case 2:
                    mMaxDonate = GUtil.ToInt(actprize.InfoAy[3].PrizeID);
                    break;
                case 3:
                    mMaxDonate = GUtil.ToInt(actprize.InfoAy[3].PrizeFlag);
                    break;
                default:
                    break;
            }
            DonateConut = Mathf.Max((mMaxDonate - mLastRemain), 0);
            mDonateInfo.Number.text = string.Format(GText.Get(210356),DonateConut);

            for (byte i = 0; i < mDonateInfo.mBtn.Length; i++)
            {
                mDonateInfo.mBtn[i].image.sprite = (DonateConut <= 0) ? MonoSingleton<UGUIManager>.Inst.GetSprite("but04") : MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
            }

            mDonateInfo.Personal.text = string.Format(GText.Get(210354),mFactionMemberData.ContributionWeek);

            // Despite its name, this is the whole faction's contribution this week, shown in the
            // Corps text.
            uint Personal = 0;
            for (byte i = 0; i < Singleton<FactionSys>.Inst.MembersCount; i++)
            {
                FactionMemberData factionMemberData = Singleton<FactionSys>.Inst.GetMemberData(i);
                Personal += factionMemberData.ContributionWeek;
            }

            mDonateInfo.Corps.text = string.Format(GText.Get(210355),Personal);
        }
    }

    public override string ResName
    {
        // Uses the GameObject's name as the resource name.
        get { return name; }
    }
}
