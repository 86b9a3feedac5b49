using UnityEngine;


namespace TorsaRen {


    /// <summary>
    /// Has a 0-100 percent chance of returning true on Try() that increases in intervals until it hits 100 chance.
    /// </summary>
    public class ComplexRandom {

        float chanceMin;
        float chanceMax;
        float chanceCurr;
        float chancePitch;

        /// <summary>
        /// Chances are in percent; with a minimum of 10 and a step of 10, Try succeeds at up to
        /// 10%, then 20% and so on after each miss.
        /// </summary>
        public ComplexRandom(float chanceMin, float chancePitch = 10, float chanceMax = 100) {
            this.chanceMin = chanceMin;
            this.chanceMax = chanceMax;
            this.chancePitch = chancePitch;
            Reset();
        }

        /// <summary>
        /// Increases chances to result true on Try().
        /// </summary>
        public void IncreaseChance(float value) {
            chanceCurr += value;
        }

        /// <summary>
        /// Back to the base chance.
        /// </summary>
        public void Reset() {
            // Sets the current chance back to the minimum.
            chanceCurr = chanceMin;
        }

        public bool Try() {

            // On success the chance goes back to the minimum; Maths.Rand is scaled by 100 to match
            // the percent values.
            if (Maths.Rand * 100 <= chanceCurr) {
                chanceCurr = chanceMin;
                return true;
            } else if (chanceCurr < chanceMax) chanceCurr += chancePitch;

            return false;
        }

    }

}
