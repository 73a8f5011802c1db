// Stand-in for DOTween's tween types (Tween, Tweener, Sequence), its enums and the tween manager.
// Top-level tweens advance once a frame from the engine loop (Engine.FrameUpdate), in creation order,
// on unscaled time unless SetUpdate(false). A tweener reads its start value when it first starts
// (after its delay) and replays between those values on Restart / PlayBackwards.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here, and their numbers differ from DOTween's Ease, which begins with
    /// Unset and has many more members, so an Ease cast from an int or stored as an int does not
    /// match DOTween's.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InQuart, InExpo, OutCirc, OutElastic, InOutElastic, InBack, OutBack, InOutBack, OutBounce }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which is missing here.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd, which are missing here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal float delay, delayLeft, duration, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        /// <summary>
        /// independent starts true, so a new tween runs on unscaled time and ignores Time.timeScale
        /// until SetUpdate(false) is called; in DOTween, tweens run on scaled time by default.
        /// </summary>
        internal bool autoKill = true, playing = true, playPending = true, backwards, independent = true;
        internal bool killed, nested, started, complete;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onRewind;

        internal Tween() => TweenManager.Add(this);

        const float Epsilon = 1e-4f;

        internal float Total => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual bool Gone => false;
        internal virtual void Startup() { }
        internal abstract void Render(float from, float to, bool back);

        // Moves to a position (0..Total, delay excluded) and fires the callbacks this passes.
        internal void Goto(float to, bool back, bool rewindCallback = true)
        {
            if (Gone) return;
            var total = Total;
            to = Math.Max(0, Math.Min(total, to));
            if (total - to < Epsilon) to = total; // frames of 1/60 s add up to a duration only roughly
            if (to < Epsilon) to = 0;
            if (!started)
            {
                if (back) return;
                started = true;
                Startup();
                Fire(onStart);
            }
            var from = position;
            var was = complete;
            position = to;
            complete = !back && to >= total;
            Render(from, to, back);
            Fire(onUpdate);
            if (!back)
            {
                var steps = duration > 0 ? LoopsDone(to) - LoopsDone(from) : complete && !was ? 1 : 0;
                for (var i = 0; i < steps; i++) Fire(onStepComplete);
            }
            if (complete && !was) Fire(onComplete);
            if (back && to <= 0 && (from > 0 || was) && rewindCallback) Fire(onRewind);
        }

        int LoopsDone(float p) => p >= Total ? loops : (int)Math.Floor(p / duration);

        // Position within loop k, reversed on the odd loops of a yoyo.
        internal float Local(int k, float p)
        {
            var l = p - k * duration;
            return loopType == LoopType.Yoyo && k % 2 == 1 ? duration - l : l;
        }

        internal int LoopOf(float p)
        {
            var k = (int)Math.Floor(p / duration);
            return loops > 0 && k >= loops ? loops - 1 : k;
        }

        internal static void Fire(TweenCallback c)
        {
            if (c != null) Engine.Guard(() => c());
        }

        internal void Update(float dt)
        {
            if (!backwards && delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > Epsilon) return;
                dt = Math.Max(0, -delayLeft);
                delayLeft = 0;
            }
            if (playPending)
            {
                playPending = false;
                Fire(onPlay);
                if (killed || !playing) return;
            }
            Goto(backwards ? position - dt : position + dt, backwards);
            if (killed) return;
            if (!backwards && complete)
            {
                playing = false;
                if (autoKill) DoKill();
            }
            else if (backwards && position <= 0) playing = false;
        }

        internal void DoPlay()
        {
            if (playing || killed || nested) return;
            playing = true;
            playPending = true;
        }

        internal void DoPlayBackwards()
        {
            if (killed || nested) return;
            if (!playing) playPending = true;
            playing = true;
            backwards = true;
        }

        // Rewinds to the captured start values (no OnRewind) and plays forward again.
        internal void DoRestart(bool includeDelay)
        {
            if (killed || nested) return;
            if (started && (position > 0 || complete)) Goto(0, true, false);
            backwards = false;
            playing = true;
            playPending = true;
            delayLeft = includeDelay ? delay : 0;
        }

        internal void DoKill(bool completeIt = false)
        {
            if (killed || nested) return;
            if (completeIt) Goto(Total, false);
            killed = true;
            TweenManager.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        internal static float Eased(Ease e, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1;
            const double pi = Math.PI;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * pi / 2);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2);
                case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * pi / 3)) + 1);
                case Ease.InOutElastic:
                    return t < 0.5f
                        ? (float)(-(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * (2 * pi / 4.5))) / 2)
                        : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * (2 * pi / 4.5)) / 2 + 1);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (2 * t) * (2 * t) * ((c2 + 1) * 2 * t - c2) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
                case Ease.OutBounce:
                    const float n1 = 7.5625f, d1 = 2.75f;
                    if (t < 1 / d1) return n1 * t * t;
                    if (t < 2 / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
                    if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
                    t -= 2.625f / d1;
                    return n1 * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t); // OutQuad
            }
        }
    }

    // One value read through a getter and written through a setter. fixEnd, when given, derives the
    // end value from the start value (shakes end where they began; rotations pick their path).
    internal sealed class ValueTween<T> : Tweener
    {
        readonly Object target;
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T> fixEnd;
        T start, end;

        internal ValueTween(Object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T> fixEnd = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.fixEnd = fixEnd;
        }

        internal override bool Gone => !ReferenceEquals(target, null) && target == null;

        internal override void Startup()
        {
            start = getter();
            if (fixEnd != null) end = fixEnd(start);
        }

        internal override void Render(float from, float to, bool back)
        {
            float f;
            if (duration <= 0) f = complete ? 1 : 0;
            else if (to >= Total) f = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1;
            else f = Local(LoopOf(to), to) / duration;
            setter(f >= 1 ? end : f <= 0 ? start : lerp(start, end, Eased(ease, f)));
        }
    }

    // A Sequence callback: a zero-length entry that calls back when the sequence passes it forwards.
    internal sealed class CallbackTween : Tween
    {
        internal CallbackTween(TweenCallback callback) => onComplete = callback;
        internal override void Render(float from, float to, bool back) { }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        internal float lastInsert;

        internal Sequence() => ease = Ease.Linear;

        // A nested tween leaves the manager; its own delay shifts it along the timeline.
        internal void Insert(float at, Tween t)
        {
            // A started (or killed) sequence is locked: DOTween refuses the add, so a tween plays on its own
            // and a callback is dropped.
            if (started || killed)
            {
                if (t is CallbackTween) t.DoKill();
                return;
            }
            TweenManager.Remove(t);
            t.nested = true;
            var s = at + t.delay;
            var i = items.FindLastIndex(p => p.Key <= s) + 1;
            items.Insert(i, new KeyValuePair<float, Tween>(s, t));
            lastInsert = at;
            duration = Math.Max(duration, s + t.Total);
        }

        // Walks the timeline loop by loop; a Restart loop jumps its content back to the beginning.
        internal override void Render(float from, float to, bool back)
        {
            if (duration <= 0)
            {
                RenderRange(0, 0, back);
                return;
            }
            var k = back ? (int)Math.Ceiling(from / duration) - 1 : (int)Math.Floor(from / duration);
            if (loops > 0 && k >= loops) k = loops - 1;
            if (k < 0) k = 0;
            var p = from;
            while (true)
            {
                float ls = k * duration, le = ls + duration;
                var segEnd = back ? Math.Max(to, ls) : Math.Min(to, le);
                var flipped = loopType == LoopType.Yoyo && k % 2 == 1;
                RenderRange(Local(k, p), Local(k, segEnd), back != flipped);
                if (back ? segEnd <= to : segEnd >= to) break;
                if (loopType == LoopType.Restart) RenderRange(back ? 0 : duration, back ? duration : 0, !back);
                k += back ? -1 : 1;
                p = back ? ls : le;
            }
        }

        void RenderRange(float a, float b, bool back)
        {
            if (!back)
            {
                foreach (var e in items.ToArray())
                    if (e.Key <= b && !e.Value.complete) e.Value.Goto(b - e.Key, false);
            }
            else
            {
                var list = items.ToArray();
                for (var i = list.Length - 1; i >= 0; i--)
                {
                    var e = list[i];
                    if (e.Key <= a && e.Key + e.Value.Total >= b && (e.Value.position > 0 || e.Value.complete))
                        e.Value.Goto(b - e.Key, true);
                }
            }
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameUpdate += Update;
            Engine.Resetting += () =>
            {
                foreach (var t in tweens) t.killed = true;
                tweens.Clear();
            };
        }

        internal static void Add(Tween t) => tweens.Add(t);
        internal static void Remove(Tween t) => tweens.Remove(t);

        // Creation order, so a zero-duration setter lands before a later tween on the same value reads it.
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.Gone)
                {
                    t.DoKill();
                    continue;
                }
                if (!t.playing) continue;
                try
                {
                    t.Update(t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.DoKill();
                    Engine.Report(e);
                }
            }
        }
    }
}
