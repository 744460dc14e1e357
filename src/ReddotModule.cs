/*
 * Decides whether each red dot should show: each ReddotModule subclass recomputes the cached
 * mReddot flag from one game system, then reports it through the optional callback.
 * ReddotModuleFactory lazily builds one shared instance per (kind, sub kind) pair and hands it to
 * every caller asking for that pair, falling back to a do-nothing module for unknown pairs.
 * Modules are refreshed through OnStateChange when their kind is notified or, if they set
 * mTimeCheck, by Update at most once per TimeRange seconds of server time. The role count modules
 * answer asynchronously once the server reply arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MyIails;


/// <summary>
/// GetInstance returns the module itself, so the factory's stored objects are the very instances
/// given to ReddotInfo and registered as watchers.
/// </summary>
public abstract class ReddotModule : IFactory<ReddotModule>, IReddotCheck, IWatcher<EReddotKind>
{
    /// <summary>
    /// Cached result of the last CheckReddot; false until the first check.
    /// </summary>
    protected bool mReddot = false;
    /// <summary>
    /// When true, the module is polled by ReddotModuleFactory.Update.
    /// </summary>
    protected bool mTimeCheck = false;

    /// <summary>
    /// 是否紅點
    /// </summary>
    public bool isReddot
    {
        get
        {
            return mReddot;
        }
    }

    public bool isTimeCheck
    {
        get
        {
            return mTimeCheck;
        }
    }

    /// <summary>
    /// The base version only reports the cached flag. Subclasses recompute mReddot first and then
    /// call this, so passing a null callback means recomputing without reporting.
    /// </summary>
    public virtual void CheckReddot(Action<bool> callback = null)
    {
        if (callback != null)
        {
            callback(mReddot);
        }
    }

    /// <summary>
    /// Notification path: recomputes with no callback, leaving the new value in isReddot.
    /// </summary>
    public virtual void OnStateChange(EReddotKind state)
    {
        CheckReddot();
    }

    public virtual ReddotModule GetInstance()
    {
        return this;
    }
}

public static class ReddotModuleFactory
{
    private static bool mInit = false;

    /// <summary>
    /// 無紅點
    /// </summary>
    private static EmptyReddot empty;

    /// <summary>
    /// 註冊ReddotModule工廠
    /// </summary>
    private static Dictionary<KeyValuePair<EReddotKind, int>, IFactory<ReddotModule>> mReddotModuleContainer;

    /// <summary>
    /// 指定時間執行檢查
    /// </summary>
    private static ReddotModule[] mTimeCheckAy;
    /// <summary>
    /// Next server time at which Update may poll. It holds the default DateTime before Init, so an
    /// Update before Init passes the time check and then stops on the null array.
    /// </summary>
    private static DateTime CheckTime;
    private static float TimeRange = 2f;

    /// <summary>
    /// Called lazily by GetReddotModule or Register. It copies the stored modules into the polling
    /// array once, so modules added later through Register are never polled. The copy needs every
    /// value to be a ReddotModule, or CopyTo throws.
    /// </summary>
    static void Init()
    {
        mInit = true;

        empty = new EmptyReddot();
        mReddotModuleContainer = new Dictionary<KeyValuePair<EReddotKind, int>, IFactory<ReddotModule>>()
        {
            { new KeyValuePair<EReddotKind, int>(EReddotKind.Power, 0),  new Reddot_Power() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.WarriorLevel, 0),  new Reddot_WarriorLevel() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.WarriorSkill, 0),  new Reddot_WarriorSkill() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.WarriorRank, 0),  new Reddot_WarriorRank() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.WarriorEquip, 0),  new Reddot_WarriorEquip() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.WarriorStory, 0),  new Reddot_WarriorStory() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.WarriorTraining, 0),  new Reddot_WarriorTraining() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.Dungeon, 0),  new Reddot_Dungeon() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.Treasure, 0),  new Reddot_Treasure() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.Formation, 0),  new Reddot_Formation() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.Talent, 0),  new Reddot_Talent() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.RoleCountWord, ERoleWordCountType.ContestATK),  new Reddot_RoleCountByte_MagicBoxValue() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.RoleCountByte, ERoleCountType.ContestATK),  new Reddot_RoleCountByte_ContestAtk() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.RoleCountByte, ERoleCountType.TourneyAtk),  new Reddot_RoleCountByte_TourneyAtk() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.NoReddot, 0),  new Reddot_NoReddot() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.LinePrizze, 0),  new Reddot_LinePrizze() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.FeedBoBo, 0),  new Reddot_FeedBoBo() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.PrisonWarrior, 0),  new Reddot_PrisonWarrior() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.GroudPKActive, 0),  new Reddot_GroudPKActive() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.AttackCityActive, 0),  new Reddot_AttackCityActive() },
            { new KeyValuePair<EReddotKind, int>(EReddotKind.ContinuousStage, 0),  new Reddot_ContinuousStage() },
        };

        mTimeCheckAy = new ReddotModule[mReddotModuleContainer.Count];
        mReddotModuleContainer.Values.CopyTo(mTimeCheckAy, 0);
        CheckTime = Singleton<GData>.Inst.mServerDateTime.AddSeconds(TimeRange);
    }

    /// <summary>
    /// Unknown pairs return the shared EmptyReddot, whose checks do nothing and whose flag stays
    /// false, so callers never get null.
    /// </summary>
    public static ReddotModule GetReddotModule(EReddotKind mainkind, int subkind)
    {
        if(!mInit)
        {
            Init();
        }

        KeyValuePair<EReddotKind , int> key = new KeyValuePair<EReddotKind,int>(mainkind, subkind);
        IFactory<ReddotModule> irmf = null;
        ReddotModule rm = empty;
        if (mReddotModuleContainer.TryGetValue(key, out irmf))
        {
            rm = irmf.GetInstance();
        }

        return rm;
    }

    /// <summary>
    /// Adds or replaces the module for a pair. Modules already handed out and watchers already
    /// registered keep the old instance.
    /// </summary>
    public static void Register(EReddotKind mainkind, int subkind, ReddotModule module)
    {
        if(!mInit)
        {
            Init();
        }

        KeyValuePair<EReddotKind , int> key = new KeyValuePair<EReddotKind,int>(mainkind, subkind);
        if (!mReddotModuleContainer.ContainsKey(key))
        {
            mReddotModuleContainer.Add(key, module);
        }
        else
        {
            mReddotModuleContainer[key] = module;
        }
    }

    /// <summary>
    /// Returns until server time reaches CheckTime, then advances CheckTime by TimeRange from its
    /// previous value rather than from now. E.g. with CheckTime at second 2 and server time at
    /// second 7, this pass runs and CheckTime becomes second 4, so the next calls also run until it
    /// catches up.
    /// </summary>
    public static void Update()
    {
        if (CheckTime > Singleton<GData>.Inst.mServerDateTime)
        {
            return;
        }

        CheckTime = CheckTime.AddSeconds(TimeRange);

        if (mTimeCheckAy == null)
        {
            return;
        }

        for (int i = 0; i < mTimeCheckAy.Length; ++i)
        {
            if (!mTimeCheckAy[i].isTimeCheck)
            {
                continue;
            }

            // Polled checks pass no callback and only refresh the cached flag.
            mTimeCheckAy[i].CheckReddot();
        }
    }

    /// <summary>
    /// Fallback for unregistered pairs. Both overrides are empty, so mReddot stays false.
    /// </summary>
    private class EmptyReddot : ReddotModule
    {
        public override void CheckReddot(Action<bool> callback = null)
        {
        }

        public override void OnStateChange(EReddotKind state)
        {
        }
    }
}

public class Reddot_Power : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<PowerSys>.Inst.NowPower > 0;
        base.CheckReddot(callback);
    }
}

public class Reddot_WarriorLevel : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<TrainOverviewSys>.Inst.GetTrainDot((uint)ETrainPkType.ETP_Liveup);
        base.CheckReddot(callback);
    }
}

public class Reddot_WarriorSkill : ReddotModule
{
    /// <summary>
    /// 0xff is the value the check below treats as no skill dot; FirstSkillDotIndex keeps the last
    /// result.
    /// </summary>
    private byte mIndex = 0xff;
    public byte FirstSkillDotIndex
    {
        get { return mIndex; }
    }

    public override void CheckReddot(Action<bool> callback = null)
    {
        mIndex = Singleton<WarriorSys>.Inst.GetFirstSkillDot();
        mReddot = mIndex != 0xff;
        base.CheckReddot(callback);
    }
}

public class Reddot_WarriorRank : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        // 突破依附於修練系統
        mReddot = Singleton<TrainOverviewSys>.Inst.GetTrainDot((uint)ETrainPkType.ETP_Break);
        base.CheckReddot(callback);
    }
}

public class Reddot_WarriorEquip : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<WarriorSys>.Inst.CheckCanUpEquipInTeam();
        base.CheckReddot(callback);
    }
}

public class Reddot_WarriorStory : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = MonoSingleton<DungeonSys>.Inst.CheckDungeonCanHit(EDungeonKind.Warrior);
        base.CheckReddot(callback);
    }
}

public class Reddot_WarriorTraining : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<TrainOverviewSys>.Inst.GetTrainDot((uint)ETrainPkType.ETP_Lv_ExpCost);
        base.CheckReddot(callback);
    }
}

public class Reddot_Dungeon : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = MonoSingleton<DungeonSys>.Inst.CheckDungeonCanHit(EDungeonKind.Normal);
        base.CheckReddot(callback);
    }
}

public class Reddot_Treasure : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = MonoSingleton<DungeonSys>.Inst.CheckDungeonCanHit(EDungeonKind.Money) 
            || MonoSingleton<DungeonSys>.Inst.CheckDungeonCanHit(EDungeonKind.Exp) 
            || MonoSingleton<DungeonSys>.Inst.CheckDungeonCanHit(EDungeonKind.Reward);

        base.CheckReddot(callback);
    }
}

public class Reddot_Formation : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        // Any result other than 1 shows the dot.
        mReddot = Singleton<FormationSys>.Inst.mLastFormaDotResult != 1;
        base.CheckReddot(callback);
    }
}

public class Reddot_Talent : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<TrainOverviewSys>.Inst.GetTrainDot((uint)ETrainPkType.ETP_Talent);
        base.CheckReddot(callback);
    }
}

/// <summary>
/// Driven by the ContestATK word-count reply; the dot shows while its Now value is above zero.
/// </summary>
public class Reddot_RoleCountByte_MagicBoxValue : ReddotModule
{
    /// <summary>
    /// Callback for the pending request. A second CheckReddot before the reply replaces it, so only
    /// the latest caller is answered; the other role count modules behave the same way.
    /// </summary>
    private Action<bool> waitCallback;
    private void RoleCountCallback(bool success, Dictionary<byte, sRoleWordCountInfo> infoAy)
    {
        mReddot = success ? infoAy[ERoleWordCountType.ContestATK].Now > 0 : false;
        if (waitCallback != null)
        {
            waitCallback(mReddot);
            waitCallback = null;
        }
    }

    /// <summary>
    /// Does not call the base, so the callback fires only when RoleCountCallback runs, and mReddot
    /// keeps its old value until then.
    /// </summary>
    public override void CheckReddot(Action<bool> callback = null)
    {
        waitCallback = callback;
        Singleton<RoleCountSys>.Inst.Send_RoleWordCountInfo(ERoleWordCountType.ContestATK, RoleCountCallback);
    }
}

public class Reddot_RoleCountByte_TourneyAtk : ReddotModule
{
    private Action<bool> waitCallback;
    private void RoleCountCallback(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        // Shows the dot while uses remain: Max 5 and Now 3 gives true, Max 5 and Now 5 gives
        // false. A failed request clears it.
        mReddot = success ? infoAy[ERoleCountType.TourneyAtk].Max > infoAy[ERoleCountType.TourneyAtk].Now : false;
        if (waitCallback != null)
        {
            waitCallback(mReddot);
            waitCallback = null;
        }
    }

    public override void CheckReddot(Action<bool> callback = null)
    {
        waitCallback = callback;
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(ERoleCountType.TourneyAtk, RoleCountCallback);
    }
}

public class Reddot_RoleCountByte_ContestAtk : ReddotModule
{
    private Action<bool> waitCallback;
    /// <summary>
    /// While the contest function is locked, the dot is off whatever the reply says.
    /// </summary>
    private void RoleCountCallback(bool success, Dictionary<byte, sRoleCountInfo> infoAy)
    {
        //競技系統沒開
        if (GFunction.CheckFunctionLock(EFunctionNum.BattleContest)) { mReddot = false; }
        else { mReddot = success ? infoAy[ERoleCountType.ContestATK].Max > infoAy[ERoleCountType.ContestATK].Now : false; }
        if (waitCallback != null)
        {
            waitCallback(mReddot);
            waitCallback = null;
        }
    }

    public override void CheckReddot(Action<bool> callback = null)
    {
        waitCallback = callback;
        Singleton<RoleCountSys>.Inst.Send_RoleCountInfo(ERoleCountType.ContestATK, RoleCountCallback);
    }
}

/// <summary>
/// Always false; ReddotSys never registers its kind as a watcher.
/// </summary>
public class Reddot_NoReddot : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = false;

        base.CheckReddot(callback);
    }
}

public class Reddot_LinePrizze : ReddotModule
{
    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<OnLinePrizzeSys>.Inst.IsCanReceive();

        base.CheckReddot(callback);
    }
}

public class Reddot_FeedBoBo : ReddotModule
{
    /// <summary>
    /// Opting into timed polling makes Update recheck isOpen every TimeRange seconds without
    /// needing a notification.
    /// </summary>
    public Reddot_FeedBoBo()
    {
        mTimeCheck = true;
    }

    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<FeedBoBoSys>.Inst.isOpen;

        base.CheckReddot(callback);
    }
}

public class Reddot_PrisonWarrior : ReddotModule
{
    /// <summary>
    /// Polled by Update like Reddot_FeedBoBo, rechecking recruits on the timer.
    /// </summary>
    public Reddot_PrisonWarrior()
    {
        mTimeCheck = true;
    }

    public override void CheckReddot(Action<bool> callback = null)
    {
        mReddot = Singleton<JailSys>.Inst.CheckHaveRecruit();
        base.CheckReddot(callback);
    }
}
