/*
 * Enumerates book colours and the MushyReward kinds: Xp, Money, StatsPoints and Consumable.
 */
namespace Museum {
	public enum BookColor {
		Blue1,
		Brown1,
		Brown2,
		Brown3,
		Brown4,
		Brown5,
		Grey1,
		Grey2,
		Red1
	}
	public enum MushyReward {
		Xp,
		Money,
		StatsPoints,
		Consumable
	}
}
