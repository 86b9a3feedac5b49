/*
 * Computes four museum completion scores from game state each time a property is read, with
 * nothing cached. Each score is a Completion of done over total, and OveralAverage averages their
 * Ratio values. Init must inject the equipment and mission state before Armory or Trophies is
 * read.
 */
namespace Museum
{
	using Fishing;
	using Hero;
	using TorsaRen;
	using Training;
	using Zenject;

	public class MuseumCompletion
	{
		private EquipmentState equipmentState;

		private MissionState missionState;

		public Completion Aquarium
		{
			get
			{
				int total = 0;
				int caught = 0;
				foreach (CatchId catchId in SGUtils.EnumToArray<CatchId>())
				{
					if (catchId.IsFish())
					{
						// Each fish counts at most its aquarium slot count: 5 caught with 3 slots
						// adds 3 to caught and 3 to total. The stat key is the catch id followed
						// by the Caught suffix.
						int aquariumSlot = FishingData.GetCatch(catchId).AquariumSlot;
						caught += Maths.LimitMax((int)GameStats.Get(catchId + GameStatsId.Caught.Str()), aquariumSlot);
						total += aquariumSlot;
					}
				}
				return new Completion(caught, total);
			}
		}

		public Completion Armory
		{
			get
			{
				int owned = 0;
				int total = 0;
				foreach (SetId setId in SGUtils.EnumToArray<SetId>())
				{
					// Every set and part pair adds 1 to the total, and owned pairs add 1 to owned.
					// The equipment key is the part name followed by the set id.
					foreach (string part in SetPart.AllPart)
					{
						total++;
						if (this.equipmentState.Get(part + setId).Owned)
						{
							owned++;
						}
					}
				}
				return new Completion(owned, total);
			}
		}

		public Completion Gallery
		{
			get
			{
				int count = NpcOrder.List.Count;
				int killed = 0;
				foreach (NpcId id in NpcOrder.List)
				{
					// A gallery NPC counts once its kill stat is above zero, however many times it
					// was killed.
					if (GameStats.Get(id + GameStatsId.Killed.Str()) > 0f)
					{
						killed++;
					}
				}
				return new Completion(killed, count);
			}
		}

		public float OveralAverage
		{
			get
			{
				return Maths.Average(new float[]
				{
					this.Aquarium.Ratio,
					this.Gallery.Ratio,
					this.Armory.Ratio,
					this.Trophies.Ratio
				});
			}
		}

		public Completion Trophies
		{
			get
			{
				int earned = 0;
				// The total is the number of TrophyId values plus a fixed 90.
				int total = SGUtils.EnumToArray<TrophyId>().Length + 90;
				foreach (MainStats mainStats in SGUtils.EnumToArray<MainStats>())
				{
					if (mainStats != MainStats.None)
					{
						// For each MainStats except None, the earned count gains the combo medal
						// grade, the combo-star medal grade and the mission medal grade.
						earned += TrainingMedalData.GetMedalComboGrade(mainStats + GameStatsId.Combo.Str(), -1);
						earned += TrainingMedalData.GetMedalComboGrade(mainStats + GameStatsId.ComboStar.Str(), -1);
						earned += TrainingMedalData.GetMedalMissionGrade(this.missionState.GetNum(mainStats));
					}
				}
				foreach (TrophyId trophyId in SGUtils.EnumToArray<TrophyId>())
				{
					if (GameStats.Get(GameStatsId.Trophy + trophyId.Str()) > 0f)
					{
						earned++;
					}
				}
				return new Completion(earned, total);
			}
		}

		[Inject]
		private void Init(EquipmentState equipmentState, MissionState missionState)
		{
			this.equipmentState = equipmentState;
			this.missionState = missionState;
		}
	}
}
