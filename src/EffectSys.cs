/*
 * Spawns effects, caches their loaded prefabs and ticks every live effect once per frame. The
 * public Play overloads fill in defaults and pass everything to one private Play, which builds an
 * EffectData and starts its Show coroutine. Show loads the prefab through Load into the shared
 * effectResources cache and adds the effect to useEffectList. Each Unity Update first walks
 * useEffectList to start, stop or end effects, queuing ended ones in deadEffectList, and only
 * afterwards removes and clears them, so the list is not changed while it is being walked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectSys : MonoSingleton<EffectSys>
{
    /// <summary>
    /// Shared scratch reference reused by both per-frame passes.
    /// </summary>
    static EffectData checkEffectData = null;
    /// <summary>
    /// Loaded EffectSlot assets keyed by effect name. Entries are added by Load and stay until
    /// UnLoadAllEffect empties the whole cache.
    /// </summary>
    public static Dictionary<string, UnityEngine.Object> effectResources = new Dictionary<string, UnityEngine.Object>();
    public static List<EffectData> useEffectList = new List<EffectData>();
    public static List<EffectData> deadEffectList = new List<EffectData>();
    // Layers the battle puts models on: DefaultLayer normally, UnitLayer while an ultimate or a
    // team-up attack has the camera show only that layer.
    public const int DefaultLayer = 0;
    public const int UnitLayer = 11;
    /// <summary>
    /// Ids of the UI effects of the grow-item upgrade chain, in the order they play (the item
    /// flies in, bursts, then success or fail), next to the item-grow ids of ParticleConst.
    /// </summary>
    public enum EffectUI : ushort
    {
        EUI_UpgradeFly = 403,
        EUI_UpgradeBurst = 404,
        EUI_UpgradeSuccess = 405,
        EUI_UpgradeFail = 406,
    }
    /// <summary>
    /// Loads the named EffectSlot into effectResources unless it is already there. A failed load
    /// adds nothing, so Show's lookup then reports the effect as not found.
    /// </summary>
    public static IEnumerator Load(string effectName)
    {
        if (effectResources.ContainsKey(effectName))
            yield break;
        RMSUnityObject tempObject = new RMSUnityObject();
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<EffectSlot>(effectName, tempObject)).coroutine;
        if (!tempObject.data)
        {
            tempObject.DelObj();
            yield break;
        }
        // Checked again because another Load for the same name may have finished during the wait
        // above; Dictionary.Add would throw on a duplicate key.
        if (!effectResources.ContainsKey(effectName))
        {
            effectResources.Add(effectName, tempObject.data);
        }
        tempObject.DelObj();
    }
    /// <summary>
    /// Warms the cache by running a full Show for a throwaway effect. The effect is registered and
    /// ticked like any other: with lifeTime 0 it derives its own lifetime and is cleared when that
    /// runs out.
    /// </summary>
    public static IEnumerator PreLoad(EShowParticle kind, ushort particleId)
    {
        if (effectResources.ContainsKey(GFunction.GetEffectName(kind, particleId)))
            yield break;
        EffectData currentData = new EffectData();      
        currentData.kind = kind;
        currentData.useID = particleId;
        // Kind value 0 always gets layer 5; every other kind uses the scene layer 0.
        currentData.layer = (((byte)kind == 0) ? 5 : 0);
        currentData.IsLoop = false;
        currentData.IsReset = false;
        currentData.IsOrigin = false;
        currentData.speed = 1.0f;
        // Offset far below the prefab's own position, with no added scale, so the warm-up copy
        // plays out of view.
        currentData.position = new Vector3(0, -1000, 0);
        currentData.eularAngle = Vector3.zero;
        currentData.scale = Vector3.zero;
        currentData.parent = null;
        currentData.endCallback = null;
        currentData.lifeTime = 0.0f;
        // Waits for Show, so a caller that yields on PreLoad resumes once loading and registration
        // are done.
        yield return CoroutineMgr.StartCoroutineEx(currentData.Show());
    }
    /// <summary>
    /// Empties only the name-to-asset cache; live effects keep their instantiated objects, and the
    /// next Show for each name loads the asset again.
    /// </summary>
    public void UnLoadAllEffect()
    {
        effectResources.Clear();
    }
    public EffectData Play(EShowParticle kind, ushort particleId, bool loop, Transform parent)
    {
        return Play(kind, particleId, 0, loop, parent, false, false, Vector3.zero, Vector3.zero, Vector3.zero, 1.0f, 0, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, int layer, bool loop, Transform parent)
    {
        return Play(kind, particleId, layer, loop, parent, false, false, Vector3.zero, Vector3.zero, Vector3.zero, 1.0f, 0, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, int layer, bool loop, Transform parent, EffectEndCallback callback)
    {
        return Play(kind, particleId, layer, loop, parent, false, false, Vector3.zero, Vector3.zero, Vector3.zero, 1.0f, 0, callback);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, int layer, bool loop, Transform parent, float speed, float lifeTime = 0, EffectEndCallback callback = null)
    {
        return Play(kind, particleId, layer, loop, parent, false, false, Vector3.zero, Vector3.zero, Vector3.zero, speed, lifeTime, callback);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, bool loop, Vector3 position, Vector3 eularAngle, Vector3 scale)
    {
        return Play(kind, particleId, 0, loop, null, false, false, position, eularAngle, scale, 1.0f, 0, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, int layer, bool loop, Vector3 position, Vector3 eularAngle, Vector3 scale, float speed)
    {
        return Play(kind, particleId, layer, loop, null, false, false, position, eularAngle, scale, speed, 0, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, bool loop, Transform parent, float speed, float lifeTime)
    {
        return Play(kind, particleId, 0, loop, parent, false, false, Vector3.zero, Vector3.zero, Vector3.zero, speed, lifeTime, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, bool loop, Transform parent, bool reset, Vector3 position, Vector3 eularAngle = default(Vector3), Vector3 scale = default(Vector3))
    {
        return Play(kind, particleId, 0, loop, parent, reset, false, position, eularAngle, scale, 1.0f, 0, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, bool loop, Transform parent, bool reset, bool origin, Vector3 position, Vector3 eularAngle = default(Vector3), Vector3 scale = default(Vector3))
    {
        return Play(kind, particleId, 0, loop, parent, reset, origin, position, eularAngle, scale, 1.0f, 0, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, Transform parent, Vector3 position, Vector3 eularAngle, float speed, float lifeTime, bool loop = false, bool reset = false, bool origin = false)
    {
        return Play(kind, particleId, 0, loop, parent, reset, origin, position, eularAngle, Vector3.zero, speed, lifeTime, null);
    }
    public EffectData Play(EShowParticle kind, ushort particleId, int layer, bool loop, Transform parent, Vector3 scale, float lifeTime = 0, EffectEndCallback callback = null)
    {
        return Play(kind, particleId, layer, loop, parent, false, false, Vector3.zero, Vector3.zero, scale, 1.0f, lifeTime, callback);
    }
    
    /// <summary>
    /// All overloads end here. Id 0 returns null and starts nothing. The returned EffectData is
    /// filled in by Show later, so gameObject, particles and animators may still be null when the
    /// caller first receives it.
    /// </summary>
    EffectData Play(EShowParticle kind, ushort particleId, int layer, bool loop, Transform parent, bool reset, bool origin, Vector3 position, Vector3 eularAngle, Vector3 scale, float speed, float lifeTime, EffectEndCallback callback)
    {
        if (particleId == 0)
            return null;
        EffectData currentData = new EffectData();
        currentData.kind = kind;
        currentData.useID = particleId;
        // Kind value 0 overrides the requested layer with 5, as in PreLoad.
        currentData.layer = (((byte)kind == 0) ? 5 : layer);
        currentData.IsLoop = loop;
        currentData.IsReset = reset;
        currentData.IsOrigin = origin;
        currentData.speed = speed;
        currentData.position = position;
        currentData.eularAngle = eularAngle;
        currentData.scale = scale;
        currentData.parent = parent;
        currentData.endCallback = callback;
        currentData.lifeTime = lifeTime;
        // Not awaited: the caller gets control back at once, and the effect joins useEffectList
        // only when loading finishes.
        CoroutineMgr.StartCoroutineEx(currentData.Show());
        return currentData;
    }
    /// <summary>
    /// Only marks the effect dead; on the next Update, DoCheckEffect ends it and DoEffectsUpdate
    /// destroys its object. A null argument is ignored.
    /// </summary>
    public void Return(EffectData data)
    {
        if (data != null)
            data.IsDead = true;
    }
	/// <summary>
	/// Checking must come first, so that effects ended this frame are removed and cleared within
	/// the same frame.
	/// </summary>
	void Update()
    {
        DoCheckEffect();
        DoEffectsUpdate()   ;
    }

    /// <summary>
    /// One pass per frame. Dead effects are ended; a playing effect is ticked and ended if it
    /// stops; a waiting effect is ticked and started with Play if its start time has come.
    /// </summary>
    void DoCheckEffect()
    {
        deadEffectList.Clear();
        for (int i = 0; i < useEffectList.Count; ++i)
        {
            checkEffectData = useEffectList[i];
            // Dead effects, for example those marked by Return, end before any tick, so they never
            // start or run again.
            if (checkEffectData.IsDead)
            {          
                EffectEnd(checkEffectData);
            }
            else if (checkEffectData.IsPlaying)
            {
                checkEffectData.Update();
                if (!checkEffectData.IsPlaying)
                {
                    EffectEnd(checkEffectData);
                }
            }
            else if (!checkEffectData.IsPlaying)
            {
                checkEffectData.Update();
                if (checkEffectData.IsPlaying)
                {     
                    checkEffectData.Play();
                }
            }
        }
    }

    /// <summary>
    /// Removes every effect queued this frame from useEffectList and destroys its object through
    /// Clear.
    /// </summary>
    void DoEffectsUpdate()
    {
        for (int i = 0, iMax = deadEffectList.Count; i < iMax; ++i)
        {
            checkEffectData = deadEffectList[i];
            useEffectList.Remove(checkEffectData);
            if (checkEffectData.IsDead)
            {
                checkEffectData.Clear();
                checkEffectData = null;
            }
        }
    }

    /// <summary>
    /// Runs the callback before Deactivate, so the callback still sees the effect's object active
    /// and parented.
    /// </summary>
    void EffectEnd(EffectData dadta)
    {
        dadta.DoEndCallback();
        dadta.Deactivate();
        dadta.IsDead = true;
        deadEffectList.Add(dadta);
    }
}
