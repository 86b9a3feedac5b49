/*
 * Turns skill levels from SkillState and ring bonuses into combat numbers: chances, stack counts,
 * cooldowns, multipliers and the super or mega tier of a cast. Most values are linear in the level
 * read through Level. The damage components multiply HeroStats.Instance damage by these
 * coefficients, so HeroStats must exist before they run. The UI helpers preview an upgrade by
 * raising a level by one, reading the value, and lowering it again.
 */
using UnityEngine;
using TorsaRen;

namespace Hero
{
    public class SkillStats
    {
        #region functions
        SkillState state;
        RingStats ringStats;

        /// <summary>
        /// Dependencies arrive through an injected method rather than the constructor, so every
        /// level-based method needs Init to have run first.
        /// </summary>
        [Zenject.Inject]
        void Init(SkillState state, RingStats ringStats)
        {
            this.state = state;
            this.ringStats = ringStats;
        }

        public int BashDuration = 3;
        public float DaggersDeathChance = 25;
        public int BluntStunDuration = 2;
        public int FireballBurnDuration = 3;
        public int RangeSpeBurnDuration = 3;
        public int HealRegenDuration = 10;
        public int ShieldDuration = 4;

        /// <summary>
        /// Fireball and Thunder use the magic skill coefficient, WeaponSpecial and Bash the ring
        /// melee coefficient, and Shield and Heal the ring evasion coefficient. Any other skill
        /// gets 1.
        /// </summary>
        public float SuperMegaChanceCoef(SkillId id)
        {
            if (id == SkillId.Fireball || id == SkillId.Thunder)
                return MagicSuperMegaChanceCoef();
            else if (id == SkillId.WeaponSpecial || id == SkillId.Bash)
                return ringStats.SuperMegaMeleeCoef;
            else if (id == SkillId.Shield || id == SkillId.Heal)
                return ringStats.SuperMegaEvasionCoef;
            return 1;
        }
        public SkillEvolution TrySuperMega(SkillId id, int level)
        {
            // Mega is tested first, from level 5, against 10 times the coefficient. Failing that,
            // Super is tested from level 3 against 30 times it. With coefficient 1.4 the
            // thresholds are 14 and 42 on the Rand scaled by 100.
            if (level >= 5 && Maths.Rand * 100 <= 10 * SuperMegaChanceCoef(id))
                return SkillEvolution.Mega;
            if (level >= 3 && Maths.Rand * 100 <= 30 * SuperMegaChanceCoef(id))
                return SkillEvolution.Super;
            return SkillEvolution.Normal;
        }
        //attack
        public float PickpocketChance()
        {
            return 4 * Level(SkillId.PickpocketChance);
        }
        public float QuickAttackChance()
        {
            return Level(SkillId.QuickAttackChance) * 3;
        }
        public float StrongChance()
        {
            return Level(SkillId.StrongChance) * 3;
        }
        public float RangeCooldown()
        {
            // Starts at 22 and drops 0.8 per level, giving 18 at level 5, then is scaled by the
            // ring cooldown coefficient.
            return (22 - Level(SkillId.RangeCooldown) * 0.8f) * ringStats.RangeCooldownCoef;
        }
        public float RangePoisonChance()
        {
            return Level(SkillId.RangePoisonChance) * 6;
        }
        public int RangeStack()
        {
            // A base of 2 plus one per level plus the ring bonus. BlockStack follows the same
            // rule, while DodgeStack starts at 1.
            return 2 + Level(SkillId.RangeStack)+ ringStats.RangeStack;
        }
        public float RangeSpeChance()
        {
            return Level(SkillId.RangeSpeChance) * 4;
        }
        public float MagicMeleeRatio()
        {
            return Level(SkillId.MagicMeleeRatio) * 0.05f;
        }
        public float MagicSuperMegaChanceCoef()
        {
            // Each level adds 0.2 to a base of 1, so level 3 gives 1.6. The counter damage
            // coefficients use the same rule.
            return 1 + Level(SkillId.MagicSuperMegaChanceCoef) * 0.2f;
        }
        public int MagicCritResetChance()
        {
            return Level(SkillId.MagicCritResetChance)*6;
        }
        //defense
        public int BlockStack()
        {
            return 2 + Level(SkillId.BlockStack)+ ringStats.BlockStack;
        }
        public float BlockCounterDmgCoef()
        {
            return 1 + Level(SkillId.BlockCounterDmgCoef) * 0.2f;
        }
        public float BlockDeflectChance()
        {
            return 20 * Level(SkillId.BlockDeflectChance);
        }
        public float HelpAllyChance()
        {
            return Level(SkillId.HelpAllyChance) * 10;
        }
        public int DodgeStack()
        {
            return 1 + Level(SkillId.DodgeStack) + ringStats.DodgeStack;
        }
        public float DodgeCounterDmgCoef()
        {
            return 1 + Level(SkillId.DodgeCounterDmgCoef) * 0.2f;
        }
        public float SuperCritDmgCoef()
        {
            // Base 2 plus 0.3 per level; HeroStats uses it for both super crit damages.
            return 2 + Level(SkillId.SuperCritDmgCoef) * 0.3f;
        }
        public float DodgeFreeChance()
        {
            return Level(SkillId.DodgeFreeChance) * 4;
        }
        //special attack
        public int WeaponSpecialCooldown()
        {
            // Falls by one per level from a base of 9; Bash and Poison follow the same rule from
            // 13 and 10.
            return 9 - Level(SkillId.WeaponSpecial);
        }
        public int WeaponSpecialSuperDmgCoef()
        {
            return 2;
        }
        public float WeaponSpecialMegaDmgCoef()
        {
            return 3;
        }
        public int BashCooldown()
        {
            return 13 - Level(SkillId.Bash);
        }
        public int BashSuperDuration()
        {
            return 4;
        }
        public int BashMegaDuration()
        {
            return 5;
        }

