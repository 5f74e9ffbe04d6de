// Stand-in for DOTween (Demigiant, DG.Tweening; not on NuGet): a small working replacement with the
// members the game calls. Tweens advance once per frame on UnityEngine.Host.Ticked, by
// Time.deltaTime, or by Time.unscaledDeltaTime after SetUpdate(true). A tween reads its start
// value when it starts (after its delay), eases to the end value over its duration, loops, then
// calls OnComplete and is gone. A killed tween stops silently; a tween whose target Unity object
// was destroyed is killed quietly, as in DOTween's safe mode.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        OutBounce,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum RotateMode
    {
        /// Shortest way, never more than 180 degrees per axis.
        Fast,
        /// From the current angles to the given ones, however far (0 to 360 is a full turn).
        FastBeyond360,
        /// Adds the given angles to the current local rotation.
        LocalAxisAdd,
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;   // DOTween's default ease
        internal bool isIndependentUpdate;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;   // DOVirtual.DelayedCall's callback

        internal bool active = true;
        internal bool playing = true;
        internal bool started;

        private readonly Func<Action<float>> _startup;   // reads the start value, gives the setter
        private Action<float> _apply;                   // sets the value at an eased position
        // Seconds in double, so a run of float frame times adds up to the duration (with a
        // microsecond of slack).
        private const double Slack = 1e-6;
        private double _delayElapsed;
        private double _elapsed;

        internal Tween(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
            TweenManager.Add(this);
        }

        /// Stops the tween; with complete = true it first jumps to its end and calls OnComplete.
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Start();
                Finish();
            }
            active = false;
        }

        internal bool TargetDestroyed()
        {
            // Unity's == says a destroyed object equals null.
            var unityObject = target as UnityEngine.Object;
            return unityObject is not null && unityObject == null;
        }

        internal void Update(float deltaTime)
        {
            if (!active || !playing)
            {
                return;
            }
            if (TargetDestroyed())
            {
                active = false;
                return;
            }
            if (!started)
            {
                _delayElapsed += deltaTime;
                if (_delayElapsed < delay - Slack)
                {
                    return;
                }
                deltaTime = (float)Math.Max(0.0, _delayElapsed - delay);
                Start();
                if (!active || !playing)
                {
                    return;
                }
            }
            _elapsed += deltaTime;
            if (loops != -1 && _elapsed >= (double)duration * loops - Slack)
            {
                Finish();
                return;
            }
            if (duration <= 0f)
            {
                Apply(1f);
                return;
            }
            int loop = (int)(_elapsed / duration);
            float position = (float)((_elapsed - (double)loop * duration) / duration);
            // A Yoyo loop of odd index runs the same eased path backwards.
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = 1f - position;
            }
            Apply(Evaluate(ease, position));
        }

        private void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            if (_startup != null)
            {
                _apply = _startup();
            }
            Call(onStart);
        }

        private void Finish()
        {
            // The last loop of a Yoyo with an even count ends back at the start value.
            bool backwards = loopType == LoopType.Yoyo && loops != -1 && loops % 2 == 0;
            Apply(backwards ? 0f : 1f);
            active = false;
            Call(onStepComplete);
            Call(onComplete);
        }

        private void Apply(float easedPosition)
        {
            if (_apply != null)
            {
                _apply(easedPosition);
            }
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // Like DOTween's safe mode: logged (and recorded in Host.Exceptions), the tween goes on.
                Engine.Report(e);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                {
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                }
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return -t * (t - 2f);   // OutQuad
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> startup)
            : base(target, duration, startup)
        {
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager()
        {
            Host.Ticked += Tick;
        }

        internal static void Add(Tween tween)
        {
            Tweens.Add(tween);
        }

        private static void Tick()
        {
            float deltaTime = Time.deltaTime;
            float unscaledDeltaTime = Time.unscaledDeltaTime;
            // Tweens created during this tick (in a callback) start on the next one.
            int count = Tweens.Count;
            for (int i = 0; i < count; i++)
            {
                var tween = Tweens[i];
                try
                {
                    tween.Update(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a tween whose setter fails is killed.
                    tween.active = false;
                    Engine.Report(e);
                }
            }
            Tweens.RemoveAll(t => !t.active);
        }

        /// all: every tween; else the tweens of target (none for a null target).
        internal static int Kill(object target, bool all, bool complete)
        {
            int killed = 0;
            if (target == null && !all)
            {
                return 0;
            }
            foreach (var tween in Tweens.ToArray())
            {
                if (tween.active && (all || ReferenceEquals(tween.target, target)))
                {
                    tween.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }
    }

    public static class DOTween
    {
        /// Kills every tween (for a host or test starting over; Host.Reset leaves tweens alone).
        public static int KillAll(bool complete = false)
        {
            return TweenManager.Kill(null, true, complete);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            });
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                int start = getter();
                return p => setter((int)Math.Round(start + (endValue - start) * p));
            });
        }
    }

    public static class DOVirtual
    {
        /// Calls back after the delay; by default on unscaled time, as in DOTween.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var tween = new Tweener(null, delay, null);
            tween.isIndependentUpdate = ignoreTimeScale;
            tween.onStepComplete = callback;
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// loops = -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// true: the tween runs on unscaled time, ignoring Time.timeScale.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static readonly System.Random ShakeRandom = new System.Random(1);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, -1);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, new Vector3(0f, endValue, 0f), duration, 1);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, -1);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue, 0f), duration, 1);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, -1);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, new Vector3(0f, endValue, 0f), duration, 1);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles;
                Vector3 end = endValue;
                if (mode == RotateMode.LocalAxisAdd)
                {
                    // Angles added to the start angles: the same as a local-axis turn for the
                    // single-axis (z) turns the game makes.
                    end = new Vector3(start.x + endValue.x, start.y + endValue.y, start.z + endValue.z);
                }
                else if (mode == RotateMode.Fast)
                {
                    end = new Vector3(start.x + DeltaAngle(start.x, endValue.x),
                        start.y + DeltaAngle(start.y, endValue.y), start.z + DeltaAngle(start.z, endValue.z));
                }
                return p => target.localEulerAngles = Lerp(start, end, p);
            });
        }

        /// Shakes the local position in x and y with a strength that fades out, vibrato shakes a
        /// second, and ends where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            var tween = new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                int steps = Math.Max(2, (int)(vibrato * duration));
                var offsets = new Vector3[steps + 1];
                offsets[0] = new Vector3(0f, 0f, 0f);
                offsets[steps] = new Vector3(0f, 0f, 0f);
                for (int i = 1; i < steps; i++)
                {
                    float size = strength * (1f - (float)i / steps);
                    double angle = ShakeRandom.NextDouble() * Math.PI * 2.0;
                    offsets[i] = new Vector3((float)Math.Cos(angle) * size, (float)Math.Sin(angle) * size, 0f);
                }
                return p =>
                {
                    float step = Math.Min(Math.Max(p, 0f), 1f) * steps;
                    int i = Math.Min((int)step, steps - 1);
                    Vector3 offset = Lerp(offsets[i], offsets[i + 1], step - i);
                    target.localPosition = new Vector3(start.x + offset.x, start.y + offset.y, start.z);
                };
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.color.a;
                return p =>
                {
                    Color color = target.color;
                    color.a = start + (endValue - start) * p;
                    target.color = color;
                };
            });
        }

        /// Kills every tween of this target; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, false, complete);
        }

        /// axis -1 tweens the whole vector, 0 / 1 / 2 only x / y / z (the others are left as they are).
        private static Tweener Vector(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration, int axis)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = getter();
                return p =>
                {
                    if (axis < 0)
                    {
                        setter(Lerp(start, endValue, p));
                        return;
                    }
                    Vector3 value = getter();
                    if (axis == 0)
                    {
                        value.x = start.x + (endValue.x - start.x) * p;
                    }
                    else if (axis == 1)
                    {
                        value.y = start.y + (endValue.y - start.y) * p;
                    }
                    else
                    {
                        value.z = start.z + (endValue.z - start.z) * p;
                    }
                    setter(value);
                };
            });
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        private static float DeltaAngle(float current, float target)
        {
            float delta = (target - current) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
