// Stand-in for the DOTween plug-in: Sequence - tweens and callbacks placed on one timeline and played as a tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float start;
            internal Tween tween;        // or
            internal TweenCallback callback;
            internal float End { get { return tween != null ? start + tween.Span : start; } }
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime;
        bool atStart = true;   // callbacks lying exactly at the position fire on the next forward move

        internal Sequence() { ease = Ease.Linear; }

        internal override void Startup() { }

        // Once a Sequence has started, its timeline is fixed, as in the plug-in.
        bool CanAdd(Tween t)
        {
            if (started || !active) { Debug.LogWarning("DOTween: a Sequence that has started can't take new steps"); return false; }
            if (t == null || !t.active || t.parent != null || t == this) { Debug.LogWarning("DOTween: tween can't be nested"); return false; }
            return true;
        }

        internal void InsertTween(float at, Tween t)
        {
            if (!CanAdd(t)) return;
            TweenManager.Remove(t);
            t.parent = this;
            t.playing = false;
            lastInsertTime = at;
            at += t.delay;   // a nested tween's delay moves it along the timeline
            t.delay = t.delayElapsed = 0f;
            items.Add(new Item { start = at, tween = t });
            if (at + t.Span > duration) duration = at + t.Span;
        }

        internal void DoInsertCallback(float at, TweenCallback callback)
        {
            if (started || !active) { Debug.LogWarning("DOTween: a Sequence that has started can't take new steps"); return; }
            lastInsertTime = at;
            items.Add(new Item { start = at, callback = callback });
            if (at > duration) duration = at;
        }

        internal float LastInsertTime { get { return lastInsertTime; } }

        internal void DoAppendInterval(float interval)
        {
            if (started || !active) return;
            lastInsertTime = duration;
            duration += interval;
        }

        internal void DoPrependInterval(float interval)
        {
            if (started || !active) return;
            foreach (Item item in items) item.start += interval;
            lastInsertTime = 0f;
            duration += interval;
        }

        internal override void Render(float from, float to, bool callbacks)
        {
            int fi, ti; float fl, tl;
            LoopAt(from, out fi, out fl);
            LoopAt(to, out ti, out tl);
            if (to < from) { Jump(tl); return; }
            if (fi == ti) { Move(fl, tl, callbacks); return; }
            // finish the loop it was in, then play each following loop from its start
            float loopEnd = loopType == LoopType.Yoyo && (fi & 1) == 1 ? 0f : duration;
            Move(fl, loopEnd, callbacks);
            for (int i = fi + 1; i <= ti && active; i++)
            {
                bool back = loopType == LoopType.Yoyo && (i & 1) == 1;
                float begin = back ? duration : 0f;
                if (loopType == LoopType.Restart) Jump(0f);
                Move(begin, i == ti ? tl : (back ? 0f : duration), callbacks);
            }
        }

        internal override void OnRewound() { atStart = true; }

        /// <summary>Puts everything back to the given position without firing anything.</summary>
        void Jump(float position)
        {
            for (int i = items.Count - 1; i >= 0 && active; i--)
            {
                Item item = items[i];
                if (item.tween == null || !item.tween.started) continue;
                float lt = Mathf.Clamp(position - item.start, 0f, item.tween.Span);
                if (lt != item.tween.elapsed) item.tween.Goto(lt, false, false);
            }
            atStart = true;
        }

        /// <summary>Plays the timeline from one position to another (forwards or, in a yoyo loop, backwards).</summary>
        void Move(float a, float b, bool callbacks)
        {
            bool includeA = atStart;
            atStart = false;
            if (b >= a)
            {
                Item[] list = items.ToArray();
                foreach (Item item in list)
                {
                    if (!active) return;
                    if (item.start > b) continue;
                    if (item.callback != null)
                    {
                        if (callbacks && (item.start > a || (includeA && item.start == a))) Fire(item.callback);
                        continue;
                    }
                    Tween t = item.tween;
                    float lt = Mathf.Clamp(b - item.start, 0f, t.Span);
                    if (!t.started || lt != t.elapsed || (lt >= t.Span && !t.complete)) t.Goto(lt, callbacks, callbacks);
                }
            }
            else
            {
                Item[] list = items.ToArray();
                for (int i = list.Length - 1; i >= 0; i--)
                {
                    if (!active) return;
                    Item item = list[i];
                    if (item.start >= a && item.callback != null) continue;
                    if (item.callback != null)
                    {
                        if (callbacks && item.start >= b) Fire(item.callback);
                        continue;
                    }
                    Tween t = item.tween;
                    if (!t.started || item.End < b) continue;
                    float lt = Mathf.Clamp(b - item.start, 0f, t.Span);
                    if (lt != t.elapsed) t.Goto(lt, callbacks, callbacks);
                }
            }
        }

        internal override void DoKill()
        {
            if (!active) return;
            active = false;
            foreach (Item item in items.ToArray())
                if (item.tween != null) item.tween.DoKill();
            active = true;
            base.DoKill();
        }
    }
}
