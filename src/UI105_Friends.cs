using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friends page with four tabs (NowStage): the friend list, greetings received, search results
/// and the player's own introduction, all from FriendsSys.
/// </summary>
public class UI105_Friends : BaseUGUI
{
    public const int TAB_COUNT = 4;

    [System.Serializable]
    public struct UI_FriendButton
    {
        public Image Image_BG;
        public Text Text;
        public Image RedDoc;
    }

    public EFriends NowStage = EFriends.List;

    public UI_FriendButton[] ButtonAy = new UI_FriendButton[TAB_COUNT];
    public GameObject[] PageAy = new GameObject[TAB_COUNT];

    public InfiniteScrollSys FriendsListSCRsys;
    public List<Friend> mFrList = new List<Friend>();

    public InputField FriendText1;
    public InputField FriendText2;
    public InputField FriendText3;

    public InputField SearchInput;
    public Text GreetNumText;
    public Text FriendCountText;

    public GameObject FriendInfoObj;
    public Text InfoName;
    public Text InfoLv;
    public Text InfoText;
    public Image InfoIcon;

    public Button BtnSearch;
    public Button BtnSaveIntro;
    public Button BtnCallAll;
    public Button BtnClose;

    /// <summary>Item given as a gift, and its name and count for the gift notice.</summary>
    public ushort GiftID;
    public string mUseName = string.Empty;
    public int mUseNum;

    /// <summary>A call (greeting) is waiting for its answer; the intimacy gain is then shown at showV3.</summary>
    public bool isCall;
    public bool isAllCall;
    public Vector3 showV3 = Vector3.zero;

    /// <summary>The roles whose infos the list last asked for (GetFriendsInfo).</summary>
    string mInfoAsked;

    public override string ResName { get { return "UI105"; } }

    protected override void OnLoadComplete()
    {
        FriendsListSCRsys.Init();
    }

