using System;
using UnityEngine;

public class UpdateLight : MonoBehaviourEx
{
    #region 定义变量

    private bool mReady = false;

    public TimeSpan mServerTimeSpan;

    public DateTime mServerDateTime;

    public DateTime mTempDateTime;

    #endregion
    public void SetMove()
    {
        if (!mReady)
        {
            return;
        }
        mServerDateTime = GData.Inst.ServerDateTime;
        if (mServerDateTime.Hour == mTempDateTime.Hour && mServerDateTime.Minute == mTempDateTime.Minute)
        {
            return;
        }
        mServerTimeSpan = mServerDateTime - mTempDateTime;
        mTempDateTime = mServerDateTime;
        // Each minute of server time turns the light 3 degrees downward, e.g. 10 minutes gives -30
        // degrees. The whole span in minutes is used, so a gap of an hour or more keeps
        // its hours.
        transform.Rotate(new Vector3(-1 * (int)mServerTimeSpan.TotalMinutes * 3, 0, 0), Space.World);
        MonoSingleton<SceneSys>.Inst.SetLightIntensity(this.transform.eulerAngles.x);
    }
    public void StartMove()
    {
        mReady = true;
        mServerDateTime = GData.Inst.ServerDateTime;
        mTempDateTime = mServerDateTime;
        // The position in a two-hour cycle gives 0 to 119 minutes, or 0 to 357 degrees; at 1:30
        // that is 90 minutes and -270 degrees.
        int tMinute = mTempDateTime.Hour % 2 * 60 + mTempDateTime.Minute;
        // The turn is added to the current rotation, so SetLightType must reset the light to its
        // base angle before this runs.
        transform.Rotate(new Vector3(-1 * tMinute * 3, 0, 0), Space.World);
        MonoSingleton<SceneSys>.Inst.SetLightIntensity(this.transform.eulerAngles.x);
    }
    public void Clear()
    {
        mReady = false;
    }
}
