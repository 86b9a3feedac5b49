/*
 * Plays the post-training result sequence and drives the training lobby, medal and camp views
 * around it. TrainingResult is a step machine (Wait, Stats, Medals, Xp, Done) advanced by
 * nextStep, which SmoothCounter end events, delayed calls and the card's MedalStateView completion
 * event call back into. MedalStateView animates each medal from the previous grade up to the
 * current one, one grade per tween chain. It then raises CheckMedalComplete so TrainingResult can
 * move to the next medal category. ObjectiveUI compares medal grades against a snapshot taken at
 * training start, while TrainingTopMenu raises the camp level and TrainingCampView builds the
 * matching part.
 */
using UnityEngine;
using System;
using TorsaRen;
using System.Collections.Generic;
using Training;
using DG.Tweening;
using Zenject;
using UnityEngine.UI;

public class MedalStateView : TorsaRen.UI.SGUIElement {

	public event Action CheckMedalComplete;

	[Inject]
	private void Init(MissionState missionState){
	
		this.missionState = missionState;
	}

    public Training.ButtonTraining Card { get; set; }

    public Training.MedalView[] Medals { get; private set; }

    public Hero.MainStats Stats { get; set; }

	private Training.MedalView combo;
	private Training.MedalView comboStar;
	private Training.MedalView mission;

	private Training.MedalView medalChecked;

	private int rankCurr;
	private int rankTarget;

	private MedalId medalId;
	private Training.MissionState missionState;

    protected override void Awake()
    {
		// Awake may run more than once; the guard keeps the medal references and the Medals array
		// from being fetched again.
		if (Awaken) {
			return;
		}
		base.Awake ();

		combo = gameObject.GetComponentNamed<Training.MedalView>("MedalCombo");
		comboStar = gameObject.GetComponentNamed<Training.MedalView>("MedalComboStar");
		mission = gameObject.GetComponentNamed<Training.MedalView>("MedalMission");

		// Includes inactive children, so medals hidden by a zero rank are still listed.
		Medals = gameObject.GetComponentsInChildren<Training.MedalView>(true);
    }

	/// <summary>
	/// rankCurr comes from the grade for the previous best and rankTarget from the same lookup with
	/// -1 (or the current mission count). checkNextMedal then steps from one to the other.
	/// </summary>
	public void CheckMedal(Hero.MainStats type, Training.TrainingManager manager, MedalId id){
		switch (id) 
		{
		case MedalId.Combo:
			rankCurr = Training.TrainingMedalData.GetMedalComboGrade(type+MedalId.Combo.Str(), manager.PrevBestCombo);
			rankTarget = Training.TrainingMedalData.GetMedalComboGrade(type+MedalId.Combo.Str(),-1);
			medalChecked = combo;
			break;
		case MedalId.ComboStar:
			rankCurr = Training.TrainingMedalData.GetMedalComboGrade(type+MedalId.ComboStar.Str(), manager.PrevBestComboStar);
			rankTarget = Training.TrainingMedalData.GetMedalComboGrade(type+MedalId.ComboStar.Str(),-1);
			medalChecked = comboStar;
			break;
		case MedalId.Mission:
			rankCurr = Training.TrainingMedalData.GetMedalMissionGrade(manager.PrevMission);
			rankTarget = Training.TrainingMedalData.GetMedalMissionGrade(missionState.GetNum(type));
			medalChecked = mission;
			break;

		}
		// Stored so checkNextMedal can compute the fly-in start position from the medal's enum
		// index.
		medalId = id;

		checkNextMedal();
	}

