/*
 * Runs a wave-based, turn-by-turn fight between the allies (merc, hero and pet) and a pool of
 * three reusable enemies, sequencing each phase with DOTween delayed calls tagged by the
 * DelayedCall ids so they can be cancelled. Set builds the allies and the enemy pool, then
 * schedules createWave and spawnAllies. createWave fills Enemies for the current wave and
 * schedules spawnEnemies and startWave. startWave waits out any running dialog before starting
 * turns. From then on, handleTurn is re-triggered by each fighter's end of action; enemy deaths
 * either chain the next wave or end the combat, ally deaths can end it in defeat, and endCombat
 * runs once.
 */
namespace Combat {
using System;
using System.Collections.Generic;
using DG.Tweening;
using resources;
using Map;
using Merc;
using Pet;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;

public class CombatManager : SGBehaviour {
	/// <summary>
	/// Ids attached to pending delayed calls so DOTween.Kill can cancel a scheduled step by name;
	/// OnDestroy kills all five.
	/// </summary>
	public const string DelayedCallIntro = "CombatManagerDelayedCallIntro";
	public const string DelayedCallSpawn = "CombatManagerDelayedCallSpawn";
	public const string DelayedCallStartWave = "CombatManagerDelayedCallStartWave";
	public const string DelayedCallCreateWave = "CombatManagerDelayedCallCreateWave";
	public const string DelayedCallHandleTurn = "CombatManagerDelayedCallhandleTurn";

	private CombatUI ui;
	private CombatLoot loot;
	/// <summary>
	/// Stage state read in Set before any completion, so comparisons with Complete tell a first
	/// clear from a replay.
	/// </summary>
	private StageState stateInitial;
	private bool bossIntroSaid;
	private bool npcIntroSaid;
	private bool combatEnded;
	private bool waveRunning;
	private bool allyTurn;
	private bool firstTurnOccured;
	private int stageLevel;
	private int waveNum;
	/// <summary>
	/// Turn cursors: handleTurn walks Allies in list order, then Enemies, then resets both to 0 for
	/// the next round.
	/// </summary>
	private int allyTurnIndex;
	private int enemyTurnIndex;
	private int currSortingOrder;
	/// <summary>
	/// Three enemies created once in Set and reused for every wave; Enemies holds the first N of
	/// them for the current wave.
	/// </summary>
	private List<FighterEnemy> enemiesPool;
	private FighterEnemy.Factory enemyFactory;
	private Pool<TextPop> poolDmgText;
	private ActionView actionFx;
	private CombatSettings settings;
	private Days days;
	private Dialog dialog;
	private FighterHero hero;
	private FighterPet pet;
	private FighterMerc merc;
	private HeroController heroControler;
	private MercState mercState;
	private PetState petState;
	private StageData stagesData;
	private TargetController targetControler;
	private Tutorial tutorial;
	private XpPet xpPet;
	private StagesState stagesState;
	private EndlessGenerator endlessGenerator;
	private EndlessState endlessState;

	/// <summary>
	/// Static, so it outlives this instance; Set makes it true when the stage location is "Town".
	/// </summary>
	public static bool IsEndless { get; set; }

	public List<Fighter> Allies { get; private set; }
	public List<FighterEnemy> Enemies { get; private set; }
	public StageDataStru CurrStageData { get; private set; }
	private bool hasIntroOutro { get { return CurrStageData.StoryBoss || NpcFighterData.HasIntroOutro.Contains(CurrStageData.LastEnemyInCenter); } }

	/// <summary>
	/// Builds a new list on every read, so callers may modify it without touching Enemies.
	/// </summary>
	public List<Fighter> EnemiesAsFighter {
		get {
			List<Fighter> list = new List<Fighter>();
			foreach (FighterEnemy fighterEnemy in Enemies) { list.Add(fighterEnemy); }
			return list;
		}
	}

