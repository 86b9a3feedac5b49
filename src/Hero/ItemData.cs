/*
 * Static item tables: which items are consumables, the order items are offered in the market,
 * per-item stack caps, and a few potion constants. ItemState and ItemHelper read these lists to
 * classify items and choose what to sell.
 */
using System.Collections.Generic;

namespace Hero
{
	public class ItemData
	{
		public static float PotionHealRatio() { return 0.5f; }
		public const int PotionStrengthDuration = 5;
		public const int PotionInstantActionResfresh = 1;
		
		public static readonly List<ItemId> Consumables = new List<ItemId> ()
		{
			ItemId.Clover, 
			ItemId.Coupon,
			ItemId.PetFood,
			ItemId.Potion1,
			ItemId.Potion2,
			ItemId.Potion3,
		};
		
		public static List<ItemId> MarketList = new List<ItemId>()
		{
			ItemId.Flute,
			ItemId.BookPet1,
			ItemId.BookMusicMoskitoBlue,
			ItemId.BookMusicMoleBrown,
			ItemId.RingBLeather,
			ItemId.Rod1,
			ItemId.BookFish1,
			ItemId.RingBBasic,
			ItemId.BookMusicFoxHill,
			ItemId.BookMusicStumpy,
			ItemId.BookDayCycle,
			ItemId.RingBChitin,
			ItemId.LuckyClover1,
			ItemId.BookRing1,
			ItemId.RingBIron,
			ItemId.Rod2,
			ItemId.RingBBronze,
			ItemId.BookMusicBatBlack,
			ItemId.BookEconomy,
			ItemId.LuckyClover2,
			ItemId.RingBRedPlate,
			ItemId.BookCombat2,
			ItemId.BookRing2,
			ItemId.BookMusicMushroom,
			ItemId.RingBMageBlue,
			ItemId.RingBPirate,
			ItemId.RingBBone,
			ItemId.BookMusicTurtle,
			ItemId.BookMusicCrabRed,
			ItemId.LuckyClover3,
			ItemId.Rod3,
			ItemId.RingBMageDark,
			ItemId.RingBAntic,
			ItemId.RingBBlack,
			ItemId.BookRing3,
		};
		
		static Dictionary<ItemId, int> maxQuantity = new Dictionary<ItemId, int>()
		{
			{ ItemId.Clover, 99 },
			{ ItemId.Coupon, 99 },
			{ ItemId.PetFood, 99 },
			{ ItemId.Potion1, 3 },
			{ ItemId.Potion2, 3 },
			{ ItemId.Potion3, 3 },
		};
		
		/// <summary>
		/// Only the listed consumables have a cap above one. Any other id falls back to 1, so a
		/// unique item counts as maxed once owned.
		/// </summary>
		public static int GetMaxQuantity(ItemId id)
		{
			if (maxQuantity.ContainsKey(id))
				return maxQuantity[id];
			return 1;
		}

		/// <summary>
		/// The rank is the 1-based position in MarketList, so Flute gives 1. An id absent from the
		/// list gives 0 because IndexOf returns -1.
		/// </summary>
		public static TorsaRen.Completion GetRankInList(ItemId id)
		{
			return new TorsaRen.Completion(MarketList.IndexOf(id) + 1, MarketList.Count - 1);
		}
	}
}
