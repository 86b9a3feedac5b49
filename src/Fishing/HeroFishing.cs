using System;
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Fishing
{
	/// <summary>
	/// The hero at the lake, played with the "Fishing" input. Hold to load the cast and release to
	/// throw: the load (at least RatioLoadMin) sets how far the hook lands, up to the rod's depth.
	/// Once the hook is in the water MainFishing waits for a bite; holding reels an empty hook
	/// back. After BiteSuccess the fish fights: it pulls the hook away at its speed, holding reels
	/// it in with the rod's power along ReelPowerByTime (over the hold time), and reeling against a
	/// forcing fish raises the line's tension. The fish is landed when the hook reaches the shore,
	/// lost when the tension passes the rod's maximum or the hook goes past LoseX.
	/// </summary>
	public class HeroFishing : SGBehaviour
	{
		/// <summary>The hook; X is its distance from the shore.</summary>
		public class FishingHook
		{
			public event Action EnteredWater;
			/// <summary>(withCatch, catchLost)</summary>
			public event Action<bool, bool> ExitedWater;

			public float X { get; set; }
			public bool InWater { get; private set; }

			public void Enter()
			{
				InWater = true;
				if (EnteredWater != null) EnteredWater();
			}

			public void Exit(bool withCatch, bool catchLost)
			{
				InWater = false;
				X = 0;
				if (ExitedWater != null) ExitedWater(withCatch, catchLost);
			}
		}

		private const string InputId = "Fishing";
		private const float LoadDuration = 1f;

		public FishingHook Hook { get; } = new FishingHook();
		public AnimationCurve ReelPowerByTime { get; set; }

		private HeroBase hero;
		private RodDataStru rod;
		private int rodLevel;
		private Catch fish;
		private bool loading, casting;
		private float holdTime, tension;

		[Inject]
		private void Init(HeroBase hero)
		{
			this.hero = hero;
		}

		protected override void Start()
		{
			base.Start();
			transform.localPosition = FishingData.HeroPos;
			hero.Anim.SetFromResources(gameObject.name, "fighters", ResourcePath.SoulAnim, transform);
			hero.Skin.HideMeleeWeapon(hero.Anim);
			hero.Anim.Play("fishingIdleOff", true);
		}

		/// <summary>Rods go from 1 to 3; without one (0) the hero fishes with the first.</summary>
		public void SetRodLevel(int level)
		{
			rodLevel = Mathf.Clamp(level, 1, 3);
			rod = FishingData.GetRodData(rodLevel);
		}

		public void BitePrompt()
		{
			Sfx.Play("FishingBite");
			hero.Anim.Play("fishingIdleOn", true);
		}

		public void BiteSuccess(Catch c, int reactionLevel)
		{
			fish = c;
			tension = 0;
			holdTime = 0;
			fish.StartStruggle();
			hero.Anim.Play("fishingStruggle", true);
		}

		public void BiteFail()
		{
			Sfx.Play("FishingMiss");
		}

		private void cast()
		{
			loading = false;
			casting = true;
			Hook.X = FishingData.DepthPos[rod.MaxDepth] * Mathf.Max(FishingData.RatioLoadMin, Mathf.Clamp01(holdTime / LoadDuration));
			hero.Anim.Play("fishingThrow" + rodLevel);
			Sfx.Play("FishingThrow");
			DOVirtual.DelayedCall(0.4f, () =>
			{
				casting = false;
				hero.Anim.Play("fishingIdleOn", true);
				Hook.Enter();
			}, false);
		}

		private void exit(bool withCatch, bool catchLost)
		{
			if (fish != null)
			{
				fish.Stop();
				if (withCatch)
				{
					fish.transform.position = transform.position + Vector3.up * 2;
					fish.Appear();
					DOVirtual.DelayedCall(2.5f, fish.Disappear, false);
				}
				fish = null;
			}
			hero.Anim.Play("fishingIdleOff", true);
			Hook.Exit(withCatch, catchLost);
		}

		private void Update()
		{
			if (GlobalManager.GamePaused || casting)
				return;

			bool hold = SGInput.GetHold(InputId);
			if (!Hook.InWater)
			{
				// Load while held, throw on release.
				if (SGInput.GetDown(InputId))
				{
					loading = true;
					holdTime = 0;
					hero.Anim.Play("fishingLoad");
				}
				else if (loading && !hold)
					cast();
				holdTime += SGTime.DeltaTime;
				return;
			}
			holdTime = hold ? holdTime + SGTime.DeltaTime : 0;

			if (fish == null)
			{
				if (hold)
					Hook.X -= rod.ReelSpeedEmpty * SGTime.DeltaTime;
				if (Hook.X <= 0)
					exit(false, false);
				return;
			}

			fish.CheckHasForced(Hook.X);
			Hook.X += fish.CurrSpeed * SGTime.DeltaTime;
			if (hold)
			{
				Hook.X -= rod.ReelPower * ReelPowerByTime.Evaluate(holdTime) * SGTime.DeltaTime;
				if (fish.Forcing)
					tension += FishingData.TensionIncreaseCoef * fish.Power * SGTime.DeltaTime;
			}
			if (!hold || !fish.Forcing)
				tension -= tension * FishingData.TensionDecreaseRatio * SGTime.DeltaTime;

			if (Hook.X <= 0)
				exit(true, false);
			else if (tension > rod.TensionMax || Hook.X >= FishingData.LoseX)
				exit(false, true);
		}
	}
}
