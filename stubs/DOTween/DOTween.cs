// Stand-in for DOTween (DG.Tweening), the tween library: only the members the game calls.
// Tweens really run: a hidden DOTweenComponent, kept across scene loads, steps them in its Update on
// the engine's player loop, by scaled time or, after SetUpdate(true), by unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal bool playing = true, active = true, independentUpdate, backwards;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;

        /// <summary>Applies the eased progress 0..1.</summary>
        internal abstract void Apply(float t);

        internal float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Advances by dt; returns false once the tween is finished or killed.</summary>
        internal bool Step(float dt)
        {
            if (!active)
                return false;
            if (!playing)
                return true;
            elapsed += backwards ? -dt : dt;
            float t = duration <= 0 ? (backwards ? 0 : 1) : Mathf.Clamp01((elapsed - delay) / duration);
            if (!backwards && elapsed < delay)
                return true;
            Apply(Evaluate(t));
            if ((!backwards && t < 1) || (backwards && t > 0))
                return true;
            playing = false;
            active = false;
            if (onComplete != null)
                onComplete();
            return false;
        }
    }

    public class Tweener : Tween
    {
        readonly Action<float> m_Apply;

        internal Tweener(Action<float> apply, float duration)
        {
            m_Apply = apply;
            this.duration = duration;
            DOTweenComponent.Add(this);
        }

        internal override void Apply(float t)
        {
            m_Apply(t);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            // The start value is read when the tween is made, unlike DOTween, which reads it when
            // the tween starts after its delay; so with SetDelay a change to the value made during
            // the delay is lost here.
            float start = getter();
            return new Tweener(t => setter(start + (endValue - start) * t), duration);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(t => onVirtualUpdate(from + (to - from) * t), duration);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tweener tween = new Tweener(t => { }, 0);
            tween.delay = delay;
            tween.independentUpdate = ignoreTimeScale;
            tween.onComplete = () => callback();
            return tween;
        }
    }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>isIndependentUpdate: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = () => action();
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete, it first jumps to its end and runs its callback.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            // As in DOTween, a null tween is ignored (Kill, Pause and Play).
            if (t == null)
                return;
            if (t.active && complete)
            {
                t.Apply(1);
                if (t.onComplete != null)
                    t.onComplete();
            }
            t.active = false;
            t.playing = false;
        }

        public static void Pause(this Tween t)
        {
            if (t != null)
                t.playing = false;
        }

        public static void Play(this Tween t)
        {
            if (t != null && t.active)
                t.playing = true;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.playing;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // As in To, the start position is taken at creation, not when the tween starts after
            // any delay as in DOTween; DOScale and DOFloat below do the same.
            Vector3 start = target.position;
            return new Tweener(t => target.position = Vector3.LerpUnclamped(start, endValue, t), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tweener(t => target.localScale = Vector3.LerpUnclamped(start, endValue, t), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Moves to endValue while hopping numJumps times, jumpPower high.</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 start = target.position;
            return new Tweener(t => target.position = Vector3.LerpUnclamped(start, endValue, t)
                + Vector3.up * jumpPower * Mathf.Abs(Mathf.Sin(t * numJumps * Mathf.PI)), duration).SetEase(Ease.Linear);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            float start = target.GetFloat(property);
            return new Tweener(t => target.SetFloat(property, start + (endValue - start) * t), duration);
        }
    }

    /// <summary>Steps the live tweens in the player loop; made on the first tween, kept across scene loads.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        readonly List<Tween> m_Tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenComponent>();
            }
            s_Instance.m_Tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in m_Tweens.ToArray())
                if (!tween.Step(tween.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime))
                    m_Tweens.Remove(tween);
        }
    }

    /// <summary>DOTween Pro's inspector-set animation: here a tween of its own 0..1 position over duration.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        public float position;
        Tween m_Tween;

        public void DOPlayForward()
        {
            Play(false);
        }

        public void DOPlayBackwards()
        {
            Play(true);
        }

        public void DORewind()
        {
            if (m_Tween != null)
                m_Tween.Kill();
            position = 0;
        }

        void Play(bool backwards)
        {
            if (m_Tween != null)
                m_Tween.Kill();
            m_Tween = new Tweener(t => position = t, duration).SetEase(Ease.Linear);
            m_Tween.backwards = backwards;
            m_Tween.elapsed = position * duration;
        }
    }
}
