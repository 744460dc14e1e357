// Stand-in for the DOTween plug-in: the live-tween list and the hidden updater object whose Update drives every tween from the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> live = new List<Tween>();
        static DOTweenComponent updater;

        internal static void Add(Tween t)
        {
            // Made on first use, kept across scene loads; Unity's "== null" is true once destroyed.
            if (updater == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            live.Add(t);
        }

        internal static void Remove(Tween t) { live.Remove(t); }

        /// <summary>Advances every playing top-level tween; tweens made during this step start next frame.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in live.ToArray()) t.Advance(deltaTime);
        }

        internal static int KillByTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (!t.active || t.parent != null || !Equals(t.target, target)) continue;
                if (complete) t.DoComplete();
                t.DoKill();
                n++;
            }
            return n;
        }
    }

    /// <summary>The updater: the engine calls Update once a frame.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { TweenManager.Update(Time.deltaTime); }
    }
}
