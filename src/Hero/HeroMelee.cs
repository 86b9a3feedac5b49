/*
 * Turns attack keys into melee swings, parries and a short hitting window for deflecting
 * projectiles. A key pressed while the current animation cannot be cut is kept in keyBuffered. It
 * is replayed on the first frame cutting is allowed. No input is handled while "getHit" plays.
 * Each swing queues the idle animation and records HitDirection.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

namespace Hero
{
	public class HeroMelee : HeroTraining
	{
		private const float HeroHittingDurationRatio = 0.25f;

		private string keyBuffered;
		private string[] attackKeys = {"Right", "Left", "Up"};

		public Combat.Direction HitDirection { get; private set; }

		protected override void Start()
		{
			base.Start();

			hero.Anim.SetFromResources(name, "fighters", "Animation/Character/Soul/Soul_SkeletonData", transform);
		}

		public override void GetHit (bool withRotation = true, bool readAnimation = false)
		{
			base.GetHit (withRotation, readAnimation);
		}

		private void handleAttack(string key)
		{
			handleAttackX(key, "Right", !hero.Anim.FlipX, Combat.Direction.Front, "SwingShort" + 1);
			handleAttackX(key, "Left", hero.Anim.FlipX, Combat.Direction.Back, "SwingShort" + 2);
			handleAttackY(key);
		}

		private void handleAttackX(string key, string input, bool flip, Combat.Direction direction, string soundId)
		{
			if (key == input)
			{
				// flip holds when FlipX already matches this side (false for Right, true for
				// Left). Repeating a side during swing 1 or 2 therefore ends with swing 3: Right,
				// Right plays 1 then 3, while Right, Left plays 1 then 2 and flips.
				if ((hero.Anim.IsPlaying("trainAttackMelee1") || hero.Anim.IsPlaying("trainAttackMelee2")) && flip)
				{
					hero.Anim.Play("trainAttackMelee3", false).Queue(idleAnimId);
				}
				else
				{
					// Consecutive presses alternate swings 1 and 2, and from any other state the
					// sequence starts at 1.
					int i = hero.Anim.IsPlaying("trainAttackMelee1") ? 2 : 1;
					hero.Anim.Play("trainAttackMelee" + i, false).Queue(idleAnimId);
					hero.Anim.FlipX = direction == Combat.Direction.Back;
				}

				HitDirection = direction;
				Sfx.Play(soundId);
			}
		}

		private void handleAttackY(string key)
		{
			if (key == "Up")
			{
				// Up presses alternate swings 4 and 5 the same way.
				int i = hero.Anim.IsPlaying("trainAttackMelee4") ? 5 : 4;
				hero.Anim.Play("trainAttackMelee" + i, false).Queue(idleAnimId);
				HitDirection = Combat.Direction.Up;
				Sfx.Play("SwingShort" + 3);
			}
		}

		/// <summary>
		/// Only the first quarter of any trainAttackMelee animation counts as hitting, and
		/// onHitProj deflects projectiles only inside that window.
		/// </summary>
		public bool Hitting { get { return hero.Anim.IsPlayingType("trainAttackMelee") && hero.Anim.Progress < HeroHittingDurationRatio; } }

		private void OnEnable()
		{
			if (hero != null && hero.Anim != null)
			{
				idle();
			}
		
			// A key buffered before the component was disabled is dropped rather than replayed.
			keyBuffered = string.Empty;
		}

		private void onHitProj(Projectile proj)
		{
			if (Hitting)
			{
				proj.Collide(false, true);
			}
		}

		public void Parry()
		{
			int i;
			// The parry variant is the number at the end of the current animation id. If that
			// character is not a digit, TryParse leaves i at 0.
			int.TryParse(hero.Anim.CurrAnimID.GetLastChars(1), out i);
			hero.Anim.Play("trainAttackParry" + i, false).Queue(idleAnimId);
		}

		protected override void setSkin()
		{
			// The weapon attachment is left unchanged while the tutorial runs.
			if (!Tutorial.Running)
			{
				hero.Skin.SetAttachment("Weapon", hero.EquipState.GetBest("Sword").Attachment);
				hero.Skin.Apply(hero.Anim);
			}
		}

		protected override void setSkinBackToNormal()
		{
			hero.Skin.RevertAttachment("Weapon");
			hero.Skin.Apply(hero.Anim);
		}

		private void Update()
		{
			string key = SGInput.GetWhichIsDown(attackKeys);

			if (!hero.Anim.IsPlaying("getHit"))
			{
				if (key != string.Empty)
				{
					if (hero.Anim.CanBeCut)
					{
						handleAttack(key);
					}
					else
					{
						keyBuffered = key;
					}
				}
				else if (keyBuffered != string.Empty && hero.Anim.CanBeCut)
				{
					handleAttack(keyBuffered);
					keyBuffered = string.Empty;
				}
			}
		}
	}
}
