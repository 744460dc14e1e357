/*
 * Builds the reward lists for celebration activities whose progress is a point count (the
 * CountType classes) or an achievement tally (the ArchType classes), and sends claim requests for
 * them. A nested data class is filled by SetActiveData from one ActiveData. InitData then turns
 * the activity's prize table into ActDragVertical rows and picks an ActiveState. InitUI hands
 * those rows, with BuyItem as the click callback, to the outer singleton's list. BuyItem writes a
 * claim into the shared TPacket buffer and sends it with the activity ID, while UpdateTime flags
 * expiry, pushes the state into mActiveDataDic and refreshes the time label on mUI088.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using MyIails;

public partial class CelebrationActiveSys : Singleton<CelebrationActiveSys>, IWatcher<sFixPlayerNotify>
{

    public partial class CountTypeThreeUIData : ActUIDataBase
    {

        /// <summary>
        /// Turns a clicked list position back into the prize table slot stored in that row and
        /// sends the claim. Position and slot differ whenever rows with PrizeID 0 were skipped
        /// while the list was built. Example: slots 0 and 2 are valid and slot 1 is empty, so the
        /// list holds two rows, and clicking position 1 sends slot 2.
        /// </summary>
        void BuyItem(int index)
        {
            // The List indexer throws ArgumentOutOfRangeException for a position outside the
            // current rows, so the list must not shrink between display and click.
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            // The payload is these two bytes in this order: a leading 1, then the prize slot.
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            // TempBuf is read only after SendBufToTemp, so the bytes pushed above are what the
            // send call receives.
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        /// <summary>
        /// Meant to be called repeatedly while the page is open. It latches ActionEnd once the
        /// server clock passes EndTime, then on that call and every later one pushes NOTACTIVE into
        /// the shared entry for this activity. On every call it rewrites label 1 with the time text
        /// between the server clock and EndTime.
        /// </summary>
        public void UpdateTime()
        {
            
            // Comparing TimeSpans built from raw ticks is the same as comparing the two DateTime
            // tick counts. The test is strictly less-than, so with EndTime 12:00:00 a server time
            // of 12:00:00 still counts as running and 12:00:01 ends it. DateTime.Kind is ignored,
            // so both values must be on the same clock basis.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            // Checked apart from the time test, so a flag that was already set earlier also
            // triggers the state push.
            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                // The dictionary indexer throws KeyNotFoundException if mActiveDataDic has no
                // entry for mActiveData.ID, so that entry must exist by the time the activity has
                // ended.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            // Runs whether or not the activity has ended, so the label keeps refreshing after
            // expiry too.
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    
    }

    /// <summary>
    /// Reward page for a point-count activity. Progress is one number from GFunction.GetPoints, and
    /// a row is reached when its threshold Value is no greater than that number. Call
    /// SetActiveData, then InitData, then InitUI; UpdateTime can then run on a timer.
    /// </summary>
    public class CountTypeFourUIData : ActUIDataBase
    {
        /// <summary>
        /// Resolved activity state: ACTIVE after SetActiveData, POINT when InitData finds a reached
        /// row not yet claimed, NOTACTIVE once EndTime has passed.
        /// </summary>
        private ActiveState mState;
        /// <summary>
        /// Read side of mState for code outside the class.
        /// </summary>
        public ActiveState state { get { return mState; } set {value = mState;} }
        public ActiveData mActiveData;
        /// <summary>
        /// Activity definition. ValueAy[1] and ValueAy[2] feed the point count, and ActID
        /// identifies the activity in claim packets.
        /// </summary>
        sActData mActData;
        /// <summary>
        /// Prize table. ID 0 means there is no table; each InfoAy slot carries a threshold Value, a
        /// PrizeID, a text key Explan and a PrizeFlag.
        /// </summary>
        sActPrize mActPrize;
        DateTime EndTime;
        /// <summary>
        /// Latched true once expiry is seen, and not cleared by SetActiveData.
        /// </summary>
        bool ActionEnd;
        /// <summary>
        /// Rows handed by ref to UpdateDragVerticalInit. BuyItem indexes into this same list, so it
        /// must stay the list the UI was built from.
        /// </summary>
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();
		
		/// <summary>
		/// Must run before InitData, which reads mActData, mActPrize and EndTime. It resets mState
		/// to ACTIVE but leaves ActionEnd and the row list as they were.
		/// </summary>
		public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
			mActiveData = data;
			mActData = data.mInfo.GetActData();
			mActPrize = data.mInfo.GetPrize();
			EndTime = data.mInfo.GetActEnd();
        }

        public void InitData()
        {
            // Cleared first, so calling InitData again rebuilds the rows rather than appending to
            // them.
            mMultiRewardAy.Clear();

            // The (ushort) casts keep only the low 16 bits of each ValueAy entry if it holds a
            // larger value, so 70000 becomes 4464.
            int count = GFunction.GetPoints((ushort)mActData.ValueAy[1],(ushort)mActData.ValueAy[2]);
            // With no prize table the list stays empty, and only the expiry check below can change
            // mState.
            if (mActPrize.ID != 0)
            {
                // i is stored as the row's Index, which is the prize table slot that BuyItem later
                // sends.
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    // Empty slots produce no row, which is why list positions and slot numbers can
                    // differ.
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    // Explan is a text key whose format string receives the threshold Value.
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    // The first argument is capped at the threshold so progress never reads above
                    // the target. Value 50 with count 80 gives 50 and 50; with count 30 it gives
                    // 30 and 50.
                    v.LimitInfo = string.Format(GText.Get(20146),Math.Min(mActPrize.InfoAy[i].Value,count),mActPrize.InfoAy[i].Value);

                    // A prize record with ID 0 leaves the row with the item slots its constructor
                    // made.
                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            // Rewards keep their position j, so a reward with ItemID 0 leaves a
                            // gap, and rewards past the end of mItemAy are dropped.
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }
                    
                    // Rows below the threshold get no statusShow here and keep whatever value the
                    // constructor gave them.
                    if (mActPrize.InfoAy[i].Value <= count)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            // A single claimable row is enough to switch the whole activity to
                            // POINT, and later rows never set it back.
                            mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Done after the loop so expiry overrides POINT: an ended activity reports NOTACTIVE
            // even when reached rows are still unclaimed.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                mState = ActiveState.NOTACTIVE;
            }
        }

        /// <summary>
        /// Must follow InitData because it hands over the rows InitData built.
        /// </summary>
        public void InitUI()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // BuyItem is passed as the click callback and receives a position in this list, not a
            // prize slot.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        /// <summary>
        /// The row's stored slot, not the clicked position, goes into the packet; see the worked
        /// example on the other reward pages.
        /// </summary>
        void BuyItem(int index)
        {
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        /// <summary>
        /// Timer refresh. Unlike InitData, it also writes the state into the shared mActiveDataDic
        /// entry so other code reading that entry sees the expiry.
        /// </summary>
        public void UpdateTime()
        {

            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                // Sent on every call after expiry, not only the first.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// Same point-count flow as CountTypeFourUIData, with its own copy of every field and method,
    /// so a change to one class does not reach the other.
    /// </summary>
    public class CountTypeFiveUIData : ActUIDataBase
    {
        private ActiveState mState;
        public ActiveState state { get { return mState; } set { value = mState; } }

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;
        bool ActionEnd;
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        /// <summary>
        /// Resets mState to ACTIVE and caches the definition, prize table and end time that
        /// InitData reads.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
        }

        public void InitData()
        {
            mMultiRewardAy.Clear();

            // Progress for the whole page is computed once before the loop and compared with every
            // row's threshold.
            int count = GFunction.GetPoints((ushort)mActData.ValueAy[1],(ushort)mActData.ValueAy[2]);
            if (mActPrize.ID != 0)
            {
                // The byte index becomes the row's Index, so the slot sent by BuyItem matches this
                // table position.
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    v.LimitInfo = string.Format(GText.Get(20146),Math.Min(mActPrize.InfoAy[i].Value,count),mActPrize.InfoAy[i].Value);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }
                    
                    // Example: count 30 with thresholds 10, 20 and 50 marks the first two rows as
                    // reached and leaves the third unmarked.
                    if (mActPrize.InfoAy[i].Value <= count)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Strictly earlier than the server clock; equal ticks still count as running.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // The callback receives list positions, which BuyItem maps back to prize slots.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        /// <summary>
        /// Sends the slot stored in the clicked row together with this activity's ActID.
        /// </summary>
        void BuyItem(int index)
        {
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        public void UpdateTime()
        {
            // Same strict tick comparison as in InitData.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                // Throws if mActiveDataDic lacks this activity's ID.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// Achievement progress returned by CheckArchProgress. The ArchType pages pass it whole to
    /// ArchProgress and pass its Count to ArchProgressShow.
    /// </summary>
    public class sArchFlag
    {
        public uint Count;
        public byte RoleCountType;  //成幾人
        public uint CountMax;       //成就次數
        /// <summary>
        /// Starts every counter at zero, the state of a player with no progress.
        /// </summary>
        public sArchFlag()
        {
            Count = 0;
            RoleCountType = 0;
            CountMax = 0;
        }
    }

    /// <summary>
    /// Reward page for an achievement-based activity. ValueAy[0] is cast to ArchSys.EArchType and,
    /// with ValueAy[1] and ValueAy[2], selects which progress to read. Whether a row is reached is
    /// left to ArchProgress rather than a plain count comparison.
    /// </summary>
    public class ArchTypeOneUIData : ActUIDataBase
    {
        private ActiveState mState;
        public ActiveState state { get { return mState; } set { value = mState; } }

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;
        bool ActionEnd;
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();

        /// <summary>
        /// Must come before InitData, which casts and reads the ValueAy entries cached here.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();

 
        }

        public void InitData()
        {
            mMultiRewardAy.Clear();
            CelebrationActiveSys.sArchFlag mArchFlag = new CelebrationActiveSys.sArchFlag();
            // Progress is read once per InitData and shared by every row.
            mArchFlag = Singleton<CelebrationActiveSys>.Inst.CheckArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mActData.ValueAy[1], mActData.ValueAy[2]);
            // This local has the same name as the field, so inside this method the field is
            // written through this.mState.
            bool mState = false;

            if (mActPrize.ID != 0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    // The progress text comes from ArchProgressShow with the achievement type, the
                    // row threshold and the current Count.
                    v.LimitInfo = Singleton<CelebrationActiveSys>.Inst.ArchProgressShow((ArchSys.EArchType)mActData.ValueAy[0], mActPrize.InfoAy[i].Value, mArchFlag.Count);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // Whether a row is reached is decided per row from the type, the whole flag
                    // object and the row threshold.
                    mState = Singleton<CelebrationActiveSys>.Inst.ArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mArchFlag, mActPrize.InfoAy[i].Value);
                    if (mState)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            this.mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Runs after the loop so an ended activity reports NOTACTIVE even if rows were
            // claimable.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                this.mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            D.warn("--------好康成就類型1頁面更新");
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // Must follow InitData so the list holds the rows just built.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // Sends the prize slot stored in the row, not the clicked list position.
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        /// <summary>
        /// No local shadows the field here, so the plain mState name writes the field itself.
        /// </summary>
        public void UpdateTime()
        {

            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                // Pushed into the shared entry on each call once ActionEnd is set.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// Same achievement flow as ArchTypeOneUIData; only the string written in InitUI differs.
    /// </summary>
    public class ArchTypeTwoUIData : ActUIDataBase
    {
        private ActiveState mState;
        public ActiveState state { get { return mState; } set { value = mState; } }

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;
        bool ActionEnd;
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();
        

        /// <summary>
        /// Caches the definition, prize table and end time, and resets the state to ACTIVE.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
            
 
        }

        public void InitData()
        {
            mMultiRewardAy.Clear();
            CelebrationActiveSys.sArchFlag mArchFlag = new CelebrationActiveSys.sArchFlag();
            // ValueAy[0] picks the achievement type; ValueAy[1] and ValueAy[2] go to
            // CheckArchProgress unchanged.
            mArchFlag = Singleton<CelebrationActiveSys>.Inst.CheckArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mActData.ValueAy[1], mActData.ValueAy[2]);
            bool mState = false;

            if (mActPrize.ID != 0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    v.LimitInfo = Singleton<CelebrationActiveSys>.Inst.ArchProgressShow((ArchSys.EArchType)mActData.ValueAy[0], mActPrize.InfoAy[i].Value, mArchFlag.Count);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // The local flag is overwritten on every row, while the field keeps POINT once
                    // any row sets it.
                    mState = Singleton<CelebrationActiveSys>.Inst.ArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mArchFlag, mActPrize.InfoAy[i].Value);
                    if (mState)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            this.mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Expiry wins over POINT because it is checked last.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                this.mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            D.warn("--------好康成就類型2頁面更新");
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // Passes the list by ref together with BuyItem as the click callback.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // Maps the list position to the stored prize slot before it is packed.
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        /// <summary>
        /// Latches ActionEnd, pushes NOTACTIVE into the shared entry once ended, and refreshes
        /// label 1 on every call.
        /// </summary>
        public void UpdateTime()
        {
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// Same achievement flow as ArchTypeOneUIData; only the string written in InitUI differs.
    /// </summary>
    public class ArchTypeThreeUIData : ActUIDataBase
    {
        private ActiveState mState;
        public ActiveState state { get { return mState; } set { value = mState; } }

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;
        bool ActionEnd;
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();
        

        /// <summary>
        /// Must run before InitData; resets the state to ACTIVE.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
            
 
        }

        public void InitData()
        {
            mMultiRewardAy.Clear();
            CelebrationActiveSys.sArchFlag mArchFlag = new CelebrationActiveSys.sArchFlag();
            // One progress read serves every row on the page.
            mArchFlag = Singleton<CelebrationActiveSys>.Inst.CheckArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mActData.ValueAy[1], mActData.ValueAy[2]);
            bool mState = false;

            if (mActPrize.ID != 0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    v.LimitInfo = Singleton<CelebrationActiveSys>.Inst.ArchProgressShow((ArchSys.EArchType)mActData.ValueAy[0], mActPrize.InfoAy[i].Value, mArchFlag.Count);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // A true result together with an unset PrizeFlag makes the row claimable.
                    mState = Singleton<CelebrationActiveSys>.Inst.ArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mArchFlag, mActPrize.InfoAy[i].Value);
                    if (mState)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            this.mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Equal ticks do not end the activity; only a server time past EndTime does.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                this.mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            D.warn("--------好康成就類型3頁面更新");
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // The rows given here must be the ones BuyItem indexes later.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // The stored slot differs from index whenever empty table slots were skipped.
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        public void UpdateTime()
        {

            // Same strict tick test as InitData.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                // Throws if this activity's ID has no entry in mActiveDataDic.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    /// <summary>
    /// Same achievement flow as ArchTypeOneUIData; only the string written in InitUI differs.
    /// </summary>
    public class ArchTypeFourUIData : ActUIDataBase
    {
        private ActiveState mState;
        public ActiveState state { get { return mState; } set { value = mState; } }

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;
        bool ActionEnd;
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();
        

        /// <summary>
        /// Caches the inputs that InitData reads and resets the state to ACTIVE.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
            
 
        }

        public void InitData()
        {
            mMultiRewardAy.Clear();
            CelebrationActiveSys.sArchFlag mArchFlag = new CelebrationActiveSys.sArchFlag();
            // ValueAy[0] is cast to ArchSys.EArchType and reused for every row below.
            mArchFlag = Singleton<CelebrationActiveSys>.Inst.CheckArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mActData.ValueAy[1], mActData.ValueAy[2]);
            bool mState = false;

            if (mActPrize.ID != 0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    v.LimitInfo = Singleton<CelebrationActiveSys>.Inst.ArchProgressShow((ArchSys.EArchType)mActData.ValueAy[0], mActPrize.InfoAy[i].Value, mArchFlag.Count);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // Decides per row whether its threshold has been reached.
                    mState = Singleton<CelebrationActiveSys>.Inst.ArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mArchFlag, mActPrize.InfoAy[i].Value);
                    if (mState)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            this.mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Expiry is checked last so it overrides POINT.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                this.mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            D.warn("--------好康成就類型4頁面更新");
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // Hands the current rows and the BuyItem callback to the outer list.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // Packs the stored prize slot, not the clicked position.
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }

        public void UpdateTime()
        {
            // ActionEnd stays set once true, so later calls keep pushing NOTACTIVE.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
            }

            if (ActionEnd)
            {
                mState = ActiveState.NOTACTIVE;
                // The dictionary lookup throws if the ID is absent.
                Singleton<CelebrationActiveSys>.Inst.mActiveDataDic[mActiveData.ID].ReSetState(mState);
            }

            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelStr(1, GFunction.ActDateTimeToString(Singleton<GData>.Inst.ServerDateTime, EndTime));
        }
    }

    public partial class ArchTypeFiveUIData : ActUIDataBase
    {
        /// <summary>
        /// ACTIVE after SetActiveData, POINT when a reached row is unclaimed, NOTACTIVE after
        /// EndTime.
        /// </summary>
        private ActiveState mState;
        public ActiveState state { get { return mState; } set { value = mState; } }

        public ActiveData mActiveData;
        sActData mActData;
        sActPrize mActPrize;
        DateTime EndTime;
        bool ActionEnd;
        List<ActDragVertical> mMultiRewardAy = new List<ActDragVertical>();
        

        /// <summary>
        /// Must run before InitData; resets the state to ACTIVE without clearing ActionEnd.
        /// </summary>
        public void SetActiveData(ActiveData data)
        {
            mState = ActiveState.ACTIVE;
            mActiveData = data;
            mActData = data.mInfo.GetActData();
            mActPrize = data.mInfo.GetPrize();
            EndTime = data.mInfo.GetActEnd();
            
 
        }

        public void InitData()
        {
            mMultiRewardAy.Clear();
            CelebrationActiveSys.sArchFlag mArchFlag = new CelebrationActiveSys.sArchFlag();
            // Progress for this achievement type is read once and shared by all rows.
            mArchFlag = Singleton<CelebrationActiveSys>.Inst.CheckArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mActData.ValueAy[1], mActData.ValueAy[2]);
            bool mState = false;

            if (mActPrize.ID != 0)
            {
                for (byte i = 0; i < mActPrize.InfoAy.Length; i++)
                {
                    if (mActPrize.InfoAy[i].PrizeID == 0)
                        continue;
                    ActDragVertical v = new ActDragVertical(true);
                    v.Index = i;
                    v.titleInfo = string.Format(GText.Get(mActPrize.InfoAy[i].Explan), mActPrize.InfoAy[i].Value);
                    v.LimitInfo = Singleton<CelebrationActiveSys>.Inst.ArchProgressShow((ArchSys.EArchType)mActData.ValueAy[0], mActPrize.InfoAy[i].Value, mArchFlag.Count);

                    sPrizeType mPrize = Singleton<GData>.Inst.GetPrize(mActPrize.InfoAy[i].PrizeID);
                    if (mPrize.ID > 0)
                    {
                        for (byte j = 0; j < mPrize.Reward.Length; j++)
                        {
                            if (mPrize.Reward[j].ItemID > 0 && v.mItemAy.Length > j)
                            {
                                v.mItemAy[j] = mPrize.Reward[j];
                            }
                        }
                    }

                    // A reached row with its PrizeFlag unset becomes claimable and turns the page
                    // state to POINT.
                    mState = Singleton<CelebrationActiveSys>.Inst.ArchProgress((ArchSys.EArchType)mActData.ValueAy[0], mArchFlag, mActPrize.InfoAy[i].Value);
                    if (mState)
                    {
                        if (Singleton<GPlayerData>.Inst.CheckFlagAy(mActPrize.InfoAy[i].PrizeFlag))
                            v.statusShow = 2;//已領取
                        else
                        {
                            v.statusShow = 1;//可領取
                            this.mState = ActiveState.POINT;
                        }
                    }
                    mMultiRewardAy.Add(v);
                }
            }

            // Checked last so that an ended activity reports NOTACTIVE whatever the rows show.
            if (new TimeSpan(this.EndTime.Ticks) < new TimeSpan(Singleton<GData>.Inst.ServerDateTime.Ticks))
            {
                ActionEnd = true;
                this.mState = ActiveState.NOTACTIVE;
            }
        }

        public void InitUI()
        {
            D.warn("--------好康成就類型5頁面更新");
            Singleton<CelebrationActiveSys>.Inst.mUI088.SetLabelColor(1, GColor.Game_Color_51);
            // Must follow InitData; BuyItem receives positions in this list.
            Singleton<CelebrationActiveSys>.Inst.UpdateDragVerticalInit(ref mMultiRewardAy, BuyItem);
        }

        public void OutUI()
        {
        }

        void BuyItem(int index)
        {
            // Converts the clicked position into the prize slot stored in that row before it is
            // packed.
            byte mPrizeIndex = mMultiRewardAy[index].Index; // 取得目前要購買的是第幾個獎勵
            TPacket.PushByte(1); // 獎勵
            TPacket.PushByte(mPrizeIndex); // 注意這裡不是index！
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(mActData.ActID, TPacket.TempBuf);
        }
    }
}
