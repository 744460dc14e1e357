using System;
using UnityEngine;

/// <summary>
/// Runs when an effect finishes, receiving that effect's data.
/// </summary>
public delegate void EffectEndCallback(EffectData data);

public struct EffectInfo
{
    public EEffectType EffectType;
    public EHurtType HurtType;
    public int BattleValue;
    public string StatusStr;

    /// <summary>
    /// Effects of a battle unit, played as the EShowParticle of the same value (a status effect
    /// sits on the model).
    /// </summary>
    public enum BattleEffectType : byte
    {
        eModelStatusEffect = (byte)EShowParticle.Model,
    }
}

public delegate void EndAsyncEvent(string name, UnityEngine.Object obj);
public delegate void EndEvent(UnityEngine.Object obj);

/// <summary>
/// ValueAy is passed by ref, so the callee may swap in a new array that the caller then sees. The
/// bool result reports whether the condition held.
/// </summary>
public delegate bool EventConditionDelegate(UnityEngine.GameObject TriggerObj, EventContext contex, ref int[] ValueAy);
/// <summary>
/// ValueAy is passed by ref, so the callee may replace the array as well as change its elements.
/// </summary>
public delegate void EventEffectDelegate(EventContext context, ref int[] ValueAy);