	/// <summary>
	/// Draws from living allies and enemies together, or returns null when none are alive.
	/// </summary>
	public Fighter RandFighter {
		get {
			List<Fighter> list = new List<Fighter>();
			foreach (Fighter ally in Allies) {
				if (!ally.State.Dead) { list.Add(ally); }
			}
			foreach (FighterEnemy enemy in Enemies) {
				if (!enemy.State.Dead) { list.Add(enemy); }
			}
			return list.Count > 0 ? list.GetRandom() : null;
		}
	}

	/// <summary>
	/// Weights living allies hero 11, merc 8 and pet 3; with all three alive the total is 22, so
	/// the hero is picked 11/22 of the time.
	/// </summary>
	public Fighter RandAlly {
		get {
			var dico = new Dictionary<Fighter, int>();
			foreach (Fighter ally in Allies) {
				if (ally.State.Dead) { continue; }
				if (ally is FighterHero) { dico.Add(ally, 11); continue; }
				if (ally is FighterPet) { dico.Add(ally, 3); continue; }
				if (ally is FighterMerc) { dico.Add(ally, 8); }
			}
			return Maths.RandWeighted(dico);
		}
	}

	public FighterEnemy RandEnemy {
		get {
			List<FighterEnemy> list = new List<FighterEnemy>();
			foreach (FighterEnemy enemy in Enemies) {
				if (!enemy.State.Dead) { list.Add(enemy); }
			}
			return list.GetRandom();
		}
	}

	/// <summary>
	/// Only a strictly lower health replaces the candidate, so on a tie the earlier ally in the
	/// list wins; returns null when all are dead. LowestEnemy works the same way.
	/// </summary>
	public Fighter LowestAlly {
		get {
			Fighter f = null;
			foreach (Fighter ally in Allies) {
				if (ally.State.Dead ||
				    (f != null && ally.HealthPool.Curr >= f.HealthPool.Curr))
				{ continue; }
				f = ally;
			}
			return f;
		}
	}

	public FighterEnemy LowestEnemy {
		get {
			FighterEnemy f = null;
			foreach (FighterEnemy enemy in Enemies) {
				if (enemy.State.Dead ||
				    (f != null && enemy.HealthPool.Curr >= f.HealthPool.Curr))
				{ continue; }
				f = enemy;
			}
			return f;
		}
	}

	/// <summary>
	/// Zenject injection entry point; besides storing dependencies, it reparents the three
	/// controllers under this object so they share its lifetime.
	/// </summary>
	[Inject]
	private void Init(
		FighterHero hero, FighterPet pet, FighterMerc merc, MercState mercState, PetState petState,
		XpPet xpPet, FighterEnemy.Factory enemyFactory,
		CombatSettings settings, Tutorial tutorial, Dialog dialog,
		TargetController targetControler, HeroController heroControler, ActionView actionFx,
		StageData stagesData, Days days, StagesState stagesState,
		EndlessGenerator endlessGenerator, EndlessState endlessState) {

		this.hero = hero; this.dialog = dialog;
		this.pet = pet; this.merc = merc;
		this.petState = petState; this.xpPet = xpPet; this.mercState = mercState;
		this.settings = settings; this.enemyFactory = enemyFactory;
		this.tutorial = tutorial;
		this.heroControler = heroControler; this.targetControler = targetControler;
		this.actionFx = actionFx;
		this.stagesData = stagesData; this.stagesState = stagesState; this.days = days;
		this.endlessGenerator = endlessGenerator; this.endlessState = endlessState;

		targetControler.transform.SetParent(transform);
		heroControler.transform.SetParent(transform);
		actionFx.transform.SetParent(transform);
	}

	/// <summary>
	/// Killing the pending call first keeps at most one scheduled handleTurn, so two triggers in a
	/// row do not run two turns.
	/// </summary>
	private void callNextTurn(float delay, string callFrom="") {
		DOTween.Kill(DelayedCallHandleTurn);
		DOVirtual.DelayedCall(delay: delay, callback: handleTurn).SetId(DelayedCallHandleTurn);
	}