        public int PoisonCooldown()
        {
            return 10 - Level(SkillId.Poison);
        }
        public float PoisonSuperCoef()
        {
            return 2;
        }
        public float PoisonMegaCoef()
        {
            return 3;
        }

        public float FireballDmgCoef()
        {
            return 1 + Level(SkillId.Fireball) * 0.2f;
        }
        public bool FireballSuperBurn()
        {
            return Super(SkillId.Fireball);
        }
        public bool FireballMegaSplash()
        {
            return Mega(SkillId.Fireball);
        }
        public float ThunderDmgCoef()
        {
            return 1 + Level(SkillId.Thunder) * 0.4f;
        }
        public float ThunderSuperDmgCoef()
        {
            return ThunderDmgCoef() + 1;
        }
        public float ThunderMegaDmgCoef()
        {
            return ThunderDmgCoef() + 2;
        }

        //soulSpecial
        public float HealRatio()
        {
            return 0.25f + Level(SkillId.Heal) * 0.05f;
        }
        public float HealSuperRatio()
        {
            // Super adds a flat 0.25 to the leveled ratio, so 0.35 at level 2 becomes 0.6.
            return HealRatio() + 0.25f;
        }
        public int HealCooldown()
        {
            return 12;
        }
        public float HealMegaRatio()
        {
            return 1;
        }

        public float ShieldRatio()
        {
            return 0.25f + Level(SkillId.Shield) * 0.05f;
        }
        public int ShieldSuperDuration()
        {
            return 6;
        }
        public int ShieldCooldown()
        {
            return 12;
        }
        public int ShieldMegaDuration()
        {
            return 8;
        }

        public int OmnisoulCooldown()
        {
            // Two turns off per level, then the ring reduction: level 3 with a reduction of 1
            // gives 25 - 6 - 1 = 18.
            return 25 - Level(SkillId.Omnisoul) * 2-ringStats.OmnisoulCooldownReduction;
        }
        public int OmnisoulSuperNb()
        {
            return 8;
        }
        public int OmnisoulMegaNb()
        {
            return 10;
        }

        //components
        public float DaggersSpecialDmg()
        {
            return HeroStats.Instance.MeleeDmg() * 2;
        }

        public float BashDmg()
        {
            // One plus a tenth of melee damage, truncated: 45 melee damage gives 5.
            return (int)(1 + HeroStats.Instance.MeleeDmg() * 0.1f);
        }

        public float PoisonDmg()
        {
            // Averages the three damage types and adds 1 before truncating, so 30, 20 and 10 give
            // 21.
            return (int)(1+(HeroStats.Instance.MeleeDmg()+HeroStats.Instance.RangeDmg()+HeroStats.Instance.MagicDmg())/3f);
        }

        public float FireballDmg()
        {
            return (int)(HeroStats.Instance.MagicDmg() * FireballDmgCoef());
        }

        public float ThunderDmg()
        {
            return (int)(HeroStats.Instance.MagicDmg() * ThunderDmgCoef());
        }
        public float ThunderSuperDmg()
        {
            return (int)(HeroStats.Instance.MagicDmg() * ThunderSuperDmgCoef());
        }
        public float ThunderMegaDmg()
        {
            return (int)(HeroStats.Instance.MagicDmg() * ThunderMegaDmgCoef());
        }

        //cooldowns
        public int FireballCooldown()
        {
            // Base 10 divided by the spell charge speed and rounded up, minus the ring reduction:
            // speed 1.5 gives ceil(6.67) = 7. Thunder uses a base of 20.
            return Mathf.CeilToInt(10/ HeroStats.Instance.SpellChargeSpeed())-ringStats.SpellCooldownReduction;
        }
        public int ThunderCooldown()
        {
            return Mathf.CeilToInt(20 / HeroStats.Instance.SpellChargeSpeed())- ringStats.SpellCooldownReduction;
        }
        #endregion


        #region level upgrade

        public int Level(SkillId id)
        {
            // Indexes the state by the skill's string key, so an unregistered skill throws.
            return state.State[id.Str()].Level;
        }
        public bool Super(SkillId id)
        {
            // Levels 3 and 5 are the same thresholds that TrySuperMega checks.
            return (Level(id) >= 3);
        }
        public bool Mega(SkillId id)
        {
            return (Level(id) >= 5);
        }
        public bool Maxed(SkillId id)
        {
            return state.State[id.Str()].Level >= SkillData.Get(id).LevelMax;
        }

        #endregion

        #region extra for UI

        public int GetCooldown(SkillId id)
        {
            // Builds the method name from the enum, so Bash becomes BashCooldown. The unboxing
            // cast requires that method to return int.
            return (int)this.CallMethodNamed(id + "Cooldown");
        }
        public float GetIncreaseValue(string id)
        {
            // The same id serves as both the skill state key and the value name, so this works
            // only for skills whose value method shares the skill's name.
            var old = StatsHelper.GetValueFromString(this, id);
            state.State[id].Level+=1;
            var newValue = StatsHelper.GetValueFromString(this, id);
            state.State[id].Level-= 1;
            return newValue - old;
        }
        public float GetIncreaseValue(SkillId id, string statsName)
        {
            // Previews one level of skill id on the value named statsName, for skills that drive a
            // differently named value.
            var old = StatsHelper.GetValueFromString(this, statsName);
            state.State[id.Str()].Level += 1;
            var newValue = StatsHelper.GetValueFromString(this, statsName);
            state.State[id.Str()].Level -= 1;
            return newValue - old;
        }
        #endregion
    }
}
