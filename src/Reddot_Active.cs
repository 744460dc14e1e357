/// <summary>
/// Two red-dot modules. The first requests activity data once, on its first check, and shows its
/// dot only after a successful reply says the activity can be played. The second adds no logic of
/// its own and leaves the check to the base.
/// </summary>
public class Reddot_GroudPKActive : ReddotModule
{
    private ActivePackage active;

    // 是否开始获取数据
    private bool isGetData;

    // 是否获取并执行完活动数据
    private bool isGetEnd;

    public Reddot_GroudPKActive()
    {
        mTimeCheck = true;
    }

    /// <summary>
    /// A failed reply leaves isGetEnd false, and isGetData stays true, so later checks keep the dot
    /// off and never send the request again.
    /// </summary>
    public void ActiveUpdateCallback(bool success, ActivePackage activePackage)
    {
        if (success)
        {
            isGetEnd = true;

            active = activePackage;

            mReddot = active.CanPlay(false);
        }
    }

    public override void CheckReddot(System.Action < bool > callback = null)
    {
        // 没开始
        if (!isGetData)
        {
            isGetData = true;
        
            Singleton<ActiveSys>.Inst.Send_UpdateActive(38, ActiveUpdateCallback);
        }

        // 已经获取
        if (isGetEnd)
        {
            mReddot = active == null ? false : active.CanPlay(false);
        }
        else
        {
            mReddot = false;
        }

        base.CheckReddot(callback);
    }
}

public class Reddot_AttackCityActive : ReddotModule
{
    public Reddot_AttackCityActive()
    {
    }

    public override void CheckReddot(System.Action < bool > callback = null)
    {
        base.CheckReddot(callback);
    }
}
