/*
 * Static lookup tables that turn equipment identifiers into gameplay data: a damage-modifier pair
 * per melee weapon part, a full-set special per armor set, and one ring effect per ring attachment
 * id. Each getter passes its key to DebugCheckKey and then indexes its dictionary, so an unknown
 * key ends in the KeyNotFoundException the dictionary indexer throws. The set list is built from
 * the SetId enum on first read and cached.
 */
using System.Collections.Generic;
using TorsaRen;

namespace Hero
{
	public struct ArmorSetDataStru
	{
		/// <summary>
		/// Effect granted when a whole set is worn; every entry in the armor table below uses None.
		/// </summary>
		public ArmorSpecial FullSetSpecial;
		public ArmorSetDataStru(ArmorSpecial special = ArmorSpecial.None)
		{
			this.FullSetSpecial = special;
		}
	}
	
	public struct RingDataStru
	{
		public RingEffect effect;
		public RingDataStru(RingEffect effect = RingEffect.None)
		{
			this.effect = effect;
		}
	}
	
	public struct RangeDataStru
	{
		public Combat.Status status;
		public Combat.Property property;
		public RangeDataStru(Combat.Status status = null, Combat.Property property = null)
		{
			this.property = property;
			this.status = status;
		}
	}

	public struct MeleeWeaponTypeDataStru
	{
		public float meleeDmgMod;
		public float magicDmgMod;
		/// <summary>
		/// magicDmgMod defaults to 1, so only an entry that passes a second argument changes magic
		/// damage; in the weapon table below that is Staff alone, at 0.5 melee and 2 magic.
		/// </summary>
		public MeleeWeaponTypeDataStru(float meleeDmgMod, float magicDmgMod = 1f)
		{
			this.meleeDmgMod = meleeDmgMod;
			this.magicDmgMod = magicDmgMod;
		}
	}

	public class EquipmentData
	{
		private static SetId[] setList;
		/// <summary>
		/// Reads through SetList, so asking for the count also fills the cache on first use.
		/// </summary>
		public static int NbSet{
			get{
				return SetList.Length;
			}
		}
		public static SetId[] SetList
		{
			get{
				// Built once on the first read; later reads return the same array, so a caller
				// that writes into it changes what every other caller sees.
				if(setList == null)
				{
					setList = SGUtils.EnumToArray<SetId>();
				}
				return setList;
			}
		}

		/// <summary>
		/// Keyed by melee weapon part name; meleeDmgMod runs from 0.5 for Staff to 1.7 for Great,
		/// with Spear at the neutral 1.
		/// </summary>
		private static Dictionary<string,MeleeWeaponTypeDataStru> weaponData = new Dictionary<string, MeleeWeaponTypeDataStru> {
			{"Sword",new MeleeWeaponTypeDataStru(1.05f)},
			{"Blunt",new MeleeWeaponTypeDataStru(0.95f)},
			{"Spear",new MeleeWeaponTypeDataStru(1f)},
			{"Daggers",new MeleeWeaponTypeDataStru(1.35f)},
			{"Great",new MeleeWeaponTypeDataStru(1.7f)},
			{"Staff",new MeleeWeaponTypeDataStru(0.5f,2f)},
		};

		/// <summary>
		/// Expects a melee part name exactly as keyed above, compared case-sensitively; range parts
		/// such as Bow or Throw have no entry here.
		/// </summary>
		public static MeleeWeaponTypeDataStru GetWeapon(string weaponPart)
		{
			weaponData.DebugCheckKey(weaponPart);
			return weaponData[weaponPart];
		}
		
