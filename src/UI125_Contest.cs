using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The contest (arena) page: three rivals from ContestSys (portrait, name, level, fight and the points a win
/// gives), the one chosen, and the player's own rank, fight and attempts.
/// </summary>
public class UI125_Contest : BaseUGUI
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
    public Text SelfPoint;
    public Text WinStreak;
    public Image AtkPowerBar;
    public Text RefreshStr;
    public GameObject RefreshFreeObj;

    public Button BtnFight;
    public Button BtnRefresh;
    public Button BtnClose;

    public override string ResName { get { return "UI125"; } }

    protected override void InitBtnFunc()
    {
        for (int i = 0; i < RivalAy.Length; i++)
        {
            byte idx = (byte)i;
            RivalAy[i].Btn.onClick.AddListener(() => ChooseRival(idx));
        }
        BtnFight.onClick.AddListener(() =>
        {
            if (Singleton<ContestSys>.Inst.NowChoose != NOTCHOOSE)
                Singleton<ContestSys>.Inst.ContestPlay();
        });
        BtnRefresh.onClick.AddListener(() => Singleton<ContestSys>.Inst.SendReFreshRival());
        BtnClose.onClick.AddListener(() => MonoSingleton<UGUIManager>.Inst.LastPage());
    }

    /// <summary>
    /// Marks rival idx as chosen; NOTCHOOSE clears the choice.
    /// </summary>
    public void ChooseRival(byte idx)
    {
        Singleton<ContestSys>.Inst.NowChoose = idx;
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
            ShowRivalData(idx, rival.Name, rival.Fight, Singleton<ContestSys>.Inst.PointsAy[idx]);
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

    /// <summary>
    /// power is the filled share of the attack power bar (0..1); anything else shows empty.
    /// </summary>
    public void ShowAtckPower(float power)
    {
        AtkPowerBar.fillAmount = (power >= 0f && power <= 1f) ? power : 0f;
    }

    public void ShowWinStreak(int win)
    {
        WinStreak.text = win.ToString();
    }

    /// <summary>
    /// isFree: the refresh costs nothing now and str says when; otherwise str gives the price.
    /// </summary>
    public void ShowRefreshStr(bool isFree, string str)
    {
        RefreshFreeObj.SetActive(isFree);
        RefreshStr.text = str;
    }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
            return;
        ChooseRival(NOTCHOOSE);
        SelfPoint.text = Singleton<ContestSys>.Inst.Score.ToString();
        SelfFight.text = Singleton<GPlayerData>.Inst.GetTotalBattlePoint().ToString();
        ShowAtkCount(Singleton<ContestSys>.Inst.GetAtkCountString());
        Singleton<ContestSys>.Inst.SendContestData();
        Singleton<ContestSys>.Inst.SendGetRivals();
    }
}
