/*
 * Defines hero identifiers: armor specials, items, ring effects, skills and skill tiers, plus
 * string constants naming main and derived stats. Enums number from 0 in declared order, and where
 * None comes first, it is the default of an unset field.
 */
namespace Hero {
	public enum ArmorSpecial {
		None,
		FireProof,
		FireResistance,
	}
	/// <summary>
	/// Each value equals its constant's name, for example Armor is "Armor", so nameof on a constant
	/// gives the same text.
	/// </summary>
	public static class DerivedId {
		public const string Health = "Health";
		public const string MeleeDmg = "MeleeDmg";
		public const string RangeDmg = "RangeDmg";
		public const string ThrowChance = "ThrowChance";
		public const string MagicDmg = "MagicDmg";
		public const string MagicDmgStatsCoef = "MagicDmgStatsCoef";
		public const string SpellChargeSpeed = "SpellChargeSpeed";
		public const string BlockedDmg = "BlockedDmg";
		public const string BlockCooldown = "BlockCooldown";
		public const string DodgeCooldown = "DodgeCooldown";
		public const string CriticalChance = "CriticalChance";
		public const string Armor = "Armor";
	}
	public enum ItemCategory {
		Unique,
		Consumable
	}
	/// <summary>
	/// Potion1 to Potion3 and Flute share names with ActionId but not values: ItemId.Potion1 is 3
	/// and ActionId.Potion1 is 78. Casting the integer from one enum to the other picks the wrong
	/// member.
	/// </summary>
	public enum ItemId {
		Clover,
		Coupon,
		PetFood,
		Potion1,
		Potion2,
		Potion3,
		Engagement,
		Flute,
		LuckyClover1,
		LuckyClover2,
		LuckyClover3,
		Rod1,
		Rod2,
		Rod3,
		QuestItem1,
		QuestItem2,
		QuestItem3,
		QuestItem4,
		QuestItem5,
		RingBBasic,
		RingBLeather,
		RingBChitin,
		RingBIron,
		RingBBronze,
		RingBRedPlate,
		RingBMageBlue,
		RingBPirate,
		RingBBone,
		RingBMageDark,
		RingBAntic,
		RingBBlack,
		BookCombat1,
		BookCombat2,
		BookFish1,
		BookPet1,
		BookPet2,
		BookEconomy,
		BookDayCycle,
		BookRing1,
		BookRing2,
		BookRing3,
		BookMusicBatBlack,
		BookMusicCrabRed,
		BookMusicFoxHill,
		BookMusicMoskitoBlue,
		BookMusicMoleBrown,
		BookMusicMushroom,
		BookMusicStumpy,
		BookMusicTurtle,
	}
	public enum MainStats {
		None,
		Melee,
		Range,
		Magic,
		Defense,
		Agility,
	}
	/// <summary>
	/// Each value equals the name of the matching MainStats member, so MainStats.Magic.ToString()
	/// equals MainStatsId.Magic. MainStats.None has no counterpart here.
	/// </summary>
	public static class MainStatsId {
		public const string Melee = "Melee";
		public const string Range = "Range";
		public const string Magic = "Magic";
		public const string Defense = "Defense";
		public const string Agility = "Agility";
	}
	public enum RingEffect {
		None,
		BlockCooldownCoef,
		BlockStack,
		BurnDurationBonus,
		BurnMeleeChance,
		CounterDamageCoef,
		DodgeCooldownCoef,
		DodgeStack,
		FirstSpellMega,
		FreeBowOnKillChance,
		FreeWeaponSpecialChance,
		HealthCoef,
		LifeSteal,
		MagicDmgCoef,
		MeleeDmgCoef,
		OmnisoulCooldownReduction,
		PetStatsCoef,
		PoisonMeleeChance,
		RangeCooldownCoef,
		RangeDmgCoef,
		RangeStack,
		RegenChance,
		PreventDeath,
		SuperMegaEvasionCoef,
		SuperMegaMeleeCoef,
		SpellCooldownReduction,
	}
	/// <summary>
	/// Values run 0, 1 and 2 in tier order, so a test such as &gt;= Super holds for both Super and
	/// Mega.
	/// </summary>
	public enum SkillEvolution {
		Normal,
		Super,
		Mega,
	}
	public enum SkillId {
		WeaponSpecial,
		Bash,
		PickpocketChance,
		QuickAttackChance,
		StrongChance,
		RangeStack,
		RangePoisonChance,
		Poison,
		RangeCooldown,
		RangeSpeChance,
		MagicMeleeRatio,
		Fireball,
		MagicSuperMegaChanceCoef,
		Thunder,
		MagicCritResetChance,
		BlockStack,
		BlockCounterDmgCoef,
		BlockDeflectChance,
		Shield,
		HelpAllyChance,
		DodgeStack,
		DodgeCounterDmgCoef,
		SuperCritDmgCoef,
		DodgeFreeChance,
		Heal,
		Omnisoul
	}
}