	/// <summary>
	/// Runs as a loop through tween callbacks: each pass raises rankCurr by one and starts an
	/// animation ending in unlockMedal, which calls back here. When rankCurr reaches rankTarget, or
	/// starts there, the completion event fires, at once and synchronously if no grade was gained.
	/// </summary>
	private void checkNextMedal(){

		if (rankCurr < rankTarget) {
			rankCurr++;

			// The medal starts at this X and moves back to its layout position: index 0 gives
			// -135, 1 gives 0, 2 gives 135.
			float posX = -135+(int)medalId*135;
			medalChecked.Medal.sprite = Icons.GetMedal("Medal"+rankCurr);
			medalChecked.gameObject.SetActive(true);
			// Alpha is zeroed before the fade-in tween so the new sprite does not pop in at full
			// opacity.
			medalChecked.Medal.color = medalChecked.Medal.color.SetAlpha(0f);

			medalChecked.Medal.DOFade(1f, 0.37f).SetEase(Ease.InSine);
			medalChecked.transform.localScale = Vector3.one;
			medalChecked.transform.DOLocalMoveX(posX, 0.37f).From().SetEase(Ease.InBack);
			medalChecked.transform.DOScale(3f, 0.37f).From().SetEase(Ease.InBack).OnComplete(unlockMedal);
		} else 
		{
			if(CheckMedalComplete != null){
				CheckMedalComplete ();
			}
		}
	}

	private void unlockMedal(){

		Sfx.Play("ImpactWoodChain");
		// Both values rise by 0.05 per grade, so rank 1 gives 0.95 and 0.9 and rank 3 gives 1.05
		// and 1.0, making higher medals sound brighter.
		Sfx.Play("MedalWon", 0.9f+rankCurr*0.05f, 0.85f+rankCurr*0.05f);	

		Particles.Play(ParticleId.Completion, medalChecked.transform.position, layer:"particles4");

		medalChecked.Medal.material.Flash (Color.white, 1f, 0f, 0.25f, Ease.OutSine);

		Card.Rect.DOShakePosition (0.3f, 20f, 100, 90f, false, true);

		// Only when this settle tween completes does checkNextMedal run, so the next grade waits
		// for the full unlock animation.
		medalChecked.transform.DOScale (Vector3.one*0.8f, 0.3f).From ().SetEase (Ease.OutBack).OnComplete (checkNextMedal);

	}

	public void UpdateView(){
		// Refreshes all three medals to their current grades, hiding any whose grade is zero.
		combo.UpdateView(Training.TrainingMedalData.GetMedalComboGrade(Stats+GameStatsId.Combo.Str()));

		comboStar.UpdateView(Training.TrainingMedalData.GetMedalComboGrade(Stats+GameStatsId.ComboStar.Str()));

		mission.UpdateView(Training.TrainingMedalData.GetMedalMissionGrade(missionState.GetNum(Stats)));
	}
}
namespace Training
{
	public class MedalView : SGBehaviour 
	{
		public Hero.MainStats Stats { get; set; }

		public MedalId Id { 
			get {return id;}
			set {id = value;}
		}

		public Image Medal { get; private set; }

		[SerializeField]
		private MedalId id;

		[SerializeField]
		private TorsaRen.UI.SGButton button;

		private Image icon;

		public TorsaRen.UI.SGButton Button { get {return button;}}

		protected override void Awake ()
		{
			base.Awake ();

			Medal = gameObject.GetComponentNamed<Image> ("Medal");
			icon = gameObject.GetComponentNamed<Image> ("Icon");

			// Each medal gets its own material copy so the white flash in unlockMedal affects only
			// that medal.
			var mat = new Material (Medal.material);
			Medal.material = mat;
		}

		public void UpdateView(int rank){
			// Rank 0 or below hides the medal; the sprites are still assigned.
			gameObject.SetActive(rank>0);
			Medal.sprite = Icons.GetMedal("Medal"+rank);

			icon.sprite = Icons.GetMedal ("MedalIcon" + Id);
			icon.SetNativeSize ();
		}
	}

	public class ObjectiveUI : SGBehaviour 
	{
		[SerializeField]
		private UnityEngine.UI.Text objective;

		[SerializeField]
		private UnityEngine.UI.Text objectiveStar;

		[SerializeField]
		private UnityEngine.UI.Text objectiveMission;

		/// <summary>
		/// Grades recorded by Init; CheckCombos and CheckMission compare the live grades against
		/// them to detect newly won medals.
		/// </summary>
		private int medalGradeInitCombo;
		private int medalGradeInitComboStar;
		private int medalGradeInitMission;

		private string ComboStats { get {return MainTraining.Current+GameStatsId.Combo.Str();} }

