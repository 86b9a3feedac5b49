/*
 * Drives a real-time action button that holds a stack of charges, which a shared Timer refills one
 * at a time. Set fills the stack to its maximum, hides the button when it is locked and subscribes
 * to the timer. Each timer completion adds a charge and restarts the timer until the stack is
 * full. Update keeps the timer stopped and reset while the stack is full. Use spends a charge and
 * restarts the timer if it is idle.
 */
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
    public class ButtonActionInstant : SGButton
    {
        [SerializeField]
        private ParticleSystem particleUse;
        [SerializeField]
        private Image outlineUse;

        private int stackCurr;
        private bool unlocked;

        private Bar bar;
        private Text key, stackText;
        private Image icon;

        /// <summary>
        /// Both CanUse and CannotUse are false when the button is locked, so callers can tell
        /// "locked" apart from "out of charges".
        /// </summary>
        public bool CanUse
        {
            get
            {
                return unlocked && stackCurr > 0;
            }
        }

        public bool CannotUse
        {
            get
            {
                return unlocked && stackCurr <= 0;
            }
        }

        public Timer Timer { get; set; }

        private int stackMax;

        protected override void Awake()
        {
            base.Awake();
            ActiveSfx = false;
        }

        protected void onComplete()
        {
            // The ready particle plays only when the stack goes from empty to one charge.
            if (stackCurr == 0)
            {
                Particles.Play(ParticleId.SkillReady, transform.position);
            }

            stackCurr++;
            // The timer is restarted only while more charges are still missing. For example, with
            // a maximum of 3, going from 1 to 2 restarts it, but going from 2 to 3 does not.
            if (stackCurr < stackMax)
            {
                Timer.start();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Timer)
            {
                Timer.OnComplete -= onComplete;
            }
        }

        public void IncreaseStack(int value)
        {
            // Adds charges but never exceeds stackMax. For example, a maximum of 3, a current
            // stack of 2 and a value of 5 give 3.
            if (stackCurr + value <= stackMax)
            {
                stackCurr += value;
            }
            else
            {
                stackCurr = stackMax;
            }
        }

        public void Set(Timer timer, int stackMax, bool unlocked)
        {
            this.unlocked = unlocked;

            this.stackMax = stackMax;
            // The stack starts full, so the timer is stopped and reset on the first Update.
            stackCurr = stackMax;

            Timer = timer;

            gameObject.SetActive(unlocked);
            icon = gameObject.GetComponentNamed<Image>("Icon");
            bar = gameObject.GetComponentNamed<Bar>("Stack");
            stackText = gameObject.GetComponentNamed<Text>("StackValue");
            key = gameObject.GetComponentNamed<Text>("Key");
            key.text = SGInput.GetInputName(name);

            Timer.OnComplete += onComplete;
        }

        private void Update()
        {
            // The icon and labels turn grey only when the stack is exactly zero.
            icon.color = key.color = stackText.color = stackCurr == 0 ? SGColors.Grey : Color.white;
            stackText.text = stackCurr.Str();

            bar.Set(Timer.Counter, Timer.Interval, true);

            // A full stack has nothing left to refill, so the timer is kept stopped and at zero
            // each frame. This also leaves the bar empty.
            if (stackCurr >= stackMax)
            {
                Timer.Stop();
                Timer.Reset();
            }
        }

        public void Use(bool free = false)
        {
            // A free use plays all the same effects and can start the timer, but it does not spend
            // a charge.
            if (!free)
            {
                stackCurr--;
            }

            if (!Timer.Active)
            {
                Timer.start();
            }

            UIAnimation.ActionUse(this);

            particleUse.Play();
            outlineUse.color = Color.white;
            outlineUse.DOFade(0, 0.3f);
        }
    }
}
