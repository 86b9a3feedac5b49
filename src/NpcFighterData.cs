/*
 * Builds and serves a static table of combat settings for each NpcId. Each entry holds a race,
 * health and power modifiers, a list of combat actions, and optional resistances to elements or
 * status effects. The table is filled lazily by init on the first call to Get. Each entry is
 * created by one of the add overloads, which store it and return it so init can chain Resist and
 * Unscaled calls on it. When the debug flag is on, init also checks every NpcId against the table
 * and against NpcOrder.List and logs any gaps. NpcHelper reads the race of an id through Get.
 */
using System.Collections.Generic;
using Hero;

using UnityEngine;

using TorsaRen;

public class NpcFighterData
{
	public const float StatsCoefMax = 3f;

	public static readonly List<NpcId> HasIntroOutro = new List<NpcId> () {
		NpcId.Trainer,
		NpcId.KoboldBoss,
	};

	/// <summary>
	/// Null until the first Get. init replaces it with a filled dictionary and nothing here resets
	/// it, so the table is built once and then reused for the rest of the run.
	/// </summary>
	private static Dictionary<NpcId, Combat.NpcFighterDataStru> data = null;
	
	private static void init()
	{
		// Assigned before any add call, so a Get made while the table is still filling finds data
		// non-null. It reads the partial table instead of starting init a second time.
		data = new Dictionary<NpcId, Combat.NpcFighterDataStru>();
		
		// The short add overload gives health and power modifiers of 1. Entries that pass two
		// integers before the actions use the longer overload, which takes health and then power:
		// CrabRed, for example, passes health 1 and power 2.
		add(NpcId.BatBlack, Race.Beast,
				Combat.ActionId.AtkMelee, Combat.ActionId.Weak);
		add(NpcId.CrabRed, Race.Beast, 1, 2, Combat.ActionId.AtkMelee)
				.Resist(Combat.Element.Fir).Resist(StatusId.Poison);
		add(NpcId.FoxHill, Race.Beast, 1, 2, Combat.ActionId.AtkMelee);
		add(NpcId.FoxMountain, Race.Beast, 1, 2, Combat.ActionId.AtkMelee, Combat.ActionId.ThunderSuper);
		// Resist has one form for status effects and one for elements, and the status form takes
		// several ids at once. Golem therefore gets four status resistances and one element
		// resistance from two chained calls.
		add(NpcId.Golem, Race.Rock, 2, 1,
				Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeCritic, Combat.ActionId.Eathquake)
				.Resist(StatusId.Poison, StatusId.Stun, StatusId.Burn, StatusId.Confused)
				.Resist(Combat.Element.Fir);
		add(NpcId.Gnobul, Race.Beast,
				Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleePoison);
		add(NpcId.Pupsy, Race.Beast,
				Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeCritic)
				.Resist(StatusId.Confused);
		add(NpcId.MoleBrown, Race.Beast,
				Combat.ActionId.AtkMelee);
		add(NpcId.MoleDark, Race.Beast,
				Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeCritic);
		add(NpcId.MoleMama, Race.Beast,
				Combat.ActionId.AtkMelee).Resist(StatusId.Confused);
		add(NpcId.MoskitoBlue, Race.Beast,
				Combat.ActionId.AtkMelee);
		add(NpcId.MoskitoRed, Race.Beast,
				Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleePoison);
		add(NpcId.Mushroom, Race.Beast,
				Combat.ActionId.Regen, Combat.ActionId.PoisonBolt).Resist(StatusId.Confused);
		add(NpcId.Stumpy, Race.Beast, 1, 2,
				Combat.ActionId.AtkMelee);
		add(NpcId.Turtle, Race.Beast, 1, 3,
				Combat.ActionId.AtkMelee).Resist(Combat.Element.Fir).Resist(StatusId.Poison);
		
		add(NpcId.GoblinBlunt, Race.GreenSkin, Combat.ActionId.AtkMelee);
		add(NpcId.GoblinDaggers, Race.GreenSkin, Combat.ActionId.AtkMelee);
		add(NpcId.GoblinSpear, Race.GreenSkin, Combat.ActionId.AtkMelee);
		add(NpcId.GoblinStaff, Race.GreenSkin, Combat.ActionId.PoisonBolt, Combat.ActionId.HealAlly);
		add(NpcId.GoblinSword, Race.GreenSkin, Combat.ActionId.AtkMelee);
		add(NpcId.GoblinBoss, Race.GreenSkin, Combat.ActionId.AtkMelee).Resist(StatusId.Confused);
		add(NpcId.KoboldMiner, Race.GreenSkin, Combat.ActionId.AtkMelee);
		add(NpcId.KoboldSpitter, Race.GreenSkin, Combat.ActionId.PoisonBolt);
		add(NpcId.KoboldBoomer, Race.GreenSkin, Combat.ActionId.Strong, Combat.ActionId.BurnSelf, Combat.ActionId.SelfExplodeMega);
		add(NpcId.KoboldBoss, Race.GreenSkin, Combat.ActionId.AtkMelee).Resist(StatusId.Confused);
		add(NpcId.OrcBlunt, Race.GreenSkin, Combat.ActionId.AtkMelee);
		// Repeated action ids, such as AtkMelee four times here, reach Action exactly as listed,
		// because the params array keeps every copy.
		add(NpcId.OrcGreat, Race.GreenSkin, Combat.ActionId.Strong, Combat.ActionId.AtkMelee, Combat.ActionId.AtkMelee, Combat.ActionId.AtkMelee, Combat.ActionId.AtkMelee);
		add(NpcId.OrcSword, Race.GreenSkin, Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeCritic);
		add(NpcId.OrcStaff, Race.GreenSkin, Combat.ActionId.Weak, Combat.ActionId.PoisonBolt, Combat.ActionId.HealCureAlly, Combat.ActionId.AtkMelee);
		add(NpcId.OrcBoss, Race.GreenSkin, Combat.ActionId.ShieldAlly, Combat.ActionId.PoisonBolt, Combat.ActionId.ThunderMega).Resist(StatusId.Confused);
		add(NpcId.WarthugSpear, Race.GreenSkin, Combat.ActionId.AtkMelee, Combat.ActionId.AtkThrowSpear).Resist(Combat.Element.Thu);
		add(NpcId.WarthugSword, Race.GreenSkin, Combat.ActionId.AtkMelee).Resist(Combat.Element.Thu);
		add(NpcId.WarthugGreat, Race.GreenSkin, Combat.ActionId.AtkMeleeCritic).Resist(Combat.Element.Thu);
		
		add(NpcId.SoulAnticBlunt, Race.Soul,
		    Combat.ActionId.AtkThrow, Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulAnticBow, Race.Soul,
		    Combat.ActionId.AtkBowFire, Combat.ActionId.AtkBowPoison);
		add(NpcId.SoulAnticStaff, Race.Soul,
		    Combat.ActionId.RegenAlly, Combat.ActionId.ShieldAlly, Combat.ActionId.HealAlly);
		add(NpcId.SoulAnticGreat, Race.Soul,
		    Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulBoneSpear, Race.Soul,
		    Combat.ActionId.WeaponSpecial, Combat.ActionId.AtkMeleeCritic, Combat.ActionId.AtkThrow);
		add(NpcId.SoulBoneGreat, Race.Soul,
		    Combat.ActionId.WeaponSpecialSuper, Combat.ActionId.AtkBowCritic);
		add(NpcId.SoulBoneStaff, Race.Soul,
		    Combat.ActionId.StrongAlly, Combat.ActionId.FireballMega, Combat.ActionId.HealAlly);
		add(NpcId.SoulBronzeDaggers, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.WeaponSpecialSuper);
		add(NpcId.SoulBronzeStaff, Race.Soul,
		    Combat.ActionId.WeaponSpecialSuper, Combat.ActionId.FireballSuper);
		add(NpcId.SoulBronzeRanger, Race.Soul,
		    Combat.ActionId.AtkBow, Combat.ActionId.AtkThrow);
		add(NpcId.SoulBronzeSpear, Race.Soul,
		    Combat.ActionId.WeaponSpecial, Combat.ActionId.AtkMelee);
		add(NpcId.SoulMageBlueFire, Race.Soul,
		    Combat.ActionId.Fireball, Combat.ActionId.FireballSuper);
		add(NpcId.SoulMageBlueThunder, Race.Soul,
		    Combat.ActionId.Thunder, Combat.ActionId.ThunderSuper);
		add(NpcId.SoulMageBlueSupport, Race.Soul,
		    Combat.ActionId.Shield, Combat.ActionId.WeaponSpecial, Combat.ActionId.Confusion);
		add(NpcId.SoulMageDarkDaggers, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.AtkThrow);
		add(NpcId.SoulMageDarkGreat, Race.Soul,
		    Combat.ActionId.AtkMeleeFire, Combat.ActionId.FireballMega);
		add(NpcId.SoulMageDarkSpear, Race.Soul,
		    Combat.ActionId.AtkMeleeFire, Combat.ActionId.AtkMeleeQuick, Combat.ActionId.HealCureAlly);
		add(NpcId.SoulMageDarkSword, Race.Soul,
		    Combat.ActionId.AtkMeleeQuick, Combat.ActionId.Confusion);
		add(NpcId.SoulOrderBow, Race.Soul,
		    Combat.ActionId.AtkBow, Combat.ActionId.AtkBowCritic);
		add(NpcId.SoulOrderCleric, Race.Soul,
		    Combat.ActionId.AtkMeleeAlt, Combat.ActionId.HealCureAlly);
		add(NpcId.SoulOrderKnight, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeCritic);
		add(NpcId.SoulOrderPriest, Race.Soul,
		    Combat.ActionId.Thunder);
		add(NpcId.SoulOrderHighPriest, Race.Soul,
		    Combat.ActionId.ThunderSuper, Combat.ActionId.HealAllAllies);
		add(NpcId.SoulOrderSquire, Race.Soul,
		    Combat.ActionId.AtkThrow, Combat.ActionId.AtkMelee);
		add(NpcId.SoulPirateBlunt, Race.Soul,
		    Combat.ActionId.AtkMeleeAlt, Combat.ActionId.AtkMeleeCritic);
		add(NpcId.SoulPirateBoss, Race.Soul,
		    Combat.ActionId.AtkMeleeQuick, Combat.ActionId.AtkBowCritic, Combat.ActionId.WeaponSpecial, Combat.ActionId.AtkMelee, Combat.ActionId.Potion1).Resist(StatusId.Confused);
		add(NpcId.SoulPirateBow, Race.Soul,
		    Combat.ActionId.AtkBow, Combat.ActionId.AtkBowPoison);
		add(NpcId.SoulPirateDaggers, Race.Soul,
		    Combat.ActionId.Potion3, Combat.ActionId.AtkMelee, Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulPirateIntern, Race.Soul,
		    Combat.ActionId.AtkThrow);
		add(NpcId.SoulPirateSpear, Race.Soul,
		    Combat.ActionId.Thunder, Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulPirateStaff, Race.Soul,
		    Combat.ActionId.WeaponSpecial, Combat.ActionId.WeaponSpecial, Combat.ActionId.FireballMega);
		add(NpcId.SoulPirateSword, Race.Soul,
		    Combat.ActionId.AtkMeleeAlt, Combat.ActionId.ShieldAlly);
		add(NpcId.SoulRogueDaggers, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleePoison);
		add(NpcId.SoulRogueSword, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleePoison);
		add(NpcId.SoulRogueThrow, Race.Soul,
		    Combat.ActionId.AtkThrow);
		add(NpcId.SoulScarletBlunt, Race.Soul,
		    Combat.ActionId.AtkMeleeAlt, Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulScarletGreat, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.WeaponSpecial, Combat.ActionId.AtkMeleeCritic);
		add(NpcId.SoulScarletStaff, Race.Soul,
		    Combat.ActionId.StrongAlly, Combat.ActionId.FireballSuper, Combat.ActionId.Fireball);
		add(NpcId.SoulScarletSword, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulWildlingBow, Race.Soul,
		    Combat.ActionId.AtkBow);
		add(NpcId.SoulWildlingBlunt, Race.Soul,
		    Combat.ActionId.AtkMeleeAlt, Combat.ActionId.WeaponSpecial);
		add(NpcId.SoulWildlingRanger, Race.Soul,
		    Combat.ActionId.AtkBow, Combat.ActionId.AtkBowPoison);
		add(NpcId.SoulWildlingSpear, Race.Soul,
		    Combat.ActionId.AtkMeleeAlt, Combat.ActionId.AtkMeleeAlt);
		add(NpcId.SoulWildlingSword, Race.Soul,
		    Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeAlt);
		// From SoulBiboo through Trainer every entry chains Unscaled; no earlier entry does.
		add(NpcId.SoulBiboo, Race.Soul, 2, 2,
				Combat.ActionId.OmnisoulSuper, Combat.ActionId.AtkMeleeQuick, Combat.ActionId.Bash, Combat.ActionId.AtkBowCritic, Combat.ActionId.WeaponSpecial, Combat.ActionId.Potion1).Unscaled();
		add(NpcId.SoulDave, Race.Soul,
		    Combat.ActionId.AtkThrowConfusion, Combat.ActionId.AtkMeleeQuick, Combat.ActionId.AtkMeleeCritic, Combat.ActionId.ThunderMega)
				.Resist(StatusId.Stun).Unscaled();
		add(NpcId.SoulMerc1, Race.Soul, 2, 1,
		    Combat.ActionId.AtkMelee, Combat.ActionId.WeaponSpecial, Combat.ActionId.AtkBowPoison, Combat.ActionId.AtkBowCritic, Combat.ActionId.Potion1).Unscaled();
		add(NpcId.SoulMerc2, Race.Soul, 2, 1,
		    Combat.ActionId.Fireball, Combat.ActionId.ThunderSuper, Combat.ActionId.HealAlly, Combat.ActionId.Confusion, Combat.ActionId.ThunderMega)
				.Resist(StatusId.Stun).Unscaled();
		add(NpcId.SoulMerc3, Race.Soul, 2, 1,
		    Combat.ActionId.AtkMelee, Combat.ActionId.WeaponSpecial, Combat.ActionId.AtkMeleeFire, Combat.ActionId.AtkMeleeCritic, Combat.ActionId.AtkMeleeCritic).Unscaled();
		add(NpcId.SoulElyne, Race.Soul, 2, 1,
		    Combat.ActionId.WeaponSpecial, Combat.ActionId.Confusion, Combat.ActionId.ThunderMega, Combat.ActionId.HealCureAllAllies, Combat.ActionId.Omnisoul).Resist(StatusId.Confused).Unscaled();

		add(NpcId.Soph, Race.Other, 2, 1,
		    Combat.ActionId.AtkMelee, Combat.ActionId.BlueBall).Resist(StatusId.Stun, StatusId.Confused).Unscaled();
		add(NpcId.Soph2, Race.Other, 3, 1,
		    Combat.ActionId.BlueBall, Combat.ActionId.BlueMeteorCritic, Combat.ActionId.BlueFlame, Combat.ActionId.Shield).Resist(StatusId.Stun, StatusId.Confused).Unscaled();
		add(NpcId.Trainer, Race.Other, 3, 3,
		    Combat.ActionId.AtkMelee, Combat.ActionId.AtkMeleeCritic, Combat.ActionId.AtkMeleeAlt, Combat.ActionId.AtkMeleeCriticAlt).Resist(StatusId.Stun, StatusId.Confused).Unscaled();
		
		// Runs only when SGDebug.DebugOn is set, after all entries exist. It walks every NpcId
		// value and reports each one missing from NpcOrder.List or from data. It logs an error
		// instead of throwing, so play continues.
		if (SGDebug.DebugOn)
		{
			foreach (NpcId i in System.Enum.GetValues(typeof(NpcId)))
			{
				// None, Soph2 and the mercenary ids are exempt from both checks. Mercenaries are
				// ids whose string starts with SoulMerc, tested on the name alone, so no table
				// lookup happens inside init here.
				if ((i == NpcId.None) || NpcHelper.IsMerc(i) || (i == NpcId.Soph2))
				{
					continue;
				}
				if (! NpcOrder.List.Contains(i))
				{
					Debug.LogError("Please add " + i + " into NpcFighterData.EnemyOrder");
				}
				if (! data.ContainsKey(i))
				{
					Debug.LogError("Please add " + i + " into NpcFighterData.data");
				}
			}
		}
	}
	
