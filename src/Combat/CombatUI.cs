/*
 * Runs the combat screen's UI through three sections found by name under this object: an intro
 * banner, the fight HUD and the result screen. Awake gathers the widgets, exposes them as
 * properties for other combat code and hands the text container to TextDisplayer. A battle calls
 * DisplayIntro first, then DisplayResult when it ends, then DisplayButtonResult to reveal the
 * buttons that DisplayResult hid. The heart methods show an enemy's taming progress on three heart
 * slots. FixedUpdate keeps the back button's destination in line with endless mode.
 */
using DG.Tweening;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Hero;

namespace Combat
{
	public class CombatUI : SGBehaviour
	{
		/// <summary>
		/// Screens and button groups are set in the inspector; Awake switches the screens on, but
		/// the button groups stay hidden until DisplayButtonResult shows the one for the outcome.
		/// </summary>
		[SerializeField] private SGUIElement victoryScreen;

		[SerializeField] private SGUIElement defeatScreen;

		[SerializeField] private SGUIElement buttonsVictory;

		[SerializeField] private SGUIElement buttonsDefeat;

		private SGUIElement intro;

		private SGUIElement fight;

		private SGUIElement result;

		private SGUIElement fightersUI;

		private Text battleTitle, battleJingle, victoryText, defeatText;

		[SerializeField]
		private GameObject avatars;

		[SerializeField]
		private GameObject common;

		[SerializeField]
		private HeroAvatar heroAvatar;

		[SerializeField]
		private Localize goMapLoc;

		public SGUIElement CatchProgress { get; private set; }

		public HeroUI HeroUI { get; private set; }

		public HeartSlot[] HeartSlots { get; private set; }

		public FighterUI[] EnemiesUI { get; private set; }

		public FighterUI[] AlliesUI { get; private set; }

		public WaveView WaveView { get; private set; }

		public TextPopAlert TextPopAlert { get; private set; }

		public ButtonNavigate ButtonBack { get; private set; }

		public ButtonNavigate ButtonContinue { get; private set; }

		public ButtonNavigate ButtonGoMap { get; private set; }

		public ButtonNavigate ButtonGoTraining  { get; private set; }

		public ButtonNavigate ButtonRetry { get; private set; }

		protected override void Awake()
		{
			intro = gameObject.GetComponentNamed<SGUIElement>("Intro");
			fight = gameObject.GetComponentNamed<SGUIElement>("Fight");
			result = gameObject.GetComponentNamed<SGUIElement>("Result");

			battleTitle = intro.gameObject.GetComponentNamed<Text>("BattleTitle");
			battleJingle = intro.gameObject.GetComponentNamed<Text>("BattleJingle");


			defeatText = result.gameObject.GetComponentNamed<Text>("DefeatText");
			victoryText = result.gameObject.GetComponentNamed<Text>("VictoryText");


			ButtonBack = gameObject.GetComponentNamed<ButtonNavigate>("ButtonBack");
			ButtonContinue = gameObject.GetComponentNamed<ButtonNavigate>("ButtonContinue");
			ButtonGoMap = gameObject.GetComponentNamed<ButtonNavigate>("ButtonGoMap");
			ButtonGoTraining = gameObject.GetComponentNamed<ButtonNavigate>("ButtonGoTraining");
			ButtonRetry = gameObject.GetComponentNamed<ButtonNavigate>("ButtonRetry");

			WaveView = fight.gameObject.GetComponentInChildren<WaveView>(true);

			fightersUI = fight.gameObject.GetComponentNamed<SGUIElement>("FightersUI");

			CatchProgress = fight.gameObject.GetComponentNamed<SGUIElement>("CatchProgress");

			HeartSlots = fight.GetComponentsInChildren<HeartSlot>(true);

			HeroUI = fight.gameObject.GetComponentInChildren<HeroUI>(true);


			TextPopAlert = fight.GetComponentInChildren<TextPopAlert>(true);

			// Fixed at three ally and three enemy panels, looked up by indexed names; Start hides
			// all six.
			AlliesUI = new []
			{
				fight.gameObject.GetComponentNamed<FighterUI>("AllyUI0"),
				fight.gameObject.GetComponentNamed<FighterUI>("AllyUI1"),
				fight.gameObject.GetComponentNamed<FighterUI>("AllyUI2")
			};

			EnemiesUI = new []
			{
				fight.gameObject.GetComponentNamed<FighterUI>("EnemyUI0"),
				fight.gameObject.GetComponentNamed<FighterUI>("EnemyUI1"),
				fight.gameObject.GetComponentNamed<FighterUI>("EnemyUI2")
			};

			// This is static, so TextDisplayer.Set, which passes the container to its pool, only
			// works once this Awake has run.
			TextDisplayer.Container = gameObject.GetComponentNamed<Transform>("TextsContainer").gameObject;

			avatars.SetActive(true);
			common.SetActive(true);
			defeatText.gameObject.SetActive(false);
			victoryText.gameObject.SetActive(false);

			defeatScreen.Enable();
			victoryScreen.Enable();
			result.Disable();
			intro.Disable();
			CatchProgress.Enable();
			fight.Enable();

			if (Tutorial.Running)
				ButtonBack.Disable();
		}

