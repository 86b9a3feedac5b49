using Hero;
using Map;
using Spine.Unity;
using System;
using System.Collections.Generic;
using Training;
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;
using TorsaRen.UI;
using Zenject;
using Merc;
using Pet;

namespace Museum
{
	public class MainTrophies : MainBase
	{
		[SerializeField] private MedalView medalPrefab = null;
		[SerializeField] private Transform medalContainer = null, bestContainer = null;
		[SerializeField] private GameObject bestPrefab = null;
		[SerializeField] private Couple crownSpawnX, crownSpawnY;
		[SerializeField] private GameObject crownPrefab = null, crownContainer = null;

		[SerializeField] private Bar[] statsBar = null;
		[SerializeField] private GameStatsView[] stats = null;

		private List<MedalView> medals;
		private List<GameStatsId> gameStatsId = new List<GameStatsId>()
		{
			GameStatsId.TotalGameTime,
			GameStatsId.TotalEnemyKilled,
			GameStatsId.TotalFishCaught,
			GameStatsId.TotalCloverGiven,
			GameStatsId.TotalApple,
			GameStatsId.TotalDefeat,
			GameStatsId.FastestFishingBiteReaction,
			GameStatsId.LongestJuggle,
			GameStatsId.TotalSuperCritic,
		};

		private StagesState stagesState;
		private StageData stageData;
		private MercState mercState;
		private PetState petState;
		private MuseumCompletion museumCompletion;
		private MissionState missionState;
		private TrainingState trainingState;
		private Home.HomeState homeState;
		private EndlessState endlessState;

		[Inject]
		private void Init(EndlessState endlessState, StagesState stagesState, StageData stageData, MercState mercState, PetState petState, MuseumCompletion museumCompletion, MissionState missionState, TrainingState trainingState, Home.HomeState homeState)
		{
			this.endlessState = endlessState;
			this.stagesState = stagesState;
			this.stageData = stageData;
			this.mercState = mercState;
			this.petState = petState;
			this.museumCompletion = museumCompletion;
			this.missionState = missionState;
			this.trainingState = trainingState;
			this.homeState = homeState;
		}

		protected override void Start()
		{
			base.Start();

			int n;
			Dictionary<string, Completion> dic;
			float xSpaceMedal = 77.2f;
			float ySpaceMedal = 71.4f;

			medals = new List<MedalView>();

			float x = -117;

			//Creates medal views
			foreach(MainStats s in Enum.GetValues(typeof(MainStats)))
			{
				if(s == MainStats.None)
					continue;

				float y = 30;

				foreach(MedalId medalId in SGUtils.EnumToArray<MedalId>())
				{
					MedalView medal = Instantiate(medalPrefab, medalContainer);
					medal.transform.localPosition = new Vector3(x, y);
					medal.Id = medalId;
					medal.Stats = s;
					medal.Button.Entered += onEnterMedal;
					medals.Add(medal);

					int grade = 0;

					switch(medalId)
					{
						case MedalId.Combo:
							grade = TrainingMedalData.GetMedalComboGrade($"{s}{GameStatsId.Combo.Str()}", -1);
							break;
						case MedalId.ComboStar:
							grade = TrainingMedalData.GetMedalComboGrade($"{s}{GameStatsId.ComboStar.Str()}", -1);
							break;
						case MedalId.Mission:
							grade = TrainingMedalData.GetMedalMissionGrade(missionState.GetNum(s));
							break;
					}

					medal.UpdateView(grade);
					y -= ySpaceMedal;
				}

				x += xSpaceMedal;
			}


			//Creates text with best records
			x = -117;

			foreach(MainStats s in Enum.GetValues(typeof(MainStats)))
			{
				if(s == MainStats.None)
					continue;

				float y = 30;

				bool hasRank = s.Rank() >= 4;

				foreach(MedalId medalId in SGUtils.EnumToArray<MedalId>())
				{
					GameObject lbl = Instantiate(bestPrefab, bestContainer);
					lbl.transform.localPosition = new Vector3(x, y);
					lbl.GetComponentInChildren<Text>(true).text = medalId == MedalId.Mission ? $"#{MissionState.Instance.GetNum(s)}" : (hasRank ? GameStats.Get($"{s}{medalId.Str()}").Str() : "-");
					y -= ySpaceMedal;
				}

				x += xSpaceMedal;
			}

			dic = new Dictionary<string, Completion>() {
				{ "Map", new Completion(stagesState.TotalCombatCompleted, stageData.TotalNbCombat) },
				{ "Museum", new Completion(museumCompletion.OveralAverage * 100f, 100) },
				{ "StatsRank", new Completion(StatsRankHelper.TotalRankLevel, 25f) },
				{ "TrainingCamp", trainingState.CampBuiltCompletion },
				{ "Home", homeState.Completion },
				{ "Merc", mercState.TotalCompletionRelationship },
				{ "Pet", new Completion(petState.NbOwned, PetData.NbTotalPet) },
			};

			Completion total = new Completion();

			foreach(Completion completion in dic.Values)
			{
				total.Current += completion.Ratio;
				total.Total++;
			}

			dic.Add("Total", total);
			n = 0;

			foreach(KeyValuePair<string, Completion> kvp in dic)
			{
				statsBar[n].Prefix = Loc.Get("Town/Museum/GameStats/Completion" + kvp.Key) + " ";
				statsBar[n].Set(kvp.Value, true);
				n++;
			}

			n = 0;

			foreach(GameStatsId gameStatId in gameStatsId)
			{
				float value = Maths.RoundDecimals(3, GameStats.Get(gameStatId));

				if(gameStatId == GameStatsId.FastestFishingBiteReaction)
				{
					stats[n].Value.text = GameStats.Get(gameStatId) == -1 ? " - " : value + "ms";
				}
				else if(gameStatId == GameStatsId.TotalGameTime)
				{
					TimeSpan t = TimeSpan.FromSeconds(GameStats.Get(gameStatId));
					stats[n].Value.text = string.Format("{0:D2}h {1:D2}m", (int)t.TotalHours, t.Minutes);
				}
				else if(gameStatId == GameStatsId.TotalSuperCritic)
				{
					int total2 = (int)GameStats.Get(GameStatsId.TotalCritic);

					if(total2 == 0)
					{
						stats[n].Value.text = " - ";
					}
					else
					{
						stats[n].Value.text = Maths.RoundDecimals(2, GameStats.Get(GameStatsId.TotalSuperCritic) / total2 * 100f) + "%";
					}
				}
				else
				{
					stats[n].Value.text = value.Str();
				}

				n++;
			}

			for (int i = 0; i < Mathf.Clamp(stagesState.TotalCombatCompleted + endlessState.StageIndex, 0, 400); i++)
			{
				GameObject crown = Instantiate(crownPrefab);
				crown.transform.SetParent(crownContainer.transform);
				crown.transform.localPosition = new Vector3(crownSpawnX.Rand, crownSpawnY.Rand);
				crown.transform.rotation = Maths.RandRotation;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if(medals != null)
			{
				foreach(MedalView medal in medals)
				{
					medal.Button.Entered -= onEnterMedal;
				}
			}
		}

		private void onEnterMedal(SGButton b)
		{
			MedalView medal = b.GetComponent<MedalView>();
			MuseumInfo.Instance.ShowInfo(medal.Id, medal.Stats);
		}
	}
}
