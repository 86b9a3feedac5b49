/*
 * Names every equipment part as a string constant; EquipmentState keys are these names followed by
 * a set name. The static arrays group the parts by category, and Category maps each
 * EquipmentCategory to its array. AllPart and AllWeapon are built from those arrays on first read
 * and then cached.
 */
using System.Collections.Generic;
using System.Linq;

public struct SetPart
{
	public const string Body = "Body";
	public const string Foot1 = "Foot1";
	public const string Hand1 = "Hand1";
	public const string Shoulder1 = "Shoulder1";
	public const string Shield = "Shield";
	public const string Helmet = "Helmet";
	public const string Sword = "Sword";
	public const string Blunt = "Blunt";
	public const string Spear = "Spear";
	public const string Daggers = "Daggers";
	public const string Great = "Great";
	public const string Staff = "Staff";
	public const string Bow = "Bow";
	public const string Throw = "Throw";
	public const string RingA = "RingA";
	public const string RingB = "RingB";

	/// <summary>
	/// ArmorParts includes the shield, so a complete armor set needs a shield too.
	/// </summary>
	public readonly static string[] ArmorParts = new string[] { Helmet, Shoulder1, Body, Hand1, Foot1, Shield };
	public readonly static string[] MeleeParts = new string[] { Sword, Blunt, Spear, Daggers, Great, Staff };
	public readonly static string[] RangeParts = new string[] { Bow, Throw };
	public readonly static string[] RingsParts = new string[] { RingA, RingB };

	public static Dictionary<EquipmentCategory, string[]> Category = new Dictionary<EquipmentCategory, string[]>
	{
		{ EquipmentCategory.Armor, ArmorParts },
		{ EquipmentCategory.Melee, MeleeParts },
		{ EquipmentCategory.Range, RangeParts },
		{ EquipmentCategory.Ring, RingsParts },
	};

	private static string[] allPart;
	public static string[] AllPart
	{
		get
		{
			if (allPart == null)
			{
				// The order is armor, melee, range, then rings, and EquipmentState.DefaultState
				// iterates in this order.
				allPart = ArmorParts.Concat(MeleeParts).Concat(RangeParts).Concat(RingsParts).ToArray();
			}
			return allPart;
		}
	}

	private static string[] allWeapon;
	public static string[] AllWeapon
	{
		get
		{
			if (allWeapon == null)
			{
				allWeapon = MeleeParts.Concat(RangeParts).ToArray();
			}
			return allWeapon;
		}
	}
}
