/*
 * Shows a timed input prompt: after an appear delay it starts a Timer and pops in, begins
 * shrinking once the timer passes FadeAwayAt, and ends when the timer completes. Set and SetSounds
 * configure an instance, then Start(delay, input, callback, posGetter) arms it. Pressing the input
 * while validable runs the callback and the success effects, while pressing it too early plays the
 * fail effects. The Timer comes in through Init, which needs to run before the Unity Start because
 * hide stops it.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace TorsaRen
{
    public class Prompt : SGBehaviour
    {
        [SerializeField]
        private string alertText;

        [SerializeField]
        private bool useInputAsText;

        /// <summary>
        /// Static, so it is shared by every Prompt along with Running: any instance's stop clears
        /// it for all.
        /// </summary>
        private static bool validable;

        private PositionGetter posGetter;
        private SpriteRenderer sprite;
        private string soundFail = string.Empty;
        private string soundSucces = string.Empty;

        private float duration;
        private System.Action actionCallback;
        private Text inputText;
        private Color inputColorBase = Color.black;
        private string input;
        private Timer timer;
        private float counterAppear;
        private bool startedDisappear;

        public static bool Running { get; set; }

        public float FadeAwayAt { get; set; }

        /// <summary>
        /// OnSucess fires on a valid press, OnFail on an early one, and OnEnd when the timer
        /// completes.
        /// </summary>
        public event System.Action OnEnd;
        public event System.Action OnFail;
        public event System.Action OnSucess;

        [Inject]
        public void Init(Timer timer)
        {
            this.timer = timer;
            timer.Set(transform, 0f, SGDrawer.Priority.Overlay);
        }

        protected override void Start()
        {
            base.Start();

            // The true argument also finds inactive children.
            sprite = gameObject.GetComponentInChildren<SpriteRenderer>(true);
            inputText = gameObject.GetComponentInChildren<Text>(true);
            hide();
            Display.Set(null, default(Vector3), default(Vector3), -999.9f);
        }

        private void appear()
        {
            resetAnim();

            transform.localScale = Vector3.one * 0.1f;
            transform.DOScale(Display.ScaleOrigin, 0.32f).SetEase(Ease.OutElastic);
        }

        private void disappearAfterFail()
        {
            DOTween.Kill(sprite);
            DOTween.Kill(transform);
            // Shrinks to near zero in 0.07 seconds, then stop runs.
            transform.DOScale(0.01f, 0.07f).OnComplete(stop);
        }

        private void end()
        {
            hide();
            if (OnEnd != null)
            {
                OnEnd();
            }
        }

        private void hide()
        {
            stop();
            sprite.color = SGColors.Alpha0;
            inputText.text = string.Empty;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            timer.OnComplete -= end;
        }

        private void resetAnim()
        {
            DOTween.Kill(sprite);
            DOTween.Kill(transform);
            Display.ResetScale();
            EffectHelper.SetMaterialColor(sprite.material, Color.white, 0f);
            sprite.color = Color.white;

            inputText.color = inputColorBase;
            inputText.text = useInputAsText ? SGInput.GetInputName(input, true, 0) : alertText;
            // Any text over two characters shows as !, so an input name like Enter becomes ! while
            // A stays A.
            inputText.text = inputText.text.Length > 2 ? "!" : inputText.text;

            // posGetter is only set by the public Start, so that must be called before resetAnim
            // runs.
            transform.position = posGetter();
        }

        public Prompt Set(Transform parent, float duration, float fadeAwayAt = 0.75f)
        {
            transform.SetParent(parent);
            this.duration = duration;
            this.FadeAwayAt = fadeAwayAt;
            // end is unsubscribed in OnDestroy; completing the timer hides the prompt and raises
            // OnEnd.
            timer.OnComplete += end;
            return this;
        }

        public Prompt SetSounds(string soundSucces = "", string soundFail = "")
        {
            this.soundFail = soundFail;
            this.soundSucces = soundSucces;
            return this;
        }

        public void Start(float delayAppear, string input, Action actionCallback, PositionGetter posGetter)
        {
            this.actionCallback = actionCallback;
            this.input = input;
            this.posGetter = posGetter;
            counterAppear = delayAppear;
            timer.Interval = duration;
            this.startedDisappear = false;
            validable = false;
            enabled = true;
            Running = true;
        }

        private void stop()
        {
            timer.Stop();
            validable = false;
            enabled = false;
            Running = false;
        }

        public delegate Vector3 PositionGetter();

        private void Update()
        {
            // Pressing the input during this countdown finds validable false, unless another
            // Prompt set it, and takes the fail path.
            if (counterAppear > 0)
            {
                counterAppear -= 1 * SGTime.SmoothScaled;
            }
            else
            {
                // The timer runs once per Start; when it completes, end stops this component, so
                // the timer is not started again.
                if (!timer.Running)
                {
                    validable = true;
                    timer.start();
                    appear();
                }
            }

            if (timer.Progress > FadeAwayAt && !startedDisappear)
            {
                startedDisappear = true;
                DOTween.Kill(sprite);
                DOTween.Kill(transform);
                // Shrinks over the time that Interval minus Counter leaves, with Interval set to
                // duration in Start.
                transform.DOScale(0.01f, timer.Interval - timer.Counter);
            }

            if (SGInput.GetDown(input))
            {
                if (validable)
                {
                    // The callback runs first; stop then clears validable and disables Update, so
                    // one press counts only once.
                    actionCallback();
                    stop();

                    if (soundSucces != string.Empty)
                    {
                        Sfx.Play(soundSucces);
                    }
                    if (OnSucess != null)
                    {
                        OnSucess();
                    }
                    float time = 0.15f;
                    DOTween.Kill(transform);
                    Display.ResetScale();
                    transform.DOScale(Display.ScaleOrigin * 1.2f, time).SetEase(Ease.OutExpo);
                    sprite.DOColor(SGColors.Alpha0, time);
                    // The flash calls stop again when it finishes; the tweens keep running even
                    // though Update is disabled.
                    EffectHelper.Flash(sprite.material, Color.white, 1f, 0f, time / 2f, Ease.OutExpo, stop);

                    inputText.color = inputColorBase;
                    inputText.DOColor(SGColors.Alpha0, time);
                }
                else
                {
                    stop();
                    if (soundFail != string.Empty)
                    {
                        Sfx.Play(soundFail);
                    }
                    if (OnFail != null)
                    {
                        OnFail();
                    }
                    // resetAnim restores the colours, text and position before the shake and red
                    // flash, which then hands over to disappearAfterFail to shrink and stop.
                    resetAnim();
                    float time = 0.3f;
                    transform.DOPunchPosition(Vector3.right * 0.3f * Maths.RandSign, time, 40, 1);
                    EffectHelper.Flash(sprite.material, Color.red, 1f, 0f, time, Ease.InExpo, disappearAfterFail);

                    inputText.color = inputColorBase;
                    inputText.DOColor(Color.red, time).From();
                }
            }
        }
    }
}
