/*
 * Bundles one activity's server-sent timing info with its table data row and prize row. It answers
 * whether the activity is open, how long it has left and whether the player may join. The data row
 * is taken from the info's Idx when info is given, or as the first row for the activity ID
 * otherwise. The prize is then always looked up from that row's PrizeID. ReSetInfo swaps in new
 * info the same way and marks the package new.
 */
using JaldeLio.Table;
using UnityEngine;
using System;

/// <summary>
/// 活动封包
/// </summary>
public class ActivePackage {
    //是否是一个新的活动
    private bool mIsNew;
    /// <summary>
    /// Read only by CheckTime, to single out the MagicCacheScene activity.
    /// </summary>
    private ushort mActID;
    private sActInfo mInfo;
    private sActData mData;
    private sActPrize mPrize;

    /// <summary>
    /// Used when no server info is at hand: the info is a fresh sActInfo, and the data row is the
    /// first one stored for this activity ID.
    /// </summary>
    public ActivePackage(ushort actID) {
        mActID = actID;
        mInfo = new sActInfo();
        mData = Singleton<GData>.Inst.GetFirstActDataByID(actID);
        mPrize = Singleton<GData>.Inst.GetActPrize(mData.PrizeID);
    }

    /// <summary>
    /// Here the data row comes from info.Idx rather than from actID.
    /// </summary>
    public ActivePackage(ushort actID, sActInfo info) {
        mActID = actID;
        mInfo = info;
        mData = Singleton<GData>.Inst.GetActData((ushort)info.Idx);
        mPrize = Singleton<GData>.Inst.GetActPrize(mData.PrizeID);
    }

    #region 属性

    public bool IsNew {
        get { return mIsNew; }
        set { mIsNew = value; }
    }

    public byte ActKind {
        get { return mData.ActKind; }
    }

    public byte UIKind {
        get { return mData.UIKind; }
    }

    #endregion

    public void ReSetInfo(sActInfo info) {
        // Every info swap marks the package new. Data and prize are reloaded from the new Idx so
        // all three agree.
        mIsNew = true;
        mInfo = info;
        mData = Singleton<GData>.Inst.GetActData((ushort)info.Idx);
        mPrize = Singleton<GData>.Inst.GetActPrize(mData.PrizeID);
    }

    public uint GetDataValue(int idx) {
        // An out-of-range index returns 0, the same value as a stored 0.
        return GUtil.CheckIndex(mData.ValueAy, idx) ? mData.ValueAy[idx] : 0;
    }

    /// <summary>
    /// 获取活动奖励
    /// </summary>
    /// <returns></returns>
    public sActPrize GetPrize() {
        return mPrize;
    }

    /// <summary>
    /// 获取活动数据
    /// </summary>
    /// <returns></returns>
    public sActData GetActData () {
        return mData;
    }

    /// <summary>
    /// 检查活动时间
    /// </summary>
    /// <returns></returns>
    public bool CheckTime() {
        if (mData.ActKind == 0) //常开活动
            return true;
		else if (mActID == (ushort)EActiveType.MagicCacheScene)
			return Singleton<FeedBoBoSys>.Inst.isOpen;

        // Both bounds are exclusive, so at exactly StartTime or EndTime the activity counts as
        // closed.
        return Singleton<GData>.Inst.ServerDateTime > mInfo.StartTime &&
               Singleton<GData>.Inst.ServerDateTime < mInfo.EndTime;
    }

    /// <summary>
    /// 获取剩余时间
    /// </summary>
    /// <returns></returns>
    public TimeSpan GetExcessTime() {
        // Past the end the result is a zero span rather than a negative one. For example, EndTime
        // 18:00 with server time 17:30 gives 30 minutes.
        if (Singleton<GData>.Inst.ServerDateTime > mInfo.EndTime)
            return new TimeSpan();
        
        return mInfo.EndTime - Singleton<GData>.Inst.ServerDateTime;
    }

    /// <summary>
    /// 检查是否可以参与此活动
    /// </summary>
    /// <param name="showmessage"></param>
    /// <returns></returns>
    public bool CanPlay(bool showmessage = true) {
        // The limit check runs first and may show a message when showmessage is true. If it
        // reports a limit, CheckTime is not evaluated.
        return !GFunction.CheckActiveLimit(mData, showmessage) && CheckTime();
    }

    /// <summary>
    /// 第几天（月、周）
    /// </summary>
    /// <returns></returns>
    public byte GetActDay() {
        return mInfo.ActDay;
    }

    /// <summary>
    /// 开始时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetStartTime() {
        return mInfo.StartTime;
    }

    /// <summary>
    /// 结束时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetEndTime() {
        return mInfo.EndTime;
    }
    
    /// <summary>
    /// 活动开始时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetActStart() {
        return mInfo.ActStart;
    }

    /// <summary>
    /// 活动结束时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetActEnd() {
        return mInfo.ActEnd;
    }

    /// <summary>
    /// 活动循环类型
    /// </summary>
    /// <returns></returns>
    public byte GetLoopKind() {
        return mInfo.LoopKind;
    }

    /// <summary>
    /// 活动循环时间
    /// </summary>
    /// <returns></returns>
    public byte[] GetLoopDate() {
        return mInfo.sLoopDateAy;
    }
}
