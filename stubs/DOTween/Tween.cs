// Replacement for DOTween (DG.Tweening): tweens, sequences, eases and the hidden ticker that advances them each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InCubic, OutCubic, InCirc, OutCirc, InBack, OutBack, OutBounce, Flash, OutFlash, InOutFlash }
    public enum PathType { Linear }
    public enum PathMode { Full3D }
    public enum RotateMode { Fast }

    /// <summary>
    /// A tween or a sequence. Time runs from 0 to duration per loop; a new loop starts over from the
    /// start values (a restart). A nested tween is driven by its sequence instead of the ticker.
    /// </summary>
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal float delay;
        internal bool unscaled;
        internal Ease ease;
        internal TweenCallback onComplete, onKill;
        internal Sequence parent;
        internal bool killed, finished;
        float elapsed, delayLeft;
        bool delayTaken;
        int cycle;

        internal bool Stopped { get { return killed || (parent != null && parent.Stopped); } }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Shows the content at this time of one loop (0..duration).</summary>
        internal abstract void Render(float local);
        /// <summary>Puts the content back to its start, for a new loop.</summary>
        internal abstract void RewindContent();
        /// <summary>True when nothing is left to animate: every target is destroyed.</summary>
        internal abstract bool IsDead { get; }

        /// <summary>Moves forward to position p (time since the start, delay excluded).</summary>
        internal void GoTo(float p)
        {
            if (finished || Stopped)
                return;
            if (duration <= 0)
            {
                Render(0);
                if (!Stopped && !IsDead)
                    Finish();
                return;
            }
            while (true)
            {
                float local = p - cycle * duration;
                if (local < duration)
                {
                    Render(local);
                    return;
                }
                Render(duration);
                if (Stopped || IsDead)
                    return;
                cycle++;
                if (loops >= 0 && cycle >= loops)
                {
                    Finish();
                    return;
                }
                RewindContent();
            }
        }

        /// <summary>Back to the very start (when the enclosing sequence starts a new loop).</summary>
        internal void Reset()
        {
            RewindContent();
            cycle = 0;
            finished = false;
        }

        void Finish()
        {
            finished = true;
            DOTween.Call(onComplete);
        }

        /// <summary>One ticker step for a tween that is not inside a sequence.</summary>
        internal void Update(float dt)
        {
            if (!delayTaken)
            {
                delayTaken = true;
                delayLeft = delay;
            }
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0)
                    return;
                dt = -delayLeft;
            }
            elapsed += dt;
            GoTo(elapsed);
            if (!killed && (finished || IsDead))
                DoKill(false);
        }

        /// <summary>Stops the tween for good (OnKill runs); with complete it first jumps to the end (OnComplete runs).</summary>
        internal void DoKill(bool complete)
        {
            if (killed || parent != null)
                return;
            if (complete && !finished)
            {
                if (loops >= 0)
                    GoTo(FullDuration);
                if (!finished && !killed)
                {
                    Render(duration);
                    Finish();
                }
            }
            killed = true;
            DOTween.Call(onKill);
        }
    }

    /// <summary>Moves one value of one target from where it is when it starts to its end value.</summary>
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> startup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            ease = Ease.OutQuad;
        }

        internal override bool IsDead { get { return target == null; } }

        internal override void Render(float local)
        {
            if (IsDead)
                return;
            if (apply == null)
                apply = startup();
            apply(duration > 0 ? Eases.Evaluate(ease, local / duration) : 1f);
        }

        internal override void RewindContent()
        {
            if (apply != null && !IsDead)
                apply(Eases.Evaluate(ease, 0f));
        }
    }

    /// <summary>A timeline of tweens, intervals and callbacks, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        internal float lastInsert;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(float at, Tween t, TweenCallback callback)
        {
            if (t == null && callback == null)
                return;
            var item = new Item { at = at, tween = t, callback = callback };
            if (t != null)
            {
                lastInsert = at;
                item.at = at + t.delay;
                t.delay = 0;
                t.parent = this;
                if (t.loops < 0)
                    t.loops = 1;
                duration = Math.Max(duration, item.at + t.FullDuration);
            }
            else
            {
                duration = Math.Max(duration, at);
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at)
                i--;
            items.Insert(i, item);
        }

        internal void AddInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
        }

        internal override bool IsDead
        {
            get
            {
                if (items.Count == 0)
                    return false;
                foreach (var item in items)
                    if (item.tween == null || !item.tween.IsDead)
                        return false;
                return true;
            }
        }

        internal override void Render(float local)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (Stopped)
                    return;
                if (item.done || local < item.at)
                    continue;
                if (item.tween == null)
                {
                    item.done = true;
                    DOTween.Call(item.callback);
                    continue;
                }
                item.tween.GoTo(local - item.at);
                if (item.tween.finished || item.tween.IsDead)
                    item.done = true;
            }
        }

        internal override void RewindContent()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].done = false;
                if (items[i].tween != null)
                    items[i].tween.Reset();
            }
        }
    }

    /// <summary>The tween registry and its frame driver.</summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent ticker;
        internal static System.Random random = new System.Random(1);

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            // A reset engine has destroyed the ticker: start again with no tweens.
            if (ticker == null)
            {
                tweens.Clear();
                random = new System.Random(1);
                var go = new GameObject("[DOTween]");
                ticker = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
            return t;
        }

        internal static void Tick()
        {
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.killed && t.parent == null)
                    t.Update(t.unscaled ? unscaled : scaled);
            }
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        /// <summary>Runs a callback; an exception in it is logged, not thrown (safe mode).</summary>
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }
    }

    /// <summary>The hidden "[DOTween]" object's behaviour: advances every tween once a frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick();
        }
    }

    /// <summary>The ease curves: progress 0..1 in, eased 0..1 out (Back overshoots).</summary>
    static class Eases
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = 1 - t; return 1 - u * u * u; }
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: { float u = t - 1; return (float)Math.Sqrt(1 - u * u); }
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: { float u = t - 1; return u * u * ((Back + 1) * u + Back) + 1; }
                case Ease.OutBounce: return Bounce(t);
                // Flashes: the curve flickers once around its way to the end.
                case Ease.Flash: return Flicker(t);
                case Ease.OutFlash: return Flicker(1 - (1 - t) * (1 - t));
                case Ease.InOutFlash: return Flicker(t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t));
                default: return 1 - (1 - t) * (1 - t); // OutQuad, the default
            }
        }

        static float Flicker(float t)
        {
            return t + 0.2f * (float)Math.Sin(2 * Math.PI * t);
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Does nothing on a null tween, as DOTween's own Kill does.</summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        /// <summary>true: runs on unscaled time, so it plays while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>Runs once the last loop has ended.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>Runs when the tween ends: completed, killed, or its targets destroyed.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastInsert, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }
    }
}
