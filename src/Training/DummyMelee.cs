/*
 * Training dummy that rises beside its parent, then falls back and deactivates unless it is struck
 * first. TryHit accepts one hit per spawn while the dummy's y is inside a band. A narrower lower
 * band counts as a head hit: the dummy snaps to that band's middle and gets a stronger pulse. A
 * static flag shared by every dummy keeps two trainer dummies from spawning in a row.
 */
using TorsaRen;
using Assets.SGBasicIAPSystem;
using UnityEngine;
using DG.Tweening;

namespace Training
{
    public class DummyMelee : SGBehaviour
    {
        private static bool LastWasTrainer;
        private const float TrainerChance = 0.12f;

        private SGAnimation anim;
        private bool hasBeenHit;
        public bool StarHit
        {
            get { return LimitStarY.Include(transform.position.y); }
        }
        public bool Left { get; private set; }
        public bool IsTrainer { get; private set; }

        private readonly Couple LimitHitY = new Couple(-8.2f, -5.78f);
        private readonly Couple LimitStarY = new Couple(-8.2f, -7.2f);
        private readonly Couple Pos = new Couple(-10, -6);

        protected override void Awake()
        {
            base.Awake();

            anim = GetComponent<SGAnimation>();
            anim.SetFromComponent(string.Empty, string.Empty, null, null);
            anim.SetMixAllTo(0f, "getHitMeleeHead", -1);
            anim.SetMixAllTo(0f, "getHitMeleeBody", -1);
            anim.SetMixAllTo(0f, "spawn", -1);

            // The dummy stays hidden until Spawn activates it.
            deactivate();
        }

        private void deactivate()
        {
            gameObject.SetActive(false);
        }

        public bool TryHit()
        {
            if (!hasBeenHit && LimitHitY.Include(transform.position.y))
            {
                // Stops the running yoyo tween before the hit animation and new fall tween start.
                transform.DOKill();

                hasBeenHit = true;

                bool star = StarHit;
                // One string picks both the pulsed slot and the animation, e.g. "getHitMeleeHead".
                string skin = star ? "Head" : "Body";

                if (star) transform.SetY(LimitStarY.Middle);

                anim.PulseSlot(skin, Color.white, star ? 1 : 0.7f, 0.4f);
                anim.Play("getHitMelee"+skin, false);


                transform.
                DOLocalMoveY(Pos.Min, 0.2f).
                SetDelay(0.2f).
                SetEase(Ease.InExpo).
                OnComplete(deactivate);

                return true;
            }

            return false;
        }

        public void Set(Transform parent, bool left)
        {
            this.Left = left;
            transform.parent = parent;
            // The x offset is +2.66 when left is true and -2.66 otherwise.
            Display.Set(parent, new Vector3(-2.66f * (left ? -1 : 1), Pos.Min));
        }
        public void Spawn(float difficulty)
        {
            hasBeenHit = false;
            gameObject.SetActive(true);
            // If the previous spawn anywhere was a trainer, this one never is; otherwise the
            // chance is 12%.
            IsTrainer = !LastWasTrainer && Maths.Rand < TrainerChance;
            LastWasTrainer = IsTrainer;
            anim.CancelFill();
            anim.CancelPulse();
            anim.FlipX = Left;

            if (IsTrainer)
                anim.FillAllSlots(Color.red, 0.75f);


            // The duration shrinks with difficulty: 0 gives 0.5 s per leg, 1 gives 0.3 s. Two yoyo
            // loops go out and back, then deactivate.
            transform.
            DOLocalMoveY(Pos.Max, 0.5f - 0.2f*difficulty).
            SetLoops(2, LoopType.Yoyo).
            SetEase(Ease.OutCubic).
            OnComplete(deactivate);
        }

    }
}
