/*
 * An attacking trainer that appears beside its origin, plays a side or up attack, and fades out.
 * Available is false from appear until the fade finishes. The attack can be blocked only after 45%
 * of its animation, and only if HeroGotHit is unset. GetParried plays a block reaction with
 * effects and fades the trainer over the clip's second half.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
	public class TrainerMelee : Trainer
	{
		private const float OffsetXSide = 7f;
		private const float OffsetXUp   = 5.15f;

		private const float AnimProgressBlockable = 0.45f;

		public bool Available { get; private set; }

		public bool HeroGotHit { get; set; }

		private string AttackAnim { get { return AttackDirection == AtkDirection.Up ? "Up" : "Side"; } }

		public AtkDirection AttackDirection { get; private set; }

		public enum AtkDirection { Back, Up, Front }

		public bool CanGetBlocked { get { return !HeroGotHit && Anim.CurrAnimID.StartsWith("attackMelee") && Anim.Progress > AnimProgressBlockable; } }

		protected override void Start()
		{
			base.Start();
			Available = true;
			gameObject.SetActive(false);
		}

		private void appear()
		{
			Available = false;
			Anim.Fade(0f, 1f, 0.2f);

			gameObject.SetActive(true);
		}

		private void disappear(float duration)
		{
			Anim.Fade(1f, 0f, duration, Ease.Linear, deactivate);
		}

		private void deactivate()
		{
			Available = true;
			gameObject.SetActive(false);
		}

		public void Attack(int direction, float timeScale = 1f)		
		{
			HeroGotHit = false;
			// The int follows the enum order: 0 Back, 1 Up, 2 Front.
			AttackDirection = (AtkDirection)direction;

			appear();
			Anim.Play("attackMelee" + AttackAnim, false, () => disappear(0.2f), timeScale, true);

			// Back is always rtl, Up is rtl half the time, and Front never is. rtl places the
			// trainer at origin x minus the offset, for example x - 7 for a side attack or x -
			// 5.15 for Up.
			bool rtl = AttackDirection == AtkDirection.Back || (AttackDirection == AtkDirection.Up && Maths.FlipCoin);
			Anim.FlipX = !rtl;

			float offset = AttackDirection == AtkDirection.Up ? OffsetXUp : OffsetXSide;
			transform.SetX(Display.PosOrigin.x + (rtl ? -offset : offset));
		}

		public void GetParried()
		{
			Anim.Play("getBlock" + AttackAnim, false);
			// The fade starts halfway through the block clip and lasts the other half, so it ends
			// with the clip.
			DOVirtual.DelayedCall(Anim.CurrDuration * 0.5f, () => disappear(Anim.CurrDuration * 0.5f));

			Vector3 pos = Anim.BonePointPos;
			Anim.PulseSlot("Weapon", Color.white, 1f, 0.40f);
			Particles.Play(ParticleId.SparksHitFast, pos).transform.rotation = Quaternion.Euler(new Vector3(-90f, -270f, 0f));
			Particles.Play(ParticleId.Hit3, pos);

			Sfx.Play("HitMetal");
			Sfx.Play("HitMetal" + 2);
			Sfx.Play("ImpactNeat");
		}

		/// <summary>
		/// Unlike disappear, this hides the trainer at once with no fade.
		/// </summary>
		public void Stop()
		{
			Available = true;
			gameObject.SetActive(false);
		}
	}
}
