// Stand-in for the DOTween plug-in: TweenExtensions - controlling a tween (Play, Pause, Kill, Complete, Restart) and asking its state.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // A tween inside a Sequence is controlled through its Sequence only, as in the plug-in.
        static bool Controllable(Tween t)
        {
            if (t == null || !t.active) return false;
            if (t.parent != null) { Debug.LogWarning("DOTween: a nested tween can't be controlled on its own"); return false; }
            return true;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t) && !t.complete) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t)) t.playing = false;
            return t;
        }

        /// <summary>Kills at once; with complete, it first jumps to its end (OnComplete fires).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Controllable(t)) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }

        /// <summary>Jumps to the end at once; the Sequence's inner callbacks are skipped, its OnComplete fires.</summary>
        public static void Complete(this Tween t)
        {
            if (Controllable(t)) t.DoComplete();
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (Controllable(t)) t.DoRestart(includeDelay);
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }

        public static bool IsComplete(this Tween t) { return t != null && t.active && t.complete; }

        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }

        /// <summary>The time played, delay left out.</summary>
        public static float Elapsed(this Tween t) { return t != null && t.active ? t.elapsed : 0f; }
    }
}