		private string ComboStarStats { get {return MainTraining.Current+GameStatsId.ComboStar.Str();} }

		private int medalGradeCombo { get {return TrainingMedalData.GetMedalComboGrade (MainTraining.Current+GameStatsId.Combo.Str ());} }

		private int medalGradeComboStar { get {return TrainingMedalData.GetMedalComboGrade (MainTraining.Current+GameStatsId.ComboStar.Str ());} }

		private int medalGradeMission { get {return TrainingMedalData.GetMedalMissionGrade (MissionState.Instance.GetNum(MainTraining.Current));} }

		/// <summary>
		/// Must run at the start of a training session so that only medals gained during this
		/// session trigger notifications.
		/// </summary>
		public void Init(){

			this.medalGradeInitCombo = this.medalGradeCombo;
			this.medalGradeInitComboStar = this.medalGradeComboStar;
			this.medalGradeInitMission = this.medalGradeMission;

			CheckCombos();
		}

		/// <summary>
		/// Refreshes the two objective texts, then reports any rise in combo or combo-star grade.
		/// The snapshot is raised to the new grade so each rise is popped and submitted only once.
		/// </summary>
		public void CheckCombos(){
			int medalObjective = TrainingMedalData.GetNextRequirementCombos(ComboStats);
			int medalObjectiveStar = TrainingMedalData.GetNextRequirementCombos(ComboStarStats);

			objective.text = updateTextObjectiveCombo(medalObjective, MedalHelper.Available(MedalId.Combo, MainTraining.Current),(int)TorsaRen.GameStats.Get(ComboStats));
			objectiveStar.text = updateTextObjectiveCombo(medalObjectiveStar, MedalHelper.Available(MedalId.ComboStar, MainTraining.Current), (int)TorsaRen.GameStats.Get(ComboStarStats) );

			int medalGradeCombo =  this.medalGradeCombo;
			if (medalGradeInitCombo < medalGradeCombo) {
				this.medalGradeInitCombo = medalGradeCombo;
				MuseumNotif.Instance.Pop(MedalId.Combo, medalGradeCombo);

				KartridgeAPI.Instance.SubmitMedal();
			}
				
			int medalGradeComboStar = this.medalGradeComboStar;
			if (medalGradeInitComboStar < medalGradeComboStar) {
				this.medalGradeInitComboStar = medalGradeComboStar;
				MuseumNotif.Instance.Pop(MedalId.ComboStar, medalGradeComboStar);

				KartridgeAPI.Instance.SubmitMedal();
			}

		}

		public void CheckMission(){
			int medalGradeMission = this.medalGradeMission;
			if (medalGradeInitMission < medalGradeMission) {
				this.medalGradeInitMission = medalGradeMission;
				MuseumNotif.Instance.Pop(MedalId.Mission, medalGradeMission);

				KartridgeAPI.Instance.SubmitMedal();
			}
		}

		/// <summary>
		/// During the tutorial the text is blank. An objective of 0 shows the best score, e.g.
		/// "Best 42". Otherwise, an available medal shows the next requirement and an unavailable
		/// one shows the completed text. The zero check wins over availability.
		/// </summary>
		private string updateTextObjectiveCombo(int medalObjective, bool medalAvailable, int best){
			if (Tutorial.Running) {
				return string.Empty;
			}

			if (medalObjective == 0)
				return Loc.Get ("Training/Objective/Best") + " " + best;
			if (medalAvailable)
				return Loc.Get ("Training/Objective/NextMedal") + " " + medalObjective;
			
			return Loc.Get ("Training/Objective/Completed");
		}
	}

	[RequireComponent(typeof(TorsaRen.SmoothCounter))]
	public class TrainingResult : SGBehaviour 
	{
		/// <summary>
		/// Returns true if its anim running.
		/// </summary>
		public static bool Running { get; private set; }

		[SerializeField]
		private Training.TrainingUI ui;

		private resources.XpHero xp;

		private Hero.HeroState heroState;

		private EscapeMenu escapeMenu;

		private Hero.MainStats stats;

