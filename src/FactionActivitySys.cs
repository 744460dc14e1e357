/*
 * Tracks the guild celebrity (名人堂) data for faction activities. Init registers the class for
 * sFixPlayerNotify. Each notification clears the daily check flag and sends a request for the
 * data. GetGuilCelebrityList receives the reply, marks today as checked, keeps the list and passes
 * it to UI page 138 if that page is showing.
 */
using UnityEngine;
using System.Collections.Generic;
using MyIails;


/// <summary>
/// 分会活动系统
/// </summary>
public class FactionActivitySys : Singleton<FactionActivitySys>,IWatcher<sFixPlayerNotify>
{
    /// <summary>
    /// 今天是否检查过名人堂
    /// </summary>
    bool mTodayCheckCelebrity = false;

    /// <summary>
    /// True only when the last received list had at least one entry.
    /// </summary>
    bool mHasCelebrityData = false;

    List<GuilCelebrity> mGuilCelebrityList = new List<GuilCelebrity>();

    void IWatcher<sFixPlayerNotify>.OnStateChange(sFixPlayerNotify state)
    {
        mTodayCheckCelebrity = false;
        CheckCelebrity();
    }

    protected override void Init()
    {
        Singleton<NotifyManager>.Inst.Register(this);
    }

    public bool TodayCheckCelebrity
    {
        get { return mTodayCheckCelebrity; }
    }

    public bool HasCelebrityData
    {
        get { return mHasCelebrityData; }
    }

    public List<GuilCelebrity> GuilCelebrityList
    {
        get { return mGuilCelebrityList; }
    }

    public void CheckCelebrity()
    {
        if (!mTodayCheckCelebrity)
        {
            // The request is sent only while today's check is still pending. The flag is set when
            // the reply arrives in GetGuilCelebrityList, not here, so repeated calls before a
            // reply each send again.
            GSocket.SendMsg(10, 30);
        }
    }

    public void GetGuilCelebrityList(List<GuilCelebrity> templist)
    {
        mTodayCheckCelebrity = true;
        // The incoming list is stored by reference rather than copied.
        mGuilCelebrityList = templist;
        mHasCelebrityData = mGuilCelebrityList.Count > 0;
        if (MonoSingleton<UGUIManager>.Inst.IsUIVisible( 138 ) )
        {
            var ui = MonoSingleton<UGUIManager>.Inst.GetUIComponent( 138 ) as UI138_FactionActivity;
            ui.GetGuilCelebrityList( mGuilCelebrityList );
        }
    }

    public void Clear()
    {
        mGuilCelebrityList.Clear();
        // mHasCelebrityData is not reset here, so it keeps its last value until the next list
        // arrives.
        mTodayCheckCelebrity = false;
    }
}
