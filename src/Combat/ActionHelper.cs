using System;
using Hero;

namespace Combat
{
	/// <summary>
	/// Reads an ActionId's family from its name: skill actions start with their SkillId name
	/// (FireballMega, ShieldAlly) and evolved ones end with the SkillEvolution name.
	/// </summary>
	public static class ActionHelper
	{
		public static bool IsType(this ActionId id, params SkillId[] skills)
		{
			string name = id.ToString();
			foreach (SkillId skill in skills)
			{
				if (name.StartsWith(skill.ToString()))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True for the base id of an active hero skill (Fireball, not FireballMega or Block).
		/// </summary>
		public static bool IsSkill(this ActionId id)
		{
			SkillId skill;
			return Enum.TryParse(id.ToString(), out skill) && SkillHelper.IsActive(skill);
		}

		public static bool IsPotion(this ActionId id)
		{
			return id == ActionId.Potion1 || id == ActionId.Potion2 || id == ActionId.Potion3;
		}

		/// <summary>
		/// Arrows and thrown weapons can be sent back by a hero's counter block.
		/// </summary>
		public static bool IsDeflectable(this ActionId id)
		{
			string name = id.ToString();
			return name.StartsWith("AtkBow") || name.StartsWith("AtkThrow");
		}

		/// <summary>
		/// Ranged actions that strike at the target without a projectile; each has a ParticleId
		/// of the same name.
		/// </summary>
		public static bool IsNotProjectile(this ActionId id)
		{
			return id.IsType(SkillId.Thunder) || id == ActionId.BlueFlame;
		}

		public static SkillEvolution GetEvolution(this ActionId id)
		{
			string name = id.ToString();
			if (name.EndsWith(SkillEvolution.Mega.ToString()))
			{
				return SkillEvolution.Mega;
			}
			return name.EndsWith(SkillEvolution.Super.ToString()) ? SkillEvolution.Super : SkillEvolution.Normal;
		}

		/// <summary>
		/// Text style of the damage an attacker's current action deals.
		/// </summary>
		public static DmgText GetDamageText(Fighter attacker)
		{
			if (attacker.ActionManager.SuperCritical)
			{
				return DmgText.SuperCritic;
			}
			return attacker.ActionManager.CurrId.ToString().Contains("Critic") ? DmgText.Critic : DmgText.Normal;
		}
	}
}
