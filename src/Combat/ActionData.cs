/*
 * Builds the tables from which combat actions are looked up by ActionId. Each entry is an
 * ActionDataStru holding the animation, reach, target, element and direction, plus optional
 * statuses and properties. ActionData fills its table in build, which its constructor runs; build
 * starts from a fresh dictionary each time, so a rebuild drops every change made to earlier
 * entries. ActionDataHero reruns build in UpdateValue and then overlays the hero's data: power
 * delegates from HeroStats and SkillStats, and status durations and chances from the skills, which
 * replace what build set for those ids.
 */
using System.Collections.Generic;
using Hero;

namespace Combat
{
	/// <summary>
	/// What one action does: its animation, where it strikes, whom it targets, its element, and the
	/// statuses and properties it gives. HeroProp is the hero's power for it (null: no power).
	/// </summary>
	public class ActionDataStru
	{
		public ActionDataStru(string animID, Reach reach, Target targetType, Element element, Direction direction)
		{
			AnimID = animID;
			Reach = reach;
			TargetType = targetType;
			Element = element;
			Direction = direction;
		}

		public string AnimID { get; private set; }
		public Reach Reach { get; private set; }
		/// <summary>
		/// Settable, unlike the other fields, because build widens FireballMega to all opponents
		/// after its entry is made.
		/// </summary>
		public Target TargetType { get; set; }
		public Element Element { get; private set; }
		public Direction Direction { get; private set; }
		/// <summary>
		/// Null when the action gives no status; same for Properties.
		/// </summary>
		public List<Status> Status { get; set; }
		public List<Property> Properties { get; set; }
		/// <summary>
		/// A delegate, not a value, so the power is computed each time it is called. Only
		/// ActionDataHero stores one, so it stays null in the base table and for actions the hero
		/// table does not list.
		/// </summary>
		public HeroStats.ActionPower HeroProp { get; set; }

		/// <summary>
		/// False when no property was ever added, since Properties then stays null.
		/// </summary>
		public bool HasProperty(PropId id)
		{
			return Properties != null && Properties.Exists(p => p.Id == id);
		}

		/// <summary>
		/// Creates the list on first use and returns this entry, so calls chain:
		/// add(...).Add(PropId.Heal).Add(PropId.Cure) gives one entry two properties.
		/// </summary>
		public ActionDataStru Add(Status status)
		{
			(Status ?? (Status = new List<Status>())).Add(status);
			return this;
		}

		/// <summary>
		/// The chance defaults to 100; DaggersSpecial passes 25 for its Death property.
		/// </summary>
		public ActionDataStru Add(PropId id, float chance = 100)
		{
			(Properties ?? (Properties = new List<Property>())).Add(new Property(id, chance));
			return this;
		}
	}

	/// <summary>
	/// The action table of non-hero fighters: one entry per ActionId.
	/// </summary>
	public class ActionData
	{
		/// <summary>
		/// Default status durations used by build; the Bash and Shield variants grow from these in
		/// build's loop.
		/// </summary>
		public const int StunDuration = 3;
		public const int BurnDuration = 3;
		public const int ConfusedDuration = 2;
		public const int WeakDuration = 3;
		public const int ShieldDuration = 4;

		/// <summary>
		/// Replaced by every build call rather than cleared, so an entry handed out earlier is not
		/// changed by a rebuild.
		/// </summary>
		private Dictionary<ActionId, ActionDataStru> data;

		public ActionData()
		{
			build();
		}

		/// <summary>
		/// Every id that build adds is present; an id it never adds makes the dictionary indexer
		/// throw KeyNotFoundException.
		/// </summary>
		public ActionDataStru Get(ActionId id)
		{
			return data[id];
		}

		/// <summary>
		/// Stores through the indexer, so adding an id twice keeps the last entry. Returns that
		/// entry so Add calls can chain on it.
		/// </summary>
		private ActionDataStru add(ActionId id, string anim, Reach reach, Target target, Element element = Element.Phy, Direction direction = Direction.Front)
		{
			return data[id] = new ActionDataStru(anim, reach, target, element, direction);
		}

