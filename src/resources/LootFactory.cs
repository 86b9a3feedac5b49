/*
 * Turns game events into lists of Loot objects: battle chests, sold catches, enemy kills,
 * pickpockets, equipment, museum income, Mushy rewards and tutorial money. Each loot is
 * instantiated from one prefab, registered with LootManager and configured through Loot.Set.
 * Amounts come from the MoneySettings and XPSettings curves, indexed by stage progress or enemy
 * level. createResourceBundle splits an amount across several coins or purses. The injected Init
 * must run first, since it also loads the prefab.
 */
using TorsaRen;
using System.Collections.Generic;
using Zenject;
using Fishing;
using UnityEngine;
using Hero;
using Map;
using resources;

namespace resources {
    public class LootFactory {
        private Loot prefab;
        private LootData lootData;
        private LootManager lootManager;
        private MoneySettings prices;
        private XPSettings xpGain;
        private XpHero xpHero;
        private EquipmentState equipmentState;
        private Map.StageData stageData;
        private Map.StagesState stageState;
        private Hero.ItemState itemState;
        private ItemStats itemStats;
        private XpCoef xpCoef;
        private Town.TownState townState;
        [Inject]
        private void Init(LootManager lootManager, LootData lootData, MoneySettings moneySettings, XPSettings xpGain,
            XpHero xpHero, EquipmentState equipmentState, Map.StageData stageData, Map.StagesState stageState, Hero.ItemState itemState,
            Hero.ItemStats itemStats, XpCoef xpCoef, Town.TownState townState) {
            this.lootData = lootData;
            this.lootManager = lootManager;
            this.prices = moneySettings;
            this.xpGain = xpGain;
            this.xpHero = xpHero;
            this.equipmentState = equipmentState;
            this.stageData = stageData;
            this.stageState = stageState;
            this.itemState = itemState;
            this.itemStats = itemStats;
            this.xpCoef = xpCoef;
            this.townState = townState;
            prefab = Resources.Load<Loot>("Resources/Loot");
        }
        /// <summary>
        /// The battle-won reward at the player's overall combat progress. Catch sales and Mushy
        /// money are scaled from this value.
        /// </summary>
        private float referenceValue { get { return prices.BattleWon.Get(stageState.TotalCombatCompleted, stageData.TotalNbCombat); } }
        /// <summary>
        /// Makes nb copies of one item. Each copy's Value is set to nb.
        /// </summary>
        private List<Loot> createItemBundle(Hero.ItemId item, int nb, float autoCollectDelay = -1) {
            List<Loot> loots = new List<Loot>();
            for (int i = 0; i < nb; i++) {
                var loot = Object.Instantiate(prefab);
                lootManager.AddLoot(loot);
                loot.Set(LootType.Item, nb, autoCollectDelay, string.Empty, item);
                loots.Add(loot);
            }
            return loots;
        }
        /// <summary>
        /// Splits value across nb loots. A given overrideNb wins. Otherwise Xp and Money from a
        /// chest or catch take nb from the source's couple at the ratio (value in its own currency
        /// tier) / 999. Enemy drops take a random count from the couple. Every other case stays at
        /// 1.
        /// </summary>
        private List<Loot> createResourceBundle(LootType type, float value, LootSource src = LootSource.Chest, float autoCollectDelay = -1, int overrideNb = -1, string layer = "") {
            int nb = overrideNb == -1 ? 1 : overrideNb;
            if (overrideNb == -1) {
                if (type == LootType.Xp || type == LootType.Money) {
                    if (src == LootSource.Chest || src == LootSource.Catch) {
                        var c = lootData.Get(src, type);
                        nb = (int)c.ByRatio(MoneyHelper.GetRelative(value).Value / 999f);
                    }
                    else if (src == LootSource.Enemy) {
                        nb = (int)lootData.Get(src, type).Rand;
                    }
                }
            }

            // Rounds each share and raises anything below 1 to 1, so coins never carry zero. For
            // example, value 100 and nb 3 give three coins of 33 (99 total), and value 2 and nb 5
            // give five coins of 1. When nb is 0, no loot is made and an empty list is returned.
            float singleValue = Mathf.Round(value / nb);
            singleValue = Mathf.Clamp(singleValue, 1, singleValue);
            List<Loot> loots = new List<Loot>();
            for (int i = 0; i < nb; i++) {
                var loot = Object.Instantiate(prefab);
                lootManager.AddLoot(loot);
                loot.Set(type, singleValue, autoCollectDelay, layer);
                loots.Add(loot);
            }
            return loots;
        }
        public List<Loot> BattleChest(StageDataStru data) {
#pragma warning disable RECS0018 // Comparison of floating point numbers with equality operator
            // A story boss doubles the chest's value. The index is this chest's own combat number,
            // not the player's total progress.
            float value = prices.BattleWon.Get(data.CombatNum, stageData.TotalNbCombat) * (data.StoryBoss ? 2 : 1);
#pragma warning restore RECS0018 // Comparison of floating point numbers with equality operator
            var loots = createResourceBundle(LootType.Money, value);

            // For each currency unit below the chest value, adds an extra bundle of 0 to 4 coins
            // worth value/unit in total. A count of 0 adds nothing.
            foreach (var currency in Currency.Values.Values) {
                if (value > currency) {
                    loots.AddRange(createResourceBundle(LootType.Money, value / currency, LootSource.Chest, -1, Random.Range(0, 5)));
                }
            }

            // The coins are shuffled. Equipment and clovers are added afterwards, so they always
            // come last.
            loots.Randomize();

            var setId = SGExtString.ToEnum<SetId>(data.LootId.Str());
            // Armor gives LootNb random locked armor pieces of the chest's set. Ring gives that
            // set's single RingA.
            if (data.LootType == EquipmentLoot.Armor)
                loots.AddRange(Equipment(equipmentState.GetRandomLocked(data.LootNb, setId, SetPart.ArmorParts)));
            else if (data.LootType == EquipmentLoot.Ring) {
                loots.AddRange(Equipment(new List<EquipmentIds> { new EquipmentIds("RingA", setId) }));
            }

            // Once the museum is built, each chest also gives clovers: 3 on every third combat, 2
            // otherwise.
            if (townState.Get(ScenesId.Museum)) loots.AddRange(Item(ItemId.Clover, Maths.IsDivisble(data.CombatNum, 3) ? 3 : 2));

            return loots;
        }
        public List<Loot> CatchSold(CatchId catchId) {
            // The sale price is referenceValue scaled by the catch's rarity over 20. It
            // auto-collects after 0.1 s.
            float ratio = FishingData.GetCatch(catchId).Rarity / 20;
            return createResourceBundle(LootType.Money, referenceValue * ratio, LootSource.Catch, 0.1f);
        }
        public List<Loot> EnemyDrop(int enemyLevel) {
            List<Loot> loots = new List<Loot>();
            // The money and XP bundles each draw their own random auto-collect delay.
            loots.AddRange(createResourceBundle(LootType.Money, prices.EnemyKill.Get(enemyLevel, stageData.TotalNbWave), LootSource.Enemy, lootManager.AutoCollectDelayDefault.Rand));
            loots.AddRange(createResourceBundle(LootType.Xp, xpGain.EnemyKilled.Get(enemyLevel, stageData.TotalNbWave), LootSource.Enemy, lootManager.AutoCollectDelayDefault.Rand));
            // Clover drop chance is a percentage roll against itemStats.CloverChanceKill, and only
            // once the museum is built.
            if (townState.Get(ScenesId.Museum) && Maths.Rand * 100 < itemStats.CloverChanceKill)
                loots.AddRange(Item(ItemId.Clover, 1, lootManager.AutoCollectDelayDefault.Rand));
            return loots;
        }
        public List<Loot> EnemyPickpocket(int enemyLevel) {
            // Pickpocketing pays the kill price of an enemy two levels higher, split by the enemy
            // coin count.
            return createResourceBundle(LootType.Money, prices.EnemyKill.Get(enemyLevel + 2, stageData.TotalNbWave), LootSource.Enemy, 0.3f);
        }
        /// <summary>
        /// Ids with an empty Attachment are skipped. EquipId is set before Set, which reads it.
        /// These loots carry no value and have no timed collection.
        /// </summary>
        public List<Loot> Equipment(List<EquipmentIds> equipmentIds) {
            List<Loot> loots = new List<Loot>();
            foreach (var e in equipmentIds) {
                if (e.Attachment != string.Empty) {
                    var l = Object.Instantiate(prefab);
                    lootManager.AddLoot(l);
                    l.EquipId = e;
                    l.Set(LootType.Equipment, 0, -1);
                    loots.Add(l);
                }
            }
            return loots;
        }
        /// <summary>
        /// Gives one loot per part of the category. They draw on the "UI top" layer and
        /// auto-collect after 0.2 s.
        /// </summary>
        public List<Loot> EquipmentSet(SetId setId, EquipmentCategory category) {
            List<Loot> loots = new List<Loot>();
            foreach (var part in SetPart.Category[category]) {
                var l = Object.Instantiate(prefab);
                lootManager.AddLoot(l);
                l.EquipId = new EquipmentIds(part, setId);
                l.Set(LootType.Equipment, 0, 0.2f, "UI top");
                loots.Add(l);
            }
            return loots;
        }
        /// <summary>
        /// Unlike createItemBundle, each item here has Value 0 and is registered after Set.
        /// </summary>
        public List<Loot> Item(Hero.ItemId id, int nb = 1, float autoCollectDelay = -1) {
            List<Loot> loots = new List<Loot>();
            for (int i = 0; i < nb; i++) {
                var l = Object.Instantiate(prefab);
                l.Set(LootType.Item, 0, autoCollectDelay, itemId: id);
                loots.Add(l);
                lootManager.AddLoot(l);
            }
            return loots;
        }
        public List<Loot> MuseumIncome(float stashValue, int nbCoins) {
            // The stash is split into exactly nbCoins purse coins.
            return createResourceBundle(LootType.Money, stashValue, LootSource.Purse, 0.2f, nbCoins);
        }
        public List<Loot> Mushy(Museum.MushyReward reward, int rarity) {
            switch (reward) {
                case Museum.MushyReward.Consumable:
                    var consumables = itemState.GetConsumableNotMaxed(rarity);
                    // With no consumable left to raise, the reward falls back to money of the same
                    // rarity.
                    if (consumables.Count > 0)
                        return createItemBundle(consumables.GetRandom(), rarity);
                    else {
                        return Mushy(Museum.MushyReward.Money, rarity);
                    }
                case Museum.MushyReward.Money:
                    // The key is the reward's Str() followed by the rarity. Only rarities 1 to 3
                    // have an entry.
                    var ratio = prices.LastChestRatio[Museum.MushyReward.Money.Str() + rarity];
                    // Rarity 1, 2 and 3 map to ratios 0, 0.5 and 1 of the Mushy coin-count couple.
                    int nbCoins = (int)lootData.Get(LootSource.Mushy, LootType.Money).ByRatio((rarity - 1) / 2.0f);
                    return createResourceBundle(LootType.Money, referenceValue * ratio, LootSource.Mushy, -1, nbCoins);
                case Museum.MushyReward.Xp:
                    // The XP needed for the next level is divided by the xp multiplier (1 + GlobalCoef), so
                    // the hero gains that fraction of a level after the coefficient is applied.
                    var xpneeded = xpHero.GetNeededForLevel() * XPSettings.MushyLevelUpRatio[rarity] / (1f + xpCoef.GlobalCoef);
                    int nbPurse = (int)lootData.Get(LootSource.Mushy, LootType.Xp).ByRatio((rarity - 1) / 2.0f);
                    return createResourceBundle(LootType.Xp, xpneeded, LootSource.Mushy, -1, nbPurse);
                default:
                    return null;
            }
        }
        private List<Loot> tutorial(float value) {
            // Dialog is not a chest, catch or enemy source, so each call yields a single coin on
            // the "particles4" layer.
            return createResourceBundle(LootType.Money, value, LootSource.Dialog, -1, -1, "particles4");
        }
        /// <summary>
        /// Six coins in all: the two training unlocks, three training upgrade levels (each +1), and
        /// the melee equipment price of set 0.
        /// </summary>
        public List<Loot> TutoriallMoney() {
            List<Loot> loots = new List<Loot>();
            loots.AddRange(tutorial(prices.TrainingUnlock[0])); //unlock base
            loots.AddRange(tutorial(prices.TrainingUnlock[1])); //unlock expert
            for (int i = 0; i < 3; i++)
                loots.AddRange(tutorial(prices.TrainingUpgrade.Get(i, Training.TrainingData.CampLevelMax) + 1)); //training upgrade
            loots.AddRange(tutorial(prices.EquipmentMelee.Get(0, Hero.EquipmentData.NbSet))); //ring

            return loots;
        }
    }
}
