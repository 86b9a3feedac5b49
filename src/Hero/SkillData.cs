/*
 * Static skill definitions. SkillData builds one SkillDataStru per SkillId on first use, holding
 * its maximum level and, for active skills, the names of three stats. A skill's numeric value also
 * encodes its placement: dividing by 5 selects its MainStats category and the remainder gives its
 * unlock rank, with Omnisoul handled apart. SkillHelper combines these with HeroState and
 * TrainingState to decide whether a skill is unlocked.
 */
using TorsaRen;
using System.Collections.Generic;
using UnityEngine;
using Training;

namespace Hero
{
	/// <summary>
	/// Per-skill definition: a level cap plus stat names assigned after construction.
	/// </summary>
	public class SkillDataStru
	{
		public SkillDataStru(int upgradeMax)
		{
			LevelMax = upgradeMax;
		}
		
		public int LevelMax { get; set; }
		public string[] Stats { get; private set; }
		
		public void AssignStats(params string[] stats) { Stats = stats; }

		public override string ToString ()
		{
			return "" + LevelMax;
		}
	}
	
	public class SkillData
	{
		public static readonly SkillId[]	ActiveSkills = new [] {
			SkillId.WeaponSpecial, SkillId.Bash, SkillId.Fireball, SkillId.Poison, SkillId.Shield, SkillId.Thunder, SkillId.Heal, SkillId.Omnisoul,
		};
		
		public static readonly MainStats[]			Categories = new []
		{
			MainStats.Melee, MainStats.Range, MainStats.Magic, MainStats.Defense, MainStats.Agility,
		};
		
		public const int SuperLevel = 3;
		public const int MegaLevel = 5;
		
		public const float SuperChance = 30;
		public const float MegaChance = 10;
		
		public const int StandardLevelMax = 5;
		public const int SkillPointsFromRankUp = 20;
		public const float EnragedThreshold = 0.25f;

		static Dictionary<SkillId, SkillDataStru> data;
		
		/// <summary>
		/// Runs once, and every public accessor calls it first. Entries are keyed by casting 0 up
		/// to the SkillId count minus one, so every member gets an entry when its values run from 0
		/// without gaps. Each skill starts at StandardLevelMax, and the three stack skills are
		/// lowered to 2.
		/// </summary>
		static void initialize()
		{
			if (data != null) return;
			
			data = new Dictionary<SkillId, SkillDataStru>();
			
			for(int i=0; i<SGUtils.EnumToArray<SkillId>().Length; i++) data[(SkillId) i] = new SkillDataStru(StandardLevelMax);
			
			data[SkillId.RangeStack].LevelMax = 2;
			data[SkillId.BlockStack].LevelMax = 2;
			data[SkillId.DodgeStack].LevelMax = 2;
			
			data[SkillId.WeaponSpecial	].AssignStats("WeaponSpecialCooldown", "WeaponSpecialSuperDmgCoef", "WeaponSpecialMegaDmgCoef");
			data[SkillId.Bash			].AssignStats("BashCooldown", 		"BashSuperDuration", "BashMegaDuration");
			data[SkillId.Fireball		].AssignStats("FireballDmgCoef", 	"FireballSuperBurn", "FireballMegaSplash");
			data[SkillId.Poison			].AssignStats("PoisonCooldown", 	"PoisonSuperCoef", "PoisonMegaCoef");
			data[SkillId.Shield			].AssignStats("ShieldRatio",		"ShieldSuperDuration", "ShieldMegaDuration");
			data[SkillId.Thunder		].AssignStats("ThunderDmgCoef", 	"ThunderSuperDmgCoef", "ThunderMegaDmgCoef");
			data[SkillId.Heal			].AssignStats("HealRatio", 			"HealSuperRatio", "HealMegaRatio");
			data[SkillId.Omnisoul		].AssignStats("OmnisoulCooldown", 	"OmnisoulSuperNb", "OmnisoulMegaNb");
		}
		
		/// <summary>
		/// A skill with value 7 gives 7 / 5 = 1, which selects Range. Omnisoul has no fixed
		/// category.
		/// </summary>
		public static MainStats		GetCategory(SkillId id) { initialize(); if (id == SkillId.Omnisoul) return MainStats.None; return Categories[(int) id / 5]; }
		public static SkillDataStru	Get(SkillId id)			{ initialize(); return data[id]; }
		/// <summary>
		/// Uses the same encoding: value 7 gives rank 7 % 5 = 2. Omnisoul always needs rank 5.
		/// </summary>
		public static int			GetUnlockRank(SkillId id){
			initialize();
			
			if (id == SkillId.Omnisoul) return 5;
			return (int) id % 5;
		}
		
		
		/// <summary>
		/// The sum of all level caps, which is the most skill points a hero can hold. SkillState
		/// uses it to stop granting points.
		/// </summary>
		public static int TotalNbPoints	{ get { initialize();	int ret = 0;  foreach (var i in data.Values) ret += i.LevelMax;  return ret; } }
	}
}

public static class SkillHelper
{
	public static bool IsActive(this Hero.SkillId id)
	{
		foreach (var i in Hero.SkillData.ActiveSkills)
			if (i == id)
				return true;
		return false;
	}
	
	/// <summary>
	/// Omnisoul follows the hero's highest stat category. A skill is unlocked once training has
	/// unlocked that category and the rank from the current stat value reaches the skill's unlock
	/// rank.
	/// </summary>
	public static bool IsUnlocked(this Hero.HeroState heroState, Hero.SkillId id, TrainingState trainingState)
	{
		var category = id == Hero.SkillId.Omnisoul ? heroState.GetHighest() : Hero.SkillData.GetCategory(id);
		
		return trainingState.IsUnlocked(category) &&
			(Hero.StatsRankHelper.Rank(category, heroState.GetStats(category)) >= Hero.SkillData.GetUnlockRank(id));
	}
}