	/// <summary>
	/// Assigning through the indexer overwrites any earlier entry for the same id, so the last add
	/// for a duplicate id wins. Every entry gets SfxAtk.Fist and its action list through Action.
	/// The value read back from data[id] is what the Resist and Unscaled calls in init chain on.
	/// </summary>
	private static Combat.NpcFighterDataStru add(NpcId id, Race race, params Combat.ActionId[] actions)
	{
		data[id] = new Combat.NpcFighterDataStru(race, 1, 1, SfxAtk.Fist).Action(actions);
		return data[id];
	}
	
	/// <summary>
	/// Same as the short overload, except that healthMod and powerMod go to the constructor in
	/// place of 1 and 1. The entries in init use values from 1 to 3.
	/// </summary>
	private static Combat.NpcFighterDataStru add(NpcId id, Race race, int healthMod, int powerMod, params Combat.ActionId[] actions)
	{
		data[id] = new Combat.NpcFighterDataStru(race, healthMod, powerMod, SfxAtk.Fist).Action(actions);
		return data[id];
	}
	
	/// <summary>
	/// Builds the table on first use, then reads it through the dictionary indexer. An id that init
	/// never added therefore throws KeyNotFoundException, and callers such as NpcHelper.IsSoul and
	/// IsGreenskin fail for that id as well.
	/// </summary>
	public static Combat.NpcFighterDataStru Get(NpcId id)
	{
		if (data == null)
		{
			init();
		}
		return data[id];
	}
}
