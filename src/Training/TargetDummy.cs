/*
 * A straw dummy target whose visual feedback runs through its animation wrapper anim. A hit on its
 * CircleCollider2D counts as a star (head) hit, and any other hit counts as a body hit. Each hit
 * bursts hay particles, pulses and plays the matching head or body animation, then shrinks and
 * fades the dummy out after a 0.45 s delay. Spawn picks a random facing, a miss shakes the dummy
 * and tints it red, and Reset clears the tint and stops every running colour effect so a pooled
 * dummy starts clean.
 */
using UnityEngine;
using TorsaRen;
using DG.Tweening;
using Zenject;

namespace Training
{
    public class TargetDummy : TargetRange, IPoolable
    {
        public class Factory : Factory<TargetDummy> { }

        protected override void Awake()
        {
            base.Awake();

            anim.SetMixAllTo(0, "getHitHead");
            anim.SetMixAllTo(0, "getHitBody");
            anim.SetMixAllTo(0, "spawn");
        }

        protected override void displayHitFx(Vector3 pos)
        {
            // Star hits get a hay burst 1.4 times larger than body hits.
            Particles.Play(ParticleId.BurstHay, pos).SetScale(scale * (starHit ? 1.4f : 1f));

            // Any warning fill, fade or earlier pulse still running is cancelled so it cannot keep
            // acting on the slots during the hit pulse.
            anim.CancelFade();
            anim.CancelFill();
            anim.CancelPulse();

            string hitType = starHit ? "Head" : "Body";
            anim.PulseSlot(hitType, Color.white, starHit ? TargetData.PulseIntensity.Max : TargetData.PulseIntensity.Min, 0.65f);

            anim.Play("getHit" + hitType);
            transform.DOPunchRotation(new Vector3(0, 0, anim.Direction * 4), 0.3f, 10);
            // The shrink and the fade share the same 0.45 s delay and 0.2 s length, so the dummy
            // disappears in one motion after the punch rotation.
            transform.DOScale(Vector3.one * 0.005f, 0.2f).SetEase(Ease.InQuad).SetDelay(0.45f);
            anim.Fade(1, 0, 0.2f, Ease.InCubic, null, 0.45f);
        }

        protected override void displayMiss()
        {
            anim.transform.DOShakePosition(0.45f, 0.42f, 85, 90, false, true).SetUpdate(true);
            anim.SetAllSlotsColor(Color.red.SetAlpha(0.5f));
            anim.Fade(1, 0, 1.5f);
        }

        protected override void displaySpawn()
        {
            anim.Direction = Maths.RandSign;
            anim.Play("spawn");
            // From() tweens from 0.85×scale back to the current scale. The X value carries
            // anim.Direction so that a dummy facing -1 stays mirrored during the pop-in.
            transform.DOScaleX(0.85f * scale * anim.Direction, 0.5f).From().SetEase(Ease.OutBack);
            transform.DOScaleY(0.85f * scale, 0.5f).From().SetEase(Ease.OutBack);
            // The dummy starts tilted 20° toward its facing and springs upright over one second.
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 20 * anim.Direction));
            transform.DORotate(Vector3.zero, 1f).SetEase(Ease.OutElastic);
        }

        protected override void displayWarning()
        {
            anim.FillSmoothAllSlots(Color.red, 0.75f, 2.5f, Ease.InSine);
        }

        protected override bool getStarHit(Vector3 pArrowPos, Collider2D coll)
        {
            // Only the circle collider, the head, counts as a star; a null collider or any other
            // collider shape is a body hit.
            return coll != null && coll is CircleCollider2D;
        }

        public override Vector3 GetStarPos()
        {
            return transform.position + Vector3.up * 6.5f * scale;
        }

        public override IPoolable Reset()
        {
            base.Reset();

            anim.SetAllSlotsColor(Color.white);
            anim.CancelFill();
            anim.CancelPulse();
            anim.CancelFade();

            return this;
        }
    }
}
