// Stand-in for DOTween (Demigiant's tweening library, namespace DG.Tweening): a small working replacement
// written from the game's calls. Only the members Principia uses: Transform.DOMove, Transform.DOScale,
// RectTransform.DOAnchorPosX/DOAnchorPosY, Image.DOColor and OnComplete. Each tween moves its value linearly,
// from where it is when the tween first updates to the target, over the duration (Time.deltaTime), driven each
// frame by a hidden MonoBehaviour. A tween whose target was destroyed stops without its OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object Target;
        internal float Duration;
        internal float Elapsed;
        internal bool Started;
        internal Action Begin;
        internal Action<float> Apply;
        internal TweenCallback Completed;
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        // Sets the callback run once when the tween completes (null clears it).
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Add(target, duration, () => start = target.position,
                t => target.position = Vector3.Lerp(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Add(target, duration, () => start = target.localScale,
                t => target.localScale = Vector3.Lerp(start, endValue, t));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = 0;
            return TweenRunner.Add(target, duration, () => start = target.anchoredPosition.x,
                t => target.anchoredPosition = new Vector2(start + (endValue - start) * t, target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float start = 0;
            return TweenRunner.Add(target, duration, () => start = target.anchoredPosition.y,
                t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, start + (endValue - start) * t));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = Color.white;
            return TweenRunner.Add(target, duration, () => start = target.color,
                t => target.color = Color.Lerp(start, endValue, t));
        }
    }

    // The hidden object that updates every running tween once a frame.
    public class TweenRunner : MonoBehaviour
    {
        static TweenRunner Instance;
        static readonly List<Tween> Tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            if (Instance == null)
            {
                // First tween, or the old runner was destroyed (its tweens went with the objects they moved).
                Tweens.Clear();
                GameObject runner = new GameObject("Tween runner");
                DontDestroyOnLoad(runner);
                Instance = runner.AddComponent<TweenRunner>();
            }
            Tweener tween = new Tweener { Target = target, Duration = duration, Begin = begin, Apply = apply };
            Tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            if (Instance != this)
            {
                return;
            }
            // A copy, so that OnComplete callbacks may start new tweens.
            foreach (Tween tween in Tweens.ToArray())
            {
                if (tween.Target == null)
                {
                    Tweens.Remove(tween);
                    continue;
                }
                if (!tween.Started)
                {
                    tween.Started = true;
                    tween.Begin();
                }
                tween.Elapsed += Time.deltaTime;
                float t = tween.Duration > 0 ? Math.Min(tween.Elapsed / tween.Duration, 1f) : 1f;
                tween.Apply(t);
                if (t >= 1f)
                {
                    Tweens.Remove(tween);
                    tween.Completed?.Invoke();
                }
            }
        }
    }
}
