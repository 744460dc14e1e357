// Stand-in for the DOTween plug-in: ShortcutExtensions - the DO... tweens on engine objects (Transform, RectTransform, Image, Text, Material, Slider) and DOKill.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- building blocks ----

        static T On<T>(T tween, object target) where T : Tween { tween.target = target; return tween; }

        static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }

        static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration, bool snapping = false)
        {
            return On(new TweenerCore<float, float, FloatOptions>(get, set, end, duration, (a, b, k) => Snap(a + (b - a) * k, snapping)), target);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Vec3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            return On(new TweenerCore<Vector3, Vector3, VectorOptions>(get, set, end, duration, (a, b, k) =>
                new Vector3(Snap(a.x + (b.x - a.x) * k, snapping), Snap(a.y + (b.y - a.y) * k, snapping), Snap(a.z + (b.z - a.z) * k, snapping))), target);
        }

        static TweenerCore<Vector2, Vector2, VectorOptions> Vec2(object target, DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration, bool snapping)
        {
            return On(new TweenerCore<Vector2, Vector2, VectorOptions>(get, set, end, duration, (a, b, k) =>
                new Vector2(Snap(a.x + (b.x - a.x) * k, snapping), Snap(a.y + (b.y - a.y) * k, snapping))), target);
        }

        static Color LerpColor(Color a, Color b, float k)
        {
            return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
        }

        static Tweener Col(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration)
        {
            return On(new TweenerCore<Color, Color, VectorOptions>(get, set, end, duration, LerpColor), target);
        }

        static Tweener Alpha(object target, DOGetter<Color> get, DOSetter<Color> set, float end, float duration)
        {
            return Float(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end, duration);
        }

        /// <summary>Euler rotation from the start to end; Fast takes each axis the short way round.</summary>
        static Tweener Rotate(object target, DOGetter<Vector3> getEuler, DOSetter<Quaternion> set, Func<Vector3> end, float duration, RotateMode mode)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return On(new Tweener(duration,
                () =>
                {
                    from = getEuler();
                    to = end();
                    // Only Fast is handled separately. Every other mode tweens the raw Euler
                    // angles toward end() as absolute angles, whereas DOTween's WorldAxisAdd and
                    // LocalAxisAdd add endValue to the current rotation.
                    if (mode == RotateMode.Fast)
                        to = new Vector3(from.x + Shortest(to.x - from.x), from.y + Shortest(to.y - from.y), from.z + Shortest(to.z - from.z));
                },
                k => set(Quaternion.Euler(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k))), target);
        }

        static float Shortest(float diff)
        {
            diff %= 360f;
            if (diff > 180f) diff -= 360f;
            else if (diff < -180f) diff += 360f;
            return diff;
        }

        /// <summary>Point at k (0..1) along a polyline, by time per segment or by length.</summary>
        static Vector3 Along(Vector3[] pts, float k, bool byLength)
        {
            if (pts.Length == 1) return pts[0];
            int segs = pts.Length - 1;
            float[] len = new float[segs];
            float total = 0f;
            for (int i = 0; i < segs; i++) { len[i] = byLength ? Vector3.Distance(pts[i], pts[i + 1]) : 1f; total += len[i]; }
            if (total <= 0f) return pts[segs];
            float d = Mathf.Clamp(k, 0f, 1f) * total;
            for (int i = 0; i < segs; i++)
            {
                if (d <= len[i] || i == segs - 1)
                {
                    float f = len[i] <= 0f ? 1f : Mathf.Clamp(d / len[i], 0f, 1f);
                    return pts[i] + (pts[i + 1] - pts[i]) * f;
                }
                d -= len[i];
            }
            return pts[segs];
        }

        static readonly System.Random shakeRandom = new System.Random();

        /// <summary>A shake: offsets around the start value that swing to and fro (randomness 0..180 bends
        /// each swing away from straight back), fading to nothing, ending at the start value.</summary>
        static Tweener Shake(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 origin = Vector3.zero;
            Vector3[] offsets = null;
            Tweener t = On(new Tweener(duration,
                () =>
                {
                    origin = get();
                    int n = Math.Max(2, (int)(vibrato * duration));
                    offsets = new Vector3[n + 1];
                    Vector3 dir = RandomUnit();
                    float bend = Mathf.Clamp(randomness, 0f, 180f) / 180f;
                    for (int i = 1; i < n; i++)
                    {
                        Vector3 mix = (dir * -1f) * (1f - bend) + RandomUnit() * bend;
                        dir = mix.sqrMagnitude > 0f ? mix.normalized : RandomUnit();
                        float fade = fadeOut ? 1f - (float)i / n : 1f;
                        offsets[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * fade;
                    }
                },
                k =>
                {
                    Vector3 p = origin + Along(offsets, k, false);
                    set(new Vector3(Snap(p.x, snapping), Snap(p.y, snapping), Snap(p.z, snapping)));
                }), target);
            t.ease = Ease.Linear;
            return t;
        }

        static Vector3 RandomUnit()
        {
            while (true)
            {
                Vector3 v = new Vector3((float)shakeRandom.NextDouble() * 2f - 1f, (float)shakeRandom.NextDouble() * 2f - 1f, (float)shakeRandom.NextDouble() * 2f - 1f);
                if (v.sqrMagnitude > 0.0001f && v.sqrMagnitude <= 1f) return v.normalized;
            }
        }

        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.z, z => { Vector3 p = target.localPosition; p.z = z; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.eulerAngles, q => target.rotation = q, () => endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localEulerAngles, q => target.localRotation = q, () => endValue, duration, mode);
        }

        /// <summary>Turns the forward axis toward a world point (taken when the tween starts).</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            // axisConstraint is ignored in this stub, so the turn may use every axis, unlike
            // DOTween, which limits the rotation to the given axis.
            return Rotate(target, () => target.eulerAngles, q => target.rotation = q, () =>
            {
                Vector3 dir = towards - target.position;
                return dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir, up ?? Vector3.up).eulerAngles : target.eulerAngles;
            }, duration, RotateMode.Fast);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Shake(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), duration, strength, vibrato, randomness, false, fadeOut);
        }

        /// <summary>Moves through the waypoints from where it is, at an even speed (linear path).</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // pathType and pathMode are ignored here, so the path is always straight segments,
            // whereas DOTween draws a curve through the waypoints for PathType.CatmullRom.
            Vector3[] pts = null;
            return On(new Tweener(duration,
                () =>
                {
                    pts = new Vector3[path.Length + 1];
                    pts[0] = target.position;
                    Array.Copy(path, 0, pts, 1, path.Length);
                },
                k => target.position = Along(pts, k, true)), target);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec3(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vec2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        // ---- UI graphics ----

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Col(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Adds its change to the color step by step, so other color tweens on it can run at the same time.</summary>
        public static Tweener DOBlendableColor(this Text target, Color endValue, float duration)
        {
            Color change = new Color(0f, 0f, 0f, 0f), applied = change;
            return On(new Tweener(duration,
                () =>
                {
                    Color c = target.color;
                    change = new Color(endValue.r - c.r, endValue.g - c.g, endValue.b - c.b, endValue.a - c.a);
                    applied = new Color(0f, 0f, 0f, 0f);
                },
                k =>
                {
                    Color now = new Color(change.r * k, change.g * k, change.b * k, change.a * k);
                    Color c = target.color;
                    target.color = new Color(c.r + now.r - applied.r, c.g + now.g - applied.g, c.b + now.b - applied.b, c.a + now.a - applied.a);
                    applied = now;
                }), target);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.value, v => target.value = v, endValue, duration, snapping);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        /// <summary>Kills every tween whose target is this object; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillByTarget(target, complete);
        }
    }
}
