/*
 * Tracks the combo, star combo and a progress gauge for the current training. Increase adds to the
 * combo, stores bests in GameStats, raises the events, and adds progress that grows with the
 * combo. When progress reaches ProgressMax, the overflow is kept, days advance by 0.1 and
 * OnComplete fires. ResetCombo and ResetComboStar clear the counts and re-arm the new-best events.
 */
using Hero;
using TorsaRen;
using System;
using UnityEngine;
using Zenject;

namespace Training
{
	public class ProgressManager
	{
		public const float ProgressMax = 100;

		private float comboReachedLastSession;

		private bool bestFired;
		private bool bestStarFired;

		public delegate void NewBestHandler(bool star);

		public event Action OnComplete;
		public event Action OnIncrease;
		
		public event NewBestHandler OnNewBest;

		private string ComboStats { get { return MainTraining.Current + GameStatsId.Combo.Str(); } }
		private string ComboStarStats { get { return MainTraining.Current + GameStatsId.ComboStar.Str(); } }

		private TrainingSettings settings;
		private Days days;

		private int statsRank { get { return StatsRankHelper.Rank(MainTraining.Current); } }

		public int ComboLimited
		{
			get
			{
				// Below rank 4, the stored value is capped at the requirement for the next rank:
				// rank 1, requirement 30 and combo 45 give 30.
				int comboRequired = TrainingMedalData.GetRequirementCombos(ComboStats, statsRank + 1);
				return statsRank >= 4 || Combo < comboRequired ? Combo : comboRequired;
			}
		}

		public int ComboStarLimited
		{
			get
			{
				int comboStarRequired = TrainingMedalData.GetRequirementCombos(ComboStarStats, statsRank + 1);
				return statsRank >= 4 || ComboStar < comboStarRequired ? ComboStar : comboStarRequired;
			}
		}

		public int Combo { get; set; }
		public int ComboStar { get; private set; }

		/// <summary>
		/// The delay is read at the last combo's ratio to 400, so 200 gives 0.5.
		/// </summary>
		public float InitDelayByComboReached { get { return TrainingData.WaveResetDelay.ByRatio(comboReachedLastSession / 400, true); } }

		public float Progress { get; private set; }

		[Inject]
		private void Init(TrainingSettings settings, Days days)
		{
			this.settings = settings;
			this.days = days;
		}

		private void checkProgress()
		{
			if (Progress >= ProgressMax)
			{
				// The overflow is kept: 115 leaves 15, and only one completion is counted per
				// call.
				Progress = Progress - ProgressMax;

				days.Increase(0.1f);

				if (OnComplete != null) OnComplete();
			}
		}

		public void DebugComplete()
		{
			Progress = ProgressMax;
			checkProgress();
		}

		public void Increase(bool star)
		{
			Combo += star ? settings.ComboIncStar : settings.ComboIncBase;
			comboReachedLastSession = Combo;

			// StoreMax runs before the bestFired check, so the stored best updates on every
			// increase. OnNewBest fires at most once per combo run, and only from rank 4.
			if (!Tutorial.Running && GameStats.StoreMax(ComboStats, ComboLimited) && !bestFired)
			{
				bestFired = true;

				if (statsRank >= 4 && OnNewBest != null)
					OnNewBest(false);
			}

			if (star)
			{
				ComboStar++;

				if (!Tutorial.Running && GameStats.StoreMax(ComboStarStats, ComboStarLimited) && !bestStarFired)
				{
					bestStarFired = true;

					if(statsRank >= 4 && OnNewBest != null)
						OnNewBest(true);
				}
			}

			if (OnIncrease != null) OnIncrease();

			float progressInc = star ? settings.ProgressIncStar : settings.ProgressIncBase;
			// The combo bonus stops growing at ComboLimit: combo 50, limit 30 and coef 0.1 add 3.
			float comboProgressInc = Mathf.Clamp(Combo, 0, settings.ComboLimit) * settings.ComboProgressCoef;
			Progress += (progressInc + comboProgressInc) * settings.getSpecificProgressCoef(MainTraining.Current) * Tutorial.TrainingCoef;

			checkProgress();
		}

		public void Reset()
		{
			ResetCombo();
			ResetComboStar();

			Progress = 0;
		}

		public void ResetCombo()
		{
			Combo = 0;
			bestFired = false;
		}

		public void ResetComboStar()
		{
			ComboStar = 0;
			bestStarFired = false;
		}
	}
}
