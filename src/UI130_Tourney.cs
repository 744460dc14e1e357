using UnityEngine.UI;

/// <summary>
/// The tourney page: three rivals from TourneySys (portrait, name, level, fight and the points a win
/// gives), the one chosen, and the player's own rank, PK level and experience, fight and attempts.
/// </summary>
public class UI130_Tourney : PKRivalPage
{
    public Text SelfPKLv;
    public Text SelfPKExp;

    public override string ResName { get { return "UI130"; } }

    protected override byte NowChoose
    {
        get { return Singleton<TourneySys>.Inst.NowChoose; }
        set { Singleton<TourneySys>.Inst.NowChoose = value; }
    }

    protected override ushort[] PointsAy { get { return Singleton<TourneySys>.Inst.PointsAy; } }

    protected override string AtkCountString { get { return Singleton<TourneySys>.Inst.GetAtkCountString(); } }

    protected override void Play()
    {
        Singleton<TourneySys>.Inst.TourneyPlay();
    }

    protected override void SendReFreshRival()
    {
        Singleton<TourneySys>.Inst.SendReFreshRival();
    }

    protected override void ShowSelf()
    {
        SelfPKLv.text = Singleton<TourneySys>.Inst.SelfPkLv.ToString();
        SelfPKExp.text = Singleton<TourneySys>.Inst.SelfPkExp.ToString();
    }

    /// <summary>The arena's activity (TourneySys.TourneyACTID).</summary>
    public const ushort TOURNEY_ACT = 18;

    protected override void Watch(bool on)
    {
        if (on)
            Singleton<TourneySys>.Inst.RegisterNotify();
        else
            Singleton<TourneySys>.Inst.UnRegisterNotify();
    }

    /// <summary>
    /// The player's own row of the arena's board: its notice (TourneySys.OnStateChange) shows the
    /// rank and asks for the rivals.
    /// </summary>
    protected override void SendOpen()
    {
        SendGetOwnRank(TOURNEY_ACT);
    }
}