		/// <summary>
		/// One entry per listed SetId, each with None; a SetId absent from this table makes
		/// GetArmor throw.
		/// </summary>
		private static Dictionary<SetId,ArmorSetDataStru> armorData = new Dictionary<SetId, ArmorSetDataStru> {
			{SetId.Antic,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Basic,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Black,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Bone,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Bronze,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Chitin,new ArmorSetDataStru(ArmorSpecial.None) },
			{SetId.Iron,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Leather,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.MageBlue,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.MageDark,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.Pirate,new ArmorSetDataStru(ArmorSpecial.None)},
			{SetId.RedPlate,new ArmorSetDataStru(ArmorSpecial.None)}
		};
		public static ArmorSetDataStru GetArmor(SetId setId)
		{
			armorData.DebugCheckKey(setId);
			return armorData[setId];
		}

		/// <summary>
		/// Keys join a ring prefix and the set name by string concatenation, so "RingA" +
		/// SetId.Leather becomes "RingALeather". Every listed set has one RingA and one RingB
		/// entry, and no effect repeats, so GetRingFromEffect finds at most one ring per effect.
		/// </summary>
		public static readonly Dictionary<string,RingDataStru> RingData = new Dictionary<string, RingDataStru>
		{
			{"RingA" + SetId.Basic,new RingDataStru(RingEffect.HealthCoef)},
			{"RingB" + SetId.Basic,new RingDataStru(RingEffect.PreventDeath)},
			
			{"RingA" + SetId.Leather,new RingDataStru(RingEffect.DodgeCooldownCoef)},
			{"RingB" + SetId.Leather,new RingDataStru(RingEffect.BlockCooldownCoef)},
			
			{"RingA" + SetId.Chitin,new RingDataStru(RingEffect.RangeDmgCoef)},
			{"RingB" + SetId.Chitin,new RingDataStru(RingEffect.PetStatsCoef)},
			
			{"RingA" + SetId.Iron,new RingDataStru(RingEffect.FreeWeaponSpecialChance)},
			{"RingB" + SetId.Iron,new RingDataStru(RingEffect.BlockStack)},
			
			{"RingA" + SetId.Bronze,new RingDataStru(RingEffect.CounterDamageCoef)},
			{"RingB" + SetId.Bronze,new RingDataStru(RingEffect.DodgeStack)},
			
			{"RingA" + SetId.RedPlate,new RingDataStru(RingEffect.BurnDurationBonus)},
			{"RingB" + SetId.RedPlate,new RingDataStru(RingEffect.BurnMeleeChance)},
			
			{"RingA" + SetId.MageBlue,new RingDataStru(RingEffect.MagicDmgCoef)},
			{"RingB" + SetId.MageBlue,new RingDataStru(RingEffect.RegenChance)},
			
			{"RingA" + SetId.Bone,new RingDataStru(RingEffect.FreeBowOnKillChance)},
			{"RingB" + SetId.Bone,new RingDataStru(RingEffect.RangeCooldownCoef)},
			
			{"RingA" + SetId.Pirate,new RingDataStru(RingEffect.SuperMegaMeleeCoef)},
			{"RingB" + SetId.Pirate,new RingDataStru(RingEffect.PoisonMeleeChance)},
			
			{"RingA" + SetId.Antic,new RingDataStru(RingEffect.LifeSteal)},
			{"RingB" + SetId.Antic,new RingDataStru(RingEffect.SuperMegaEvasionCoef)},
			
			{"RingA" + SetId.MageDark,new RingDataStru(RingEffect.SpellCooldownReduction)},
			{"RingB" + SetId.MageDark,new RingDataStru(RingEffect.FirstSpellMega)},
			
			{"RingA" + SetId.Black,new RingDataStru(RingEffect.OmnisoulCooldownReduction)},
			{"RingB" + SetId.Black,new RingDataStru(RingEffect.MeleeDmgCoef)},
			
		};

		/// <summary>
		/// attachmentId must be the ring's part followed by its set, the same form EquipmentIds
		/// builds for a non-armor Attachment.
		/// </summary>
		public static RingDataStru GetRing(string attachmentId)
		{
			RingData.DebugCheckKey(attachmentId);
			return RingData[attachmentId];
		}


	}
}
