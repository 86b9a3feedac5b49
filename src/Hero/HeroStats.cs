/*
 * Derives combat values such as damage, health, cooldowns and chances from the main stats in
 * HeroState, combined with equipment, ring and skill coefficients. Damage values are products of
 * those coefficients, truncated to whole numbers. Chance and cooldown values come from settings
 * curves bounded by the DerivedStatsLimits pairs. StatsInfluence links each main stat to the
 * derived methods it feeds, so the name-based helpers can list them and preview a stat raise by
 * applying it temporarily. The constructor also subscribes to the XP level-up event to grant stat
 * points.
 */
using Training;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using resources;
using TorsaRen;
using System.Linq;

namespace Hero
{
    public class HeroStats
    {
        /// <summary>
        /// Threshold table whose length sets NbRank: six entries give five ranks.
        /// </summary>
        public static readonly int[] StatsRankSteps ={
            0,350,3000,10000,20000,50000
        };
        public const int InfiniteRankNeededPoint = 20000;

        public const float CritDmgCoef = 1.5f;
        public const float SuperCritDmgCoefBase = 2f;
        public const float HealthBase = 20;
        /// <summary>
        /// Upper bound of the stat axis handed to the curve evaluation in computeStats.
        /// </summary>
        public const int MaxStats = 40000;

        #region functions

        public static HeroStats Instance { get; private set; }

        public static int NbRank{get{return StatsRankSteps.Length-1;}}

        public Dictionary<string, List<string>> EquipmentInfluence { get; set; }
        public Dictionary<string, List<string>> StatsInfluence { get; set; }

        /// <summary>
        /// Keyed by derived method name. Each pair bounds the curve output, and IsMaxed treats a
        /// pair whose Max is below its Min as a falling value.
        /// </summary>
        public Dictionary<string, Couple> DerivedStatsLimits { get; set; }

        HeroState heroState;
        EquipmentStats equipStats;
        EquipmentState equipState;
        SkillStats skillStats;
        XpHero xp;
        HeroSettings heroSettings;
        AnimationSpine.SoulSkin skin;
        RingStats ringStats;

        #region getter

        public int Melee
        {
            get
            {
                return heroState.Stats[MainStats.Melee.Str()];
            }
        }
        public int Range
        {
            get
            {
                return heroState.Stats[MainStats.Range.Str()];
            }
        }
        public int Magic
        {
            get
            {
                return heroState.Stats[MainStats.Magic.Str()];
            }
        }

        public int Agility
        {
            get
            {
                return heroState.Stats[MainStats.Agility.Str()];
            }
        }
        public int Defense
        {
            get
            {
                return heroState.Stats[MainStats.Defense.Str()];
            }
        }

        /// <summary>
        /// Stat points spent per click: the hero level, capped by the points left, raised to at
        /// least 1, and 0 when none remain. Level 10 with 4 points gives 4; level 0 with 5 points
        /// gives 1.
        /// </summary>
        public int StatsPointPitch
        {
            get
            {
                int pitch = xp.Level;
                if (heroState.StatsPoints < pitch)
                    pitch = heroState.StatsPoints;
                if (pitch < 1)
                    pitch = 1;
                if (heroState.StatsPoints <= 0)
                    pitch =0;
                return pitch;
            }
        }

        #endregion

        #region Hero Chracteristics

        /// <summary>
        /// Runs on each XP LevelUp event and grants six points per level, using xp.Level as read
        /// when the handler runs; level 3 grants 18.
        /// </summary>
        void increaseStatsPoints()
        {
            heroState.StatsPoints += xp.Level*6;
        }
        #region derived stats

        //agility
        public float Health()
        {
            // Agility and Defense both feed health: 10 Agility and 0 Defense give round(20 + 150)
            // = 170, which is then scaled by the ring coefficient.
            return Mathf.Round(HealthBase + (Agility+Defense) * 15)*ringStats.HealthCoef;
        }
        //melee
        public float MeleeDmg()
        {
            // The weapon and ring product is truncated before the staff bonus is added, so the
            // bonus keeps its fraction.
            return (int)(Melee*equipStats.MeleeDmgWeaponCoef(-1,string.Empty) * ringStats.MeleeDmgCoef)+ meleeMagicSkillBonus();
        }
        public float MeleeCounterDmg()
        {
            // Block counters scale melee damage by the skill's block counter coefficient and the
            // ring counter coefficient, then truncate.
            return (int)(MeleeDmg() * skillStats.BlockCounterDmgCoef()*ringStats.CounterDamageCoef);
        }
        public float MeleeCritDmg()
        {
            // Fixed 1.5 multiplier: a melee damage of 40 gives 60.
            return (int)(MeleeDmg()* CritDmgCoef);
        }
        public float MeleeSuperCritDmg()
        {
            // Uses the skill-driven multiplier, 2 plus 0.3 per level, rather than a constant.
            return (int)(MeleeDmg()* skillStats.SuperCritDmgCoef());
        }

