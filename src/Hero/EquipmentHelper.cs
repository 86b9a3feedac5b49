/*
 * Classifies equipment identifiers built from a part name plus a set. EquipmentIds derives the
 * attachment, full id and slot from a part and set. EquipmentHelper answers questions about such
 * strings, mostly by prefix, suffix or exact matching against the SetPart lists and SetId names.
 * It also builds lookup keys for names, descriptions and ring effects, picks attack sounds, loads
 * set sprites, and maps the 1 and 2 variants of paired parts onto each other.
 */
using UnityEngine;
using UnityEngine.UI;
using TorsaRen;

public struct EquipmentIds
{
	public SetId Set { get; private set; }
	public string Part { get; private set; }
	public string Attachment { get; private set; }
	public string Slot { get; private set; }
	public string Full { get; private set; }
	public bool IsRing{
		get{
			return Part.StartsWith("Ring");
		}
	}
	
	/// <summary>
	/// Chaining to this() zeroes every auto-property backing field, which older C# requires before
	/// a struct constructor may call the property setters.
	/// </summary>
	public EquipmentIds(string setPart, SetId setId) : this()
	{
		this.Set = setId;
		this.Part = setPart;
		// Armor parts listed in ArmorSlotsWithPair share one attachment named after the set alone,
		// while other parts append the set, so ring part "RingA" with Leather gives
		// "RingALeather", the key form EquipmentData.GetRing expects.
		Attachment = Hero.EquipmentHelper.IsArmorPart(setPart) ? Set.Str() : Part + Set;
		Full = Part + Set;
		Slot = string.Empty;
		// Rings get a null slot; melee parts map to "Weapon" and any other part keeps its own name
		// as its slot.
		Slot = IsRing ? null : Hero.EquipmentHelper.GetSlotFromPart(setPart);
	}
	
	public override string ToString()
	{
		return "Part:" + Part + ", Set:" + Set + " (Slot " + Slot + ")";
	}
}

namespace Hero
{
	public static class EquipmentHelper
	{
		public static string Attachment1To2(string part, SetId setId)
		{
			// A part "P1" with set Iron gives "P2Iron", because the int 2 is concatenated as text;
			// Daggers gives "Daggers2Iron", and any other part returns an empty string.
			if(part.EndsWith("1"))
			{
				return part.Substring(0,part.Length -1) + 2 + setId;
			}
			else
			{
				if(part == "Daggers")
				{
					return part + 2 + setId;
				}
			}
			return string.Empty;
		}

		
		public static bool ComesInPair(EquipmentIds ids)
		{
			return ids.Part.StartsWith("Hand", "Foot", "Shoulder", "Daggers");
		}
		
		public static SfxAtk GetAtkSound(string weaponPart)
		{
			// Axe is both the fallback and the match for any part containing Axe; other names must
			// match exactly, with Spear sharing the Sword sound and Staff sharing Club.
			SfxAtk sfx = SfxAtk.Axe;
			if (weaponPart.Contains("Axe"))
			{
				sfx = SfxAtk.Axe;
			}
			else if (weaponPart == "Sword")
			{
				sfx = SfxAtk.Sword;
			}
			else if (weaponPart == "Great")
			{
				sfx = SfxAtk.Great;
			}
			else if (weaponPart == "Blunt")
			{
				sfx = SfxAtk.Club;
			}
			else if (weaponPart == "Spear")
			{
				sfx = SfxAtk.Sword;
			}
			else if (weaponPart == "Staff")
			{
				sfx = SfxAtk.Club;
			}
			else if (weaponPart == "Daggers")
			{
				sfx = SfxAtk.Dagger;
			}
			
			return sfx;
		}
		
		public static EquipmentCategory GetCategory(string attachmentId)
		{
			// Order matters: range prefixes are tested first, then the ring prefix, then melee
			// prefixes, and anything left, including bare set names used as armor attachments,
			// counts as Armor.
			if (attachmentId.StartsWith("Bow", "Throw"))
			{
				return EquipmentCategory.Range;
			}
			else if (attachmentId.StartsWith(EquipmentCategory.Ring.Str()))
			{
				return EquipmentCategory.Ring;
			}
			else if (IsMelee(attachmentId))
			{
				return EquipmentCategory.Melee;
			}
			else
			{
				return EquipmentCategory.Armor;
			}
		}
		
		public static string GetDescTerm(SetId setId)
		{
			return "Equipment/Description/"+setId;
		}
		
