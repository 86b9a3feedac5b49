// Replacement for DOTween's tween engine: Tween, Tweener, Sequence, eases, settings and control extensions, DOTween, DOVirtual and the frame driver.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct StringOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Linear interpolation and addition for the value types tweens move.</summary>
    static class Ops<T>
    {
        internal static readonly Func<T, T, float, T> Lerp;
        internal static readonly Func<T, T, T> Add;
        static Ops()
        {
            object l, a;
            if (typeof(T) == typeof(float)) { l = (Func<float, float, float, float>)((x, y, t) => x + (y - x) * t); a = (Func<float, float, float>)((x, y) => x + y); }
            else if (typeof(T) == typeof(Vector2)) { l = (Func<Vector2, Vector2, float, Vector2>)((x, y, t) => x + (y - x) * t); a = (Func<Vector2, Vector2, Vector2>)((x, y) => x + y); }
            else if (typeof(T) == typeof(Vector3)) { l = (Func<Vector3, Vector3, float, Vector3>)((x, y, t) => x + (y - x) * t); a = (Func<Vector3, Vector3, Vector3>)((x, y) => x + y); }
            else if (typeof(T) == typeof(Color)) { l = (Func<Color, Color, float, Color>)((x, y, t) => x + (y - x) * t); a = (Func<Color, Color, Color>)((x, y) => x + y); }
            else { l = (Func<string, string, float, string>)((x, y, t) => y.Substring(0, Mathf.Clamp(Mathf.RoundToInt(y.Length * t), 0, y.Length))); a = (Func<string, string, string>)((x, y) => x + y); }
            Lerp = (Func<T, T, float, T>)l; Add = (Func<T, T, T>)a;
        }
    }

    /// <summary>A tween of a value read and written through a getter and a setter.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        internal Func<T2, float, T2> custom; // punch/shake: the value from the start value and the eased time
        internal Func<T2, T2, T2> fixEnd;    // shortest rotation: end moved near start
        bool fromDone;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        { this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; }

        T2 Get() => (T2)(object)getter();
        void Set(T2 v) => setter((T1)(object)v);

        protected override void Startup()
        {
            if (fromDone) return;
            startValue = Get();
            if (relative) endValue = Ops<T2>.Add(startValue, endValue);
            if (fixEnd != null) endValue = fixEnd(startValue, endValue);
        }

        internal override void DoFrom()
        {
            T2 cur = Get();
            startValue = relative ? Ops<T2>.Add(cur, endValue) : endValue;
            endValue = cur;
            if (fixEnd != null) startValue = fixEnd(endValue, startValue);
            fromDone = true;
            Set(startValue);
        }

        internal override void RelativeAfterFrom()
        {
            if (!fromDone) return;
            startValue = Ops<T2>.Add(endValue, startValue);
            Set(startValue);
        }

        protected override void Apply(int loop, float local)
        {
            float e = Eased(loop, local);
            Set(custom != null ? custom(startValue, e) : Ops<T2>.Lerp(startValue, endValue, e));
        }
    }

    /// <summary>The hidden behaviour that advances every tween each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// The stub advances tweens only from Update, using the frame's scaled and unscaled delta
        /// times; DOTween also offers late, fixed and manual update types, and none of these can be
        /// chosen here.
        /// </summary>
        void Update() => DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only part of DOTween's Ease set is defined here: InOutExpo, InElastic, InOutElastic,
    /// InBounce, InOutBounce, Flash, InFlash and InOutFlash are absent. OutFlash follows a fixed
    /// curve in this stub, with no overshoot or period to tune it, unlike DOTween's flash eases.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InExpo, OutExpo, InCirc, OutCirc, InOutCirc, OutElastic,
        InBack, OutBack, InOutBack, OutBounce, OutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    /// <summary>Anything that plays over time: a tweener or a sequence.</summary>
    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration, pos, seqStart;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool relative, unscaled, active = true, playing = true, started, completed, sequenced;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal float Full => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        protected virtual void Startup() { }
        protected abstract void Apply(int loop, float local);
        internal virtual void DoFrom() { }
        internal virtual void RelativeAfterFrom() { }

        /// <summary>Moves to position p (delay included), firing start, update and complete.</summary>
        internal void Goto(float p)
        {
            pos = p = Math.Min(p, Full);
            if (p < delay && !started) return;
            if (!started) { started = true; Startup(); Call(onStart); if (!active) return; }
            float t = Math.Max(p - delay, 0f);
            int loop = duration > 0 ? (int)(t / duration) : Math.Max(loops, 1);
            if (loops >= 0 && loop >= loops) loop = loops - 1;
            Apply(loop, t - loop * duration);
            Call(onUpdate);
            if (p >= Full && !completed && active)
            {
                completed = true;
                Call(onComplete);
                if (!sequenced) DoKill();
            }
        }

        /// <summary>Eased 0..1 time of a loop (yoyo loops run backward; incremental ones add a whole step each).</summary>
        internal float Eased(int loop, float local)
        {
            float x = duration > 0 ? local / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) x = 1f - x;
            x = curve != null ? curve.Evaluate(x) : x >= 1f ? 1f : EaseValue(ease, x);
            return loopType == LoopType.Incremental ? x + loop : x;
        }

        static float EaseValue(Ease e, float x)
        {
            const float s = 1.70158f, pi = Mathf.PI;
            float y = 1f - x;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - Mathf.Cos(x * pi / 2f);
                case Ease.OutSine: return Mathf.Sin(x * pi / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(pi * x) - 1f) / 2f;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * y * y;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f - y * y * y;
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f - 4f * y * y * y;
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: return 1f - y * y * y * y;
                case Ease.InOutQuart: return x < 0.5f ? 8f * x * x * x * x : 1f - 8f * y * y * y * y;
                case Ease.InExpo: return x <= 0f ? 0f : Mathf.Pow(2f, 10f * x - 10f);
                case Ease.OutExpo: return 1f - Mathf.Pow(2f, -10f * x);
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - x * x);
                case Ease.OutCirc: return Mathf.Sqrt(1f - y * y);
                case Ease.InOutCirc: return x < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * x * x)) / 2f : (Mathf.Sqrt(1f - 4f * y * y) + 1f) / 2f;
                case Ease.OutElastic: return x <= 0f ? 0f : Mathf.Pow(2f, -10f * x) * Mathf.Sin((x * 10f - 0.75f) * 2f * pi / 3f) + 1f;
                case Ease.InBack: return (s + 1f) * x * x * x - s * x * x;
                case Ease.OutBack: return 1f - (s + 1f) * y * y * y + s * y * y;
                case Ease.InOutBack:
                    const float c = s * 1.525f;
                    return x < 0.5f ? 2f * x * x * ((c + 1f) * 2f * x - c) : 1f - 2f * y * y * ((c + 1f) * 2f * y - c);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1f / d) return n * x * x;
                    if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
                    x -= 2.625f / d; return n * x * x + 0.984375f;
                case Ease.OutFlash: return 1f - y * Mathf.Abs(Mathf.Cos(x * s * pi)); // flashes that settle on the end
                default: return 1f - y * y; // OutQuad, DOTween's default
            }
        }

        internal virtual void DoKill() { active = false; }
        internal void DoComplete() { if (loops >= 0) Goto(Full); }
        internal static void Call(TweenCallback cb)
        {
            try { cb?.Invoke(); }
            catch (Exception e) { Debug.LogWarning("A tween callback failed and was skipped: " + e); }
        }
        /// <summary>Back to the start of the tween without callbacks (restart loops of sequences).</summary>
        internal virtual void Rewind() { if (started) Goto(0f); completed = false; }
    }

    public abstract class Tweener : Tween { }

    /// <summary>Tweens and callbacks laid out on a timeline.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        internal float last;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Add(float at, Tween t)
        {
            t.sequenced = true;
            t.seqStart = last = at;
            if (t.loops < 0) t.loops = 1;
            int i = items.Count;
            while (i > 0 && items[i - 1].seqStart > at) i--;
            items.Insert(i, t);
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        internal Sequence Shift(float by)
        {
            foreach (Tween t in items) t.seqStart += by;
            duration += by;
            last = 0f;
            return this;
        }

        internal static Tween Callback(TweenCallback cb) => new Sequence { onComplete = cb };

        protected override void Apply(int loop, float local)
        {
            if (loop != lastLoop && loopType == LoopType.Restart) for (int i = items.Count - 1; i >= 0; i--) items[i].Rewind();
            lastLoop = loop;
            float at = duration * Math.Min(Eased(loop, local) - (loopType == LoopType.Incremental ? loop : 0), 1f);
            foreach (Tween t in items.ToArray())
            {
                if (at >= t.seqStart) t.Goto(at - t.seqStart);
                else if (t.started && t.pos > 0f) t.Goto(0f);
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].Rewind();
            completed = false;
        }

        internal override void DoKill()
        {
            active = false;
            foreach (Tween t in items) t.DoKill();
        }
    }

    public static class DOTween
    {
        public static float timeScale = 1f;
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null) // first tween, or the engine was reset: tweens of the old world are dropped
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                runner = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
            return t;
        }

        /// <summary>Advances every running tween; tweens created meanwhile wait for the next step.</summary>
        internal static void Step(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequenced) continue;
                if (t.target is UnityEngine.Object o && o == null) t.active = false; // target destroyed: killed silently
                else if (t.playing)
                {
                    try { t.Goto(t.pos + (t.unscaled ? unscaledDt : dt) * timeScale); }
                    catch (Exception e) { t.DoKill(); Debug.LogWarning("A tween failed and was killed: " + e); } // as DOTween's safe mode
                }
            }
            tweens.RemoveAll(t => !t.active || t.sequenced);
        }

        internal static TweenerCore<T, T, O> Make<T, O>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration) where O : struct
            => Add(new TweenerCore<T, T, O>(getter, setter, end, duration) { target = target });

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, FloatOptions>(null, getter, setter, endValue, duration);
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Make<Vector2, VectorOptions>(null, getter, setter, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, VectorOptions>(null, getter, setter, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, ColorOptions>(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => Add(new Sequence());

        static int Each(object targetOrId, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && !t.sequenced && (targetOrId == null || Equals(targetOrId, t.id) || Equals(targetOrId, t.target))) { action(t); n++; }
            return n;
        }

        /// <summary>Kills the tweens with this id or target (after completing them if asked).</summary>
        public static int Kill(object targetOrId, bool complete = false)
            => targetOrId == null ? 0 : Each(targetOrId, t => t.Kill(complete));
        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));
        public static int Complete(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.DoComplete());
        public static bool IsTweening(object targetOrId) => targetOrId != null && Each(targetOrId, t => { }) > 0;
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after a delay (unscaled time by default, as DOTween).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).AppendCallback(callback).SetUpdate(ignoreTimeScale);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// No overload here takes the overshoot, amplitude or period arguments that DOTween's
        /// SetEase accepts for its back, elastic and flash eases, so those eases always use the
        /// fixed constants in EaseValue.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (isRelative && !t.relative) { t.relative = true; t.RelativeAfterFrom(); }
            return t;
        }
        /// <summary>Plays from the given value to the current one; the target jumps to the given value at once.</summary>
        public static T From<T>(this T t) where T : Tweener { t.DoFrom(); return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.last, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
        public static Sequence Prepend(this Sequence s, Tween t) => s.Shift(t.Full).Add(0f, t);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.duration, Sequence.Callback(callback));
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Add(atPosition, Sequence.Callback(callback));
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) => s.Shift(interval);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenced) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
        public static void Complete(this Tween t) { if (t != null && t.active && !t.sequenced) t.DoComplete(); }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
    }
}
