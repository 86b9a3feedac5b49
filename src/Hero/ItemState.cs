/*
 * Holds the player's item counts, keyed by the ItemId string, plus the list of newly acquired
 * unique items, and raises events when counts change. Acquire and Decrease edit State, then fire
 * Changed followed by Acquired or Decreased; ItemView listens to Changed. The queries index State
 * directly, so it must hold a key for every ItemId, as DefaultState builds.
 */
using TorsaRen;
using System;
using System.Collections.Generic;

namespace Hero
{
	public class ItemState
	{
		public event Action	Changed;
		public event Action	Acquired;
		public event Action	Decreased;
		
		public Dictionary<string, int>	State		{ get; set; }
		/// <summary>
		/// In a fresh save every item is at zero except BookCombat1, which starts owned.
		/// </summary>
		public Dictionary<string, int>	DefaultState{ get { var ret = new Dictionary<string, int>();  
				foreach (var id in SGUtils.EnumToArray<ItemId>())  ret[id.Str()] = 0;
				ret[ItemId.BookCombat1.Str()] = 1;
				return ret; } }
		public List<ItemId>				New			{ get; set; }
		public List<ItemId>				DefaultNew	{ get { var ret = new List<ItemId>();  return ret; } }

		
		/// <summary>
		/// Marks the chapter's quest item as owned and returns true only on the first call for that
		/// chapter. A missing or already owned key returns false.
		/// </summary>
		public bool		CheckNewQuestItem(int chapter) { string id = "QuestItem" + chapter;	 if (State.ContainsKey(id) && State[id] == 0)  { State["QuestItem" + chapter] = 1;  return true; }	return false; }
		
		/// <summary>
		/// Consumables stack by one. Any other item is set to 1 and added once to New, so acquiring
		/// it again adds no duplicate.
		/// </summary>
		public void	Acquire(ItemId	id) { if (ItemHelper.IsConsumable(id)) State[id.Str()]++;
			                               else { State[id.Str()] = 1; if (New.Contains(id) == false) New.Add(id); }
			if (Changed != null) Changed();
			if (Acquired != null) Acquired(); }
		
		public void	Decrease(ItemId	id) { State[id.Str()]--;
			if (Changed != null) Changed();
			if (Decreased != null) Decreased(); }
		
		public void	Decrease(string	id) { State[id]--;
			if (Changed != null) Changed();
			if (Decreased != null) Decreased(); }
		
		public int Get(ItemId id) { return State[id.Str()]; }
		public bool Has(ItemId id) { return State[id.Str()] >= 1; }
		public bool IsMaxed(ItemId id) { return Get(id) >= ItemData.GetMaxQuantity(id); }
		
		/// <summary>
		/// Keeps the consumables that can take nbToAdd more without passing their cap: 2 potions
		/// plus 1 is 3, within the cap of 3.
		/// </summary>
		public List<ItemId>	GetConsumableNotMaxed(int nbToAdd)
		{
			var ret = new List<ItemId>();
			foreach (var i in ItemData.Consumables)
				if (Get(i) + nbToAdd <= ItemData.GetMaxQuantity(i))
					ret.Add(i);
			
			return ret;
		}
		
		/// <summary>
		/// Walks MarketList in order and returns at most the first four items not yet owned.
		/// </summary>
		public List<ItemId> GetForSales()
		{
			var ret = new List<ItemId>();
			foreach (var i in ItemData.MarketList)
			{
				if (Get(i) == 0) ret.Add(i);
				if (ret.Count >= 4) break;
			}
			return ret;
		}

		public int LuckyCloverLevel
		{
			get {
				// The highest owned clover wins, so owning clovers 1 and 3 gives 3.
				if (Has(ItemId.LuckyClover3)) return 3;
				if (Has(ItemId.LuckyClover2)) return 2;
				if (Has(ItemId.LuckyClover1)) return 1;
				return 0;
			}
		}

		public int RodLevel
		{
			get {
				if (Has(ItemId.Rod3)) return 3;
				if (Has(ItemId.Rod2)) return 2;
				if (Has(ItemId.Rod1)) return 1;
				return 0;
			}
		}
		
		// DEBUG STUFF
		public void	DebugReset() { foreach (var i in SGUtils.EnumToArray<ItemId>())  State[i.Str()] = 0; }
		public void	DebugUnlockAll() { foreach (var i in SGUtils.EnumToArray<ItemId>())  State[i.Str()]++; }
	}
}
