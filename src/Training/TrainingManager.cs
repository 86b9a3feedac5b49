/*
 * Runs one training session. start() records the previous best combos from GameStats, resets the
 * progress bar, subscribes to progress and mission events, and starts missions and music; stop()
 * removes those subscriptions and disables the component. Subclasses report each outcome through
 * Score or Miss, which update progress, missions, sound pitch and UI. The progress and mission
 * callbacks add stat points to StatsGained and show pop-ups. Update sends a NoMistake mission tick
 * for each second of scaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;
using Zenject;
using resources;
using DG.Tweening;
using Town;
using Hero;
namespace Training
{
	/// <summary>
	/// Override this class to set specific behaviour
	/// </summary>
	public class TrainingManager : SGBehaviour
	{
		public int Combo
		{
			get { return progress.Combo; }
		}

		/// <summary>
		/// Rises linearly with combo and reaches 1 at combo 400, so combo 100 gives 0.25 and
		/// anything above 400 stays at 1; dividing by 400f avoids integer truncation.
		/// </summary>
		public float Difficulty
		{
			get { return Mathf.Clamp(Combo / 400f, 0f, 1f); }
		}

		/// <summary>
		/// Twice as steep as Difficulty: combo 100 already gives 0.5 and combo 200 gives 1.
		/// </summary>
		public float DifficultyHalf
		{
			get { return Mathf.Clamp(Combo / 200f, 0f, 1f); }
		}

		/// <summary>
		/// Filled by start() from GameStats before the session begins and compared against the live
		/// GameStats values in HasAchievedSomething.
		/// </summary>
		public int PrevBestCombo { get; set; }
		public int PrevBestComboStar { get; set; }
		public int PrevMission { get; set; }
		/// <summary>
		/// Running maximums kept by onProgressIncrease; start() does not clear them.
		/// </summary>
		public int SessionBestCombo { get; set; }
		public int SessionBestComboStar { get; set; }

		/// <summary>
		/// Recomputed from the hero's current stat on every read, unlike RankUponStart, which is a
		/// snapshot taken at the end of start().
		/// </summary>
		protected int Rank { get { return StatsRankHelper.Rank(type, heroState.Stats[type.Str()]); } }
		public Vector3 StarPosition { get; protected set; }
		public int StatsGained { get; set; }
		public int RankUponStart { get; private set; }
		protected ComboUI ComboUI { get { return MainTraining.UI.ComboUI; } }
		protected StatsGainPopUp StatsGainPopUpMission { get { return MainTraining.UI.StatsGainPopUpMission; } }
		protected StatsGainPopUp StatsGainPopUpProgress { get { return MainTraining.UI.StatsGainPopUpProgress; } }

		// Pitch variation for sfx
		const float PITCH_SFX_MAX = 3f;
		/// <summary>
		/// The score pitch starts at PITCH_SFX_BASE (0.75) and is moved toward PITCH_SFX_MAX with
		/// PITCH_SFX_INCREASE on every score. Miss and start() put it back to the base value.
		/// </summary>
		const float PITCH_SFX_BASE = 75f / 100f;
		const float PITCH_SFX_RAND = 2f / 100f;
		const float PITCH_SFX_INCREASE = 4f / 1000f;

		[SerializeField] protected AnimationCurve debugCurve;
		[SerializeField] protected bool useDebugCurve = false;

		/// <summary>
		/// Static, so every training manager shares one reference; it is looked up only by the
		/// first Init that finds it null.
		/// </summary>
		protected static ParalaxManager paralax;

		// Debug
		protected Text console;
		protected MainStats type;

		// Sounds
		float pitchSfxScore;

		// CONFIGURATION
		float noMistakeSecondCount;
		/// <summary>
		/// Reset in start() and accumulated in Update.
		/// </summary>
		float timeCnt = 0;

		MusicManager musicManager;
		protected ProgressManager progress;
		protected TrainingSettings settings;
		protected resources.XpHero xp;
		TrainingState state;
		XPSettings xpSettings;
		MissionManager mission;
		StatsGain statsGain;
		HeroState heroState;
		LootFactory lootFactory;
		ObjectSpawner lootSpawner;
		ItemStats itemStats;
		TownState townState;

		/// <summary>
		/// Zenject calls this with the session's services. lootSpawner is searched among the
		/// parent's children with includeInactive set, so the manager must have a parent.
		/// </summary>
		[Inject]
		void Init(MissionManager mission,
			ProgressManager progress,
			TrainingSettings settings,
			TrainingState state,
			StatsGain statsGain,
			ItemStats itemStats,
			resources.XpHero xp,
			XPSettings xpSettings,
			HeroState heroState,
			LootFactory lootFactory,
			TownState townState)
		{
			this.mission = mission;
			this.progress = progress;
			this.settings = settings;
			this.state = state;
			this.statsGain = statsGain;
			this.xp = xp;
			this.xpSettings = xpSettings;
			this.heroState = heroState;
			this.lootFactory = lootFactory;
			this.itemStats = itemStats;
			this.townState = townState;

			musicManager = gameObject.AddComponent<MusicManager>();
			lootSpawner = transform.parent.gameObject.GetComponentInChildren<ObjectSpawner>(true);
			if (paralax == null) {
				paralax = FindObjectOfType<ParalaxManager>();
			}
		}

		protected override void Start()
		{
			base.Start();

			// Debug
			if (SGDebug.DebugOn) {
				var go = GameObject.Find("Console");
				if (go != null)
					console = go.GetComponent<Text>();
			}
		}

		/// <summary>
		/// Clears only the star combo, in both the UI and progress, and fails the ComboStar
		/// mission; the plain combo survives. Miss and subclasses call this.
		/// </summary>
		public void BreakStarCombo()
		{
			ComboUI.MissComboStar();
			progress.ResetComboStar();

			mission.Fail(MissionType.ComboStar);
		}

		public bool HasAchievedSomething
		{
			get
			{
				// GameStats keys are built from the stat type's name plus the stat id string, the
				// same keys start() reads, so any record beaten since start counts.
				int estimatedCombo = (int)GameStats.Get(type + GameStatsId.Combo.Str());
				int estimatedComboStar = (int)GameStats.Get(type + GameStatsId.ComboStar.Str());
				return StatsGained > 0 || estimatedCombo > PrevBestCombo || estimatedComboStar > PrevBestComboStar;
			}
		}

		/// <summary>
		/// Fails the Combo and NoMistake missions, then resets both combos, the score pitch and the
		/// music layers. Slow motion plays only when the lost combo was above 25, and the combo UI
		/// miss only when there was a combo at all.
		/// </summary>
		public virtual void Miss()
		{
			mission.Fail(MissionType.Combo);
			mission.Fail(MissionType.NoMistake);

			if (Combo > 25) {
				SGTime.SlowMotion(0.03f, 0.5f, 0f, 0f, Ease.OutCubic, Ease.InCubic);
			}

			if (Combo > 0) {
				ComboUI.Miss();
			}

			Sfx.Play("ScoreMiss");
			CameraShake.Position((Maths.RandVector2 * 0.12f), 0.3f, 20, TrainingData.CamSetup(type).Position);

			BreakStarCombo();
			progress.ResetCombo();
			pitchSfxScore = PITCH_SFX_BASE;

			musicManager.ResetLayers();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// progress is null if Init never ran. Removing a handler that was never added is a
			// no-op for C# events, so this is harmless after stop().
			if (progress != null) {
				progress.OnComplete -= onProgressComplete;
				progress.OnIncrease -= onProgressIncrease;
				mission.OnComplete -= onMissionComplete;
			}
		}

		void onMissionComplete(int num)
		{
			// Converts the completed mission number into stat points and shows them in the mission
			// pop-up.
			int addend = statsGain.FromMission(num);
			StatsGained += addend;

			StatsGainPopUpMission.Pop(addend, type);
		}

		/// <summary>
		/// Runs each time the progress bar fills. It adds stat points and temporary XP, and may
		/// drop a clover.
		/// </summary>
		void onProgressComplete()
		{
			Sfx.Play("StatsUp");
			mission.Send(MissionType.StatsUp, 1);

			// Add stats points
			int statPtsPromotion = statsGain.FromProgressBar();
			// Debug shortcut: holding F5 while debug input is active multiplies the points by 50.
			if (SGDebug.IsPressing && Input.GetKey(KeyCode.F5)) {
				statPtsPromotion *= 50;
			}
			StatsGained += statPtsPromotion;

			xp.IncreaseTemp(xpSettings.Training.Get(state.CampLevel, TrainingData.CampLevelMax));
			// A clover drops only once the Museum is built, when a random roll scaled to 0–100
			// falls under CloverChanceTraining. It spawns 5.5 hero-scaled units above the hero.
			if (townState.Get(ScenesId.Museum) && Maths.Rand * 100f < itemStats.CloverChanceTraining) {
				var posOffset = Vector2.up * 5.5f * TrainingData.HeroScale(type);
				lootSpawner.Spawn<Loot>(lootFactory.Item(ItemId.Clover, 1, 0.4f),
					TrainingData.HeroPos(type) + posOffset, 1f);
			}

			StatsGainPopUpProgress.Pop(statPtsPromotion, type);
		}

		void onProgressIncrease()
		{
			SessionBestCombo = Mathf.Max(progress.Combo, SessionBestCombo);
			SessionBestComboStar = Mathf.Max(progress.ComboStar, SessionBestComboStar);
		}

		/// <summary>
		/// Empty hooks; subclasses override the ones their projectiles need.
		/// </summary>
		public virtual void OnProjOutOfScreen(Projectile pProj)
		{
		}

		public virtual void OnProjHitHero(Projectile pProj)
		{
		}

		public virtual void OnProjDestroyed(Projectile pProj)
		{
		}

		public virtual void pauseForTuto()
		{
		}

		protected virtual void playSoundScore(bool star)
		{
			pitchSfxScore = pitchSfxScore.TargetValue(PITCH_SFX_MAX, PITCH_SFX_INCREASE);
			Sfx.Play(star ? "ScoreStar" : "ScoreOK", pitch: pitchSfxScore + Maths.RandSplit(PITCH_SFX_RAND));
		}

		/// <summary>
		/// A zero starPos means "not given" and falls back to StarPosition, so a star placed
		/// exactly at the world origin also uses StarPosition. progress.Increase runs before the
		/// mission sends so that they receive the updated combo values.
		/// </summary>
		public virtual void Score(bool star, Vector3 starPos = new Vector3(), float starScale = 100 / 100f)
		{
			playSoundScore(star);

			progress.Increase(star);

			MainTraining.UI.Score(star, (starPos != new Vector3()) ? starPos : StarPosition, starScale);

			mission.Send(MissionType.ComboStar, value: progress.ComboStar);
			mission.Send(MissionType.Combo, value: progress.Combo);

			if (star) {
				mission.Send(MissionType.Star, value: 1);
			}
		}

		/// <summary>
		/// The best values must be read before progress.Reset. Handlers are added on every call, so
		/// each start() must be paired with a stop(), or the callbacks would run twice.
		/// </summary>
		public virtual void start()
		{
			timeCnt = 0;

			// Parallax runs only for Range training; stop() always turns it back on.
			paralax.enabled = (type == MainStats.Range);

			PrevBestCombo = (int)GameStats.Get(type + GameStatsId.Combo.Str());
			PrevBestComboStar = (int)GameStats.Get(type + GameStatsId.ComboStar.Str());
			PrevMission = mission.State.GetNum(type);

			progress.Reset();

			StatsGained = 0;

			ComboUI.ResetHighscore();
			// Shows in advance how many points filling the bar will give.
			StatsGainPopUpProgress.Set(statsGain.FromProgressBar(), type);

			progress.OnComplete += onProgressComplete;
			progress.OnIncrease += onProgressIncrease;

			pitchSfxScore = PITCH_SFX_BASE;

			// Enabling the component lets Update run; stop() disables it again.
			enabled = true;

			// Missions are not started during the tutorial, but the completion handler is still
			// attached.
			if (!Tutorial.Running) {
				mission.Start(true);
			}
			mission.OnComplete += onMissionComplete;

			musicManager.Play();

			RankUponStart = StatsRankHelper.Rank(type, heroState.Stats[type.Str()]);
		}

		public virtual void stop()
		{
			paralax.enabled = true;

			progress.OnComplete -= onProgressComplete;
			progress.OnIncrease -= onProgressIncrease;

			mission.OnComplete -= onMissionComplete;

			enabled = false;

			musicManager.Stop();
		}

		/// <summary>
		/// Whole seconds of scaled time each send one NoMistake tick, and the counter restarts at
		/// zero. The overshoot is dropped: 0.98 + 0.05 = 1.03 sends a tick, and the 0.03 is lost.
		/// </summary>
		protected virtual void updateNoMistake()
		{
			// No_mistake
			noMistakeSecondCount += SGTime.SmoothScaled;
			if (noMistakeSecondCount >= 1f) {
				noMistakeSecondCount = 0f;
				mission.Send(MissionType.NoMistake, 1);
			}
		}

		protected virtual void Update()
		{
			updateNoMistake();

			timeCnt += SGTime.DeltaTime;
		}
	}
}
