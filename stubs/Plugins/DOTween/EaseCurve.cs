// Stand-in for the DOTween plug-in: the easing equations behind Ease (time 0..1 to progress, 0 at start, 1 at end).
using System;

namespace DG.Tweening
{
    internal static class EaseCurve
    {
        /// <summary>
        /// Back's overshoot is fixed here and ElasticIn's period is fixed at 0.3, whereas DOTween
        /// lets SetEase pass its own overshoot or amplitude and period.
        /// </summary>
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return InOut(t, x => x * x);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Out(t, x => x * x * x);
                case Ease.InOutCubic: return InOut(t, x => x * x * x);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return Out(t, x => x * x * x * x);
                case Ease.InOutQuart: return InOut(t, x => x * x * x * x);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return Out(t, x => x * x * x * x * x);
                case Ease.InOutQuint: return InOut(t, x => x * x * x * x * x);
                case Ease.InExpo: return ExpoIn(t);
                case Ease.OutExpo: return Out(t, ExpoIn);
                case Ease.InOutExpo: return InOut(t, ExpoIn);
                case Ease.InCirc: return CircIn(t);
                case Ease.OutCirc: return Out(t, CircIn);
                case Ease.InOutCirc: return InOut(t, CircIn);
                case Ease.InElastic: return ElasticIn(t);
                case Ease.OutElastic: return Out(t, ElasticIn);
                case Ease.InOutElastic: return InOut(t, ElasticIn);
                case Ease.InBack: return BackIn(t);
                case Ease.OutBack: return Out(t, BackIn);
                case Ease.InOutBack: return InOut(t, BackIn);
                case Ease.InBounce: return 1f - BounceOut(1f - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
                default: return t; // Linear, Unset
            }
        }

        // An "out" curve is the "in" curve played backwards; "in-out" is the "in" curve on each half.
        static float Out(float t, Func<float, float> inCurve) { return 1f - inCurve(1f - t); }
        static float InOut(float t, Func<float, float> inCurve)
        {
            return t < 0.5f ? inCurve(2f * t) * 0.5f : 1f - inCurve(2f - 2f * t) * 0.5f;
        }

        static float ExpoIn(float t) { return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1)); }
        static float CircIn(float t) { return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t)); }
        static float BackIn(float t) { return t * t * ((Back + 1f) * t - Back); }
        static float ElasticIn(float t)
        {
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            const float p = 0.3f;
            return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin(((t - 1) - p / 4) * (2 * Math.PI) / p));
        }
        static float BounceOut(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
