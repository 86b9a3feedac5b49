namespace AnimationSpine
{
	/// <summary>
	/// Slot names of the soul skeleton (the hero, mercenaries and soul NPCs), grouped by use.
	/// </summary>
	public static class SoulSpine
	{
		/// <summary>Face slots the hero creation edits, one selector each; attachments are numbers.</summary>
		public static readonly string[] FaceSkin = { "Eyes", "Mouth", "Accessory", "Tattoo", "Hair", "Beard" };

		public static readonly string[] AllHelmetAndHair = { "Helmet", "Hair", "HairBack", "HairBack2", "HairTop" };

		/// <summary>Armour slots whose attachment is the set name alone, with their second (pair) slots.</summary>
		public static readonly string[] ArmorSlotsWithPair =
			{ "Helmet", "Shoulder1", "Shoulder2", "Body", "Hand1", "Hand2", "Foot1", "Foot2", "Shield", "ShieldFront" };

		/// <summary>Armour parts whose level adds to the protection (the shield blocks instead).</summary>
		public static readonly string[] ArmorSlotsProtecting = { "Shoulder1", "Body", "Hand1", "Foot1" };

		/// <summary>Everything but the armour, hidden when a bare armour set is shown in the shop.</summary>
		public static readonly string[] AllToHideForArmorDisplay =
		{
			"Eyes", "Mouth", "Accessory", "Tattoo", "Hair", "HairBack", "HairBack2", "HairTop", "Beard", "BeardBack",
			"Weapon", "WeaponOff", "Bow", "Throw", "Instrument", "Potion",
		};
	}
}