		/// <summary>
		/// Starts at Wait; each nextStep call increments it, so the enum order is the sequence
		/// order.
		/// </summary>
		private TrainingResult.Step step;

		private TrainingManager manager;

		private Training.ButtonTraining card;

		private Tutorial tutorial;

		/// <summary>
		/// Index of the medal category being animated, cast to MedalId. It is reset to -1 so the
		/// first checkNextMedalId raises it to 0, and it runs through 0, 1 and 2.
		/// </summary>
		private int medalCurrCheckedCategory;
		private TorsaRen.SmoothCounter smoothCounter;
		private system.SaveManager saveManager;

		private enum Step { Wait, Stats, Medals, Xp, Done }

		private readonly TorsaRen.Couple IntervalStats = new TorsaRen.Couple(0.05f, 0.25f);
		private readonly TorsaRen.Couple IntervalXp = new TorsaRen.Couple(0.02f, 0.02f);

		[Inject]
		private void Init(resources.XpHero xp, Hero.HeroState heroState, EscapeMenu escapeMenu, Tutorial tutorial, system.SaveManager saveManager)
		{
			this.xp = xp;
			this.heroState = heroState;
			this.escapeMenu = escapeMenu;
			this.tutorial = tutorial;
			this.saveManager = saveManager;

			// Awake is called here explicitly. The component is then disabled so Update ignores
			// input until resume enables it.
			Awake ();

			enabled = false;

			this.smoothCounter = GetComponent<TorsaRen.SmoothCounter>();
		}

		/// <summary>
		/// Locks every training card and its buy button, keeps the one matching stats as the result
		/// card and switches the others off. It then hooks level-up, rank-up and medal-complete
		/// events and starts the Stats step after 0.4 s. Requires one card in ui.ButtonsTraining
		/// whose Stats equals stats; otherwise card stays unset.
		/// </summary>
		public void Begin(Hero.MainStats stats, TrainingManager manager)
		{
			this.stats = stats;
			this.manager = manager;
			step = Step.Wait;
			Running = true;

			foreach (var t in ui.ButtonsTraining)
			{
				t.enabled = t.ButtonBuy.enabled = false;
				if (t.Stats==stats)
					card = t;
				else t.UpdateStateOnOff(false, true);
			}

			xp.LevelUp += onLevelUp;
			card.StatsMainView.RankUpStarted += pause;
			card.StatsMainView.RankUpEnded += resume;

			card.MedalStateView.CheckMedalComplete += checkNextMedalId;

			escapeMenu.BtnEscapeMenu.Disable();

			this.smoothCounter.SpeedUp = false;

			DOVirtual.DelayedCall(0.4f, nextStep, false);
		}

		/// <summary>
		/// Called first by the Medals step and then by each CheckMedalComplete. After category 2
		/// finishes it advances to the Xp step and refreshes the card's medals to their final
		/// grades.
		/// </summary>
		private void checkNextMedalId(){
			if (medalCurrCheckedCategory < 2) {
				medalCurrCheckedCategory++;
				card.MedalStateView.CheckMedal (stats, manager, (MedalId)medalCurrCheckedCategory);
			} else {
				nextStep ();
				card.MedalStateView.UpdateView ();
			}
		}

		/// <summary>
		/// Undoes the lock from Begin, shows the trainer NPC outside the tutorial, re-enables the
		/// escape menu and avatar, advances the tutorial and saves.
		/// </summary>
		private void end()
		{
			Running = false;

			foreach (var t in ui.ButtonsTraining)
			{
				t.enabled = t.ButtonBuy.enabled = true;
				t.UpdateStateOnOff(true, true);
			}

			if (!Tutorial.Running) {
				ui.Npc.gameObject.SetActive (true);
				ui.Npc.UpdateAlert ();
			}

			escapeMenu.BtnEscapeMenu.Enable();
			ui.AvatarHero.SetInteraction(true, false);

			tutorial.NextStep();

			saveManager.Save();
		}

