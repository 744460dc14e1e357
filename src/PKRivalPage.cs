using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the contest (UI125) and tourney (UI130) pages share: three rivals (portrait, name, level,
/// fight and the points a win gives), the one chosen, and the player's own rank, fight and attempts.
/// The page names its system (ContestSys, TourneySys) through the abstract members.
/// </summary>
public abstract class PKRivalPage : BaseUGUI
{
    public const int RIVAL_COUNT = 3;
    /// <summary>NowChoose value meaning no rival is chosen.</summary>
    public const byte NOTCHOOSE = 255;

    [System.Serializable]
    public struct sRival
    {
        public Button Btn;
        public Image Icon;
        public Text Name;
        public Text Lv;
        public Text Fight;
        public Text Points;
        public GameObject Select;
    }

    public sRival[] RivalAy = new sRival[RIVAL_COUNT];
    public Text SelfRank;
    public Text SelfFight;
    public Text AtkCount;

    public Button BtnFight;
    public Button BtnRefresh;
    public Button BtnClose;

    /// <summary>The system's chosen rival.</summary>
    protected abstract byte NowChoose { get; set; }
    /// <summary>The points a win over each rival gives.</summary>
    protected abstract ushort[] PointsAy { get; }
    protected abstract string AtkCountString { get; }
    /// <summary>Fights the chosen rival.</summary>
    protected abstract void Play();
    protected abstract void SendReFreshRival();
    /// <summary>Shows the player's own standing on opening, before the fight and attempts.</summary>
    protected abstract void ShowSelf();
    /// <summary>Asks the server for the page's data and the rivals on opening.</summary>
    protected abstract void SendOpen();
    /// <summary>
    /// on (the page opens): the system hears LeaderboardSys' notices of the player's own rank row;
    /// off (it closes): it stops.
    /// </summary>
    protected abstract void Watch(bool on);

    /// <summary>
    /// Asks for the player's own row of an activity's board (LeaderboardSys kind 2, as
    /// ActiveSys.ShowPrize asks it); its notice reaches the system that Watch registered. A fight's
    /// answer asks it again while the page is open (NetMsgRegister.Rec_ContestFight, Rec_TourneyFight).
    /// </summary>
    public static void SendGetOwnRank(ushort actID)
    {
        Singleton<LeaderboardSys>.Inst.SendGetSelfData(2, actID);
    }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < RivalAy.Length; i++)
        {
            byte idx = (byte)i;
            RivalAy[i].Btn.onClick.AddListener(() => ChooseRival(idx));
        }
        BtnFight.onClick.AddListener(() =>
        {
            if (NowChoose != NOTCHOOSE)
                Play();
        });
        BtnRefresh.onClick.AddListener(() => SendReFreshRival());
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Marks rival idx as chosen; NOTCHOOSE clears the choice.
    /// </summary>
    public void ChooseRival(byte idx)
    {
        NowChoose = idx;
        for (int i = 0; i < RivalAy.Length; i++)
        {
            RivalAy[i].Select.SetActive(i == idx);
        }
        BtnFight.interactable = idx != NOTCHOOSE;
    }

    /// <summary>
    /// Shows rival idx; an empty slot (no warrior) is hidden.
    /// </summary>
    public IEnumerator ShowRival(byte idx, sPKRival rival)
    {
        if (idx >= RivalAy.Length)
            yield break;
        bool show = rival.WarriorID != 0;
        RivalAy[idx].Btn.gameObject.SetActive(show);
        if (show)
        {
            RivalAy[idx].Icon.overrideSprite = GFunction.GetWarriorIcon(rival.WarriorID);
            RivalAy[idx].Lv.text = string.Format(GText.Get(20008), rival.Level);
            ShowRivalData(idx, rival.Name, rival.Fight, PointsAy[idx]);
        }
        yield return null;
    }

    public void ShowRivalData(byte idx, string name, uint fight, ushort points)
    {
        if (idx >= RivalAy.Length)
            return;
        RivalAy[idx].Name.text = name;
        RivalAy[idx].Fight.text = fight.ToString();
        RivalAy[idx].Points.text = points.ToString();
    }

    public void ShowAtkCount(string str)
    {
        AtkCount.text = str;
    }

    protected override void OnShow(bool isShow)
    {
        Watch(isShow);
        if (!isShow)
            return;
        ChooseRival(NOTCHOOSE);
        ShowSelf();
        SelfFight.text = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
        ShowAtkCount(AtkCountString);
        SendOpen();
    }

    /// <summary>
    /// Opened with a page (a link of the daily missions, UI109, gives its parameter): the page has
    /// one view, so it opens as it does without one.
    /// </summary>
    protected override void OnShow(params int[] pageAy)
    {
        OnShow(true);
    }
}