		/// <summary>
		/// Fills the table. Skill actions come in Normal, Super and Mega variants next to each other
		/// in ActionId, so "Bash + evo" is BashSuper for evo 1.
		/// </summary>
		protected void build()
		{
			// A new dictionary, so a rebuild from ActionDataHero.UpdateValue discards the powers
			// and statuses set on the previous table.
			data = new Dictionary<ActionId, ActionDataStru>();
			const string melee = "attackMelee", critic = "attackMeleeCritic", bow = "attackBow", throwing = "attackThrow", cast = "attackCast", special = "attackSpecial", drink = "drink";

			// Element defaults to Phy and direction to Front when they are not passed.
			add(ActionId.AtkMelee, melee, Reach.Melee, Target.Opponent);
			add(ActionId.AtkMeleeAlt, "attackMeleeAlt", Reach.Melee, Target.Opponent);
			add(ActionId.AtkMeleeQuick, melee, Reach.Melee, Target.Opponent);
			add(ActionId.AtkMeleeCounter, melee, Reach.Melee, Target.Attacker);
			add(ActionId.AtkMeleeCritic, critic, Reach.Melee, Target.Opponent);
			add(ActionId.AtkMeleeCriticAlt, critic, Reach.Melee, Target.Opponent);
			add(ActionId.AtkMeleeFire, melee, Reach.Melee, Target.Opponent, Element.Fir).Add(new Status(StatusId.Burn, BurnDuration, 100));
			add(ActionId.AtkMeleePoison, melee, Reach.Melee, Target.Opponent).Add(Status.Poison);
			add(ActionId.AtkSelf, "attackSelf", Reach.Melee, Target.Self);
			add(ActionId.SelfExplodeMega, "attackExplode", Reach.Melee, Target.AllOpponents, Element.Fir);
			add(ActionId.Eathquake, "attackEarthquake", Reach.Range, Target.AllOpponents, Element.Phy, Direction.Down);

			add(ActionId.AtkBow, bow, Reach.Range, Target.Opponent);
			add(ActionId.AtkBowCounter, bow, Reach.Range, Target.Attacker);
			add(ActionId.AtkBowCritic, "attackBowCritic", Reach.Range, Target.Opponent);
			add(ActionId.AtkBowCriticTriple, "attackBowCritic", Reach.Range, Target.AllOpponents);
			add(ActionId.AtkBowFire, bow, Reach.Range, Target.Opponent, Element.Fir).Add(new Status(StatusId.Burn, BurnDuration, 100));
			add(ActionId.AtkBowPoison, bow, Reach.Range, Target.Opponent).Add(Status.Poison);
			add(ActionId.AtkThrow, throwing, Reach.Range, Target.Opponent);
			add(ActionId.AtkThrowSpear, throwing, Reach.Range, Target.Opponent);
			add(ActionId.AtkThrowConfusion, throwing, Reach.Range, Target.Opponent).Add(new Status(StatusId.Confused, ConfusedDuration, 100));

			add(ActionId.PoisonBolt, cast, Reach.Range, Target.Opponent, Element.Mag).Add(Status.Poison);
			add(ActionId.BlueBall, cast, Reach.Range, Target.Opponent, Element.Mag);
			add(ActionId.BlueMeteorCritic, cast, Reach.Range, Target.Opponent, Element.Mag, Direction.Up);
			add(ActionId.BlueFlame, cast, Reach.Range, Target.AllOpponents, Element.Fir).Add(new Status(StatusId.Burn, BurnDuration, 100));
			add(ActionId.Confusion, cast, Reach.None, Target.Opponent).Add(new Status(StatusId.Confused, ConfusedDuration, 100));
			add(ActionId.Curse, cast, Reach.None, Target.Opponent).Add(new Status(StatusId.Weak, WeakDuration, 100));
			add(ActionId.Weak, cast, Reach.None, Target.Opponent).Add(new Status(StatusId.Weak, WeakDuration, 100));
			add(ActionId.WeakAll, cast, Reach.None, Target.AllOpponents).Add(new Status(StatusId.Weak, WeakDuration, 100));
			add(ActionId.BurnSelf, cast, Reach.None, Target.Self).Add(new Status(StatusId.Burn, BurnDuration, 100));
			add(ActionId.CureAlly, cast, Reach.None, Target.Ally).Add(PropId.Cure);
			add(ActionId.HealAlly, cast, Reach.None, Target.AllyLow).Add(PropId.Heal);
			add(ActionId.HealAllAllies, cast, Reach.None, Target.AllAllies).Add(PropId.Heal);
			add(ActionId.HealCureAlly, cast, Reach.None, Target.AllyLow).Add(PropId.Heal).Add(PropId.Cure);
			add(ActionId.HealCureAllAllies, cast, Reach.None, Target.AllAllies).Add(PropId.Heal).Add(PropId.Cure);
			add(ActionId.Regen, cast, Reach.None, Target.Self).Add(Status.Regen5);
			add(ActionId.RegenAlly, cast, Reach.None, Target.Ally).Add(Status.Regen5);
			add(ActionId.RegenAllAllies, cast, Reach.None, Target.AllAllies).Add(Status.Regen5);
			add(ActionId.ShieldAlly, cast, Reach.None, Target.Ally).Add(new Status(StatusId.Shield, ShieldDuration, 100));
			add(ActionId.ShieldAllAllies, cast, Reach.None, Target.AllAllies).Add(new Status(StatusId.Shield, ShieldDuration, 100));
			add(ActionId.Strong, cast, Reach.None, Target.Self).Add(Status.Strong);
			add(ActionId.StrongAlly, cast, Reach.None, Target.Ally).Add(Status.Strong);
			add(ActionId.StrongAllAllies, cast, Reach.None, Target.AllAllies).Add(Status.Strong);

			for (int evo = 0; evo < 3; evo++)
			{
				// Stun lasts StunDuration + evo: 3, 4 and 5 turns for Bash, BashSuper and
				// BashMega. The hero table overrides all three with durations from the skills.
				add(ActionId.Bash + evo, "attackBash", Reach.Melee, Target.Opponent).Add(new Status(StatusId.Stun, StunDuration + evo, 100));
				add(ActionId.Poison + evo, bow, Reach.Range, Target.Opponent).Add(Status.Poison);
				add(ActionId.Fireball + evo, cast, Reach.Range, Target.Opponent, Element.Fir);
				add(ActionId.Thunder + evo, cast, Reach.Range, Target.Opponent, Element.Thu, Direction.Up);
				add(ActionId.Heal + evo, cast, Reach.None, Target.Self).Add(PropId.Heal);
				// Shield lasts ShieldDuration + 2 * evo: 4, 6 and 8 turns for the Normal, Super
				// and Mega variants.
				add(ActionId.Shield + evo, cast, Reach.None, Target.Self).Add(new Status(StatusId.Shield, ShieldDuration + 2 * evo, 100));
				add(ActionId.WeaponSpecial + evo, special, Reach.Melee, Target.Opponent);
				// Omnisoul plays its chain of anims itself, so its own anim is empty.
				add(ActionId.Omnisoul + evo, string.Empty, Reach.Melee, Target.Opponent);
			}
			// Super fireballs burn; the Mega one also splashes every opponent.
			get(ActionId.FireballSuper).Add(new Status(StatusId.Burn, BurnDuration, 100));
			get(ActionId.FireballMega).Add(new Status(StatusId.Burn, BurnDuration, 100)).TargetType = Target.AllOpponents;
			// Separate entries, each with its own anim, for the melee, bow and magic hits of the
			// Omnisoul chain.
			add(ActionId.OmnisoulMelee, "attackOmnisoulMelee", Reach.Melee, Target.Opponent);
			add(ActionId.OmnisoulBow, "attackOmnisoulBow", Reach.Range, Target.Opponent);
			add(ActionId.OmnisoulMagic, "attackOmnisoulMagic", Reach.Range, Target.Opponent, Element.Mag);

			// Weapon specials resolve to "<MeleePart>Special".
			add(ActionId.SwordSpecial, special, Reach.Melee, Target.Opponent).Add(PropId.Unblockable);
			// A fixed 2-turn stun here; the hero table replaces it with the skill's
			// BluntStunDuration.
			add(ActionId.BluntSpecial, special, Reach.Melee, Target.Opponent).Add(new Status(StatusId.Stun, 2, 100));
			add(ActionId.SpearSpecial, special, Reach.Melee, Target.Opponent).Add(PropId.Undodgeable);
			// A 25 percent chance of Death; the hero table swaps in the skill's
			// DaggersDeathChance.
			add(ActionId.DaggersSpecial, special, Reach.Melee, Target.Opponent).Add(PropId.Death, 25);
			add(ActionId.GreatSpecial, special, Reach.Melee, Target.AllOpponents);
			add(ActionId.StaffSpecial, cast, Reach.Range, Target.Opponent, Element.Mag);

			// Potion2 gets neither a status nor a property. Potion1's heal has no power in this
			// table; the hero table gives it ItemData.PotionHealRatio.
			add(ActionId.Potion1, drink, Reach.None, Target.Self).Add(PropId.Heal);
			add(ActionId.Potion2, drink, Reach.None, Target.Self);
			add(ActionId.Potion3, drink, Reach.None, Target.Self).Add(new Status(StatusId.Strong, ItemData.PotionStrengthDuration, 100));

			// Not actions a fighter plays through an anim of its own.
			foreach (ActionId id in new[] { ActionId.Block, ActionId.Dodge, ActionId.Wait, ActionId.Flute })
			{
				// Each gets an empty anim, no reach and the fighter itself as target, so Get still
				// finds an entry for these ids.
				add(id, string.Empty, Reach.None, Target.Self);
			}
		}

