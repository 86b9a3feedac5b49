/*
 * Holds the fixed stats of one catch kind: its rarity, the pulling power Catch uses, and an
 * aquarium slot number.
 */
using TorsaRen;
using UnityEngine;

namespace Fishing
{
    #region CatchDataStru

    public struct CatchDataStru
    {
        public readonly int Rarity;
        public readonly float Power;
        public readonly int AquariumSlot;

        public CatchDataStru(int rarity, float power, int aquariumSlot) {
            Rarity = rarity;
            // Rarity is expected in 1 to 10; values outside that range only log an error and are
            // still stored.
            if (rarity < 1 || rarity > 10)
                Debug.LogError("rarity too low or high");
            Power = power;
            AquariumSlot = aquariumSlot;
        }
    }

    #endregion CatchDataStru
}