		protected override void Start()
		{
			base.Start();

			foreach (var a in AlliesUI)
				a.Disable();

			foreach (var e in EnemiesUI)
				e.Disable();

			heroAvatar.SetInteraction(false, true);
		}

		public void DisplayIntro(string stageTitle)
		{
			intro.Enable();

			battleTitle.text = stageTitle;

			const float duration = .5f;

			// From() makes each tween start at the given value and end at the current one. The
			// jingle rises from 80 units lower, shrinks from 1.5x scale and fades in over 0.5 s.
			// The title does the same from 60 lower, a quarter second later.
			battleJingle.transform.DOLocalMoveY(battleJingle.transform.localPosition.y - 80, duration).From().SetEase(Ease.OutBack);
			battleJingle.transform.DOScale(1.5f, duration).From().SetEase(Ease.OutBack);
			battleJingle.DOColor(SGColors.Alpha0, duration / 2f).From();

			battleTitle.transform.DOLocalMoveY(battleTitle.transform.localPosition.y - 60, duration).From().SetEase(Ease.OutBack).SetDelay(.25f);
			battleTitle.transform.DOScale(1.5f, duration).From().SetEase(Ease.OutBack).SetDelay(.25f);
			battleTitle.DOColor(SGColors.Alpha0, duration / 2f).From().SetDelay(.25f);

			// Both texts fade out at 2 s. When the title's fade ends at 2.5 s, the intro section
			// is disabled, so the banner removes itself.
			battleJingle.DOColor(SGColors.Alpha0, duration).SetDelay(2f);
			battleTitle.DOColor(SGColors.Alpha0, duration).SetDelay(2f).OnComplete(intro.Disable);
		}

