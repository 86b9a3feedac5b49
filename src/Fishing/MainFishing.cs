/*
 * Runs the fishing scene. Start picks the location, ambience, reverb, parallax background and lake
 * props. After that, two timers drive a bite loop. When the hook enters the water, the bite timer
 * starts. When it completes, the hero is prompted and the prompt timer starts. If that timer also
 * completes, the bite fails and the bite timer starts again. Pressing Fishing during the prompt
 * grades the reaction, draws a weighted catch and hands it to the hero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TorsaRen;
using system;
using DG.Tweening;
using Zenject;

using resources;

using Map;
using Fishing;
using Hero;

namespace Fishing {
	public class MainFishing : MainBase {
		[SerializeField] ParalaxManager[] backgrounds;
		[SerializeField] AnimationCurve timerDuration;
		[SerializeField] AnimationCurve reelPowerByTime = AnimationCurve.Constant(0f, 1f, 1f); // the scene holds the curve: full rod power here
		[SerializeField] ObjectSpawner lootCatch;
		[SerializeField] FishDiscovered fishDiscovered;

		[SerializeField] SpriteRenderer lakeRockSprite;
		[SerializeField] SpriteRenderer lakeForestSprite;
		[SerializeField] GameObject lakeForestRock;
		[SerializeField] GameObject lakeSwamp;

		CatchId catchID;
		string location;
		StageDataStru currStageData;
		ParalaxManager background;

		HeroFishing heroFishing;

		Catch currCatch;
		Timer timerBite;
		Timer timerBitePrompt;
		StagesState stagesState;
		ItemState itemState;

		LootFactory lootFactory;

		/// <summary>
		/// Counts consecutive bites graded at reaction level 3. Any lower grade resets it to zero,
		/// and its best value is stored as a stat.
		/// </summary>
		int perfectChain = 0;

		[Inject]
		void Init(HeroFishing heroFishing, Catch currCatch, Timer timerBite, Timer timerBitePrompt, StagesState stagesState, 
			ItemState itemState, LootFactory lootFactory) {
			this.heroFishing = heroFishing;
			this.currCatch = currCatch;
			this.timerBite = timerBite;
			this.timerBitePrompt = timerBitePrompt;
			this.stagesState = stagesState;
			this.itemState = itemState;
			this.lootFactory = lootFactory;
		}

		protected override void Awake() {
			base.Awake();
			heroFishing.SetRodLevel(itemState.RodLevel);
			timerBite.Set(transform, 1.0f, 0, 0.0f);
			timerBitePrompt.Set(transform, 1.0f, 0, 0.0f);
			// Completing the bite timer leads to the prompt, and completing the prompt timer leads
			// to a failed bite. OnDestroy removes both handlers.
			timerBite.OnComplete += bitePrompt;
			timerBitePrompt.OnComplete += biteFail;
			heroFishing.ReelPowerByTime = reelPowerByTime;

			heroFishing.Hook.ExitedWater += onExitWater;
			heroFishing.Hook.EnteredWater += onEnteredWater;
		}

		protected override void Start() {
			base.Start();
			Music.Fade(0.0f, 1.0f);

			// Any location that does not start with "Fishing" falls back to "Fishing1". The catch
			// lists use this value, while the stage data is read with the raw location.
			location = stagesState.Location.StartsWith("Fishing") ? stagesState.Location : "Fishing" + 1;
			currStageData = stagesData.Get(stagesState.Location);

			fishDiscovered.Setup(FishingData.GetAvailableCatches(location));

			EnvironmentId currZone = currStageData.Environment;
			Ambient.Play(AmbientId.Fishing);
			Ambient.Play(currZone);

			var re = StageData.Reverberation[currZone];
			Camera.main.GetComponent<AudioReverbFilter>().reverbPreset = re;

			// Each prefab named after the zone plus "Fishing", or after the zone string alone, is
			// instantiated at the origin, and the last match stays in background. One prefab must
			// match, since the Ground layer parenting below reads background.
			foreach (var paralaxManager in backgrounds) {
				if (paralaxManager.name == currZone + "Fishing" || paralaxManager.name == currZone.Str()) {
					background = Instantiate(paralaxManager);
					background.transform.position = Vector3.zero;
				}
			}

			heroFishing.transform.SetParent(background.GetLayer("Ground").obj.transform);
			lakeSwamp.transform.SetParent(background.GetLayer("Ground").obj.transform);
			lakeForestRock.transform.SetParent(background.GetLayer("Ground").obj.transform);

			SGExtCameraOrtho.Focus(Camera.main, CameraSetup.Default, 5.4f,3f, UnityEngine.Random.Range(4f, 5f), Ease.InOutSine);
			background.ScrollAllToOrigin(Maths.RandDirection, 3, UIAnimation.EaseSmooth);

			// Beach and Grotto show the rock sprite, and Forest, ForestMagic and MountainLow show
			// the forest sprite, both on the shared lakeForestRock object. Every other zone hides
			// that object and shows the swamp lake.
			bool isLakeRockStage = currZone == EnvironmentId.Beach || currZone == EnvironmentId.Grotto;
			bool isLakeForestStage = currZone == EnvironmentId.Forest || currZone == EnvironmentId.ForestMagic || currZone == EnvironmentId.MountainLow;
			if (isLakeRockStage || isLakeForestStage) {
				lakeForestRock.gameObject.SetActive(true);
				lakeRockSprite.enabled = isLakeRockStage;
				lakeForestSprite.enabled = isLakeForestStage;
				lakeSwamp.gameObject.SetActive(false);
			} else {
				lakeForestRock.gameObject.SetActive(false);
				lakeSwamp.gameObject.SetActive(true);
			}

			var tutoPanel = background.GetComponentInChildren<FishingTutoPanel>(true);
			if (tutoPanel != null) tutoPanel.gameObject.SetActive(itemState.RodLevel > 0);
		}

		void biteFail() {
			heroFishing.BiteFail();
			onEnteredWater();
		}

		void bitePrompt() {
			heroFishing.BitePrompt();
			timerBitePrompt.start(0.0f);
		}

		void biteSuccess() {
			// The prompt timer's counter is read before stopping it and serves as the reaction
			// measure. It is kept as a minimum stat and graded below.
			float timeLeft = timerBitePrompt.Counter;
			timerBitePrompt.Stop();
			GameStats.StoreMin(GameStatsId.FastestFishingBiteReaction, timeLeft);

			// Steps are scanned from the last index down. The first step that timeLeft is at or
			// under sets the level to that index plus one, so with three steps a match on the last
			// one gives level 3. No match leaves the level at 0.
			int reactionLevel = 0;
			for (int i = FishingData.BiteReactionStep.Length - 1; i >= 0; --i) {
				if (timeLeft <= FishingData.BiteReactionStep[i]) {
					reactionLevel = 1 + i;
					break;
				}
			}

			if (reactionLevel == 3) {
				++perfectChain;
				GameStats.StoreMax(GameStatsId.FishingPerfectChain, perfectChain);
				SteamAPI.SubmitMisc();
			} else {
				perfectChain = 0;
			}

			Dictionary<CatchId, int> odds = new Dictionary<CatchId, int>();
			foreach (var idCatch in FishingData.GetAvailableCatches(location)) {
				var catchInData = FishingData.GetCatch(idCatch);
				// The weight is 100 divided by Rarity raised to the power 1 - Hook.X / 16, cast to
				// int. For Rarity 4, Hook.X 0 gives 4 and weight 25, Hook.X 8 gives 2 and weight
				// 50, and Hook.X 16 gives 1 and weight 100. A higher Hook.X therefore narrows the
				// gap between rare and common catches.
				float m = Mathf.Pow((float)catchInData.Rarity, 1 -  (heroFishing.Hook.X - 0) / (12 + 4));

				odds.Add(idCatch, (int)(100/m));
			}
			
			odds.Log();
			catchID = Maths.RandWeighted(odds);
			currCatch.Set(catchID, FishingData.GetCatch(catchID), FishingData.FishSpeedMalus[reactionLevel - 1]);
			heroFishing.BiteSuccess(currCatch, reactionLevel);
		}

		void onExitWater(bool withCatch, bool catchLost) {
			timerBite.Stop();
			timerBitePrompt.Stop();
			
			if (withCatch) {
				if (FishingHelper.OwnAll(currCatch.Id)) {
					lootCatch.Spawn(lootFactory.CatchSold(currCatch.Id), heroFishing.transform.position + Vector3.up, 1, 2.5f);
				}

				GameStats.Increase(currCatch.Id + GameStatsId.Caught.Str(), 1);

				GameStats.Increase(GameStatsId.TotalFishCaught, 1);
				// The refresh waits 2.5 seconds and carries an id, so OnDestroy can kill it if the
				// scene ends first.
				DOVirtual.DelayedCall(2.5f, () => fishDiscovered.Setup(FishingData.GetAvailableCatches(location))).SetId("UpdateFishDiscovered");

				KartridgeAPI.Instance.SubmitFish();
			}
		}
		
		protected override void OnDestroy() {
			DOTween.Kill("UpdateFishDiscovered");
			if (heroFishing != null) {
				heroFishing.Hook.ExitedWater -= onExitWater;
				heroFishing.Hook.EnteredWater -= onEnteredWater;
			}

			if (timerBite != null)			timerBite.OnComplete -= bitePrompt;
			if (timerBitePrompt != null)	timerBitePrompt.OnComplete -= biteFail;
		}

		void onEnteredWater() {
			// A new wait is drawn from timerDuration with Maths.Rand and cast to int, which drops
			// any fraction.
			timerBite.Interval = (int)timerDuration.Get(Maths.Rand, 1, 20, 3);
			timerBite.start(0.0f);
		}

		void Update() {
			if (SGInput.GetDown("Fishing") && timerBitePrompt.Running) {
				biteSuccess();
			}

			// A press during the wait only counts while the interval is under 1, and each such
			// press adds half a unit. For example, 0.5 becomes 1.0, and after that further presses
			// add nothing.
			if (SGInput.GetDown("Fishing") && timerBite.Running && timerBite.Interval < 1f) {
				timerBite.Interval += 0.5f;
			}

			if (SGDebug.DebugOn) {
				if (SGDebug.IsPressing && Input.GetKey(KeyCode.C)) {
					if (Input.GetKeyDown(KeyCode.Alpha1)) heroFishing.SetRodLevel(1);
					if (Input.GetKeyDown(KeyCode.Alpha2)) heroFishing.SetRodLevel(2);
					if (Input.GetKeyDown(KeyCode.Alpha3)) heroFishing.SetRodLevel(3);
				}

				if (SGDebug.IsPressing && Input.GetMouseButtonDown(1) && timerBite != null) {
					timerBite.Push();
				}
			}
		}
	}
}
