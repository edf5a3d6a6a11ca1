// Small working replacement of the DOTween library (DG.Tweening): tweens take their start value at
// their first update and move with Time.deltaTime, driven by a runner object kept across scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        OutQuart,
        InExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public class Tweener
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration, elapsed;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        Ease ease = Ease.OutQuad;
        int loops = 1;
        LoopType loopType;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>loops -1 repeats forever.</summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public void Kill() { TweenRunner.Tweens.Remove(this); }

        /// <summary>Advances by dt; true once the last loop has ended.</summary>
        internal bool Step(float dt)
        {
            apply = apply ?? begin();
            elapsed += dt;
            int loop = duration > 0 ? (int)((elapsed + 1e-4f) / duration) : Math.Max(loops, 1);
            bool done = loops >= 0 && loop >= Math.Max(loops, 1);
            float t = 1;
            if (done)
            {
                loop = Math.Max(loops, 1) - 1;
            }
            else
            {
                t = Math.Clamp((elapsed - loop * duration) / duration, 0f, 1f);
            }
            float p = Eval(t);
            apply(loopType == LoopType.Incremental ? loop + p : loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
            return done;
        }

        float Eval(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static List<Tweener> Tweens
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TweenRunner>();
                }
                return instance.tweens;
            }
        }

        void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (!tweens.Contains(t))
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && o == null)
                {
                    tweens.Remove(t);
                }
                else if (t.Step(Time.deltaTime))
                {
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin };
            TweenRunner.Tweens.Add(t);
            return t;
        }

        static Tweener To(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return To(target, duration, () => { float s = get(); return p => set(s + (end - s) * p); });
        }

        static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return To(target, duration, () => { Vector3 s = get(); return p => set(s + (end - s) * p); });
        }

        static Tweener Shake(object target, float duration, Func<Vector3> get, Action<Vector3> set, float strength, bool fadeOut)
        {
            return To(target, duration, () =>
            {
                Vector3 s = get();
                return p => set(p <= 0 || p >= 1 ? s : s + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * strength * (fadeOut ? 1 - p : 1));
            }).SetEase(Ease.Linear);
        }

        // Each angle takes the short way round.
        static Vector3 Turn(Vector3 from, Vector3 to)
        {
            Func<float, float, float> near = (a, b) => a + ((b - a) % 360 + 540) % 360 - 180;
            return new Vector3(near(from.x, to.x), near(from.y, to.y), near(from.z, to.z));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => target.alpha, a => target.alpha = a, endValue);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color s = target.color;
                return p => target.color = new Color(s.r + (endValue.r - s.r) * p, s.g + (endValue.g - s.g) * p, s.b + (endValue.b - s.b) * p, s.a + (endValue.a - s.a) * p);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => { Vector3 s = target.eulerAngles, e = Turn(s, endValue); return p => target.eulerAngles = s + (e - s) * p; });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => { Vector3 s = target.localEulerAngles, e = Turn(s, endValue); return p => target.localEulerAngles = s + (e - s) * p; });
        }

        /// <summary>Ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // Vibrato, randomness and snapping are ignored here; the offset is a fresh random
            // vector each frame. In DOTween, vibrato sets how many shakes happen and randomness
            // bends their direction.
            return Shake(target, duration, () => target.position, v => target.position = v, strength, fadeOut);
        }

        /// <summary>Ends where it started.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            return Shake(target, duration, () => target.localScale, v => target.localScale = v, strength, fadeOut);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            // This moves localPosition instead of anchoredPosition, unlike DOTween, which tweens
            // anchoredPosition; the two agree only when the anchors sit at the pivot of the
            // parent.
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue.x, endValue.y, target.localPosition.z));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, duration, () => target.fillAmount, f => target.fillAmount = f, endValue);
        }

        /// <summary>Drops the target's tweens where they are (the callers pass complete false).</summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            TweenRunner.Tweens.RemoveAll(t => t.target == (object)target);
        }

        /// <summary>Puts the target's started tweens back at their start values and drops them.</summary>
        public static void DORewind(this Component target, bool includeDelay = true)
        {
            foreach (var t in TweenRunner.Tweens.Where(t => t.target == (object)target).Reverse().ToList())
            {
                // Every tween is removed after rewinding, unlike DOTween, which keeps rewound
                // tweens paused at their start so they can be played again.
                t.apply?.Invoke(0);
                t.Kill();
            }
        }
    }
}
