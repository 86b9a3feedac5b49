/*
 * Inspector-tunable price curves for gains and costs, plus fixed ratio tables used by the loot and
 * shop code. It also computes the merc hire price from the relation level and the total contracts
 * done.
 */
using System.Collections.Generic;
using Hero;
using TorsaRen;
using UnityEngine;

namespace resources {
    public class MoneySettings : SGBehaviour {
        [Header("GAIN")]
        [SerializeField] private PriceDataStru battleWon = new PriceDataStru(10, CurrencyId.Copper, 10, CurrencyId.Silver);
        [SerializeField] private PriceDataStru enemyKill;
        [SerializeField] private PriceDataStru museumIncome;

        [Header("PRICES")]
        [SerializeField] public PriceDataStru hireMerc = new PriceDataStru(50, CurrencyId.Copper, 50, CurrencyId.Silver);
        /// <summary>
        /// Range of the merc price multiplier, read by GetHireMerc.
        /// </summary>
        public readonly Couple mercCoef = new Couple(1, 20);
        [SerializeField] private PriceDataStru homeUpgrade = new PriceDataStru(100, CurrencyId.Copper, 100, CurrencyId.Silver);
        [SerializeField] private PriceDataStru museumUpgradeShare;
        [SerializeField] private PriceDataStru trainingUpgrade;
        [SerializeField] private PriceDataStru equipmentUpgrade;
        [SerializeField] private PriceDataStru equipmentMelee = new PriceDataStru(50, CurrencyId.Copper, 50, CurrencyId.Silver);
        [SerializeField] private PriceDataStru equipmentRange = new PriceDataStru(50, CurrencyId.Copper, 50, CurrencyId.Silver);
        [SerializeField] private PriceDataStru marketItem = new PriceDataStru(100, CurrencyId.Copper, 20, CurrencyId.Silver);

        public const float StoryBossGainCoef = 2;
        /// <summary>
        /// Money ratios keyed by item name, or by Mushy reward name followed by a rarity of 1 to 3.
        /// LootFactory.Mushy builds the same key form.
        /// </summary>
        public readonly Dictionary<string, float> LastChestRatio = new Dictionary<string, float>() {
            {Hero.ItemId.Potion1.Str(), 0.15f },
            {Hero.ItemId.Potion2.Str(), 0.15f },
            {Hero.ItemId.Potion3.Str(), 0.15f },
            {Hero.ItemId.PetFood.Str(), 0.1f },

            {Museum.MushyReward.Money.Str()+1, 0.2f },
            {Museum.MushyReward.Money.Str()+2, 0.4f },
            {Museum.MushyReward.Money.Str()+3, 0.6f },
        };

        /// <summary>
        /// Per-item price multipliers.
        /// </summary>
        public readonly Dictionary<Hero.ItemId, float> ItemsPriceCoef = new Dictionary<Hero.ItemId, float>() {
            {Hero.ItemId.Flute, 3},
            {Hero.ItemId.Rod1, 2},
            {Hero.ItemId.Rod2, 4},
            {Hero.ItemId.Rod3, 10},
            {Hero.ItemId.LuckyClover1, 1.5f},
            {Hero.ItemId.LuckyClover2, 4},
            {Hero.ItemId.LuckyClover3, 6},
            {Hero.ItemId.BookDayCycle,0.2f},
            {Hero.ItemId.BookEconomy,0.2f},
        };

        [HideInInspector]
        public readonly float[] TrainingUnlock = new float[] { 10 * Currency.Values[CurrencyId.Copper],
            50 * Currency.Values[CurrencyId.Copper], 400*Currency.Values[CurrencyId.Copper],
            2*Currency.Values[CurrencyId.Silver],4*Currency.Values[CurrencyId.Silver] };

        public PriceDataStru BattleWon { get { return battleWon; } }
        public PriceDataStru EnemyKill { get { return enemyKill; } }
        public PriceDataStru MuseumIncome { get { return museumIncome; } }

        public float GetHireMerc(NpcId mercId, Merc.MercState mercState) {
            int mercLevel = Merc.MercHelper.RelationLevel(mercState.Get(mercId).NbContractDone);
            // Relation level 1 gives ratio 0 and level 6 gives 1 of mercCoef's range. That
            // multiplier is passed to hireMerc together with the limited contract total and 20.
            float price = mercCoef.ByRatio((mercLevel - 1) / 5.0f);
            return hireMerc.Get(mercState.TotalContractDoneLimited, 20, price);
        }

        public PriceDataStru HomeUpgrade { get { return homeUpgrade; } }
        public PriceDataStru MuseumUpgradeShare { get { return museumUpgradeShare; } }
        public PriceDataStru TrainingUpgrade { get { return trainingUpgrade; } }
        public PriceDataStru EquipmentUpgrade { get { return equipmentUpgrade; } }
        public PriceDataStru EquipmentMelee { get { return equipmentMelee; } }
        public PriceDataStru EquipmentRange { get { return equipmentRange; } }

        public PriceDataStru MarketItem { get { return marketItem; } }
    }
}