		public void DisplayResult(bool victory, bool newlyCompleted)
		{
			// Hero controls fade in 0.3 s and are then disabled, while the fighter panels fade out
			// after a 1 s delay.
			HeroUI.FadeGroup(0f, .3f).OnComplete(HeroUI.Disable);
			fightersUI.FadeGroup(0f, .3f).SetDelay(1f);
			result.Enable();
			buttonsDefeat.Disable();
			buttonsVictory.Disable();
			ButtonBack.Disable();

			float animDelay;

			if (victory)
			{
				WaveView.Complete();

				victoryText.gameObject.SetActive(true);
				// The victory text fades in over 0.2 s and scales down from 1.2x, starting at 1.85
				// s; both sounds play at 2.15 s.
				animDelay = 1.85f;

				victoryText.color = victoryText.color.SetAlpha(0f);
				victoryText.DOColor(victoryText.color.SetAlpha(1f), .2f).SetDelay(animDelay);
				victoryText.transform.DOScale(victoryText.transform.localScale * 1.2f, .5f).SetEase(UIAnimation.EaseStrong).From().SetDelay(animDelay);

				Sfx.Play("MissionComplete", delay: animDelay + .3f);
				Sfx.Play("ImpactDeep", 0.5f, delay: animDelay + .3f);

				// Only a first completion gets particles: three bursts at x offsets -3, 0 and 3
				// from the text, at 2.3 s. The integer Random.Range(-1, 1) returns -1 or 0, so
				// each burst sits level with the text or 1 unit below.
				if(newlyCompleted)
					for (int i = -1; i < 2; i++)
						Particles.Play(ParticleId.Victory,  new Vector3(victoryText.transform.position.x + i * 3, victoryText.transform.position.y + Random.Range(-1,1)), animDelay + .45f);
			}
			else
			{
				// On defeat the wave view fades out. From 1.2 s the text fades in over 0.4 s and
				// rises into place from 0.5 units lower with an elastic ease over 2 s.
				WaveView.FadeGroup(0f, .3f);

				defeatText.gameObject.SetActive(true);
				animDelay = 1.2f;

				defeatText.color = defeatText.color.SetAlpha(0f);
				defeatText.DOColor(defeatText.color.SetAlpha(1f), .4f).SetDelay(animDelay);
				defeatText.transform.DOMoveY(defeatText.transform.position.y - 0.5f, 2f).SetEase(Ease.OutElastic).From().SetDelay(animDelay);
			}
		}

		public void DisplayButtonResult(bool victory)
		{
			// During the tutorial, a defeat shows no buttons unless it happens at the boss step.
			if (!victory && Tutorial.Running && Tutorial.Step != Tutorial.StepBoss)
				return;

			var result = victory ? victoryScreen : defeatScreen;
			var bNav = victory ? buttonsVictory : buttonsDefeat;

			// Destinations are set just before the buttons appear: training only once quest 1 has
			// been given, otherwise town, and map or town depending on endless mode.
			ButtonGoTraining.TargetScene = DialogState.Instance.HasGivenQuest(1) ? ScenesId.Training : ScenesId.Town;
			ButtonContinue.TargetScene = CombatManager.IsEndless ? ScenesId.Town : ScenesId.Map;
			ButtonGoMap.TargetScene = CombatManager.IsEndless ? ScenesId.Town : ScenesId.Map;

			goMapLoc.SetTerm(string.Format("Combat/Result/To{0}", ButtonGoMap.TargetScene));

			ButtonBack.Enable();
			result.Enable();
			bNav.Enable();

			// The button group slides up from -500 to -100 over 0.5 s after a 0.7 s delay.
			bNav.Rect.SetAnchoredPosY(-500);
			bNav.Rect.DOAnchorPosY(-100, .5f).SetEase(UIAnimation.EaseDiscreet).SetDelay(.7f);
		}

		public void HeartsInit()
		{
			for (var i = 0; i <= 2; i++)
				HeartSlots[i].UpdateView(true, false);
		}

		public void HeartsFade()
		{
			for (var i = 0; i <= 2; i++)
				HeartSlots[i].PopOut();
		}

		public void HeartsUpdate(FighterEnemy target)
		{
			// Backgrounds show once Taming.Step is above 0, and slot i fills when Step exceeds i +
			// 1. At Step 2 all backgrounds show and only slot 0 is filled; Step 4 fills all three;
			// a null target hides them all.
			for (var i = 0; i <= 2; i++)
				HeartSlots[i].UpdateView(target != null && target.Taming.Step > 0, target != null && target.Taming.Step > i + 1);			
		}

		private void FixedUpdate()
		{
			ButtonBack.TargetScene = CombatManager.IsEndless ? ScenesId.Town : ScenesId.Map;
		}
	}
}