	/// <summary>
	/// Fills Enemies for waveNum from the pool; the stage data must list at most three enemies per
	/// wave, since index i reads enemiesPool[i].
	/// </summary>
	private void createWave() {
		targetControler.stop();
		// While the hero's attackOmnisoul animation plays, retry every 0.2 seconds instead of
		// placing enemies.
		if (hero.Anim.IsPlayingType("attackOmnisoul")) {
			DOVirtual.DelayedCall(0.2f, callback: createWave).SetId(DelayedCallCreateWave);
			return;
		}
		// onEnemyDie hooks createWave to the last dying enemy; unhooking from all of the pool
		// stops a later disappearance from building an extra wave.
		foreach (FighterEnemy enemy in enemiesPool) {
			enemy.Disappeared -= createWave;
		}
		NpcId[] nextWaveEnemies = CurrStageData.GetEnemies(waveNum);
		Enemies = new List<FighterEnemy>();
		for (int i=0; i < nextWaveEnemies.Length; i++) {
			Enemies.Add(enemiesPool[i]);
			// Story boss marking applies only in the final wave of a boss stage: in a trio every
			// enemy, with a single enemy that one, otherwise only slot 1.
			var isStoryBoss = CurrStageData.Boss
                              && waveNum == CurrStageData.NbWaves - 1
			                  && (CurrStageData.BossTrio || nextWaveEnemies.Length == 1 || i == 1);

			Enemies[i].Display.SetPos(settings.EnemyPos(nextWaveEnemies.Length, i));
			Enemies[i].UI.Display.SetPos(settings.EnemyUIpose(nextWaveEnemies.Length, i));
			// Enemy level rises per wave: stage level 5 gives levels 5, 6 and 7 in waves 0, 1 and
			// 2.
			Enemies[i].SetEnemy(nextWaveEnemies[i], this.stageLevel + this.waveNum, isStoryBoss, isStoryBoss && CurrStageData.StoryBoss);
		}
		// Spawning and the wave start are both timed from now, so startWave runs SpawnDuration
		// after spawnEnemies.
		DOVirtual.DelayedCall(settings.SpawnDelay, callback: spawnEnemies).SetId(DelayedCallSpawn);
		DOVirtual.DelayedCall(settings.SpawnDelay + settings.SpawnDuration, callback: startWave).SetId(DelayedCallStartWave);
		NpcId id = Enemies[0].Id;
		if (id.IsMerc() && !IsEndless) {
			dialog.Begin(id.Str(), "EncounterBegin");
		}
	}

	/// <summary>
	/// combatEnded makes this run once even if both death handlers and delayed calls reach it.
	/// </summary>
	private void endCombat(bool victory) {
		if (combatEnded) { return; }
		combatEnded = true;
		if (IsEndless) {
			// Endless mode only advances its stage counter on a win; story stages are completed
			// only on the first clear.
			if (victory) { endlessState.StageIndex++; }
		} else {
			if (victory && stateInitial != StageState.Complete) {
				stagesState.CompleteStage(CurrStageData.Id);
			}
		}
		// stop() unhooks all fighter events before results are shown, so late deaths or action
		// ends no longer drive turns.
		stop();
		ui.DisplayResult(victory, stateInitial != StageState.Complete);
		tutorial.HandleCombatEnd(victory);
		mercState.CountCombat();

		if (victory) {
			SteamAPI.SubmitMisc();
			KartridgeAPI.Instance.SubmitBoss();
			foreach (Fighter ally in Allies) { ally.Win(); }
			if (!IsEndless) {
				var bossId = CurrStageData.LastEnemyInCenter;
				// Boss outro dialog; Soph also restarts the final battle music, and the boss is
				// made to disappear when the dialog completes.
				if (hasIntroOutro) {
					if (bossId == NpcId.Soph) {
						dialog.Begin(bossId.Str(), "End", 0.5f);
						Music.Play("BattleFinal1", restart: true);
					} else {
						dialog.Begin(bossId.Str(), "End", 0.5f, null, 0f, true, false);
					}
					dialog.Completed += onDialogBossEndComplete;
				} else {
					// A beaten merc that was still locked gets its encounter dialog, is unlocked
					// here, and walks away once the dialog completes.
					if (bossId.IsMerc() && !mercState.Get(bossId).Unlocked) {
						dialog.Begin(bossId.Str(), "EncounterEnd");
						dialog.Completed += onDialogMercUnlockedComplete;
						mercState.Get(bossId).Unlocked = true;
					}
				}
			}
			// First clear only: the day counter, analytics and the loot chest, which falls after 1
			// second or after the running dialog completes. A replay just shows the result
			// buttons.
			if (stateInitial != StageState.Complete) {
				DialogState.Instance.CheckNewAfterCombat(CurrStageData);
				days.Increase(1);
				Analytics.SendStageComplete(CurrStageData.CombatNum);
				if (!Dialog.Running) {
					DOVirtual.DelayedCall(1, loot.Chest.FallAndPop);
				} else {
					dialog.Completed += loot.Chest.FallAndPop;
				}
			} else {
				ui.DisplayButtonResult(true);
			}
		} else {
			GameStats.Increase(GameStatsId.TotalDefeat);
			ui.DisplayButtonResult(false);
		}
	}

