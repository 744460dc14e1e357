// Stand-in for the DOTween plug-in: Tween, Tweener and TweenerCore - a value run from its start to its end over a duration, through an ease, with delay and loops.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween's clock. elapsed runs from 0 to duration*loops (the delay comes before it);
    /// Render shows the tween at a time. A tween not in a Sequence is advanced by TweenManager
    /// each frame; a nested one is moved by its Sequence.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayElapsed, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, active = true, playing = true, started, complete;
        internal Sequence parent;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal Tween() { TweenManager.Add(this); }

        /// <summary>Length of all loops; a tween in a Sequence plays infinite loops once.</summary>
        internal float Total
        {
            get
            {
                if (duration <= 0f) return 0f;
                if (loops < 0) return parent != null ? duration : float.PositiveInfinity;
                return duration * loops;
            }
        }

        /// <summary>Span a nested tween takes on its Sequence's timeline.</summary>
        internal float Span { get { return Total; } }

        internal abstract void Startup();
        /// <summary>Shows the tween moving from total time 'from' to 'to'.</summary>
        internal abstract void Render(float from, float to, bool callbacks);

        internal void Advance(float dt)
        {
            if (!active || !playing || parent != null) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(elapsed + dt, true, true);
        }

        /// <summary>Moves to total time t. own: this tween's OnStart/OnUpdate/OnComplete fire;
        /// inner: what lies inside (a Sequence's callbacks and nested tweens) fires.</summary>
        internal void Goto(float t, bool own, bool inner)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
                if (own) Fire(onStart);
                if (!active) return;
            }
            float total = Total;
            if (t > total) t = total;
            if (t < 0f) t = 0f;
            float from = elapsed;
            elapsed = t;
            Render(from, t, inner);
            if (!active) return;
            if (own) Fire(onUpdate);
            if (!active) return;
            if (t >= total)
            {
                if (complete) return;
                complete = true;
                if (parent == null) playing = false;
                if (own) Fire(onComplete);
                if (autoKill && parent == null && active) DoKill();
            }
            else complete = false;
        }

        /// <summary>Loop index and time inside that loop (yoyo loops run backwards) at total time t.</summary>
        internal void LoopAt(float t, out int index, out float local)
        {
            if (duration <= 0f) { index = 0; local = 0f; return; }
            index = (int)(t / duration);
            int last = loops < 0 ? int.MaxValue : Math.Max(loops, 1) - 1;
            if (parent != null && loops < 0) last = 0;
            if (index > last) index = last;
            local = Math.Min(t - index * duration, duration);
            if (loopType == LoopType.Yoyo && (index & 1) == 1) local = duration - local;
        }

        internal void DoComplete()
        {
            if (!active || complete) return;
            delayElapsed = delay;
            if (loops < 0 && duration > 0f)
            {
                // An endless tween completes at the end of the loop it is in.
                loops = (int)(elapsed / duration) + 1;
            }
            if (!started) { started = true; Startup(); Fire(onStart); }
            Goto(Total, true, false);
            if (active && !complete)
            {
                complete = true;
                playing = false;
                Fire(onComplete);
                if (autoKill && active) DoKill();
            }
        }

        internal void DoRestart(bool includeDelay)
        {
            if (!active) return;
            if (started) Render(elapsed, 0f, false);
            elapsed = 0f;
            complete = false;
            delayElapsed = includeDelay ? 0f : delay;
            OnRewound();
            playing = true;
        }

        internal virtual void OnRewound() { }

        internal virtual void DoKill()
        {
            if (!active) return;
            active = false;
            playing = false;
            TweenManager.Remove(this);
            Fire(onKill);
        }

        /// <summary>Runs a callback; an error inside it is logged and does not stop the other tweens.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback: " + e); }
        }
    }

    /// <summary>A tween that moves one value.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal bool speedBased;
        internal Func<float> measure;   // distance from start to end, for speed-based tweens

        internal Tweener(float duration, Action startup, Action<float> apply)
        {
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        /// <summary>Takes the start value; a speed-based tween turns its "duration" (units per second) into a time here.</summary>
        internal override void Startup()
        {
            Run(startup);
            if (speedBased && measure != null && duration > 0f) duration = measure() / duration;
        }

        internal override void Render(float from, float to, bool callbacks)
        {
            int index; float local;
            LoopAt(to, out index, out local);
            float k = duration <= 0f ? 1f : local / duration;
            Run(() => apply(EaseCurve.Evaluate(ease, k)));
        }

        // A target that fails (destroyed, say) ends the tween, as the plug-in's safe mode does.
        void Run(Action step)
        {
            if (step == null) return;
            try { step(); }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: tween target failed, tween killed: " + e.Message);
                if (parent == null) DoKill(); else active = false;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A Tweener of a T1 value taken from a getter at its start and given to a setter.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T1 startValue, endValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
            : base(duration, null, null)
        {
            this.endValue = endValue;
            startup = () => startValue = getter();
            apply = k => setter(lerp(startValue, this.endValue, k));
            measure = () => Distance(startValue, this.endValue);
        }

        static float Distance(T1 a, T1 b)
        {
            object x = a, y = b;
            if (x is float f) return Math.Abs((float)y - f);
            if (x is Vector3 v) return Vector3.Distance(v, (Vector3)y);
            if (x is Vector2 w) return Vector2.Distance(w, (Vector2)y);
            return 0f;
        }
    }
}