		private void nextStep()
		{
			// Counter handlers are detached first so a handler from the previous step never fires
			// in the next one.
			smoothCounter.OnCountEnd -= nextStep;
			smoothCounter.OnCount -= onCountStats;
			smoothCounter.OnCount -= onCountXp;

			step++;

			if (step == Step.Stats)
			{
				// FX
				Particles.Play(ParticleId.EyeCatcher, card.StatsMainView.RankBar.transform.position).SetScale(2.21f);

				// Pitch is used in onCountStats as the amount added per tick. For 100 stats
				// gained, 100/20 gives 5, so the couple is (1, 5); small gains are clamped up to
				// at least 1.
				var pitch = new Couple(1f, Mathf.Clamp(manager.StatsGained/20, 1, manager.StatsGained));
				smoothCounter.Setup(manager.StatsGained, 0.15f, IntervalStats, pitch);
				smoothCounter.OnCountEnd += nextStep;
				smoothCounter.OnCount += onCountStats;
				resume();
			}
			else if (step == Step.Medals)
			{
				// Cleared once counting ends so the gained stats are not applied again.
				manager.StatsGained = 0;

				// Medals
				if (Tutorial.Running) {
					// The tutorial skips the medal animation and goes straight to the Xp step.
					nextStep ();
					return;
				}

				medalCurrCheckedCategory = -1;
				DOVirtual.DelayedCall(0.25f, checkNextMedalId, false);	
			}		
			else if (step == Step.Xp)
			{	
				// With no temporary XP to count, the step is skipped immediately.
				if (xp.XpTemp <= 0)
				{
					nextStep();
					return;
				}

				// FX
				Particles.Play(ParticleId.EyeCatcher, ui.AvatarHero.transform.position).SetScale(2.2f);

				var pitch = new Couple(1f, Mathf.Clamp(xp.XpTemp/20, 1, xp.XpTemp));
				smoothCounter.Setup(xp.XpTemp, 0.15f, IntervalXp, pitch);
				smoothCounter.OnCountEnd += nextStep;
				smoothCounter.OnCount += onCountXp;
				xp.StartCount();
				resume();
			}
			else if (step == Step.Done)
			{
				xp.StopCount();
				pause();
				DOVirtual.DelayedCall(0.4f, end, false);
				// Listeners are removed at once, while end waits 0.4 s to unlock the UI.
				removeEventListeners();
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			// Clears the static flag so other code does not see a result as running after this
			// object is gone mid-animation.
			Running = false;
			removeEventListeners();
		}

		private void onCountStats()
		{
			// Adds the counter's current Pitch to the hero's stat, then refreshes the card and
			// plays a rising tick sound whose pitch scales from 0.8 to 1.4 with progress.
			heroState.IncreaseStats(stats, smoothCounter.Pitch);
			card.StatsMainView.UpdateValue();
			card.StatsMainView.UpdateRank(true, true);
			card.StatsMainView.ParticleIncrease.Play();

			// SFX
			Sfx.Play("StatsCount", 1f, 0.8f+smoothCounter.ProgressRatio*0.6f);
		}

		private void onCountXp()
		{
			xp.Increase(smoothCounter.Pitch);
		}

		/// <summary>
		/// Holds the XP counter for 0.4 s on each level-up so the level-up feedback is visible.
		/// </summary>
		private void onLevelUp()
		{
			pause();
			DOVirtual.DelayedCall(0.4f, resume, false);
		}

		/// <summary>
		/// Disables both this component, which stops input-driven speed-up, and the counter, which
		/// stops the count ticks.
		/// </summary>
		private void pause()
		{
			enabled = false;
			smoothCounter.enabled = false;
		}

		private void removeEventListeners()
		{
			// Each group is guarded so this also works from OnDestroy when Begin never ran and
			// card is still unset.
			if (xp != null)
				xp.LevelUp -= onLevelUp;

			if (card != null && card.StatsMainView != null)
			{
				card.MedalStateView.CheckMedalComplete -= checkNextMedalId;
				card.StatsMainView.RankUpStarted -= pause;
				card.StatsMainView.RankUpEnded -= resume;
			}

			if (smoothCounter != null)
			{
				smoothCounter.OnCountEnd -= nextStep;
				smoothCounter.OnCount -= onCountStats;
				smoothCounter.OnCount -= onCountXp;
			}
		}

		private void resume()
		{
			enabled = true;
			smoothCounter.enabled = true;
		}

		private void Update()
		{
			if (Running && SGInput.AnyMouseButtonDown)
			{
				// A click during counting speeds up the counter, but never during the tutorial;
				// SpeedUp is reset to false in Begin.
				if ( (step == Step.Stats || step == Step.Xp) && step!=Step.Done)
				{
					if (!Tutorial.Running)
						smoothCounter.SpeedUp = true;
				}
			}
		}
	}

