// Stand-in for the DOTween tween library (DG.Tweening): tweens and sequences that move their
// transforms frame by frame with scaled time. Written from the game's calls, not the library's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public static class DOTween
    {
        static readonly List<Tween> Playing = new List<Tween>();

        class Settings : IDOTweenInit
        {
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
            {
                // Both capacities are ignored in this stub, unlike DOTween, which uses them to
                // size its tween pools.
                return this;
            }
        }

        public static IDOTweenInit Init()
        {
            return new Settings();
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            Playing.Add(tween);
            return tween;
        }

        internal static void Stop(Tween tween)
        {
            Playing.Remove(tween);
        }

        internal static void Clear()
        {
            Playing.Clear();
        }

        /// <summary>Moves every playing tween on; one that reaches its end completes and stops.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in Playing.ToArray())
            {
                tween.elapsed += deltaTime;
                tween.Goto(tween.elapsed);
                if (tween.elapsed >= tween.duration)
                {
                    Playing.Remove(tween);
                    tween.Complete();
                }
            }
        }
    }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal float start;

        internal abstract void Goto(float time);

        internal virtual void Complete()
        {
        }
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Func<Vector3, float, Vector3> at;
        Vector3 from;
        bool begun;

        internal Tweener(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
        {
            this.target = target;
            this.duration = duration;
            this.get = get;
            this.set = set;
            this.at = at;
        }

        /// <summary>Sets the value for a time since the tween began; the start value is read then.</summary>
        internal override void Goto(float time)
        {
            if (!target || time < 0)
            {
                return;
            }
            if (!begun)
            {
                begun = true;
                from = get();
            }
            set(at(from, duration > 0 ? Math.Min(1, time / duration) : 1));
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        float lastStart;
        Action onComplete;

        public Sequence Append(Tween tween)
        {
            return Insert(tween, duration);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(tween, lastStart);
        }

        Sequence Insert(Tween tween, float at)
        {
            DOTween.Stop(tween);
            tween.start = lastStart = at;
            duration = Math.Max(duration, at + tween.duration);
            tweens.Add(tween);
            return this;
        }

        public Sequence OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (Tween tween in tweens)
            {
                tween.Goto(time - tween.start);
            }
        }

        internal override void Complete()
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () => target.position, v => target.position = v, Towards(endValue)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () => target.localScale, v => target.localScale = v, Towards(endValue)));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, Towards(endValue)));
        }

        static Func<Vector3, float, Vector3> Towards(Vector3 endValue)
        {
            // Moves in a straight line in this stub, unlike DOTween, whose tweens ease with
            // OutQuad unless told otherwise.
            return (from, t) => from + (endValue - from) * t;
        }

        /// <summary>Out by the punch and back to where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // Vibrato and elasticity are ignored in this stub, which swings once out along the
            // punch and back on a sine arc, unlike DOTween, where they set how much the punch
            // vibrates and how far it springs back.
            return DOTween.Play(new Tweener(target, duration, () => target.localScale, v => target.localScale = v, (from, t) => from + punch * (float)Math.Sin(Math.PI * t)));
        }
    }
}
