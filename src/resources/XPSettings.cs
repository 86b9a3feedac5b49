using System.Collections.Generic;
using TorsaRen;
using UnityEngine;

namespace resources {
    /// <summary>
    /// Experience tuning, the twin of MoneySettings: the curve of xp needed per level and the xp
    /// gained per training bar and per enemy killed.
    /// </summary>
    public class XPSettings : SGBehaviour {
        /// <summary>
        /// Share of the next level's xp a Mushy xp reward gives, by rarity 1 to 3.
        /// </summary>
        public static readonly Dictionary<int, float> MushyLevelUpRatio = new Dictionary<int, float> {
            { 1, 0.25f },
            { 2, 0.5f },
            { 3, 1f },
        };

        /// <summary>
        /// Level ratio (0 to 1 of the level max) to the share of the xp range needed for it.
        /// </summary>
        [SerializeField] private AnimationCurve xpNeededCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [SerializeField] private PriceDataStru training = new PriceDataStru(10, CurrencyId.Copper, 1, CurrencyId.Silver);
        [SerializeField] private PriceDataStru enemyKilled = new PriceDataStru(5, CurrencyId.Copper, 500, CurrencyId.Copper);

        public AnimationCurve XpNeededCurve { get { return xpNeededCurve; } }
        /// <summary>
        /// Xp of one filled training bar, by camp level out of the camp level max.
        /// </summary>
        public PriceDataStru Training { get { return training; } }
        /// <summary>
        /// Xp of an enemy kill, by enemy level out of the total number of waves.
        /// </summary>
        public PriceDataStru EnemyKilled { get { return enemyKilled; } }
    }
}