	private void handleTurn() {
		firstTurnOccured = true;

		if (Allies.Count == 0 || Enemies.Count == 0) { return; }
		// When the hero controller claims priority, this call does nothing and the turn is not
		// advanced.
		if (heroControler.CheckTotalPriority()) { return; }
		TurnInfo turnInfo;

		// Ally Turn
		if (allyTurnIndex < Allies.Count) {
			// A turn that does not count leaves the index in place, so the same ally is tried
			// again on the next call.
			turnInfo = Allies[allyTurnIndex].TryExecuteTurn();
			if (turnInfo.CountAsTurn) {
				if (Allies[allyTurnIndex] is FighterHero) { heroControler.CountTurn(); }
				allyTurnIndex++;
			}
		}
		// Enemy Turn
		else {
			heroControler.ResetProcs();
			// Enemies can shrink through deaths during the round; clamping keeps the index on the
			// last living entry. The guard at the top keeps the list non-empty here.
			while (enemyTurnIndex >= Enemies.Count) { enemyTurnIndex--; }
			turnInfo = Enemies[enemyTurnIndex].TryExecuteTurn();
			if (turnInfo.CountAsTurn) { enemyTurnIndex++; }
			if (enemyTurnIndex >= Enemies.Count) { allyTurnIndex = 0; enemyTurnIndex = 0; }
		}
		// Only skipped turns reschedule from here; otherwise onFighterEndAction triggers the next
		// turn.
		if (turnInfo.SkippedTurn) { callNextTurn(settings.TurnIntervalDelay, "SkipTurn"); }
	}

	/// <summary>
	/// On the last ally's death, a pending createWave is cancelled so no wave appears after the
	/// defeat.
	/// </summary>
	private void onAllyDie(Fighter fighter) {
		var ally = fighter;
		Allies.Remove(ally);
		if (Allies.Count == 0) {
			DOTween.Kill(DelayedCallCreateWave);
			actionFx.DecisiveDeath(decisiveOnEnemy: false);
			endCombat(false);
			Music.PlayBattleEnd(false, stateInitial);
		}
	}

	/// <summary>
	/// Leaving through the back button counts the combat only if at least one turn ran.
	/// </summary>
	private void onBack(SGButton b) {
		if (firstTurnOccured) { mercState.CountCombat(); }
	}

	/// <summary>
	/// Cancels every pending delayed call so none fires on a destroyed manager.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy();
		removeListeners();
		DOTween.Kill(DelayedCallIntro);
		DOTween.Kill(DelayedCallSpawn);
		DOTween.Kill(DelayedCallStartWave);
		DOTween.Kill(DelayedCallHandleTurn);
		DOTween.Kill(DelayedCallCreateWave);

		if (dialog != null) {
			dialog.Close();
		}
	}