	public class TrainingUI : TorsaRen.UI.SGUIElement 
	{
		[SerializeField]
		private Town.NpcTown trainer;

		[SerializeField]
		private ComboUI comboUI;

		[SerializeField]
		private ObjectiveUI objectiveUI;

		[SerializeField]
		private MissionUI missionUI;

		[SerializeField]
		private TorsaRen.UI.SGUIElement game;

		[SerializeField]
		private StatsGainPopUp statsGainPopUpProgress;

		[SerializeField]
		private StatsGainPopUp statsGainPopUpMission;

		[SerializeField]
		private TorsaRen.UI.Bar progressBar;

		private ProgressManager progress;

		private Hero.MainStats current;

		public Town.NpcTown Npc {get {return trainer;}}

		public TorsaRen.UI.SGUIElement Lobby { get; private set; }
		public TorsaRen.UI.SGButton ButtonBack { get; private set; }

        public TorsaRen.SGBlur Blur { get; private set; }
		public ButtonTraining[] ButtonsTraining { get; private set; }
        public Hero.HeroAvatar AvatarHero { get; private set; }

		public TorsaRen.UI.SGUIElement Game { get {return game;} }

		public StatsGainPopUp StatsGainPopUpProgress { get { return statsGainPopUpProgress; } }
		public StatsGainPopUp StatsGainPopUpMission { get { return statsGainPopUpMission; } }

		public ComboUI ComboUI { get { return comboUI; } }
		public ObjectiveUI ObjectiveUI { get { return objectiveUI; } }
		public MissionUI MissionUI { get { return missionUI; } }

		public TorsaRen.UI.SGUIElement Common { get; private set; }
		public TrainingTopMenu TopMenu { get; private set; }

		[Inject]
		private void Init(ProgressManager progress)
		{
			this.progress = progress;
		}

		private Vector3 starIconScaleBase;

		protected override void Awake ()
		{
			base.Awake ();

			Lobby = gameObject.GetComponentNamed<TorsaRen.UI.SGUIElement>("Lobby");
			ButtonsTraining = Lobby.gameObject.GetComponentsInChildren<ButtonTraining>(true);

			Common = gameObject.GetComponentNamed<TorsaRen.UI.SGUIElement> ("Common");
			ButtonBack = Common.gameObject.GetComponentNamed<TorsaRen.UI.SGButton>("ButtonBack");
			TopMenu = Common.GetComponentInChildren<TrainingTopMenu> (true);
			AvatarHero = Common.GetComponentInChildren<Hero.HeroAvatar> (true);

            Blur = GetComponentInChildren<TorsaRen.SGBlur>(true);

			// All three roots are activated in Awake so later Enable/Disable calls work on active
			// objects.
			Lobby.gameObject.SetActive (true);
			Game.gameObject.SetActive (true);
			Common.gameObject.SetActive (true);
		}

		protected override void Start(){
			base.Start ();

			Lobby.Enable();
			Game.Enable ();

			//lobby components cache
			Lobby.Texts = Lobby.GetComponentsInChildren<Text> (true);
			Lobby.Images = Lobby.GetComponentsInChildren<Image> (true);

			heroMenu.HeroMenu.Instance.Closed += onHeroMenuClose;
		}

		private void onHeroMenuClose ()
		{
			OpenLobby ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			// The bool cast checks whether the menu instance still exists before unsubscribing,
			// since it may be destroyed first.
			if((bool)heroMenu.HeroMenu.Instance)
				heroMenu.HeroMenu.Instance.Closed -= onHeroMenuClose;
		}

