/*
 * Holds the state of one spawned visual effect and carries it from loading to removal. Show loads
 * or builds the effect object, places it, sets particle and animator speed, works out a lifetime,
 * and registers the effect hidden in EffectSys.useEffectList. After that, EffectSys calls Update
 * each frame, calls Play once the start time has passed, and runs DoEndCallback, Deactivate and
 * Clear when the lifetime runs out or the effect is marked dead. The eight Is* properties all live
 * in the one byte flag, so zeroing it in Clear resets them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//##################################################################################################

public class EffectData
{
    /// <summary>
    /// Backing byte for the eight Is* properties below; each property reads or writes its own index
    /// in it through GUtil.
    /// </summary>
    internal byte flag;
    public bool IsPlaying
    {
        get { return GUtil.GetFlag(flag, 1); }
        set { flag = GUtil.SetFlag(flag, 1, value); }
    }
    public bool IsDead
    {
        get { return GUtil.GetFlag(flag, 2); }
        set { flag = GUtil.SetFlag(flag, 2, value); }
    }
    /// <summary>
    /// When set, Show keeps lifeTime exactly as given instead of deriving and speed-scaling it, and
    /// sets every particle system to loop.
    /// </summary>
    public bool IsLoop
    {
        get { return GUtil.GetFlag(flag, 3); }
        set { flag = GUtil.SetFlag(flag, 3, value); }
    }
    public bool IsReset
    {
        get { return GUtil.GetFlag(flag, 4); }
        set { flag = GUtil.SetFlag(flag, 4, value); }
    }
    public bool IsInScene
    {
        get { return GUtil.GetFlag(flag, 5); }
        set { flag = GUtil.SetFlag(flag, 5, value); }
    }
    public bool IsPaused
    {
        get { return GUtil.GetFlag(flag, 6); }
        set { flag = GUtil.SetFlag(flag, 6, value); }
    }
    public bool IsHide
    {
        get { return GUtil.GetFlag(flag, 7); }
        set { flag = GUtil.SetFlag(flag, 7, value); }
    }
    /// <summary>
    /// Chooses how Show places the object: true adds the offsets to the prefab's world transform
    /// before parenting, false writes them as local values after parenting.
    /// </summary>
    public bool IsOrigin
    {
        get { return GUtil.GetFlag(flag, 8); }
        set { flag = GUtil.SetFlag(flag, 8, value); }
    }
    internal int layer;
    internal float speed;
    internal float startTime;
    /// <summary>
    /// Seconds after startTime at which Update stops the effect; zero or less means it never
    /// expires by itself.
    /// </summary>
    internal float lifeTime;
    internal Vector3 position;
    internal Vector3 eularAngle;
    internal Vector3 scale;
    internal GameObject gameObject;
    internal Transform parent;
    internal EffectEndCallback endCallback = null;
    internal ParticleSystem[] particles = null;
    internal Animator[] animators = null;
    /// <summary>
    /// Together with useID, names the resource through GFunction.GetEffectName and picks the id
    /// table in ExEffect.
    /// </summary>
    internal EShowParticle kind;
    internal ushort useID;
    /// <summary>
    /// Scratch values for ReSetSpeed: elapsed seconds, then remaining seconds.
    /// </summary>
    private float calculateV;
    private float calculateV2;
    /// <summary>
    /// Applies the new speed to every particle system and animator and stretches the unplayed part
    /// of the lifetime by oldSpeed / value. Example: with startTime 10, lifeTime 6, now 12 and a
    /// change from 1 to 2, 2 s have elapsed and 4 s remain, so lifeTime becomes 2 + 4 * 1 / 2 = 4
    /// and the effect ends at 14 instead of 16. It iterates particles and animators without a null
    /// check, so it expects Show to have filled them.
    /// </summary>
    public void ReSetSpeed(float value)
    {
        float oldSpeed = speed;
        speed = value;
        int index;
        for (index = 0; index < particles.Length; ++index)
            particles[index].playbackSpeed = speed;
        for (index = 0; index < animators.Length; ++index)
            animators[index].speed = speed;
        calculateV = Time.time;
        calculateV = calculateV - startTime;
		calculateV2 = lifeTime - calculateV;
		// Only finite lifetimes are rescaled; a zero lifetime stays endless.
		if (lifeTime > 0)
			lifeTime = calculateV + calculateV2 * oldSpeed / value;
    }
    
    /// <summary>
    /// Called by EffectSys.EffectEnd; stops and empties every particle system so nothing stays
    /// visible, then hides the object.
    /// </summary>
    internal void Deactivate()
    {
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i])
                {
                    particles[i].Stop();
                    particles[i].Clear();
                }
            }
        }
        // Moves the object back under EffectSys so it no longer sits under the caller's parent,
        // where destroying that parent would destroy it too.
        if (parent)
            gameObject.transform.SetParent(EffectSys.Inst.transform);
        if (gameObject)
            gameObject.SetActive(false);
    }
    /// <summary>
    /// Destroys the instantiated object and returns every field to its default. Scale goes to one
    /// and kind to UI, not to zero values.
    /// </summary>
    internal void Clear()
    {
        if (gameObject)
        {
            GameObject.Destroy(gameObject);
        }
        flag = 0;
        layer = 0;
        speed = 0.0f;
        startTime = 0.0f;
        lifeTime = 0.0f;
        position = Vector3.zero;
        eularAngle = Vector3.zero;
        scale = Vector3.one;
        gameObject = null;
        parent = null;
        endCallback = null;
        particles = null;
        animators = null;
        kind = EShowParticle.UI;
        useID = 0;
    }
    /// <summary>
    /// Called by EffectSys when Update first switches IsPlaying on; clearing IsPaused and IsHide
    /// lets Update tick the effect again.
    /// </summary>
    internal void Play()
    {
        IsPaused = false;
        IsHide = false;
        if (gameObject)
            gameObject.SetActive(true);
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i])
                    particles[i].Play();
            }
        }
    }
    /// <summary>
    /// Stops and clears the particles but leaves the object active and the animators running;
    /// IsPaused then makes Update skip the lifetime check.
    /// </summary>
    internal void Pause()
    {
        if (!IsPaused)
        {
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    if (particles[i])
                    {
                        particles[i].Stop();
                        particles[i].Clear();
                    }
                }
            }
            IsPaused = true;
        }
    }
    /// <summary>
    /// Like Pause, but also deactivates the object.
    /// </summary>
    internal void Hide()
    {
        if (!IsHide)
        {
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    if (particles[i])
                    {
                        particles[i].Stop();
                        particles[i].Clear();
                    }
                }
            }
            if (gameObject)
                gameObject.SetActive(false);
            IsHide = true;
        }
    }
    /// <summary>
    /// Moves the effect between waiting and playing by time alone; EffectSys reads IsPlaying before
    /// and after this call to decide whether to Play or end it.
    /// </summary>
    internal void Update()
    {
        // Hidden or paused effects keep their startTime, so an effect resumed after its end time
        // is stopped on the next tick.
        if (IsHide || IsPaused)
            return;
        if (IsPlaying)
        {
            if ((lifeTime > 0) && (Time.time >= startTime + lifeTime))
            {
                IsPlaying = false;
            }
        }
        else
        {
            if (Time.time >= startTime)
            {
                IsPlaying = true;
            }
        }
    }
    /// <summary>
    /// Runs the callback at most once, because it is cleared after it returns. An exception is
    /// logged instead of thrown, so EffectEnd still deactivates and queues the effect.
    /// </summary>
    internal void DoEndCallback()
    {
        try
        {
            if (endCallback != null)
            {
                endCallback(this);
                endCallback = null;
            }
        }
        catch (Exception ex)
        {
            D.log(ex);
        }
    }
    /// <summary>
    /// Coroutine started by EffectSys.Play and PreLoad. If loading fails, it calls endCallback
    /// directly and stops before the effect is registered, so EffectSys never ticks or clears it.
    /// On success, the object ends hidden and in useEffectList, with startTime set to now.
    /// </summary>
    internal IEnumerator Show()
    {
        bool showeffect = false;
        // Even with effects turned off in the settings, ids accepted by ExEffect still load; any
        // other id gets an empty placeholder object instead.
        if (Singleton<SettingSys>.Inst.effectEnable || ExEffect())
        {
            showeffect = true;
            string effectname = GFunction.GetEffectName(kind, useID);
            // Waits until EffectSys.Load has finished, after which the prefab is looked up in the
            // shared cache.
            yield return CoroutineMgr.StartCoroutineEx(EffectSys.Load(effectname)).coroutine;
            UnityEngine.Object obj;
            if (!EffectSys.effectResources.TryGetValue(effectname, out obj))
            {
                D.log("Load Effect Error! (not find)");
                if (endCallback != null)
                    endCallback(this);
                yield break;
            }
            EffectSlot effectObj = obj as EffectSlot;
            if (!effectObj.effect)
            {
                D.log("Load Effect Error! (prefab null)");
                if (endCallback != null)
                    endCallback(this);
                yield break;
            }
            gameObject = GameObject.Instantiate(effectObj.effect) as GameObject;
        }
        else
        {
            // Placeholder with no particles or animators, so it only keeps the callback and
            // lifetime flow working.
            gameObject = new GameObject("EffectBox");
        }
        // Layer 0 counts as an in-scene effect; any other layer does not.
        IsInScene = layer == 0;
        particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        animators = gameObject.GetComponentsInChildren<Animator>();
        EffectLifeTime timecheck = gameObject.GetComponent<EffectLifeTime>();
        Transform[] transform = gameObject.GetComponentsInChildren<Transform>();
        Vector3 pos = Vector3.zero;
        Vector3 eul = Vector3.zero;
        Vector3 sca = Vector3.one;
        // In this branch the offsets are local. Without reset they are added to the prefab's own
        // position, angles and local scale; with reset, position and angles come from the caller
        // alone.
        if (!IsOrigin)
        {
            if (!IsReset)
            {
                pos = gameObject.transform.position;
                eul = gameObject.transform.eulerAngles;
                sca = gameObject.transform.localScale;
            }
            else
            {
                // With reset, the base scale is zero, so the final local scale equals the scale
                // argument exactly; a zero scale argument then gives an invisible object.
                sca = Vector3.zero;
            }
            if (parent)
                gameObject.transform.SetParent(parent);
            else
                gameObject.transform.SetParent(EffectSys.Inst.transform);
            gameObject.transform.localPosition = position + pos;
            gameObject.transform.localEulerAngles = eularAngle + eul;
            gameObject.transform.localScale = scale + sca;
        }
        else
        {
            // Offsets are added in world space before parenting; Unity's SetParent keeps the world
            // pose by default, so the object stays where it was placed.
            gameObject.transform.position += position;
            gameObject.transform.eulerAngles += eularAngle;
            gameObject.transform.localScale += scale;
            if (parent)
                gameObject.transform.SetParent(parent);
            else
                gameObject.transform.SetParent(EffectSys.Inst.transform);
            // In this branch pos, eul and sca are still zero, zero and one, so reset snaps the
            // object to its parent's origin with unit scale and discards the offsets.
            if (IsReset)
            {
                gameObject.transform.localPosition = pos;
                gameObject.transform.localEulerAngles = eul;
                gameObject.transform.localScale = sca;
            }
        }
        // Restarts every particle system from empty so that Play later starts it from the
        // beginning at the requested speed.
        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].Stop();
            particles[i].Clear(true);
            particles[i].playbackSpeed = speed;
        }
        for (int i = 0; i < animators.Length; ++i)
        {
            animators[i].speed = speed;
        }
        gameObject.layer = layer;
        // A non-zero layer is pushed to every child as well; layer 0 sets only the root.
        if (layer != 0)
            for (int i = 0, iMax = transform.Length; i < iMax; ++i)
                transform[i].gameObject.layer = layer;
        if (!IsLoop)
        {
            // A zero lifetime is derived from an EffectLifeTime component if the prefab has one;
            // otherwise it is the longest startDelay + startLifetime of its particle systems, e.g.
            // 0.5 + 2 = 2.5.
            if (lifeTime == 0)
            {
                if (timecheck)
                {
                    lifeTime = timecheck.LifeTime;
                }
                else
                {
                    for (int i = 0; i < particles.Length; ++i)
                        lifeTime = Mathf.Max(lifeTime, particles[i].startDelay + particles[i].startLifetime);
                }
            }
            // Converts the lifetime to real seconds at the playback speed, so 2.5 at speed 2 gives
            // 1.25. A lifetime passed in by the caller is divided as well.
            lifeTime /= speed;
        }
        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].loop = IsLoop;
        }
        // The placeholder lives for half a second and then ends like any other effect, which fires
        // the callback.
        if (showeffect == false)
            lifeTime = 0.5f;
        startTime = Time.time;
        // Stays hidden until EffectSys sees Time.time reach startTime, which calls Play on the
        // next frame at the earliest.
        gameObject.SetActive(false);
        EffectSys.useEffectList.Add(this);
    }
    /// <summary>
    /// Ids that load their real prefab even when effects are turned off. Example: UI id 5 or 30
    /// returns true, while UI id 11 or 63 returns false; for Model, only 4030 and 4032 return true.
    /// </summary>
    bool ExEffect()
    {
        switch (kind)
        {
            case EShowParticle.UI:
                if ((useID > 0) && (useID < 11) ||
                    (useID > 20) && (useID < 47) ||
                    (useID == 61) || (useID == 62) ||
                    (useID > 63) && (useID < 67))
                {
                    return true;
                }
                break;
            case EShowParticle.Model:
                if (useID == 4030 || useID == 4032)
                    return true;
                break;
        }
        return false;
    }
}
