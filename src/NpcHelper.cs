/*
 * Turns an NpcId into text keys and animation suffixes, and computes levelled health and power for
 * enemies and pets. The race tests go through NpcFighterData.Get and so share its lookup rules.
 * The name helpers work on parts of the id's string form.
 */
using System.Collections.Generic;
using UnityEngine;

using TorsaRen;
using TorsaRen.Animation;
using Hero;
using Combat;
using Pet;

public static class NpcHelper
{
	private static XpSystem XpComputer;

	/// <summary>
	/// One XpSystem is shared by all calls and is configured only on the first one, so any xpCurve
	/// passed in a later call is ignored.
	/// </summary>
	public static int GetPetLevel(float totalXp, AnimationCurve xpCurve)
	{
		if (XpComputer == null)
		{
			XpComputer = new XpSystem();
			XpComputer.SetEvolution(300, 10, 100000, xpCurve);
		}
		XpComputer.Value = totalXp;
		return XpComputer.Level;
	}

	public static string GetAnimSuffixForSkin(NpcId npcId, Race race, SGSkin skin, Combat.Fighter fighter = null)
	{
		if (race == Race.Hero)
		{
			return EquipmentHelper.GetWeaponPart(skin.GetAttachment("Weapon"));
		}
		if (skin.HasSlot("Weapon"))
		{
			// if npc has no weapon, an empty attachement will be set in the right hand
			// use it first for the suffix
			// otherwise, mapping soul skin will not work
			return skin.GetAttachment("Weapon");
		}
		// Soph gets Phase followed by its phase number when a fighter is passed. The cast requires
		// that fighter to be a FighterEnemy.
		if ((fighter != null) && (npcId == NpcId.Soph))
		{
			return "Phase" + ((Combat.FighterEnemy) fighter).Phase;
		}
		return string.Empty;
	}
	
	public static string GetDescTerm(NpcId id)
	{
		string str = id.Str();
		List<string> names = SGExtString.CamelList(id.Str());
		if (IsSoul(id))
		{
			// Soul ids use their second name part, plus the third when the second starts with
			// Mage. Greenskins use the first part, and every other id keeps its whole string.
			str = names[1].StartsWith("Mage") ? names[1] + names[2] : names[1];
		}
		else if (IsGreenskin(id))
		{
			str = names[0];
		}
		return "Npc/Description/" + str;
	}

	public static string GetNameTerm(NpcId id)
	{
		return GetNameTerm(id.Str());
	}

	public static string GetNameTerm(string id)
	{
		return "Npc/Name/" + id;
	}
	
	public static string GetRadical(NpcId id)
	{
		return id == NpcId.MoleMama ? id.Str() : SGExtString.CamelList(id.Str())[0];
	}
	
	public static string GetSkinAttachment(NpcId id)
	{
		return SGExtString.CamelList(id.Str())[1];
	}
	
	public static bool IsMerc(this NpcId id)
	{
		return id.Str().StartsWith("SoulMerc");
	}

	public static bool IsPet(this NpcId id)
	{
		return PetData.PetList.Contains(id);
	}
	
	public static bool IsGreenskin(NpcId id)
	{
		return NpcFighterData.Get(id).Race == Race.GreenSkin;
	}
	
	public static bool IsSoul(NpcId id)
	{
		return NpcFighterData.Get(id).Race == Race.Soul;
	}
	
	private static float getStatsCoef(int stats)
	{
		return 0.5f * (1 + stats);
	}
	
	// reminder: changing this will break pet progress
	public static int Health(NpcFighterDataStru data, int level)
	{
		if (level < 100)
		{
			// The stat coefficient is 0.5 × (1 + stat), so stat 1 gives 1.0. At level 9 health is
			// 1 + 1.0 × 10^2.6 ≈ 399.1, truncated to 399. From level 100 the exponent drops to 2.5
			// and the result is multiplied by 2.5.
			return (int) (1 + getStatsCoef(data.Health) * Mathf.Pow(level + 1, 2.6f));
		}
		return (int) (1 + getStatsCoef(data.Health) * Mathf.Pow(level + 1, 2.5f) * 2.5f);
	}
	// reminder: changing this will break pet progress
	public static int Power(NpcFighterDataStru data, int level)
	{
		return (int) (1 + getStatsCoef(data.Power) * Mathf.Pow(level + 1, 2.2f));
	}
	// reminder: changing this will break pet progress
	public static int HealthPet(NpcFighterDataStru data, int level)
	{
		return (int) (Health(data, level) * 0.6f * 
		              RingStats.Instance.PetStatsCoef);
	}
	// reminder: changing this will break pet progress
	public static int PowerPet(NpcFighterDataStru data, int level)
	{
		return (int) (Power(data, level) * RingStats.Instance.PetStatsCoef);
	}
}