		public static string GetNameTerm(string attachmentId)
		{
			return "Equipment/Name/" + attachmentId;
		}
		
		public static string GetPartNameTerm(string part)
		{
			return "Equipment/SetPart/" + part;
		}
		
		public static string GetSetNameTerm(SetId setId)
		{
			return "Equipment/Name/" + setId;
		}
		
		public static string GetRingEffectTerm(string attachmentId)
		{
			return "Equipment/RingEffect/" + EquipmentData.GetRing(attachmentId).effect;
		}
		
		public static string GetRingFromEffect(RingEffect effect)
		{
			// Linear scan returning the first key whose effect matches; None, or any effect absent
			// from the table, yields an empty string.
			foreach(var ringData in EquipmentData.RingData)
			{
				if(ringData.Value.effect == effect)
				{
					return ringData.Key;
				}
			}
			return string.Empty;
		}
		
		public static SetId GetSet(string attachmentId)
		{
			// Returns the first SetId in enum order whose name ends the id, and falls back to
			// Basic, so an unrecognised id reads as Basic.
			foreach(var s in SGUtils.EnumToArray<SetId>())
			{
				if(attachmentId.EndsWith(s.Str()))
				{
					return s;
				}
			}

			return SetId.Basic;
		}
		
		public static string GetSlotFromPart(string part)
		{
			foreach(var weapPart in SetPart.MeleeParts)
			{
				if(weapPart == part)
				{
					return "Weapon";
				}
			}
			return part;
		
		}
		
		public static Sprite GetSprite(string part, SetId set)
		{
			// The shield sprite is stored under ShieldFront, so with set Iron the path ends in
			// "Sets/Iron/ShieldFrontIron"; Resources.Load returns null when no asset exists there.
			part = part == "Shield" ? "ShieldFront" : part;
			return Resources.Load<Sprite>("Animation/Character/Soul/Skin/Sets/"+set+"/"+part+set);
		}
		
		public static string GetWeaponPart(string attachmentId)
		{
			// The == test handles null, so StartsWith below never sees null; after this, melee
			// prefixes are tried before range ones, and an id matching neither yields an empty
			// string.
			if(attachmentId == HeroSkinDefault.DefaultWeapon || attachmentId == null)
			{
				return "Blunt";
			}
			foreach(var weapPart in SetPart.MeleeParts)
			{
				if(attachmentId.StartsWith(weapPart))
				{
					return weapPart;
				}
			}
			foreach(var weapPart in SetPart.RangeParts)
			{
				if(attachmentId.StartsWith(weapPart))
				{
					return weapPart;
				}
			}
			
			return string.Empty;
		}

		public static bool IsArmor(string attachmentId, bool fullId = false)
		{
			// With fullId set, the id is a part plus a set and is matched by armor-part prefix;
			// without it, the id must equal a set name, the form EquipmentIds gives armor
			// attachments.
			if(fullId)
			{

				foreach(var s in SetPart.ArmorParts)
				{
					if(attachmentId.StartsWith(s))
					{
						return true;
					}
				}
			}
			else
			{
				foreach(var s in SGUtils.EnumToArray<SetId>())
				{
					if(attachmentId == s.Str())
					{
						return true;
					}
				}
			}


			return false;
		}

		public static bool IsArmorPart(string part)
		{
			foreach(var p in AnimationSpine.SoulSpine.ArmorSlotsWithPair)
			{
				if(part == p)
				{
					return true;
				}
			}

			return false;
		}
		
		public static bool IsMelee(string attachmentId)
		{
			foreach(var weapPart in SetPart.MeleeParts)
			{
				if(attachmentId.StartsWith(weapPart))
				{
					return true;
				}
			}
			return false;
		}
		

		public static bool Is2Handed(string weaponType)
		{
			return weaponType == "Daggers" || weaponType == "Great" || weaponType == "Staff";
		}
		
		public static string Part2To1(string part)
		{
			// Only a final 2 is swapped for 1, so "P2" becomes "P1" and other parts come back
			// unchanged; Part1To2 below does the reverse.
			if(part.EndsWith("2"))
			{
				part = part.Substring(0, part.Length-1) + "1";
			}
			return part;
		}
		
		public static string Part1To2(string part)
		{
			if(part.EndsWith("1"))
			{
				part = part.Substring(0, part.Length-1) + "2";
			}
			return part;
		}
		
	}
}