        //range
        public float RangeDmg()
        {
            return (int)(Range*equipStats.BowDmgCoef(-1)*ringStats.RangeDmgCoef);
        }
        public float RangeCounterDmg()
        {
            return (int)(RangeDmg() * skillStats.DodgeCounterDmgCoef()*ringStats.CounterDamageCoef);
        }
        public float RangeCritDmg()
        {
            return (int)(RangeDmg() * CritDmgCoef);
        }
        public float RangeSuperCritDmg()
        {
            return (int)(RangeDmg() * skillStats.SuperCritDmgCoef());
        }
        public float ThrowChance()
        {
            return computeStats("ThrowChance",Range);
        }

        //magic
        public float MagicDmg()
        {
            // The magic curve multiplier sits inside the truncated product, together with the
            // weapon and ring coefficients.
            return (int)(Magic * equipStats.MagicDmgWeaponCoef()*MagicDmgStatsCoef()*ringStats.MagicDmgCoef);
        }
        public float MagicDmgStatsCoef()
        {
            return computeStats("MagicDmgStatsCoef",Magic);
        }
        public float SpellChargeSpeed()
        {
            return computeStats("SpellChargeSpeed",Magic);
        }

        //defense
        public float BlockCooldown()
        {
            return computeStats("BlockCooldown",Defense)* ringStats.BlockCooldownCoef;
        }
        public float BlockedDmg()
        {
            return Defense* equipStats.BlockedDmgCoef(-1);
        }
        //agility
        public float DodgeCooldown()
        {
            return computeStats("DodgeCooldown",Agility)* ringStats.DodgeCooldownCoef;
        }
        public float CriticalChance()
        {
            return computeStats("CriticalChance",Agility);
        }
        //armor
        public float Armor()
        {
            return this.equipStats.ArmorSetProtection();
        }


        public float MeleeDmgIfEquip(int weaponLevel, string weaponPart)
        {
            // Same formula as MeleeDmg, but with the given weapon level and part in place of the
            // current ones, letting callers compare a candidate weapon.
            return (int)(Melee*equipStats.MeleeDmgWeaponCoef(weaponLevel, weaponPart) * ringStats.MeleeDmgCoef)+ this.meleeMagicSkillBonus(weaponPart);
        }
        public float MagicDmgIfEquip(string weaponPart)
        {
            return (int)(Magic * equipStats.MagicDmgWeaponCoef(weaponPart) * MagicDmgStatsCoef() * ringStats.MagicDmgCoef);
        }

        public float MeleeDmgIfEquipShield()
        {
            // When the current melee part is two-handed, the estimate uses the best Sword entry
            // from equipState, with its level and weapon part. Otherwise the current melee damage
            // stands.
            if (EquipmentHelper.Is2Handed(skin.CurrMeleePart))
            {
                string key= equipState.GetBest("Sword").Attachment;
                return MeleeDmgIfEquip(equipState.Get(key).Level, EquipmentHelper.GetWeaponPart(key));
            }
            return MeleeDmg();
        }
        public float BlockedDmgIfEquipShield(int shieldLevel)
        {
            return Defense * equipStats.BlockedDmgShieldCoef(shieldLevel);
        }
        public float BlockedDmgIfEquipWeapon(int weaponlevel, string weaponType)
        {
            // A two-handed candidate uses the weapon block coefficient. A one-handed one keeps a
            // shield: the previous shield level when a two-handed weapon is now worn, the current
            // shield otherwise.
            if (EquipmentHelper.Is2Handed(weaponType))
                return Defense * equipStats.BlockedDmgWeaponCoef(weaponlevel);
            else
            {
                int cShield = EquipmentHelper.Is2Handed(skin.CurrMeleePart) ? this.equipStats.PrevShieldLevel : this.equipStats.CurrShieldLevel;
                return BlockedDmgIfEquipShield(cShield);
            }
        }
        public float RangeDmgIfEquip(int bowLevel)
        {
            return (int)(Range * equipStats.BowDmgCoef(bowLevel) * ringStats.RangeDmgCoef);
        }


        float meleeMagicSkillBonus(string weaponPart = "")
        {
            // An empty part means the currently worn Weapon attachment is used, which is how
            // MeleeDmg gets its bonus.
            if (weaponPart == string.Empty)
            {
                weaponPart = EquipmentHelper.GetWeaponPart(this.skin.GetAttachment("Weapon"));
            }
            // Only a Staff adds a bonus: that part's magic damage times MagicMeleeRatio. 100 magic
            // damage at ratio 0.1 adds 10.
            return weaponPart == "Staff" ? MagicDmgIfEquip(weaponPart) * skillStats.MagicMeleeRatio() : 0;
        }

