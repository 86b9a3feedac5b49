/*
 * Lists currencies, loot sources and loot kinds, each numbered from 0 in declared order.
 */
namespace resources {
	public enum CurrencyId {
		Copper,
		Silver,
		Gold,
		Platinum,
		Sapphir,
		Emerald,
		Ruby,
	}
	public enum LootSource {
		Catch,
		Chest,
		Enemy,
		Dialog,
		Mushy,
		Purse
	}
	public enum LootType {
		Money,
		Xp,
		Item,
		Equipment
	}
}