	/// <summary>
	/// Removes the boss once its outro dialog ends; when the last enemy in center has an
	/// intro/outro, every pooled enemy is removed.
	/// </summary>
	private void onDialogBossEndComplete() {
		foreach (FighterEnemy enemy in enemiesPool) {
			if (enemy.IsStoryBoss || NpcFighterData.HasIntroOutro.Contains(CurrStageData.LastEnemyInCenter)) {
				enemy.ForceDisappear();
			}
		}
	}

	private void onDialogMercUnlockedComplete() {
		enemiesPool[0].WalkAway(1);
	}

	/// <summary>
	/// Captured enemies and mercs give no loot and no pet experience; pet experience also requires
	/// the pet to be alive.
	/// </summary>
	private void onEnemyDie(Fighter fighter) {
		var enemy = fighter as FighterEnemy;
		Enemies.Remove(enemy);
		if (enemy.Id == NpcId.Soph && hero.Hero.Skin.FullBasic) {
			GameStats.Set(GameStatsId.BeatSophNaked, 1);
			SteamAPI.SubmitMisc();
		}
		targetControler.SwitchTargetDead(enemy);

		if (!enemy.Taming.Captured && !NpcHelper.IsMerc(enemy.Id)) {
			loot.LootEnemy(enemy);
            if (!pet.State.Dead) {
                xpPet.Increase(enemy, stagesData.TotalNbWave);
			}
		}

		if (Enemies.Count <= 0) {
			targetControler.stop();
			var nextMercUnlocked = false;
			// When the next wave is the last and opens with an already unlocked merc, that wave is
			// skipped: with 3 waves, at waveNum 1 wave 2 is checked, and the combat is won now.
			if (waveNum == CurrStageData.NbWaves - 2) {
				var nextWaveEnemies = CurrStageData.GetEnemies(waveNum + 1);
				nextMercUnlocked = nextWaveEnemies[0].IsMerc() && mercState.Get(nextWaveEnemies[0]).Unlocked;
			}

			if (waveNum >= CurrStageData.NbWaves - 1 || nextMercUnlocked) {
				actionFx.DecisiveDeath(decisiveOnEnemy: true);
				foreach (Fighter ally in Allies) {
					ally.Status.Stop();
				}
				// Victory is delayed one second, after the decisive death effect and the halted
				// ally statuses.
				DOVirtual.DelayedCall(1f, () => endCombat(victory: true));
				Music.PlayBattleEnd(true, stateInitial);
			} else {
				waveRunning = false;
				waveNum++;
				ui.WaveView.SetCurrWave(waveNum);

				// The next wave is built once this last enemy finishes disappearing, not
				// immediately.
				enemy.Disappeared += createWave;
				if (waveNum == 2) { tutorial.CheckProgress(Tutorial.StepBoss, string.Empty); }
			}
		}
	}

	private void onFighterEndAction(Fighter fighter) {
		if (waveRunning) { callNextTurn(settings.TurnIntervalDelay, "endAction"); }
	}

	private void onPickpocket(Fighter fighter) { loot.LootPickpocket(fighter, this.hero); }

	private void removeListeners() {
		if (hero != null) { hero.Pickpocket -= onPickpocket; }
		if (dialog != null) {
			dialog.Completed -= startWave;
			dialog.Completed -= onDialogMercUnlockedComplete;
			dialog.Completed -= onDialogBossEndComplete;

			if (loot != null) {
				dialog.Completed -= loot.Chest.FallAndPop;
			}
		}
		if (Allies != null) {
			foreach (Fighter ally in Allies) {
				ally.Deactivate();
				ally.ActionManager.OnEndAction -= onFighterEndAction;
				ally.OnDie -= onAllyDie;
			}
		}
		if (enemiesPool != null) {
			foreach (FighterEnemy enemy in enemiesPool) {
				enemy.Deactivate();
				enemy.ActionManager.OnEndAction -= onFighterEndAction;
				enemy.OnDie -= onEnemyDie;
				enemy.Disappeared -= createWave;
			}
		}
		if (ui != null) { ui.ButtonBack.Clicked -= onBack; }
	}