        float computeStats(string id, float value)
        {
            // An id without a limits entry makes this lookup throw KeyNotFoundException.
            Couple limits = DerivedStatsLimits[id];
            // MagicDmgStatsCoef has its own curve, and every other id shares StatsEvolutionCurve.
            // Each call passes MaxStats as the stat range and the pair's Max and Min as bounds.
            if (id == "MagicDmgStatsCoef")
                return SGExtAnimationCurve.Get(heroSettings.MagicCoefStatsEvolutionCurve, value, MaxStats, limits.Max, limits.Min, string.Empty, 0f);
            return SGExtAnimationCurve.Get(heroSettings.StatsEvolutionCurve, value, MaxStats, limits.Max, limits.Min, string.Empty, 0f);
        }
        #endregion
        #endregion

        [Zenject.Inject]
        public HeroStats(HeroState heroState, EquipmentStats equipStats, EquipmentState equipState, SkillStats skillStats, HeroSettings heroSettings, XpHero xp, [Zenject.Inject(Id = "SkinHero")]AnimationSpine.SoulSkin skin
            , RingStats ringStats)
        {
            this.heroState = heroState;
            this.equipStats = equipStats;
            this.equipState = equipState;
            this.skillStats = skillStats;
            this.xp = xp;
            this.heroSettings = heroSettings;
            this.skin = skin;

            this.ringStats = ringStats;

            // Only the first constructed instance becomes the static Instance that SkillStats
            // reads for damage.
            if (Instance == null)
                Instance = this;

            DerivedStatsLimits = new Dictionary<string, Couple>();
            // Keys must match the method names passed to computeStats and IsMaxed.
            DerivedStatsLimits["CriticalChance"] = new Couple(5, 30);
            DerivedStatsLimits["BlockCooldown"] = new Couple(30, HealthBase);
            DerivedStatsLimits["DodgeCooldown"] = new Couple(30, HealthBase);
            DerivedStatsLimits["ThrowChance"] = new Couple(0, 40);
            DerivedStatsLimits["SpellChargeSpeed"] = new Couple(1, 2);
            DerivedStatsLimits["MagicDmgStatsCoef"] = new Couple(1, 12);

            StatsInfluence = new Dictionary<string, List<string>>();
            // Values are derived method names, and Health appears under both Defense and Agility.
            StatsInfluence[MainStats.Melee.Str()] = new List<string>() { "MeleeDmg" };
            StatsInfluence[MainStats.Range.Str()] = new List<string>() { "RangeDmg", "ThrowChance"};
            StatsInfluence[MainStats.Magic.Str()] = new List<string>() { "MagicDmg", "SpellChargeSpeed" };
            StatsInfluence[MainStats.Defense.Str()] = new List<string>() { "Health", "BlockCooldown", "BlockedDmg" };
            StatsInfluence[MainStats.Agility.Str()] = new List<string>() { "Health", "DodgeCooldown", "CriticalChance" };

            this.xp.LevelUp += increaseStatsPoints;



        }


        public delegate float ActionPower();


        public float GetStatsDerivedValueFromString(string id)
		{
			// The unboxing cast requires the named method to return a float.
			return (float)this.CallMethodNamed (id);
		}
		public List<string> GetDerivedFrom(string mainStatsId)
		{
			return StatsInfluence[mainStatsId];
		}
		public List<string> GetMain(string derivedStatsId)
		{
			// Scans every main stat's list, so a value fed by several stats, such as Health,
			// returns each of them once.
			var res = new List<string> ();
			foreach (var pair in StatsInfluence)
				foreach (var d in pair.Value)
					if (derivedStatsId == d)
						if (!res.Contains (pair.Key))
							res.Add (pair.Key);
			Debug.Log (derivedStatsId + " is linked to " + res.Log());
			return res;
		}
		public float GetValueIncrease(string main, string derived, int increaseValue)
		{
			object v= this.CallMethodNamed (derived);
			// Accepts int or float results; any other return type fails the cast.
			float pval = (v is float) ? (float)v : (int)v;

			// The stat is raised, the value recomputed, and the raise undone, so the delta
			// reflects the current state. If Melee going from 10 to 15 lifts damage from 40 to 60,
			// this returns 20.
			heroState.Stats[main] += increaseValue;
			v= this.CallMethodNamed (derived);
			float newVal = (v is float) ? (float)v : (int)v;
			heroState.Stats[main] -= increaseValue;
			return newVal - pval;
		}


		public bool IsMaxed(string id)
		{
			float value = GetStatsDerivedValueFromString (id);
			Couple couple = DerivedStatsLimits[id];
			// Rising values are maxed at or above Max, and falling ones at or below it.
			if (couple.Max > couple.Min)
				return value >= couple.Max;
			return value <= couple.Max;
		}

        #endregion

        /// <summary>
        /// Deducts the pitch only when points remain and returns it, so a caller sees 0 when
        /// nothing was spent.
        /// </summary>
        public int TryUseStatsPoint()
        {
            int pitch = StatsPointPitch;
            if (heroState.StatsPoints > 0)
                heroState.StatsPoints -= pitch;
            return pitch;
        }
    }
}
