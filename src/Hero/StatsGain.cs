/*
 * Computes stat point rewards from a mission number, the progress bar and a rarity value; the last
 * two scale with the training camp level.
 */
using Training;
using UnityEngine;
using TorsaRen;

namespace Hero
{
    public class StatsGain
    {
        #region class

        Training.TrainingState trainingState;
        StatsGain(Training.TrainingState trainingState)
        {
            this.trainingState = trainingState;
        }
        #endregion


        public int FromMission(int num)
        {
            // Grows with num to the power 1.5, truncated: mission 4 gives 5 + 8 = 13.
            return 5 + (int)Mathf.Pow(num, 1.5f);
        }
        public int FromProgressBar()
        {
            return 1 + trainingState.CampLevel;
        }
        public int FromMushy(int rarity)
        {
            // Camp level 2 and rarity 2 give 3 × 15 × 0.667 = 30.
            return (int)(FromProgressBar() * 15 * (rarity / 3f));
        }

    }
}
