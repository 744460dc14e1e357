/// <summary>
/// Sets the red dot from ContinuousSys's challenge check, then passes the callback on to the base
/// check.
/// </summary>
public class Reddot_ContinuousStage : ReddotModule
{
    public Reddot_ContinuousStage()
    {
    }

    public override void CheckReddot(System.Action< bool > callback = null)
    {
		mReddot = Singleton<ContinuousSys>.Inst.CanChallengeRedDot ();

        base.CheckReddot(callback);
    }
}
