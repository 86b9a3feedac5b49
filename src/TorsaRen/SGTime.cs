/*
 * Time helpers built around Time.timeScale. The delta properties return 0 while
 * GlobalManager.GamePaused is set, and Scale reads and writes the engine time scale that the
 * slow-motion methods tween. SlowIn ramps toward a target under the id TweenId followed by 1,
 * SlowOut ramps back to 1 under TweenId followed by 2, and SlowMotion runs both with a hold
 * between. The ramps use independent update, since a tween on scaled time would slow down along
 * with the scale it drives.
 */
namespace TorsaRen
{
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using UnityEngine;

    public static class SGTime
    {
        public const float MaxFps = 200f;
        public const float MinFps = 30f;
        public const string TweenId = "TweenSmoothSlowMotion";

        public static float DeltaTime =>
            GlobalManager.GamePaused ? 0f : Time.deltaTime;

        public static float DeltaTimeWelvonia
        {
            get
            {
                // Clamps the frame time to the span set by MaxFps and MinFps, 0.005 to about
                // 0.0333 s, so a 0.1 s hitch counts as 0.0333 s.
                float a = Mathf.Max(0.005f, Mathf.Min(0.033333335f, Time.deltaTime));
                return !GlobalManager.GamePaused ? a : 0f;
            }
        }

        public static float Scale
        {
            get => 
                Time.timeScale;
            set => 
                Time.timeScale = value;
        }

        public static float SmoothScaled =>
            Scale * Time.smoothDeltaTime;

        public static void SlowIn(float timeScale, float duration, Ease ease = Ease.Linear, TweenCallback onComplete = null)
        {
            // Both ids are killed so a pending SlowOut or SlowMotion off ramp can't pull the scale
            // back to 1 midway.
            DOTween.Kill(TweenId + 1, false);
            DOTween.Kill(TweenId + 2, false);
            // The ramp starts from whatever scale is current, so a call during another ramp
            // continues from there.
            DOTween.To(() => Scale, delegate (float x) {
                Scale = x;
            }, timeScale, duration).SetEase<TweenerCore<float, float, FloatOptions>>(ease).SetUpdate<TweenerCore<float, float, FloatOptions>>(true).OnComplete<TweenerCore<float, float, FloatOptions>>(onComplete).SetId<TweenerCore<float, float, FloatOptions>>(TweenId + 1);
        }

        public static void SlowMotion(float timeScale, float duration, float smoothOnDuration = 0f, float smoothOffDuration = 0f, Ease easeOn = Ease.OutCubic, Ease easeOff = Ease.InCubic)
        {
            // This only logs. With on plus off at or above duration the off ramp starts before
            // the on ramp ends, so the ramps overlap.
            if ((smoothOnDuration + smoothOffDuration) >= duration)
            {
                Debug.Log("SlowMotion:: smooth duration should not be inferior or equal to slow motion duration");
            }
            // This path kills no running ramp and gives its reset call no id, so the Kill calls in
            // these methods do not cancel it; the reset waits in unscaled time.
            if (smoothOnDuration == 0f)
            {
                Scale = timeScale;
                DOVirtual.DelayedCall(duration, delegate {
                    Scale = 1f;
                }, true);
            }
            else
            {
                DOTween.Kill(TweenId + 1, false);
                DOTween.Kill(TweenId + 2, false);
                // Resets to normal speed so the on ramp always eases down from 1.
                Scale = 1f;
                DOTween.To(() => Scale, delegate (float x) {
                    Scale = x;
                }, timeScale, smoothOnDuration).SetEase<TweenerCore<float, float, FloatOptions>>(easeOn).SetUpdate<TweenerCore<float, float, FloatOptions>>(true).SetId<TweenerCore<float, float, FloatOptions>>(TweenId + 1);
                // The off ramp waits out the on ramp and the hold. For duration 2, on 0.5 and off
                // 0.5 it waits 1.5 s, so it finishes at 2 s.
                DOTween.To(() => Scale, delegate (float x) {
                    Scale = x;
                }, 1f, smoothOffDuration).SetEase<TweenerCore<float, float, FloatOptions>>(easeOff).SetUpdate<TweenerCore<float, float, FloatOptions>>(true).SetId<TweenerCore<float, float, FloatOptions>>(TweenId + 2).SetDelay<TweenerCore<float, float, FloatOptions>>(duration - smoothOffDuration);
            }
        }

        public static void SlowOut(float duration, Ease ease = Ease.Linear, TweenCallback onComplete = null)
        {
            // Kills both ramps so a still-running slow-in or off ramp doesn't fight the return to
            // 1.
            DOTween.Kill(TweenId + 1, false);
            DOTween.Kill(TweenId + 2, false);
            DOTween.To(() => Scale, delegate (float x) {
                Scale = x;
            }, 1f, duration).SetEase<TweenerCore<float, float, FloatOptions>>(ease).SetUpdate<TweenerCore<float, float, FloatOptions>>(true).OnComplete<TweenerCore<float, float, FloatOptions>>(onComplete).SetId<TweenerCore<float, float, FloatOptions>>(TweenId + 2);
        }
    }
}