		/// <summary>
		/// When called during a result, the trainer NPC stays hidden. Each card appears with its
		/// index so cards can animate by position.
		/// </summary>
		public void OpenLobby(bool duringResult = false)
		{
			Lobby.Enable();
            if (!duringResult)
            {
                trainer.gameObject.SetActive(true);
                trainer.UpdateAlert();
            }
			resources.MoneyView.Instance.Show ();

			int i = 0;
			foreach (var t in ButtonsTraining)
			{
				t.Appear(i, duringResult);
				i++;
			}
		}
			

		public void Score(bool star, Vector3 starPos = default(Vector3), float starScale = 1f)
		{
			progressBar.Set(progress.Progress, ProgressManager.ProgressMax);

			ComboUI.UpdateCombo(star);

			if (star)
			{				
				// FX
				var starFx = Particles.Play(ParticleId.PickupStar, starPos).SetScale(starScale);

				// Star particles rise by twice their scale, e.g. 2 units at scale 1.
				starFx.transform.DOMoveY(starPos.y+2f*starScale, 0.3f).SetEase(Ease.OutBack);
			}
		}

		public void StartTraining()
		{
            progressBar.Set(progress.Progress, ProgressManager.ProgressMax);

            // Snapshots the current medal grades before play so ObjectiveUI later reports only
            // gains from this session.
            ObjectiveUI.Init();

            ComboUI.UpdateCombo(true);

			Lobby.Disable();
			Game.Enable ();
			trainer.gameObject.SetActive (false);
			trainer.Alert.gameObject.SetActive (false);

			AvatarHero.Disable();

			resources.MoneyView.Instance.Hide ();

            Blur.FadeOut(0.3f);

			MissionUI.SetEnable (!Tutorial.Running);
		}

		public void StatUp()
		{
			// Existing bar tweens are killed and its display scale reset before the new pop, so
			// repeated stat-ups do not compound the scale.
			DOTween.Kill(progressBar);
			progressBar.Display.ResetScale();

			progressBar.transform.DOScale(Vector3.one*1.12f, 0.35f).From().SetEase(Ease.OutBack);

		}

		public void StopTraining()
		{
			Game.Disable();
			AvatarHero.Enable ();

            Blur.FadeIn(0.3f);
		}
	}

	public class TrainingCampView : SGBehaviour
	{
		private Dictionary<PartsId, TrainingPart> parts;

		private TrainingState state;

		[Inject]
		private void Init(TrainingState state){
		
			this.state = state;
		}

		protected override void Awake ()
		{
			base.Awake ();

			// Parts are keyed by GameObject name parsed as PartsId; two parts with the same name
			// make Dictionary.Add throw.
			parts = new Dictionary<PartsId, TrainingPart>();
			foreach (var s in GetComponentsInChildren<TrainingPart>(true))
			{			
				parts.Add(s.name.ToEnum<PartsId>(), s);
			}
		}

		protected override void Start ()
		{
			base.Start ();

			foreach (var p in parts.Values)
			{
				var id = p.name.ToEnum<PartsId>();
				// A part counts as built when its id is below CampLevel: CampLevel 3 builds ids 0,
				// 1 and 2.
				p.UpdateView((int)id<state.CampLevel);
			}
		}

		/// <summary>
		/// Expects CampLevel to be raised first: after buy raises it to 3, this builds part 2.
		/// </summary>
		public void BuildNext(){
			parts[(PartsId)state.CampLevel-1].Build();
		}
	}

	public class TrainingPart : SGBehaviour 
	{
		[SerializeField]
		private bool cleanable;

		[SerializeField]
		private ParticleSystem particle;

		private SpriteRenderer spriteNormal;
		private SpriteRenderer spriteCleaned;

		/// <summary>
		/// Parts with a cleaned sprite show that sprite once built; other parts reuse their normal
		/// sprite.
		/// </summary>
		private SpriteRenderer spriteFinal { get { return spriteCleaned != null ? spriteCleaned : spriteNormal; } }

