// Stand-in for DOTween's extension methods: tween control (TweenExtensions), settings, callbacks and
// Sequence building (TweenSettingsExtensions), and the shortcuts on Transform, Camera and uGUI
// (ShortcutExtensions, DOTweenModuleUI), each tweening the member it names.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (!t.nested) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.DoPlay();
            return t;
        }

        // A tween that was never made (null) is ignored, as DOTween does.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static void PlayBackwards(this Tween t) => t.DoPlayBackwards();

        public static void Restart(this Tween t, bool includeDelay = true) => t.DoRestart(includeDelay);
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.lastInsert, t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.duration, new CallbackTween(callback));
            return s;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        /// <summary>
        /// The loop count is stored even when the tween has already started, which DOTween's
        /// SetLoops ignores.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        /// <summary>
        /// As in the overload above, there is no check for a tween that has already started, which
        /// DOTween's SetLoops makes.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>
        /// The delay is stored even when the tween has already started, which DOTween's SetDelay
        /// ignores.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = t.delayLeft = delay;
            return t;
        }
    }

    internal static class Shortcut
    {
        /// <summary>
        /// Shake directions come from this generator with the fixed seed 1, so every run of the
        /// program repeats the same series of shakes, whereas DOTween picks its shake directions at
        /// random.
        /// </summary>
        static readonly System.Random rng = new System.Random(1);

        internal static Tweener Float(Object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
            => new ValueTween<float>(target, getter, setter, end, duration, (a, b, t) => a + (b - a) * t);

        internal static Tweener Vector(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
            => new ValueTween<Vector3>(target, getter, setter, end, duration, Vector3.Lerp);

        // Euler angles; Fast turns each axis the short way, FastBeyond360 goes the whole given way.
        internal static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            float Wrap(float d) => ((d % 360) + 540) % 360 - 180;
            return new ValueTween<Vector3>(t, () => (local ? t.localRotation : t.rotation).eulerAngles,
                v =>
                {
                    if (local) t.localRotation = Quaternion.Euler(v);
                    else t.rotation = Quaternion.Euler(v);
                },
                end, duration, Vector3.Lerp,
                mode == RotateMode.Fast ? a => a + new Vector3(Wrap(end.x - a.x), Wrap(end.y - a.y), Wrap(end.z - a.z)) : (Func<Vector3, Vector3>)null);
        }

        // Moves to a fresh random direction vibrato times a second, out and back, shrinking towards
        // the end when fadeOut; ends exactly on the start value.
        internal static Tweener Shake(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            var n = Math.Max(1, (int)(vibrato * duration));
            var dirs = new Vector3[n];
            var angle = rng.NextDouble() * 360;
            for (var i = 0; i < n; i++)
            {
                angle += 180 + (rng.NextDouble() * 2 - 1) * randomness;
                dirs[i] = new Vector3((float)Math.Cos(angle * Math.PI / 180), (float)Math.Sin(angle * Math.PI / 180), 0);
            }
            var tween = new ValueTween<Vector3>(target, getter, setter, default, duration, (a, b, f) =>
            {
                var x = f * n;
                var i = Math.Min(n - 1, (int)x);
                var v = a + Vector3.Scale(dirs[i], strength) * ((float)Math.Sin(Math.PI * (x - i)) * (fadeOut ? 1 - f : 1));
                return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
            }, a => a);
            tween.ease = Ease.Linear;
            return tween;
        }

        // Swings along the punch vector and back, vibrato half-swings a second, dying out.
        internal static Tweener Punch(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato)
        {
            var n = Math.Max(1f, vibrato * duration);
            var tween = new ValueTween<Vector3>(target, getter, setter, default, duration,
                (a, b, f) => a + punch * ((1 - f) * (float)Math.Sin(Math.PI * n * f)), a => a);
            tween.ease = Ease.Linear;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => Shortcut.Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.position.y, y =>
            {
                var p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Shortcut.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.localPosition.x, x =>
            {
                var p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Shortcut.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.localScale.x, x =>
            {
                var s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.localScale.y, y =>
            {
                var s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Shortcut.Rotate(target, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Shortcut.Rotate(target, true, endValue, duration, mode);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => new ValueTween<Quaternion>(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, Quaternion.Slerp);

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Shortcut.Shake(target, () => target.position, v => target.position = v, duration,
                new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90)
        {
            var t = target.transform;
            return Shortcut.Shake(target, () => t.position, v => t.position = v, duration,
                new Vector3(strength, strength, strength), vibrato, randomness, false, true);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10)
            => Shortcut.Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, 90, false, true);
    }

    public static class DOTweenModuleUI
    {
        static Tweener Fade(Graphic target, float endValue, float duration)
            => Shortcut.Float(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);

        public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOColor(this RawImage target, Color endValue, float duration)
            => new ValueTween<Color>(target, () => target.color, c => target.color = c, endValue, duration, (a, b, t) => a + Color.Mul(b - a, t));

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => Shortcut.Float(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);

        public static Tweener DOValue(this Slider target, float endValue, float duration)
            => Shortcut.Float(target, () => target.value, v => target.value = v, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => Shortcut.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOAnchorPos3DX(this RectTransform target, float endValue, float duration)
            => Shortcut.Float(target, () => target.anchoredPosition3D.x, x =>
            {
                var p = target.anchoredPosition3D;
                p.x = x;
                target.anchoredPosition3D = p;
            }, endValue, duration);

        /// <summary>
        /// Vibrato is fixed at 10 here, and there is no elasticity or snapping argument; DOTween's
        /// DOPunchAnchorPos takes vibrato, elasticity and snapping as optional parameters.
        /// </summary>
        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration)
            => Shortcut.Punch(target, () => target.anchoredPosition, v => target.anchoredPosition = v, punch, duration, 10);

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90)
            => Shortcut.Shake(target, () => target.anchoredPosition, v => target.anchoredPosition = v, duration,
                new Vector3(strength, strength, 0), vibrato, randomness, false, true);
    }
}
