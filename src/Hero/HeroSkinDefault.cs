/*
 * Describes the hero's starting look. Each read of Default builds a new SoulSkin with normal eyes,
 * messy white hair, the non-magical Basic armor, the default weapon and the Basic bow and throw.
 * It then clears the shield, front shield and helmet and returns the skin's slot states.
 */
using System.Collections.Generic;
using TorsaRen.Animation;

namespace Hero
{
	public static class HeroSkinDefault
	{
		/// <summary>
		/// EquipmentState also uses this name as the key of the starting weapon, which is owned
		/// from the start.
		/// </summary>
		public readonly static string DefaultWeapon = "Stick";
		public static Dictionary<string,SlotState> Default
		{
			get
			{
				var skin = new AnimationSpine.SoulSkin();
				skin.SetFace(
					eyes: AnimationSpine.Eyes.Normal, 
					mouth: AnimationSpine.Mouth.None, 
					accessories: AnimationSpine.Accesory.None, 
					tattoo: AnimationSpine.Tattoo.None);
				skin.SetHair(
					style: AnimationSpine.Hair.Messy, 
					color: HairColor.White,
					beard: AnimationSpine.Beard.None);
				skin.SetArmor(
					set: SetId.Basic, 
					magical: false);
				skin.SetWeapon(
					weapon: DefaultWeapon.Str(), 
					bow: SetPart.Bow + SetId.Basic, 
					thro: SetPart.Throw + SetId.Basic, 
					magical: false);
				skin.SetAttachment("Shield", string.Empty);
				skin.SetAttachment("ShieldFront", string.Empty);
				skin.SetAttachment("Helmet", string.Empty);
				return skin.SlotState;
			}
		}
	}
}
