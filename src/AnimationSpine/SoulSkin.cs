using System;
using TorsaRen;
using TorsaRen.Animation;
using Hero;

namespace AnimationSpine
{
	/// <summary>
	/// Skin of the soul skeleton (the hero, mercenaries and soul NPCs). Every slot exists from the
	/// start with an empty attachment, but the Weapon slot with the default stick (what a revert
	/// falls back to); the fluent setters dress it. Face and hair attachments are
	/// the enum value as a number ("0", "1", ...), armour attachments the set name ("Iron"), weapons
	/// the full id ("SwordIron"). Apply also decides which held items show (the main weapons);
	/// ApplyRaw applies the slots as they stand.
	/// </summary>
	public class SoulSkin : SGSkin
	{
		// {slot, source}: these slots take the attachment of their source slot.
		private static readonly string[][] sourced =
		{
			new[] { "HairBack", "Hair" }, new[] { "HairBack2", "Hair" }, new[] { "HairTop", "Hair" },
			new[] { "BeardBack", "Beard" }, new[] { "Shoulder2", "Shoulder1" }, new[] { "Hand2", "Hand1" },
			new[] { "Foot2", "Foot1" }, new[] { "ShieldFront", "Shield" },
		};
		private static readonly string[] own =
		{
			"Eyes", "Mouth", "Accessory", "Tattoo", "Hair", "Beard", "Helmet", "Shoulder1", "Body", "Hand1", "Foot1",
			"Shield", "Weapon", "WeaponOff", "Bow", "Throw", "Instrument", "Potion", "Ring1", "Ring2", "Ring3", "Ring4", "Ring5",
		};
		private static readonly string[] hairSlots = { "Hair", "HairBack", "HairBack2", "HairTop", "Beard", "BeardBack" };
		// Held items switched by the Show... calls.
		private static readonly string[] held = { "Weapon", "WeaponOff", "Shield", "ShieldFront", "Bow", "Throw", "Instrument" };

		/// <summary>Set by SetWeapon: the bow (or the throw weapon) is shown as the main weapon.</summary>
		private bool rangedMain;

		public SoulSkin()
		{
			foreach (string slot in own)
				AddSlot(slot, slot == "Weapon" ? HeroSkinDefault.DefaultWeapon : string.Empty);
			foreach (string[] s in sourced)
				AddSlot(s[0], string.Empty, s[1]);
			showMain();
		}

		#region BUILD

		public SoulSkin SetArmor(SetId set, bool magical = false)
		{
			return SetArmor(set, set, set, set, set, set, magical);
		}

		/// <summary>
		/// One set per piece, in SetPart.ArmorParts order (helmet, shoulders, body, hands, feet,
		/// shield). Souls built "magical" show their head bare: the helmet is hidden.
		/// </summary>
		public SoulSkin SetArmor(SetId helmet, SetId shoulder, SetId body, SetId hand, SetId foot, SetId shield, bool magical = false)
		{
			SetId[] sets = { helmet, shoulder, body, hand, foot, shield };
			for (int i = 0; i < sets.Length; i++)
				SetAttachment(SetPart.ArmorParts[i], sets[i].ToString());
			SetHidden(SetPart.Helmet, magical);
			return this;
		}

		public SoulSkin SetFace(Eyes eyes, Accesory accessories, Tattoo tattoo, Mouth mouth)
		{
			SetAttachment("Eyes", ((int)eyes).ToString());
			SetAttachment("Accessory", ((int)accessories).ToString());
			SetAttachment("Tattoo", ((int)tattoo).ToString());
			SetAttachment("Mouth", ((int)mouth).ToString());
			return this;
		}

		/// <summary>The hair colour tints the hair and the beard alike.</summary>
		public SoulSkin SetHair(Hair style, HairColor color, Beard beard)
		{
			SetAttachment("Hair", ((int)style).ToString());
			SetAttachment("Beard", ((int)beard).ToString());
			foreach (string slot in hairSlots)
				SetColor(slot, ColorPalette.Get(color));
			return this;
		}

