/*
 * Turns the attachments the hero currently wears into numeric combat coefficients. Each level
 * getter reads an attachment name from the injected skin, builds the EquipmentState key from it
 * and returns that piece's level, or 0 for an empty slot. The protection, block and damage methods
 * take an optional level, where -1 means the currently worn piece's level, so callers can preview
 * another level.
 */
using System;
using UnityEngine;
using TorsaRen;
using Zenject;

namespace Hero
{
	public class EquipmentStats
	{
		public const float MaxArmor = 0.8f;
		public const float BlockShieldBonus = 1.4f;
		public const float BlockWeaponMalus = 0.4f;

		public EquipmentStats(EquipmentState equipState
		, [Inject(Id="SkinHero")]AnimationSpine.SoulSkin skin)
		{
			this.skin = skin;
			this.equipState = equipState;
		}

		public int CurrArmorPartLevel(string part)
		{
			// Armor keys are the part followed by the attachment name; a missing state entry
			// counts as level 0.
			var attachment = part + skin.GetAttachment(part);
			var stateArmorPart =  equipState.Get(attachment);
			return stateArmorPart == null? 0 : stateArmorPart.Level;
		}
		public int CurrBowLevel
		{
			get
			{
				// The bow attachment name is itself the state key, unlike armor and shield keys,
				// which add the part as a prefix.
				var attachment = skin.GetAttachment(SetPart.Bow);
				return attachment == String.Empty? 0
					: equipState.Get(attachment).Level;
			}
		}
		public int CurrShieldLevel
		{
			get
			{
				// A shield attachment that is empty or "none" means no shield; otherwise the key
				// is "Shield" plus the attachment name.
				var attachment = skin.GetAttachment(SetPart.Shield); 
					//string.Empty -> 0, none -> 0 otherwise level
					return (attachment == string.Empty || attachment == "none") ? 0
					: equipState.Get(SetPart.Shield + attachment).Level;
			}
		}
		public int PrevShieldLevel
		{
			get
			{
				// Applies the same rule as CurrShieldLevel to the previous attachment that the
				// skin reports.
				var attachment = skin.GetPreviousAttachment(SetPart.Shield); 
				//string.Empty -> 0, none -> 0 otherwise level
				return (attachment == string.Empty 
					|| attachment == "none") ? 0
					: equipState.Get(SetPart.Shield + attachment).Level;
			}
		}
		public int CurrThrowLevel
		{
			get
			{
				var attachment = skin.GetAttachment(SetPart.Throw);
				return attachment == String.Empty ? 0
					: equipState.Get(attachment).Level;
			}
		}
		public int CurrWeaponLevel
		{
			get
			{
				var attachment = skin.GetAttachment("Weapon");
				return attachment == String.Empty ? 0
					: equipState.Get(attachment).Level;
			}
		}

		/// <summary>
		/// Sums protection over every protecting armor slot; only the slot named by part uses lvl,
		/// and the others use their worn level.
		/// </summary>
		public float ArmorSetProtection(string part = "", int lvl = -1)
		{
			var sum = 0f;
			foreach(var slotName in AnimationSpine.SoulSpine.ArmorSlotsProtecting)
			{
				sum += ArmorPartProtection(slotName , slotName == part ? lvl : -1);
			}
			return sum;
		}
		public float ArmorPartProtection(string part, int lvl = -1)
		{
			lvl = lvl != -1 ? lvl : CurrArmorPartLevel(part); 
			// Each level point is worth MaxArmor divided by the slot count times NbSet. With, say,
			// 5 slots and 4 sets, level 4 gives 4 / 20 * 0.8 = 0.16, and every slot at level NbSet
			// sums to exactly MaxArmor.
			return ((float)lvl / ((float)AnimationSpine.SoulSpine.ArmorSlotsProtecting.Length * (float)EquipmentData.NbSet)) * EquipmentStats.MaxArmor;
		}

		/// <summary>
		/// Two-handed melee parts block with the weapon and everything else with the shield; at
		/// level 3 the shield gives 3 * 1.4 = 4.2 and the weapon 3 * 0.4 = 1.2.
		/// </summary>
		public float BlockedDmgCoef(int level = -1)
		{
			if(EquipmentHelper.Is2Handed(skin.CurrMeleePart))
				return BlockedDmgWeaponCoef(level);
			else
				return BlockedDmgShieldCoef(level);
		}

		public float BlockedDmgShieldCoef(int lvl = -1)
		{
			lvl = lvl == -1 ? CurrShieldLevel : lvl;
			return (lvl) * BlockShieldBonus;
		}

		public float BlockedDmgWeaponCoef(int lvl = -1)
		{
			lvl = lvl == -1 ? CurrWeaponLevel : lvl;
			return lvl * BlockWeaponMalus;
		}

		public float MeleeDmgWeaponCoef(int lvl = -1, string part = "")
		{
			part = part == string.Empty ? skin.CurrMeleePart : part;
			lvl = lvl == -1 ? CurrWeaponLevel : lvl;
			float dmg = (lvl) * EquipmentData.GetWeapon(part).meleeDmgMod;
			// Clamp with the value as its own maximum acts as a floor, so a level 0 weapon gives
			// 0.7 instead of 0.
			return Mathf.Clamp(dmg, 0.7f, dmg);
		}
		public float MagicDmgWeaponCoef(string part = "")
		{
			part = part == string.Empty ? skin.CurrMeleePart : part;
			float dmg = EquipmentData.GetWeapon(part).magicDmgMod;
			// The weapon's magic modifier gets the same kind of floor, at 1, and no level is
			// involved.
			return Mathf.Clamp(dmg, 1f, dmg);
		}

		public float BowDmgCoef(int lvl = -1)
		{
			// The bow coefficient is simply the level, as a float.
			return lvl == -1 ? CurrBowLevel : lvl;
		}

		private AnimationSpine.SoulSkin skin;
		private EquipmentState equipState;
	}
}
