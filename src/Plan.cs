/*
 * Holds a team's movement plan: its order, target position, speed, arrival countdown and
 * formation, each as a plain read/write property with no checks.
 */
using UnityEngine;

public class Plan
{
    EFormationType mFormation;

    EOrder mOrder;//队伍接受的命令

    Vector3 mCurTarget; //队伍当前的目标位置

    float mCurSpeed;    //队伍当前的速度

    float mArriveTime;  //到达倒计时

    /// <summary>
    /// A new plan starts from the cleared state.
    /// </summary>
    public Plan()
    {
        ClearTarget();
    }

    //--current target ----------------------------------------
    public Vector3 CurrentTarget
    {
        get { return mCurTarget; }
        set { mCurTarget = value; }
    }

    //--current speed  ----------------------------------------
    public float CurrentSpeed
    {
        get { return mCurSpeed; }
        set { mCurSpeed = value; }
    }

    //--Arrive  time  ----------------------------------------
    public float ArriveTime
    {
        get { return mArriveTime; }
        set { mArriveTime = value; }
    }

    //--Order ----------------------------------------
    public EOrder Order
    {
        get { return mOrder; }
        set { mOrder = value; }
    }

    //-- Formation ----------------------------------------
    public EFormationType TeamFormation
    {
        get { return mFormation; }
        set { mFormation = value; }
    }

    /// <summary>
    /// Resets to a Stop order at the origin, speed 0, arrival countdown 1 and the Base formation.
    /// </summary>
    public void ClearTarget()
    {
        mOrder = EOrder.Stop;

        mCurTarget = Vector3.zero;

        mCurSpeed = 0.0f;

        mArriveTime = 1.0f;

        mFormation = EFormationType.Base;
    }
}