		/// <summary>
		/// Full attachment ids ("SwordIron", "BowIron", "ThrowIron"), empty for none. Souls built
		/// "magical" are ranged fighters: their bow (or throw weapon) is their main weapon.
		/// </summary>
		public SoulSkin SetWeapon(string weapon, string bow, string thro, bool magical = false)
		{
			SetAttachment("Weapon", weapon);
			SetAttachment(SetPart.Bow, bow);
			SetAttachment(SetPart.Throw, thro);
			rangedMain = magical;
			return this;
		}

		#endregion

		#region WEAPON

		/// <summary>Part of the melee weapon held ("Sword", "Daggers", ...), empty when none.</summary>
		public string CurrMeleePart
		{
			get { return EquipmentHelper.GetWeaponPart(GetAttachment("Weapon")); }
		}

		/// <summary>Daggers: one in each hand.</summary>
		public bool IsDualWield { get { return CurrMeleePart == SetPart.Daggers; } }

		public bool IsTwoHanded { get { return CurrMeleePart == SetPart.Great || CurrMeleePart == SetPart.Staff; } }

		/// <summary>True when every armour piece is the basic set or nothing.</summary>
		public bool FullBasic
		{
			get
			{
				foreach (string part in SetPart.ArmorParts)
				{
					string a = GetAttachment(part);
					if (a != string.Empty && a != SetId.Basic.ToString())
						return false;
				}
				return true;
			}
		}

		/// <summary>Lets the soul animations switch the held items through their events.</summary>
		public void AddEventAnim(SGAnimation anim)
		{
			anim.AddEventAction("showMainWeapons", () => ShowMainWeapons(anim));
			anim.AddEventAction("showOnlyBow", () => ShowOnlyBow(anim));
			anim.AddEventAction("showOnlyThrow", () => ShowOnlyThrow(anim));
			anim.AddEventAction("showShieldFront", () => ShowShieldFront(anim));
		}

		/// <summary>Shows the main weapons (see ShowMainWeapons), then applies.</summary>
		public override void Apply(SGAnimation anim, bool debug = false)
		{
			showMain();
			base.Apply(anim, debug);
		}

		/// <summary>Applies the slots as they stand, held items included.</summary>
		public void ApplyRaw(SGAnimation anim, bool debug = false)
		{
			base.Apply(anim, debug);
		}

		/// <summary>
		/// The melee weapon with the shield, or both daggers, or the two-handed weapon alone; the
		/// bow (else the throw weapon) for ranged souls.
		/// </summary>
		public void ShowMainWeapons(SGAnimation anim)
		{
			Apply(anim);
		}

		public void ShowOnlyBow(SGAnimation anim)
		{
			only(SetPart.Bow);
			base.Apply(anim);
		}

		public void ShowOnlyThrow(SGAnimation anim)
		{
			only(SetPart.Throw);
			base.Apply(anim);
		}

		/// <summary>The shield moves to the front to block; two-handed weapons block themselves.</summary>
		public void ShowShieldFront(SGAnimation anim)
		{
			if (!IsDualWield && !IsTwoHanded)
			{
				Hide(SetPart.Shield);
				Show("ShieldFront");
			}
			base.Apply(anim);
		}

		public void HideMeleeWeapon(SGAnimation anim)
		{
			Hide("Weapon");
			Hide("WeaponOff");
			base.Apply(anim);
		}

		private void showMain()
		{
			// The second dagger is the off-hand attachment of the same set ("Daggers2Iron").
			SetAttachment("WeaponOff", IsDualWield ? EquipmentHelper.Attachment1To2(SetPart.Daggers, EquipmentHelper.GetSet(GetAttachment("Weapon"))) : string.Empty);
			if (rangedMain)
				only(GetAttachment(SetPart.Bow) != string.Empty ? SetPart.Bow : SetPart.Throw);
			else if (IsDualWield || IsTwoHanded)
				only("Weapon", "WeaponOff");
			else
				only("Weapon", SetPart.Shield);
		}

		private void only(params string[] shown)
		{
			foreach (string slot in held)
				SetHidden(slot, Array.IndexOf(shown, slot) < 0);
		}

		#endregion
	}
}
