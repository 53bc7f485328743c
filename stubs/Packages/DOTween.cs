// Stand-in for DOTween: tweens that interpolate linearly on the frame loop (scaled time unless the
// caller asks to ignore it), with OnComplete, SetRelative, DOVirtual.DelayedCall and DOTween.KillAll.
// A tween whose target object is destroyed is dropped, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float _duration, _elapsed;
        internal bool _ignoreTimeScale, _relative, _started, _killed;
        internal UnityEngine.Object _target;
        internal TweenCallback _onComplete;
        internal virtual void Begin() { }
        internal virtual void Apply(float t) { }
        internal void Kill(bool complete = false)
        {
            if (complete && !_killed) { Apply(1); _onComplete?.Invoke(); }
            _killed = true;
        }
    }

    public class Tweener : Tween { }

    public class TweenerCore<T> : Tweener
    {
        readonly Func<T> _get;
        readonly Action<T> _set;
        readonly Func<T, T, float, T> _lerp;
        readonly Func<T, T, T> _add;
        readonly T _end;
        T _from, _to;
        internal TweenerCore(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            _target = target; _get = get; _set = set; _end = end; _duration = duration; _lerp = lerp; _add = add;
        }
        internal override void Begin()
        {
            _from = _get();
            _to = _relative ? _add(_from, _end) : _end;
        }
        /// <summary>
        /// The fraction is applied as it is, so every tween moves linearly; DOTween's default ease
        /// is OutQuad, so midway values differ even though the start and end values match.
        /// </summary>
        internal override void Apply(float t) => _set(_lerp(_from, _to, t));
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            Engine.FrameTick += Update;
            Engine.ResetTick += () => KillAll();
        }

        internal static T Add<T>(T t) where T : Tween { _tweens.Add(t); return t; }

        public static int KillAll(bool complete = false)
        {
            var all = _tweens.ToArray();
            _tweens.Clear();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }

        static void Update()
        {
            foreach (var t in _tweens.ToArray())
            {
                if (t._killed || t._target is UnityEngine.Object o && !o) { _tweens.Remove(t); continue; }
                if (!t._started) { t._started = true; t.Begin(); }
                t._elapsed += t._ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float k = t._duration <= 0 ? 1 : Mathf.Clamp01(t._elapsed / t._duration);
                t.Apply(k);
                if (k >= 1 && !t._killed)
                {
                    _tweens.Remove(t);
                    t._killed = true;
                    t._onComplete?.Invoke();
                }
            }
        }

        internal static TweenerCore<Vector3> To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Add(new TweenerCore<Vector3>(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b));
        internal static TweenerCore<float> To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
            => Add(new TweenerCore<float>(target, get, set, end, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b));
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
            => DOTween.Add(new Tween { _duration = delay, _ignoreTimeScale = ignoreTimeScale, _onComplete = callback });
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t._onComplete = action; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t._relative = true; return t; }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(Vector3.one * endValue, duration);
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration)
            => DOTween.To(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => DOTween.Add(new TweenerCore<Color>(target, () => target.color, c => target.color = c, endValue, duration, Color.Lerp, (a, b) => a));
    }
}