		/// <summary>
		/// The same lookup as Get, used by build and by subclasses that edit entries after
		/// building.
		/// </summary>
		protected ActionDataStru get(ActionId id)
		{
			return data[id];
		}
	}

	/// <summary>
	/// The hero's action table: the same actions, with the power read from the hero's stats when
	/// the action starts, and status durations and chances from the hero's skills.
	/// </summary>
	public class ActionDataHero : ActionData
	{
		/// <summary>
		/// UpdateValue passes their members as power delegates, so the table reads these stats
		/// later rather than copying their values now.
		/// </summary>
		private readonly SkillStats skillStats;
		private readonly HeroStats heroStats;

		public ActionDataHero(SkillStats skillStats, HeroStats heroStats)
		{
			this.skillStats = skillStats;
			this.heroStats = heroStats;
			// The base constructor has already run build before these fields were set; this call
			// rebuilds the table and overlays the hero data.
			UpdateValue();
		}

		/// <summary>
		/// Gives every listed id the same power delegate; an id that build did not add makes get
		/// throw.
		/// </summary>
		private void power(HeroStats.ActionPower power, params ActionId[] ids)
		{
			foreach (ActionId id in ids)
			{
				get(id).HeroProp = power;
			}
		}

		/// <summary>
		/// Replaces the whole status list with one status at 100 percent chance, so any status
		/// build gave the id is dropped rather than added to.
		/// </summary>
		private void status(ActionId id, StatusId statusId, int duration)
		{
			get(id).Status = new List<Status> { new Status(statusId, duration, 100) };
		}

