/*
 * Identifiers used in combat: actions, facing directions, damage text kinds, elements, hit power
 * tiers, reach and targeting modes. FighterHandler is a delegate type that takes one Fighter and
 * returns nothing. Each enum numbers its members from 0 in declared order.
 */
using System;

namespace Combat {
	/// <summary>
	/// Each Normal, Super and Mega triple is consecutive, so the variant sits at the base value
	/// plus the SkillEvolution value: Fireball is 12, so 12 + 2 = 14 is FireballMega. Inserting a
	/// member inside a triple would split it.
	/// </summary>
	public enum ActionId {
		Bash,
		BashSuper,
		BashMega,
		Poison,
		PoisonSuper,
		PoisonMega,
		Omnisoul,
		OmnisoulSuper,
		OmnisoulMega,
		OmnisoulBow,
		OmnisoulMelee,
		OmnisoulMagic,
		Fireball,
		FireballSuper,
		FireballMega,
		Heal,
		HealSuper,
		HealMega,
		Shield,
		ShieldSuper,
		ShieldMega,
		Thunder,
		ThunderSuper,
		ThunderMega,
		WeaponSpecial,
		WeaponSpecialSuper,
		WeaponSpecialMega,
		SwordSpecial,
		BluntSpecial,
		SpearSpecial,
		DaggersSpecial,
		GreatSpecial,
		StaffSpecial,
		AtkMelee,
		AtkMeleeAlt,
		AtkMeleeCounter,
		AtkMeleeCritic,
		AtkMeleeCriticAlt,
		AtkMeleeQuick,
		AtkMeleeFire,
		AtkMeleePoison,
		AtkSelf,
		AtkBow,
		AtkBowCounter,
		AtkBowCritic,
		AtkBowCriticTriple,
		AtkBowFire,
		AtkBowPoison,
		AtkThrow,
		AtkThrowConfusion,
		AtkThrowSpear,
		PoisonBolt,
		BurnSelf,
		Confusion,
		CureAlly,
		Curse,
		Eathquake,
		SelfExplodeMega,
		HealAllAllies,
		HealAlly,
		HealCureAllAllies,
		HealCureAlly,
		BlueBall,
		BlueFlame,
		BlueMeteorCritic,
		Regen,
		RegenAllAllies,
		RegenAlly,
		ShieldAllAllies,
		ShieldAlly,
		Strong,
		StrongAllAllies,
		StrongAlly,
		Weak,
		WeakAll,
		Block,
		Dodge,
		Wait,
		Potion1,
		Potion2,
		Potion3,
		Flute,
	}

	/// <summary>
	/// None is declared last and has value 4, so the default value 0 is Front, not None.
	/// </summary>
	public enum Direction {
		Front,
		Down,
		Up,
		Back,
		None
	}
	public enum DmgText {
		Block,
		Normal,
		Dot,
		Critic,
		SuperCritic
	}
	public enum Element {
		Phy,
		Mag,
		Fir,
		Thu,
	}
	/// <summary>
	/// Any void method taking one Fighter fits this delegate, and several instances can be combined
	/// with += into one multicast call.
	/// </summary>
	public delegate void FighterHandler(Fighter fighter);
	/// <summary>
	/// P0 to P6 have values 0 to 6, so the number in each name equals its value.
	/// </summary>
	public enum HitPower {
		P0,
		P1,
		P2,
		P3,
		P4,
		P5,
		P6
	}
	public enum Reach {
		Melee,
		Range,
		None
	}
	public enum Target {
		Ally,
		AllAllies,
		AllOpponents,
		AllyLow,
		Any,
		Attacker,
		Opponent,
		Self,
	}
}