		protected override void Awake ()
		{
			base.Awake ();

			spriteNormal = GetComponent<SpriteRenderer>();
			spriteCleaned = gameObject.GetComponentNamed<SpriteRenderer>("SpriteCleaned", true);

			// Material is copied per part so build effects on one part do not change others
			// sharing the material.
			spriteNormal.material = new Material(spriteNormal.material);
		}

		public void Build()
		{
			spriteFinal.enabled = true;

			UIAnimation.Build(spriteFinal, buildPop, 0.6f, cleanable);

			Particles.Play(ParticleId.EyeCatcher, spriteFinal.transform.position).SetScale(1.6f);		
		}

		/// <summary>
		/// Runs when the build animation finishes. Cleanable parts fade out their normal sprite to
		/// reveal the cleaned one, and the gong part adds its sound and victory particles.
		/// </summary>
		private void buildPop()
		{
			if (cleanable)
				spriteNormal.DOColor(SGColors.Alpha0, 0.3f);

			if (particle != null)
				particle.gameObject.SetActive(true);

			UIAnimation.BuildPop(spriteFinal);

			if (name == PartsId.Gong.Str())
			{
				Sfx.Play("Gong");
				Particles.Play(ParticleId.Victory, transform.position, 0.05f).SetScale(2.3f);
			}
		}

		public void UpdateView(bool built)
		{
			// Cleanable parts show the normal sprite only while unbuilt and the cleaned one once
			// built. Other parts show the normal sprite only when built.
			spriteNormal.enabled = cleanable ? !built : built;
			if (spriteCleaned != null)
				spriteCleaned.enabled = cleanable && built;

			if (particle != null)
				particle.gameObject.SetActive(built);
		}
	}

	public class TrainingTopMenu : TopMenu 
	{
		[SerializeField]
		private TrainingUI ui;

		[SerializeField]
		private TrainingCampView camp;

        [SerializeField]
        private GameObject alert;

		private TrainingState state;

		private Hero.StatsGain statsGain;

		private resources.MoneySettings prices;

		private Tutorial tutorial;

        private Town.AlertTownState alertState;

		[Inject]
		private void Init(TrainingState state, Hero.StatsGain statsGain, resources.MoneySettings prices, Tutorial tutorial, Town.AlertTownState alertState)
		{
			this.state = state;
			this.tutorial = tutorial;
			this.statsGain = statsGain;
			this.prices = prices;
            this.alertState = alertState;
		}

		protected override void Start ()
		{
			base.Start ();
			updatePrice();

			updateValue();
		}

		protected override void buy (TorsaRen.UI.SGButton b)
		{
			base.buy (b);
			// The level is raised before the price update so the price reflects the new completion
			// state.
			state.CampLevel++;
			updatePrice();

			tutorial.CheckProgress(Tutorial.StepUpgradeCamp);

			// The third argument makes the 0.75 s delay ignore time scale, unlike the other
			// delayed calls here.
			DOVirtual.DelayedCall(0.75f, camp.BuildNext, true);
		}

		public override void Close ()
		{
			base.Close ();

			ui.AvatarHero.Enable ();
			ui.OpenLobby ();

			tutorial.CheckProgress(Tutorial.StepUpgradeCampBack);
		}

		protected override void open (TorsaRen.UI.SGButton b)
		{
			base.open (b);

			ui.Lobby.Disable ();
			ui.AvatarHero.Disable ();				

			UnityEngine.Camera.main.Focus((Vector2)TorsaRen.CameraSetup.Default, 8.8f, 0.6f, -1f, Ease.OutCirc);
			tutorial.CheckProgress(Tutorial.StepUpgradeCamp);
		}

		private void updatePrice(){
			ButtonUpgrade.Price = prices.TrainingUpgrade.Get(state.CampBuiltCompletion);
		}

		protected override void updateValue ()
		{
			base.updateValue ();

			UpgradeValue.text = statsGain.FromProgressBar().Str();
		}

		protected override void Update()
		{
			base.Update();

            alert.SetActive(alertState.TrainingUpgradeCamp());
            // Checked every frame: the upgrade button shows sold out once CampLevel reaches the
            // maximum.
            ButtonUpgrade.SoldOut = state.CampLevel >= TrainingData.CampLevelMax;
		}
	}
}
