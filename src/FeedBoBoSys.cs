using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// The feeding mini game (activity 19, screen UI110). The schedule and limits come from the
/// activity's data: its time row gives the daily open periods (isOpen, OpenTime), its ValueAy the
/// most buns a round pays (MaxReward), the score that fills the bar (MaxScore), the VIP and guild
/// bonuses in percent and the seconds a round lasts. Entering sends "play activity 19"; the
/// server's yes readies the round (Game.Ready). At the end of a round the score goes to the
/// server as the prize request of activity 19, and its answer (GetReward) is the buns won.
/// </summary>
public class FeedBoBoSys : Singleton<FeedBoBoSys>
{
    public const ushort ACT_ID = 19;
    private const int UI_FEED_BOBO = 110;
    private const int DEFAULT_SECONDS = 30;

    private FeedGame mGame;
    private byte mGameReward;

    public FeedGame Game
    {
        get
        {
            if (mGame == null)
                mGame = new FeedGame();
            return mGame;
        }
    }

    public UI110_FeedBoBo GameUI
    {
        get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(UI_FEED_BOBO) as UI110_FeedBoBo; }
    }

    /// <summary>
    /// Buns won in the last round.
    /// </summary>
    public byte GameReward
    {
        get { return mGameReward; }
    }

    private sActData ActData
    {
        get { return Singleton<GData>.Inst.GetFirstActDataByID(ACT_ID); }
    }

    private uint ActValue(int idx)
    {
        sActData data = ActData;
        if (data.ValueAy == null || idx >= data.ValueAy.Length)
            return 0;
        return data.ValueAy[idx];
    }

    public uint MaxReward { get { return ActValue(0); } }

    public int MaxScore
    {
        get
        {
            uint score = ActValue(1);
            return score == 0 ? 1 : (int)score;
        }
    }

    public uint VIPPlus { get { return ActValue(2); } }

    public uint GuildPlus { get { return ActValue(3); } }

    public int GameSeconds
    {
        get
        {
            uint sec = ActValue(4);
            return sec == 0 ? DEFAULT_SECONDS : (int)sec;
        }
    }

    /// <summary>
    /// The open periods of a day, e.g. "12:00 ~ 13:30".
    /// </summary>
    public List<string> OpenTime
    {
        get
        {
            List<string> list = new List<string>();
            sActTime time = Singleton<GData>.Inst.GetFirstActTimeByID(ACT_ID);
            if (time.OpenPeriod == null)
                return list;
            for (int i = 0; i < time.OpenPeriod.Length; i++)
            {
                sTimePeriod p = time.OpenPeriod[i];
                if (p.StartHour == 0 && p.StartMinute == 0 && p.EndHour == 0 && p.EndMinute == 0)
                    continue;
                list.Add(string.Format("{0:00}:{1:00} ~ {2:00}:{3:00}", p.StartHour, p.StartMinute, p.EndHour, p.EndMinute));
            }
            return list;
        }
    }

    /// <summary>
    /// True while the server's clock is inside one of today's open periods (and inside the
    /// activity's dates, when it has any).
    /// </summary>
    public bool isOpen
    {
        get
        {
            sActTime time = Singleton<GData>.Inst.GetFirstActTimeByID(ACT_ID);
            if (time.OpenPeriod == null)
                return false;
            DateTime now = Singleton<GData>.Inst.ServerDateTime;
            if (time.StartDate.Year != 0 && now.Date < new DateTime(time.StartDate.Year, time.StartDate.Month, time.StartDate.Day))
                return false;
            if (time.EndDate.Year != 0 && now.Date > new DateTime(time.EndDate.Year, time.EndDate.Month, time.EndDate.Day))
                return false;
            int minute = now.Hour * 60 + now.Minute;
            for (int i = 0; i < time.OpenPeriod.Length; i++)
            {
                sTimePeriod p = time.OpenPeriod[i];
                int start = p.StartHour * 60 + p.StartMinute;
                int end = p.EndHour * 60 + p.EndMinute;
                if (start < end && minute >= start && minute < end)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Activity 19's prize answer: the buns won.
    /// </summary>
    public void GetReward(byte feed)
    {
        mGameReward = feed;
        Game.Stop();
        UI110_FeedBoBo ui = GameUI;
        if (ui != null)
            ui.ShowResult(feed);
    }

    /// <summary>
    /// The screen opened: a new round waits to start, and the limits and times are shown; the
    /// activity's state is asked for, so entering (ActiveSys.Send_PlayActive) knows it.
    /// </summary>
    public void ResetInfo()
    {
        mGameReward = 0;
        Game.Stop();
        Singleton<ActiveSys>.Inst.Send_UpdateActive(ACT_ID);
        UI110_FeedBoBo ui = GameUI;
        if (ui != null)
            ui.ShowUI();
    }

    public void Clear()
    {
        if (mGame != null)
            mGame.Stop();
        mGame = null;
        mGameReward = 0;
    }

    /// <summary>
    /// One round. A tap feeds one bun; now and then BoBo takes a big bite (two, Buff); tapping
    /// faster than he can swallow three times running chokes him, and every so many buns he is
    /// tired; either way he takes no bun for a few seconds. In auto mode he is fed at a steady
    /// pace. When the time is up the score is sent.
    /// </summary>
    public class FeedGame
    {
        public enum GameStatus
        {
            Normal,
            Buff,
            Tired,
            Choke,
        }

        private const float SWALLOW_SECONDS = 0.15f;
        private const int CHOKE_TAPS = 3;
        private const int TIRED_BUNS = 20;
        private const float REST_SECONDS = 3f;
        private const float AUTO_SECONDS = 0.3f;
        private const int BIG_BITE_PERCENT = 10;

        public bool isAuto;

        private bool mPlaying;
        private int mScore;
        private int mBuns;
        private int mFastTaps;
        private float mLastFeed = -1f;
        private float mRestEnd;
        private GameStatus mStatus = GameStatus.Normal;
        private CoroutineMgr.CoroutineEx mClock;

        public int Score { get { return mScore; } }
        public GameStatus Status { get { return mStatus; } }

        private UI110_FeedBoBo UI { get { return Singleton<FeedBoBoSys>.Inst.GameUI; } }

        /// <summary>
        /// The server let the player in: the ready panel waits for the first tap.
        /// </summary>
        public void Ready()
        {
            Stop();
            UI110_FeedBoBo ui = UI;
            if (ui != null)
                ui.EnterGame();
        }

        public void Start()
        {
            Stop();
            mPlaying = true;
            mScore = 0;
            mBuns = 0;
            mFastTaps = 0;
            mLastFeed = -1f;
            SetStatus(GameStatus.Normal);
            mClock = CoroutineMgr.StartCoroutineEx(Run());
        }

        public void Stop()
        {
            mPlaying = false;
            if (mClock != null)
            {
                mClock.Stop();
                mClock = null;
            }
        }

        public void Feed()
        {
            if (!mPlaying)
                return;
            float now = Time.time;
            UI110_FeedBoBo ui = UI;

            if (mStatus == GameStatus.Tired || mStatus == GameStatus.Choke)
            {
                if (now < mRestEnd)
                    return;
                SetStatus(GameStatus.Normal);
            }

            if (!isAuto && mLastFeed >= 0f && now - mLastFeed < SWALLOW_SECONDS)
                mFastTaps++;
            else
                mFastTaps = 0;
            mLastFeed = now;

            if (mFastTaps >= CHOKE_TAPS)
            {
                mFastTaps = 0;
                Rest(GameStatus.Choke);
                if (ui != null && ui.BoBo != null)
                    ui.BoBo.Choke();
                return;
            }

            int add = 1;
            if (UnityEngine.Random.Range(0, 100) < BIG_BITE_PERCENT)
            {
                add = 2;
                SetStatus(GameStatus.Buff);
                if (ui != null && ui.BoBo != null)
                    ui.BoBo.BigBite();
            }
            else
            {
                if (mStatus == GameStatus.Buff)
                    SetStatus(GameStatus.Normal);
                if (ui != null && ui.BoBo != null)
                    ui.BoBo.Eat();
            }

            mScore = Math.Min(mScore + add, Singleton<FeedBoBoSys>.Inst.MaxScore);
            mBuns += add;
            if (ui != null)
                ui.UpdateScore(mScore);

            if (mBuns >= TIRED_BUNS)
            {
                mBuns = 0;
                Rest(GameStatus.Tired);
                if (ui != null && ui.BoBo != null)
                    ui.BoBo.Rest();
            }
        }

        private void Rest(GameStatus status)
        {
            mRestEnd = Time.time + REST_SECONDS;
            SetStatus(status);
        }

        private void SetStatus(GameStatus status)
        {
            mStatus = status;
            UI110_FeedBoBo ui = UI;
            if (ui == null)
                return;
            ui.ShowStatus(GameStatus.Normal);
            if (status != GameStatus.Normal)
                ui.ShowStatus(status);
        }

        private IEnumerator Run()
        {
            int seconds = Singleton<FeedBoBoSys>.Inst.GameSeconds;
            float end = Time.time + seconds;
            float nextAuto = Time.time;
            int shown = -1;
            while (mPlaying && Time.time < end)
            {
                int left = Mathf.CeilToInt(end - Time.time);
                if (left != shown)
                {
                    shown = left;
                    UI110_FeedBoBo ui = UI;
                    if (ui != null)
                        ui.UpdateTime(left);
                }
                if ((mStatus == GameStatus.Tired || mStatus == GameStatus.Choke) && Time.time >= mRestEnd)
                    SetStatus(GameStatus.Normal);
                if (isAuto && Time.time >= nextAuto)
                {
                    nextAuto = Time.time + AUTO_SECONDS;
                    Feed();
                }
                yield return null;
            }
            if (!mPlaying)
                yield break;
            mPlaying = false;
            mClock = null;
            SendScore();
        }

        private void SendScore()
        {
            TPacket.PushWord((ushort)mScore);
            TPacket.SendBufToTemp();
            Singleton<ActiveSys>.Inst.Send_TackActivePrize(ACT_ID, TPacket.TempBuf);
        }
    }
}
