// Stand-in for the DOTween plug-in: DOTween.To (a tween of any getter/setter) and DOTween.Sequence.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        }

        /// <summary>An empty Sequence, playing (it starts on the next frame unless paused).</summary>
        public static Sequence Sequence() { return new Sequence(); }
    }
}
