/*
 * Draws one stage on the map. It shows the unlocked or complete flag in a normal or "cut" variant,
 * a fishing marker, and a skull difficulty badge, and it picks the hover outline and tween target.
 * GraphManager drives it through UpdateState and UnlockAnimation on each graph update. Hovering
 * swaps the flag animations and shows the difficulty text. Clicks are allowed only while
 * ChapterManager.ObjectiveTraveling is false.
 */
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Map
{
	/// <summary>
	/// Groups the objects for one visual state, each with a normal and a cut variant chosen by the
	/// stage's FlagCut.
	/// </summary>
	[Serializable]
	public class StageButtonRef
	{
		public GameObject main;
		public GameObject icon;
		public GameObject iconCut;
		public Image outline;
		public Image outlineCut;
		public SkeletonAnimation anim;
		public SkeletonAnimation animCut;
	}

	public class StageButton : SGButton
	{
		[SerializeField] private GameObject fishingUnlocked;
		[SerializeField] private GameObject fishingComplete;
		[SerializeField] private Image fishingUnlockedOutline;
		[SerializeField] private Image fishingCompleteOutline;
		[SerializeField] private StageButtonRef complete;
		[SerializeField] private StageButtonRef unlocked;

		public event Action OnCompleteFinish;
		[SerializeField] private GameObject skullStru;
		[SerializeField] private GameObject[] skulls;
		[SerializeField] private Text difficulty;
		public StageState State { get; private set; }
		private StageDataBehaviour data;
		/// <summary>
		/// True from the start of UnlockAnimation until its scale tween finishes.
		/// </summary>
		public bool JustUnlocked { get; private set; }

		/// <summary>
		/// Every outline starts disabled so that only the OverEffect picked later by UpdateState
		/// appears on hover. Interactable receives a method, so canClick is evaluated each time
		/// rather than once here.
		/// </summary>
		[Inject]
		private void Init()
		{
			data = GetComponent<StageDataBehaviour>();
			updateSkull(0);

			complete.outline.enabled = unlocked.outlineCut.enabled = unlocked.outline.enabled =
				complete.outlineCut.enabled = complete.outline.enabled = difficulty.enabled = false;

			Interactable = canClick;
		}

		private bool canClick()
		{
			return ChapterManager.ObjectiveTraveling == false;
		}

		public void CompleteAnimation()
		{
		}

		/// <summary>
		/// While hovered, the difficulty text is visible and the flags hold a looping still
		/// animation. Exit restores the idle loops.
		/// </summary>
		protected override void Enter()
		{
			base.Enter();
			difficulty.enabled = true;
			playFlag(unlocked.anim, "still");
			playFlag(unlocked.animCut, "stillCut");
		}

		protected override void Exit()
		{
			base.Exit();
			difficulty.enabled = false;
			playFlag(unlocked.anim, "idle");
			playFlag(unlocked.animCut, "idleCut");
		}

		private void playFlag(SkeletonAnimation anim, string id)
		{
			// Skipped while the skeleton has no animation state yet.
			if (anim.AnimationState != null)
				anim.AnimationState.SetAnimation(0, id, true);
		}

		/// <summary>
		/// For a combat stage with flagCut true, both iconCut objects are shown and both plain
		/// icons are hidden. For a non-combat stage, both plain icons are hidden and the cut icons
		/// are left as they were.
		/// </summary>
		public void SetIcon(bool flagCut, bool combat, ScenesId targetScene)
		{
			bool fishing = combat == false && targetScene == ScenesId.Fishing;

			if (fishingUnlocked != null)
				fishingUnlocked.SetActive(fishing);

			complete.icon.SetActive(combat);
			unlocked.icon.SetActive(false);

			if (combat == true)
			{
				complete.icon.SetActive(flagCut == false);
				complete.iconCut.SetActive(flagCut);

				unlocked.icon.SetActive(flagCut == false);
				unlocked.iconCut.SetActive(flagCut);
			}
		}

		public override string ToString()
		{
			return "Stage " + gameObject.name;
		}

		private void triggerComplete()
		{
			if (OnCompleteFinish != null)
				OnCompleteFinish();
		}

		public void UnlockAnimation()
		{
			// The state is applied first so the unlocked object is active and becomes the tween
			// target before the tweens start.
			UpdateState(StageState.Unlocked, 0);

			Enable();

			JustUnlocked = true;
			// The component is disabled for the length of the animation and re-enabled in
			// unlockAnimationEnd.
			enabled = false;

			float delay = 0.3f;

			// play particles
			Particles.Play(ParticleId.EyeCatcher, transform.position, delay);

			// rotate from a random side
			unlocked.main.transform.DORotate(new Vector3(0, 0, 50 * Maths.RandSign), 1f).From()
				.SetEase(UIAnimation.EaseStrong).SetDelay(delay);

			// upscale full from there
			unlocked.main.transform.DOScaleY(unlocked.main.transform.localScale.y * 0.01f, 0.5f).From()
				.SetEase(UIAnimation.EaseDiscreet).SetDelay(delay).OnComplete(unlockAnimationEnd);
		}

		private void unlockAnimationEnd()
		{
			JustUnlocked = false;
			enabled = true;
		}

		/// <summary>
		/// Level 0 hides the whole badge. Levels 1 to 3 show only skulls[level-1]; for example,
		/// level 2 shows skulls[1] and the text for "Stage/Difficulty2". The array needs at least
		/// three entries.
		/// </summary>
		private void updateSkull(int skullLevel)
		{
			skullStru.SetActive(skullLevel > 0);
			// Cut flags place the badge lower: 0.75 instead of 0.9.
			skullStru.transform.SetLocalY(data.FlagCut ? 0.75f : 0.9f);

			for (int i = 0; i < 3; ++i)
			{
				skulls[i].SetActive(i == skullLevel - 1);
			}
			if (skullLevel > 0)
			{
				difficulty.text = Loc.Get("Stage/Difficulty" + skullLevel);
				difficulty.ToUpper();
			}
		}

		public void UpdateState(StageState state, int skullLevel)
		{
			updateSkull(skullLevel);

			State = state;
			// The tween target is the unlocked flag only in the Unlocked state; otherwise it is
			// the complete flag, including when the stage is Locked.
			tweenTarget = State == StageState.Unlocked ? unlocked.main.transform : complete.main.transform;

			// Non-combat stages show neither flag.
			unlocked.main.SetActive(data.Combat && State == StageState.Unlocked);
			complete.main.SetActive(data.Combat && State == StageState.Complete);
			fishingUnlocked.SetActive(data.Combat == false && data.TargetScene == ScenesId.Fishing);

			// The object named "Town" keeps whatever OverEffect it already had.
			if (name != "Town")
			{
				if (data.Combat == false && data.TargetScene == ScenesId.Fishing)
				{
					OverEffect = fishingUnlockedOutline;
				}
				else if (state == StageState.Complete)
				{
					OverEffect = data.FlagCut ? complete.outlineCut : complete.outline;
				}
				else
				{
					OverEffect = data.FlagCut ? unlocked.outlineCut : unlocked.outline;
				}
			}
			// A Locked stage is disabled; every other state enables the button.
			if (state == StageState.Locked) Disable();
			else Enable();
		}
	}
}
