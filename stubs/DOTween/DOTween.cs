// Stand-in for DOTween (DG.Tweening): tweens that move their values over time with their ease,
// advanced each frame by a hidden DontDestroyOnLoad driver; only the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, OutCubic }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal bool unscaled, started, killed;
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;

        internal Tween(float duration, UnityEngine.Object target)
        {
            this.duration = duration;
            this.target = target;
            DOTween.Add(this);
        }

        protected virtual void Begin() { }
        protected virtual void Apply(float t) { }

        internal static float Evaluate(Ease ease, float p) => ease switch
        {
            Ease.Linear => p,
            Ease.OutCubic => 1 - (1 - p) * (1 - p) * (1 - p),
            _ => 1 - (1 - p) * (1 - p),
        };

        // One frame; the tween is over once completed, killed or its target destroyed.
        internal void Step(float dt)
        {
            if (killed) return;
            if ((object)target != null && target == null) { killed = true; return; }
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            float p = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            Apply(p);
            if (p < 1) return;
            killed = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener<T> : Tween
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly Func<T, T, float, T> lerp;
        T from, to;
        bool hasFrom;

        internal Tweener(DOGetter<T> get, DOSetter<T> set, T to, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
            : base(duration, target)
        {
            this.get = get; this.set = set; this.to = to; this.lerp = lerp;
        }

        // Tween from the given value to the end value; the value is set at once.
        public Tweener<T> From(T value)
        {
            from = value; hasFrom = true; set(value);
            return this;
        }

        protected override void Begin() { if (!hasFrom) from = get(); }
        protected override void Apply(float p) => set(lerp(from, to, Evaluate(ease, p)));
    }

    class DelayedTween : Tween
    {
        readonly TweenCallback callback;
        internal DelayedTween(float delay, TweenCallback callback) : base(delay, null) { this.callback = callback; }
        protected override void Apply(float p) { if (p >= 1) callback?.Invoke(); }
    }

    class PunchTween : Tween
    {
        readonly Transform tf;
        readonly Vector3 punch;
        readonly int vibrato;
        readonly float elasticity;
        Vector3 start;

        internal PunchTween(Transform tf, Vector3 punch, float duration, int vibrato, float elasticity) : base(duration, tf)
        {
            this.tf = tf; this.punch = punch; this.elasticity = Math.Clamp(elasticity, 0, 1);
            this.vibrato = Math.Max(1, (int)Math.Round(vibrato * duration));
        }

        protected override void Begin() => start = tf.localScale;

        // Swings out by the punch and back, `vibrato` half-waves decaying to the start value;
        // the swings past the start are scaled by the elasticity.
        protected override void Apply(float p)
        {
            float s = MathF.Sin(p * MathF.PI * vibrato) * (1 - p);
            if (s < 0) s *= elasticity;
            tf.localScale = start + punch * s;
        }
    }

    class TweenDriver : MonoBehaviour
    {
        void Update() => DOTween.Tick();
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenDriver driver;

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                // the driver was destroyed with everything else (Engine.Reset): its tweens went with it
                if ((object)driver != null) tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            tweens.Add(t);
        }

        internal static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                try { t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        public static Tweener<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new Tweener<float>(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, null);
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => new DelayedTween(delay, callback) { unscaled = ignoreTimeScale };
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static Tweener<Vector3> From(this Tweener<Vector3> t, float value) => t.From(new Vector3(value, value, value));
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is, without its OnComplete; a null tween is ignored.
        public static void Kill(this Tween t) { if (t != null) t.killed = true; }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static Tweener<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
            => new Tweener<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, (a, b, p) => a + (b - a) * p, target);

        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => new PunchTween(target, punch, duration, vibrato, elasticity);

        public static Tweener<float> DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => new Tweener<float>(() => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, Lerp, target);

        public static Tweener<float> DOFade(this Image target, float endValue, float duration)
            => new Tweener<float>(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerp, target);

        public static Tweener<float> DOFade(this TMPro.TMP_Text target, float endValue, float duration)
            => new Tweener<float>(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerp, target);

        public static Tweener<float> DOFillAmount(this Image target, float endValue, float duration)
            => new Tweener<float>(() => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp, target);

        public static Tweener<float> DOValue(this Slider target, float endValue, float duration)
            => new Tweener<float>(() => target.value, v => target.value = v, endValue, duration, Lerp, target);

        public static Tweener<float> DOCounter(this Text target, int fromValue, int endValue, float duration, bool addThousandsSeparator = true)
            => new Tweener<float>(() => fromValue, v => target.text = ((int)Math.Round(v)).ToString(addThousandsSeparator ? "N0" : "0", CultureInfo.InvariantCulture),
                endValue, duration, Lerp, target).From(fromValue);
    }
}