	/// <summary>
	/// Entry point once the scene is ready; must follow Init. It picks the stage data (the endless
	/// generator in "Town", otherwise the current location), then builds the allies in the order
	/// merc, hero, pet, which sets their positions and UI slots.
	/// </summary>
	public void Set(Transform fightersContainer, CombatUI ui, CombatLoot loot) {
		this.ui = ui;
		this.loot = loot;

		IsEndless = this.stagesState.Location == "Town";
		CurrStageData = IsEndless ? endlessGenerator.GetNext() : this.stagesData.Get(this.stagesState.Location);
		this.stageLevel = IsEndless ? endlessGenerator.GetEnemyLevel() : this.stagesState.GetEnemyLevel(CurrStageData.Id);
		stateInitial = stagesState.GetState(CurrStageData.Id);

		Music.PlayBattle(CurrStageData.StoryBoss, CurrStageData.LastEnemyInCenter);
		FighterAction.FighterActing = null;

		// Allies
		hero.HeroUI = this.ui.HeroUI;
		Allies = new List<Fighter>();
		currSortingOrder = 0;

		int actualLevel = this.stageLevel;
		if (mercState.Hired == NpcId.None) {
			Destroy(merc);
		} else {
			Allies.AddMany(merc);
			// A hired merc fights at the higher of this stage's level and that of the highest
			// completed stage, plus 2.
			actualLevel = Mathf.Max(this.stageLevel, stagesState.GetEnemyLevel(stagesState.GetHighestStage(StageState.Complete)));
			merc.SetMerc(mercState.Hired, actualLevel + 2, MercHelper.RelationLevel(mercState.Get(mercState.Hired).NbContractDone));
		}

		Allies.AddMany(hero);

		if (petState.Equipped == NpcId.None) {
			Destroy(pet);
		} else {
			Allies.AddMany(pet);
			pet.SetPet(petState.Equipped, xpPet.Level);
		}

		int nbAlly = 0;
		foreach (Fighter ally in Allies) {
			ally.SetFighterUI(this.ui.AlliesUI[nbAlly]);
			ally.SetFighter(settings.AllyPos(Allies.Count, nbAlly));
			ally.Display.Set(fightersContainer);
			ally.ActionManager.OnEndAction += onFighterEndAction;
			ally.OnDie += onAllyDie;

			// Allies get sorting orders 5, 10 and 15; pooled enemies, starting from -1, get 4, 9
			// and 14.
			ally.Anim.SortOrderOrigin = currSortingOrder += 5;
			ally.UI.Display.SetPos(settings.AllyUIPos(Allies.Count, nbAlly));
			nbAlly++;
		}
		hero.Pickpocket += onPickpocket;

		// Pool Enemies

		currSortingOrder = -1;
		enemiesPool = new List<FighterEnemy>();
		for (int j = 0; j < 3; j++) {
			var enemy = enemyFactory.Create();
			enemiesPool.Add(enemy);
			enemy.SetFighter(Vector2.zero);
			enemy.Display.Set(fightersContainer);
			enemy.SetFighterUI(ui.EnemiesUI[j]);
			enemy.ActionManager.OnEndAction += onFighterEndAction;
			enemy.OnDie += onEnemyDie;
			enemiesPool[j].Anim.SortOrderOrigin = currSortingOrder += 5;
		}

		waveNum = 0;
		waveRunning = false;
		heroControler.Set(ui.HeroUI);
		heroControler.start();
		targetControler.stop();
		loot.CurrStageData = CurrStageData;

		ui.WaveView.Set(CurrStageData.NbWaves);
		ui.ButtonBack.Clicked += onBack;

		var stageTitle = IsEndless ? Loc.Get("Interface/PopUp/Endless/Stage") + " " + (endlessState.StageIndex+1) : CurrStageData.TitleLocalized;
		DOVirtual.DelayedCall(0.5f, () => ui.DisplayIntro(stageTitle)).SetId(DelayedCallIntro);

		// The first wave is built after CombatStartDelay while allies spawn after SpawnDelay.
		DOVirtual.DelayedCall(settings.CombatStartDelay, callback: createWave).SetId(DelayedCallCreateWave);
		DOVirtual.DelayedCall(settings.SpawnDelay, callback: spawnAllies).SetId(DelayedCallSpawn);
	}

