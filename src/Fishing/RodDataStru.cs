/*
 * Immutable stats for one rod level: the deepest depth it reaches, its reel power, its reel speed
 * with nothing hooked and its tension limit; FishingData builds one per level.
 */
using TorsaRen;
using UnityEngine;

namespace Fishing
{
    #region RodData

    public class RodDataStru
    {
        public readonly Depth MaxDepth;
        public readonly float ReelPower;
        public readonly float ReelSpeedEmpty;
        public readonly float TensionMax;

        public RodDataStru (Depth maxDepth, float reelPower, float reelSpeedEmpty, float tensionMax) {
            MaxDepth = maxDepth;
            ReelPower = reelPower;
            ReelSpeedEmpty = reelSpeedEmpty;
            TensionMax = tensionMax;
        }
    }

    #endregion RodData
}
