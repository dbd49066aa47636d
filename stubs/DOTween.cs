// Small working replacement of the DOTween library (DG.Tweening), with only what the game calls:
// tweens of transforms, canvas groups, images and texts, eases, unscaled updates and Kill. Tweens
// advance once a frame from one driver object that lives through scene loads. Not the library's code.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InCubic, OutCubic, InOutCirc, OutElastic, OutBounce }

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal bool unscaled, killed, complete, begun;
        internal Ease ease = Ease.OutQuad;
        internal Action begin;
        internal Action<float> apply;

        public void Kill() => killed = true;

        public bool IsActive() => !killed && !complete && target != null;

        internal void Advance(float dt)
        {
            if (target == null)
            {
                killed = true;
                return;
            }
            if (!begun)
            {
                begun = true;
                begin();
            }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply(Evaluate(ease, t));
            complete = t >= 1;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - MathF.Pow(1 - t, 3);
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - MathF.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * (2 * MathF.PI / 3)) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>True runs the tween on unscaled time, so it keeps going while timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    /// <summary>The driver: one object, kept through scene loads, that advances every tween each frame.</summary>
    public class DOTweenDriver : MonoBehaviour
    {
        static DOTweenDriver instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Object target, float duration, Func<Action<float>> start)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenDriver>();
            }
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => tween.apply = start();
            instance.tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                if (tween.IsActive()) tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.IsActive());
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween from the value that get reads when it starts to end.</summary>
        static Tweener To(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTweenDriver.Add(target, duration, () =>
            {
                Vector3 start = get();
                return e => set(Vector3.LerpUnclamped(start, end, e));
            });

        static Tweener To(Object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            DOTweenDriver.Add(target, duration, () =>
            {
                Color start = get();
                return e => set(Color.LerpUnclamped(start, end, e));
            });

        static Tweener To(Object target, Func<float> get, Action<float> set, float end, float duration) =>
            DOTweenDriver.Add(target, duration, () =>
            {
                float start = get();
                return e => set(start + (end - start) * e);
            });

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.position, v => t.position = v, end, duration);

        public static Tweener DOMoveX(this Transform t, float end, float duration) =>
            To(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end, duration);

        public static Tweener DOMoveY(this Transform t, float end, float duration) =>
            To(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, end, duration);

        /// <summary>Random offsets within strength around the start, fading out, ending at the start.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f) =>
            DOTweenDriver.Add(t, duration, () =>
            {
                Vector3 start = t.position;
                return e =>
                {
                    Vector3 jitter = UnityEngine.Random.insideUnitSphere * (strength * (1 - e));
                    t.position = e >= 1 ? start : start + new Vector3(jitter.x, jitter.y);
                };
            }).SetEase(Ease.Linear);

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            To(g, () => g.alpha, a => g.alpha = a, end, duration);

        public static Tweener DOFillAmount(this Image i, float end, float duration) =>
            To(i, () => i.fillAmount, f => i.fillAmount = f, end, duration);

        public static Tweener DOColor(this Image i, Color end, float duration) =>
            To(i, () => i.color, c => i.color = c, end, duration);

        public static Tweener DOColor(this TMP_Text text, Color end, float duration) =>
            To(text, () => text.color, c => text.color = c, end, duration);
    }
}