	private void spawnAllies() {
		foreach (Fighter ally in Allies) { ally.Spawn(); }
	}

	private void spawnEnemies() {
		for (int i = 0; i < Enemies.Count; i++) {
			if (!Enemies[i].State.Activated) { continue; }
			Enemies[i].Spawn();
		}
	}

	/// <summary>
	/// Starts turns for the current wave, first triggering any intro dialog outside endless mode.
	/// The said-flags keep a dialog from repeating when this is re-run.
	/// </summary>
	private void startWave() {
		waveRunning = true;

		if (!IsEndless) {
			TutorialExtra.Instance.CheckCombat(CurrStageData.CombatNum);

			if (!bossIntroSaid && CurrStageData.BossTrio && CurrStageData.DialogId == "Trio") {
				dialog.Begin(NpcId.GoblinBoss.Str(), "Trio", 0.5f);
				dialog.Begin(NpcId.SoulPirateBoss.Str(), "Trio", 0.5f);
				dialog.Begin(NpcId.OrcBoss.Str(), "Trio", 0.5f);
				bossIntroSaid = true;
			}
                
			if (hasIntroOutro && !bossIntroSaid && waveNum == CurrStageData.NbWaves -1) {
				dialog.Begin(CurrStageData.LastEnemyInCenter.Str(), "Begin", 0.5f);
				bossIntroSaid = true;
			} else {
				// The intro always uses the first enemy of wave 0, and at most once per combat
				// through npcIntroSaid.
				var firstEnemyName = CurrStageData.GetEnemies(0)[0].Str();

				if (!npcIntroSaid && dialog.GetLines(firstEnemyName, CurrStageData.DialogId, false).Count > 0) {
					dialog.Begin(firstEnemyName, CurrStageData.DialogId, 0.5f, null, 0.5f, false);
					npcIntroSaid = true;
				}
			}
		}

		// While a dialog runs, re-run this on its completion; removing before adding keeps a
		// single subscription.
		if (Dialog.Running) {
			this.dialog.Completed -= startWave;
			this.dialog.Completed += startWave;
			return;
		}
		this.dialog.Completed -= startWave;
		allyTurnIndex = 0;
		enemyTurnIndex = 0;
		targetControler.start(Enemies);
		callNextTurn(settings.FirstWaveTurnDelay, "startWave");
	}

	/// <summary>
	/// Halts controllers and pending turn or wave calls; used by endCombat before results are
	/// shown.
	/// </summary>
	private void stop() {
		removeListeners();
		heroControler.stop();
		targetControler.stop();
		DOTween.Kill(DelayedCallHandleTurn);
		DOTween.Kill(DelayedCallCreateWave);
	}

	private void Update() {
		// In the tutorial's third wave, the first enemy falling under 30 health forces a critical.
		if (Tutorial.Running && waveNum == 2) {
			if (Enemies != null && Enemies.Count > 0 && Enemies[0].HealthPool.Curr < 30f) { Tutorial.ForceCritic = true; }
		}

		// Debug keys while the debug modifier is held: V logs the acting fighter, K kills every
		// activated enemy.
		if (SGDebug.IsPressing) {
			if (Input.GetKeyDown(KeyCode.V) && FighterAction.FighterActing) {
				Debug.Log("Fighter Acting = " + FighterAction.FighterActing.name);
			}
			if (Input.GetKeyDown(KeyCode.K)) {
				for (int i = 0; i < Enemies.Count; i++) {
					if (Enemies[i].State.Activated) { Enemies[i].Die(); }
				}
			}
		}
	}
}
}
