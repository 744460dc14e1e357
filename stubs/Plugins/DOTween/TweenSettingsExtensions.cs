// Stand-in for the DOTween plug-in: TweenSettingsExtensions - a tween's settings and callbacks, and building a Sequence's timeline.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // Settings can be changed only before a tween starts, except the callbacks.
        static bool Settable(Tween t) { return t != null && t.active && !t.started; }

        public static T SetAutoKill<T>(this T t) where T : Tween { return t.SetAutoKill(true); }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (Settable(t)) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Recycling is a pooling choice of the plug-in; every tween here is new, so it changes nothing.</summary>
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }

        /// <summary>loops -1 is endless.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (Settable(t)) t.loops = loops == 0 ? 1 : loops;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Settable(t)) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (Settable(t)) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (Settable(t) && t.parent == null) t.delay = delay;
            return t;
        }

        /// <summary>With speed-based on, the duration given is a speed (units per second).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (Settable(t) && tweener != null) tweener.speedBased = isSpeedBased;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }

        /// <summary>Adds t at the end of the timeline.</summary>
        public static Sequence Append(this Sequence s, Tween t) { if (s != null) s.InsertTween(s.duration, t); return s; }
        /// <summary>Adds t at the same time as the last step added.</summary>
        public static Sequence Join(this Sequence s, Tween t) { if (s != null) s.InsertTween(s.LastInsertTime, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (s != null) s.InsertTween(atPosition, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (s != null) s.DoAppendInterval(interval); return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { if (s != null) s.DoPrependInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { if (s != null) s.DoInsertCallback(s.duration, callback); return s; }
        public static Sequence PrependCallback(this Sequence s, TweenCallback callback) { if (s != null) s.DoInsertCallback(0f, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { if (s != null) s.DoInsertCallback(atPosition, callback); return s; }
    }
}