		/// <summary>
		/// Rebuilds the table from the current skill values; called when a combat starts.
		/// </summary>
		public void UpdateValue()
		{
			// Starting from a fresh table keeps repeated calls from stacking: each overlay below
			// is applied once to entries build has just made.
			build();
			SkillStats s = skillStats;
			HeroStats h = heroStats;

			// Every melee action the hero can play, including Omnisoul and the weapon specials,
			// scales with melee damage. DaggersSpecial and StaffSpecial take other powers below.
			power(h.MeleeDmg, ActionId.AtkMelee, ActionId.AtkMeleeAlt, ActionId.AtkMeleeQuick, ActionId.AtkMeleeFire, ActionId.AtkMeleePoison, ActionId.AtkSelf,
				ActionId.Omnisoul, ActionId.OmnisoulSuper, ActionId.OmnisoulMega, ActionId.OmnisoulMelee,
				ActionId.WeaponSpecial, ActionId.WeaponSpecialSuper, ActionId.WeaponSpecialMega,
				ActionId.SwordSpecial, ActionId.BluntSpecial, ActionId.SpearSpecial, ActionId.GreatSpecial);
			power(h.MeleeCritDmg, ActionId.AtkMeleeCritic, ActionId.AtkMeleeCriticAlt);
			power(h.MeleeCounterDmg, ActionId.AtkMeleeCounter);
			power(h.RangeDmg, ActionId.AtkBow, ActionId.AtkBowFire, ActionId.AtkBowPoison, ActionId.AtkThrow, ActionId.AtkThrowSpear, ActionId.AtkThrowConfusion, ActionId.OmnisoulBow);
			power(h.RangeCritDmg, ActionId.AtkBowCritic, ActionId.AtkBowCriticTriple);
			power(h.RangeCounterDmg, ActionId.AtkBowCounter);
			power(h.MagicDmg, ActionId.OmnisoulMagic, ActionId.StaffSpecial);
			power(s.DaggersSpecialDmg, ActionId.DaggersSpecial);
			power(s.BashDmg, ActionId.Bash, ActionId.BashSuper, ActionId.BashMega);
			power(s.PoisonDmg, ActionId.Poison);
			// The Super and Mega poisons multiply the base poison damage by a coefficient inside
			// the lambda, so the skill values are read when the power is called, not now.
			power(() => s.PoisonDmg() * s.PoisonSuperCoef(), ActionId.PoisonSuper);
			power(() => s.PoisonDmg() * s.PoisonMegaCoef(), ActionId.PoisonMega);
			power(s.FireballDmg, ActionId.Fireball, ActionId.FireballSuper, ActionId.FireballMega);
			power(s.ThunderDmg, ActionId.Thunder);
			power(s.ThunderSuperDmg, ActionId.ThunderSuper);
			power(s.ThunderMegaDmg, ActionId.ThunderMega);
			// Heal and shield powers are ratios: of max health healed, of damage taken away.
			power(s.HealRatio, ActionId.Heal);
			power(s.HealSuperRatio, ActionId.HealSuper);
			power(s.HealMegaRatio, ActionId.HealMega);
			power(s.ShieldRatio, ActionId.Shield, ActionId.ShieldSuper, ActionId.ShieldMega);
			// A ratio of the maximum health healed, like the heal powers above.
			power(ItemData.PotionHealRatio, ActionId.Potion1);

			// Overwrites the 3, 4 and 5-turn stuns that build gave the three Bash variants.
			status(ActionId.Bash, StatusId.Stun, s.BashDuration);
			status(ActionId.BashSuper, StatusId.Stun, s.BashSuperDuration());
			status(ActionId.BashMega, StatusId.Stun, s.BashMegaDuration());
			status(ActionId.Shield, StatusId.Shield, s.ShieldDuration);
			status(ActionId.ShieldSuper, StatusId.Shield, s.ShieldSuperDuration());
			status(ActionId.ShieldMega, StatusId.Shield, s.ShieldMegaDuration());
			// Only the Burn status is replaced; FireballMega keeps the all-opponents target that
			// build set.
			status(ActionId.FireballSuper, StatusId.Burn, s.FireballBurnDuration);
			status(ActionId.FireballMega, StatusId.Burn, s.FireballBurnDuration);
			status(ActionId.AtkBowFire, StatusId.Burn, s.RangeSpeBurnDuration);
			status(ActionId.BluntSpecial, StatusId.Stun, s.BluntStunDuration);
			get(ActionId.DaggersSpecial).Properties = new List<Property> { new Property(PropId.Death, s.DaggersDeathChance) };
		}
	}
}
