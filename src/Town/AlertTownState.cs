/*
 * Yes/no checks over injected town, money, price and progress state, one per named place and
 * condition, such as pending NPC dialog or an affordable upgrade. Each method reads current values
 * on every call and caches nothing, so the results follow the balance and state as they change.
 * Price checks compare money.Value against the next price from the injected MoneySettings tables.
 */
using TorsaRen;
using System;
using UnityEngine;
using Zenject;

namespace Town
{
	public class AlertTownState
	{
        //Members
        TorsaRen.XpSystem xpComputer;

        TownState townState;
        resources.Money money;
        resources.MoneySettings prices;
        Home.HomeState homeState;
        Training.TrainingState trainingState;
        Hero.EquipmentState equipmentState;
        Merc.MercState mercState;
        Hero.ItemState item;
        Pet.PetState petState;
        Museum.MuseumStashState museumStashState;
        resources.XPSettings xpSettings;

        [Inject]
        void Init(TownState townState, resources.Money money, resources.MoneySettings prices, Merc.MercState mercState,
            Hero.EquipmentState equipmentState, Home.HomeState homeState, Training.TrainingState trainingState, 
            Hero.ItemState itemState, Pet.PetState petState, Museum.MuseumStashState museumStashState, resources.XPSettings xpSettings)
        {
            this.townState = townState;
            this.money = money;
            this.prices = prices;
            this.mercState = mercState;
            this.homeState = homeState;
            this.trainingState = trainingState;
            this.equipmentState = equipmentState;
            this.item = itemState;
            this.petState = petState;
            this.museumStashState = museumStashState;
            this.xpSettings = xpSettings;
        }

        //  Methods
        public bool BlacksmithDialog()
        {
            // The dialog checks return true when DialogState has any line left for that NPC; the
            // market check covers both merchants.
            return DialogState.Instance.HasAnyLineToSay(NpcTownId.Blacksmith);
        }
        public bool MarketDialog()
        {
            return DialogState.Instance.HasAnyLineToSay(NpcTownId.Merchant1) ||
                DialogState.Instance.HasAnyLineToSay(NpcTownId.Merchant2);
        }
        public bool MuseumDialog()
        {
            return DialogState.Instance.HasAnyLineToSay(NpcTownId.Historian);
        }
        public bool TavernQuest()
        {
            return DialogState.Instance.HasAnyLineToSay(NpcTownId.Barman);
        }
        public bool TrainingDialog()
        {
            return DialogState.Instance.HasAnyLineToSay(NpcTownId.Trainer);
        }
        public bool BlacksmithSoulon()
        {
            // If both categories are fully bought, there is nothing left to buy.
            if (equipmentState.HasBoughtAll(EquipmentCategory.Melee) && equipmentState.HasBoughtAll(EquipmentCategory.Range)) return false;

            // The set after the last one bought is priced, with the total set count also passed to
            // the table.
            float priceMelee = prices.EquipmentMelee.Get(equipmentState.GetLastBought(EquipmentCategory.Melee) + 1, Hero.EquipmentData.SetList.Length);
            float priceRange = prices.EquipmentRange.Get(equipmentState.GetLastBought(EquipmentCategory.Range) + 1, Hero.EquipmentData.SetList.Length);

            // Range only counts once the Range stat is unlocked in training; otherwise affording
            // melee alone is enough.
            return money.Value >= priceMelee || (money.Value >= priceRange && trainingState.IsUnlocked(Hero.MainStats.Range));
        }
        public bool HomeSoulon()
        {
            return homeState.Completion.Ratio < 1f && money.Value >= prices.HomeUpgrade.Get(homeState.Completion);
        }
        public bool MarketCoupon()
        {
			// Needs at least one coupon and something to spend it on: a potion that is not yet
			// maxed, or pet food when the town state reports the pets garden.
			return item.Get (Hero.ItemId.Coupon) > 0 && (!item.IsMaxed (Hero.ItemId.Potion1) || !item.IsMaxed (Hero.ItemId.Potion2) || 
                !item.IsMaxed (Hero.ItemId.Potion3) || (townState.Get (ScenesId.PetsGarden) && !item.IsMaxed (Hero.ItemId.PetFood)));
        }
        public bool MarketSoulon()
        {
            var items = item.GetForSales();
            // Only the first item on sale is priced, by its rank; an empty list returns false
            // before any indexing.
            return items.Count > 0 && money.Value >= prices.MarketItem.Get(Hero.ItemData.GetRankInList((Hero.ItemId)items[0]));
        }
        public bool MuseumBook()
        {
            foreach (var book in Hero.ItemHelper.Books)
            {
                if (item.New.Contains(book))
                    return true;
            }
            return false;
        }
        public bool MuseumClover()
        {
            // More than 5 means at least 6 clovers, whereas MuseumMushy returns true from a single
            // clover.
            return item.Get(Hero.ItemId.Clover) > 5;
        }
        public bool MuseumMushy()
        {
            return item.Get(Hero.ItemId.Clover) > 0;
        }
        public bool MuseumPurse()
        {
            return museumStashState.DayStocked >= 5;
        }
        public bool MuseumSoulon()
        {
            // A 100% share means the share is fully upgraded, so there is nothing left to buy.
            return museumStashState.SharePercent != 100f && money.Value >= prices.MuseumUpgradeShare.Get(museumStashState.SharePercent, 100f);
        }
        public bool PetsGardenPet()
        {
            foreach (var pet in petState.State.Values)
            {
                if (pet.IsNew)
                    return true;
            }
            return false;
        }
        public bool PetsGardenPetFood()
        {
            // Needs more than 5 pet food, an owned pet, and some pet whose level is below the
            // StrongestEnemyKilled game stat; for example, level 3 against a stat of 5 returns
            // true.
            if (item.Get(Hero.ItemId.PetFood) > 5 && petState.OwnAPet)
            {
                foreach (NpcId npcId in Pet.PetData.PetList)
                {
                    if (NpcHelper.GetPetLevel(petState.Get(npcId).TotalXp, xpSettings.XpNeededCurve) < TorsaRen.GameStats.Get<GameStatsId>(GameStatsId.StrongestEnemyKilled))
                        return true;
                }
            }

            return false;
        }
        public bool TavernSoulon()
        {
            // Any unlocked merc with a contract left suppresses the alert entirely.
            foreach (NpcId merc in mercState.MercsUnlocked)
            {
                if (mercState.Get(merc).ContractCnt > 0)
                    return false;
            }

            foreach (NpcId merc in mercState.MercsUnlocked)
            {
                // Otherwise returns true if some merc with a rest count of zero can be hired with
                // the current balance.
                if (mercState.Get(merc).RestCnt == 0 && money.Value >= prices.GetHireMerc(merc, mercState))
                    return true;
            }

            return false;
        }
        public bool TrainingSoulon()
        {
            // Unlock prices are indexed by how many are already unlocked: with 2 unlocked,
            // TrainingUnlock[2] is compared. The < 5 test stops the lookup from indexing at 5.
            return TrainingUpgradeCamp() || (trainingState.GetNbUnlocked() < 5 && money.Value >= prices.TrainingUnlock[trainingState.GetNbUnlocked()]);
        }
        public bool TrainingUpgradeCamp()
        {
            return trainingState.CampBuiltCompletion.Ratio < 1f && money.Value >= prices.TrainingUpgrade.Get(trainingState.CampBuiltCompletion);
        }
    }
}
