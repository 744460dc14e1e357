using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The contest (arena) page: three rivals from ContestSys (portrait, name, level, fight and the points a win
/// gives), the one chosen, and the player's own rank, fight and attempts.
/// </summary>
public class UI125_Contest : PKRivalPage
{
    public Text SelfPoint;
    public Text WinStreak;
    public Image AtkPowerBar;
    public Text RefreshStr;
    public GameObject RefreshFreeObj;

    public override string ResName { get { return "UI125"; } }

    protected override byte NowChoose
    {
        get { return Singleton<ContestSys>.Inst.NowChoose; }
        set { Singleton<ContestSys>.Inst.NowChoose = value; }
    }

    protected override ushort[] PointsAy { get { return Singleton<ContestSys>.Inst.PointsAy; } }

    protected override string AtkCountString { get { return Singleton<ContestSys>.Inst.GetAtkCountString(); } }

    protected override void Play()
    {
        Singleton<ContestSys>.Inst.ContestPlay();
    }

    protected override void SendReFreshRival()
    {
        Singleton<ContestSys>.Inst.SendReFreshRival();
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

    protected override void ShowSelf()
    {
        SelfPoint.text = Singleton<ContestSys>.Inst.Score.ToString();
    }

    /// <summary>The contest's activity (ContestSys reads its FirstActData 4; the activity door's tile 4).</summary>
    public const ushort CONTEST_ACT = 4;

    protected override void Watch(bool on)
    {
        if (on)
            Singleton<ContestSys>.Inst.ResgisterNotify();
        else
            Singleton<ContestSys>.Inst.UnResgisterNotify();
    }

    protected override void SendOpen()
    {
        SendGetOwnRank(CONTEST_ACT);
        Singleton<ContestSys>.Inst.SendContestData();
        Singleton<ContestSys>.Inst.SendGetRivals();
    }
}
