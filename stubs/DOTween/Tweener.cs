// Stand-in for DOTween's tween (DG.Tweening). Not the vendor's code: a plain stand-in written from the scripts'
// calls. Tweens are played by a hidden runner object, "[DOTween]", on scaled game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InQuart,
        InBack,
        Flash
    }

    public class Tweener
    {
        private const float DefaultOvershoot = 1.70158f;

        internal readonly UnityEngine.Object m_target;
        private readonly float m_duration;
        private readonly Func<Action<float>> m_begin; // reads the start value, returns the setter for an eased 0..1
        private Action<float> m_apply;
        private float m_elapsed;
        private int m_loops = 1;
        private int m_loopsDone;
        private Ease m_ease = Ease.OutQuad;
        private float m_overshoot = DefaultOvershoot;
        private TweenCallback m_onComplete;
        internal bool m_killed;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            m_target = target;
            m_duration = duration;
            m_begin = begin;
            TweenRunner.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            return SetEase(ease, DefaultOvershoot);
        }

        public Tweener SetEase(Ease ease, float overshootOrAmplitude)
        {
            m_ease = ease;
            m_overshoot = overshootOrAmplitude;
            return this;
        }

        public Tweener SetLoops(int loops)
        {
            m_loops = loops;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            m_onComplete = action;
            return this;
        }

        /// <summary>Advances the tween; returns true once it is done (completed, killed or its target gone).</summary>
        internal bool Advance(float deltaTime)
        {
            if (m_killed || m_target == null)
                return true;
            if (m_apply == null)
                m_apply = m_begin();
            m_elapsed += deltaTime;
            if (m_duration <= 0)
            {
                m_loopsDone = m_loops;
            }
            else
            {
                while (m_elapsed >= m_duration && m_loopsDone != m_loops)
                {
                    m_elapsed -= m_duration;
                    m_loopsDone++;
                }
            }
            if (m_loopsDone == m_loops)
            {
                // Completion always sets the eased value to 1, so a Flash tween with an even flash
                // count ends on its end value here, while DOTween ends such a tween on its start
                // value.
                m_apply(1);
                m_killed = true;
                if (m_onComplete != null)
                    m_onComplete();
                return true;
            }
            m_apply(Evaluate(m_elapsed / m_duration));
            return false;
        }

        private float Evaluate(float t)
        {
            switch (m_ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.InBack:
                    return t * t * ((m_overshoot + 1) * t - m_overshoot);
                case Ease.Flash:
                {
                    // n flashes: up to the end value and back, the last one stays at the end value.
                    int flashes = Math.Max(1, (int)Math.Round(m_overshoot));
                    float p = t * (flashes - 0.5f);
                    return 1 - Math.Abs(2 * (p - (float)Math.Floor(p)) - 1);
                }
                default:
                    return -t * (t - 2);
            }
        }
    }

    /// <summary>Hidden object that plays every live tween in its Update.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner s_runner;
        private static readonly List<Tweener> s_tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<TweenRunner>();
            }
            s_tweens.Add(tween);
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tweener tween in s_tweens)
            {
                if (!tween.m_killed && ReferenceEquals(tween.m_target, target))
                {
                    tween.m_killed = true;
                    count++;
                }
            }
            return count;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tweener tween in s_tweens.ToArray())
            {
                if (tween.Advance(deltaTime))
                    s_tweens.Remove(tween);
            }
        }
    }
}