    protected override void InitBtnFunc()
    {
        BtnSearch.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(SearchInput.text))
                return;
            ArrayList value = new ArrayList();
            value.Add(GText.GetRealString(SearchInput.text));
            Singleton<FriendsSys>.Inst.SendFriendsHandler(2, value);
        });
        BtnSaveIntro.onClick.AddListener(() => Singleton<FriendsSys>.Inst.Save());
        BtnCallAll.onClick.AddListener(() =>
        {
            isAllCall = true;
            Singleton<FriendsSys>.Inst.SendFriendsHandler(12, FriendIdList());
        });
        BtnClose.onClick.AddListener(() =>
        {
            Singleton<FriendsSys>.Inst.CheckMainRedDoc();
            MonoSingleton<UGUIManager>.Inst.LastPage();
        });
    }

    ArrayList FriendIdList()
    {
        ArrayList ids = new ArrayList();
        for (int i = 0; i < mFrList.Count; i++)
            ids.Add(mFrList[i].ManID);
        return ids;
    }

    /// <summary>
    /// Switches to tab kind (EFriends value) and redraws it.
    /// </summary>
    public void Button_ChangeMissionOnClick(int kind)
    {
        NowStage = (EFriends)(byte)kind;
        for (int i = 0; i < ButtonAy.Length; i++)
        {
            bool now = i + 1 == (int)NowStage;
            ButtonAy[i].Image_BG.color = now ? GColor.Game_Color_1 : GColor.Game_Color_91;
            ButtonAy[i].Text.color = now ? GColor.Game_Color_1 : GColor.Game_Color_91;
            PageAy[i].SetActive(now);
        }
        ShowFriendInfo(false);
        switch (NowStage)
        {
            case EFriends.Greet:
                GetGreetList();
                break;
            case EFriends.Intro:
                Singleton<FriendsSys>.Inst.IntroLoad();
                break;
        }
        UpdateFriendsList((byte)NowStage);
    }

    /// <summary>
    /// Redraws the current tab again after its data changed.
    /// </summary>
    public void UpStage()
    {
        Button_ChangeMissionOnClick((byte)NowStage);
    }

    /// <summary>
    /// Rebuilds the list of tab kind: 1 the friends, 2 those who greeted (friends with a pending
    /// greeting), 3 the search results.
    /// </summary>
    public void UpdateFriendsList(byte kind)
    {
        mFrList.Clear();
        var all = Singleton<FriendsSys>.Inst.FriendsInfoDicAy;
        switch ((EFriends)kind)
        {
            case EFriends.List:
                if (all != null)
                    mFrList.AddRange(all);
                GetFriendsInfo();
                break;
            case EFriends.Greet:
                if (all != null)
                    mFrList.AddRange(all.FindAll(x => Singleton<FriendsSys>.Inst.GetFrFlag(x.Flag, 5)));
                break;
            case EFriends.Search:
                // The roles the last search found whose infos have come; while a search just
                // answered (isSearch) lacks some, they are asked for.
                var found = Singleton<FriendsSys>.Inst.SearchList;
                bool missing = false;
                for (int i = 0; i < found.Count; i++)
                {
                    if (Singleton<FriendsSys>.Inst.GetSearchInfoData(found[i]).ManID == 0)
                    {
                        missing = true;
                        continue;
                    }
                    Friend f = new Friend(true);
                    f.ManID = found[i];
                    mFrList.Add(f);
                }
                if (missing && Singleton<FriendsSys>.Inst.isSearch)
                    GetSearchList();
                else
                    Singleton<FriendsSys>.Inst.isSearch = false;   // nothing asked: the next infos are not the search's
                break;
        }
        FriendCountText.text = string.Format("{0}/{1}", all == null ? 0 : all.Count, Singleton<FriendsSys>.Inst.FriendsCount);
        if ((EFriends)kind != NowStage)
            return;
        FriendsListSCRsys.CommonExpand(mFrList.Count);
        FriendsListSCRsys.RefreshData();
    }

    /// <summary>
    /// Asks the server for the infos (name, level, warrior: 008-012 kind 4) of the listed roles
    /// while one of them is unknown; each list is asked once (the answer replaces FriendsSys'
    /// infos and redraws the tab).
    /// </summary>
    void GetFriendsInfo()
    {
        ArrayList ids = new ArrayList();
        bool missing = false;
        for (int i = 0; i < mFrList.Count; i++)
        {
            ids.Add(mFrList[i].ManID);
            missing |= Singleton<FriendsSys>.Inst.GetFrInfoData(mFrList[i].ManID).ManID == 0;
        }
        string key = string.Join(",", ids.ToArray());
        if (!missing || key == mInfoAsked)
            return;
        mInfoAsked = key;
        Singleton<FriendsSys>.Inst.SendFriendsHandler(4, ids);
    }

    /// <summary>
    /// Asks the server for the players found by the last search.
    /// </summary>
    public void GetSearchList()
    {
        ArrayList ids = new ArrayList();
        for (int i = 0; i < Singleton<FriendsSys>.Inst.SearchList.Count; i++)
            ids.Add(Singleton<FriendsSys>.Inst.SearchList[i]);
        if (ids.Count > 0)
            Singleton<FriendsSys>.Inst.SendFriendsHandler(4, ids);
    }

    public void GetGreetList()
    {
        ReShowGreetNum();
        ButtonAy[1].RedDoc.gameObject.SetActive(false);
    }

    public void ReShowGreetNum()
    {
        GreetNumText.text = string.Format("{0}/{1}", Singleton<FriendsSys>.Inst.GreetNum, Singleton<FriendsSys>.Inst.GreetNumDay);
    }

    /// <summary>
    /// Shows the info of the friend FriendsSys.otherManID.
    /// </summary>
    public void ShowFriendInfo(bool isShow)
    {
        FriendInfoObj.SetActive(isShow);
        if (!isShow)
            return;
        FriendInfo info = NowStage == EFriends.Search
            ? Singleton<FriendsSys>.Inst.GetSearchInfoData(Singleton<FriendsSys>.Inst.otherManID)
            : Singleton<FriendsSys>.Inst.GetFrInfoData(Singleton<FriendsSys>.Inst.otherManID);
        InfoName.text = info.manName;
        InfoLv.text = string.Format(GText.Get(20008), info.Lv);
        InfoText.text = info.FriendText1;
        InfoIcon.overrideSprite = GFunction.GetWarriorIcon(info.WarriorID);
    }

    /// <summary>
    /// Answer of the "not enough popularity" box: back to the friend list.
    /// </summary>
    public void SupportEvent(GameObject obj, int value)
    {
        Button_ChangeMissionOnClick((int)EFriends.List);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            Singleton<FriendsSys>.Inst.isFriendsUI = true;
            mInfoAsked = null;
            Button_ChangeMissionOnClick((int)EFriends.List);
        }
        else
        {
            Singleton<FriendsSys>.Inst.isFriendsUI = false;
        }
    }
}
