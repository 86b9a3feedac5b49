/*
 * Derives combat modifiers from the rings the hero wears. NbSlot sets how many ring slots count,
 * from 2 up to 5 depending on which ring book is owned, and Has looks for an effect on the rings
 * in slots "Ring1" through "Ring" + NbSlot. Each modifier returns one fixed bonus when any counted
 * ring carries its effect and a neutral value (0, 1 or false) otherwise, so two rings with the
 * same effect give no more than one. The constructor also publishes the instance as the static
 * Instance.
 */
using System;
using AnimationSpine;
using TorsaRen;
using TorsaRen.Animation;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Hero
{
	public class RingStats
	{
		public const float RegenThresholdRatio = 0.5f;

		public int NbSlot
		{
			get
			{
				// The highest book is checked first, so owning BookRing3 gives 5 whatever else is
				// owned; with no book, 2 slots count.
				if(itemState.Has(ItemId.BookRing3))
					return 5;
				else if(itemState.Has(ItemId.BookRing2))
					return 4;
				else if(itemState.Has(ItemId.BookRing1))
					return 3;
				else 
					return 2;
			}
		}

		public int CurrRingLevel(string part)
		{
			// The ring attachment name is used directly as the state key, and an empty slot is
			// level 0.
			var attachment = skin.GetAttachment(part);
			if(attachment == String.Empty)
				return 0;
			else
				return equipState.Get(attachment).Level;
		}

		public bool Has(RingEffect effect)
		{
			// Slots are numbered from 1, so with 3 slots Ring1, Ring2 and Ring3 are checked and a
			// ring in any higher slot is ignored.
			for (int i = 1; i <= NbSlot; i++)
			{
				var ring = skin.GetAttachment("Ring" + i);
				if (ring != string.Empty)
				{
					if (EquipmentData.GetRing(ring).effect == effect)
						return true;
				}
			}
			return false;
		}

		public int BurnDurationBonus
		{
			get 
			{
				// Additive bonuses such as this one fall back to 0, while the coefficient
				// properties fall back to 1, which leaves a product unchanged.
				return Has(RingEffect.BurnDurationBonus) ? 2 : 0;
			}
		}

		public float BurnMeleeChance
		{
			get
			{
				return Has(RingEffect.BurnMeleeChance) ? 15 : 0;
			}
		}

		public float PoisonMeleeChance
		{
			get
			{
				return Has(RingEffect.PoisonMeleeChance) ? 15 : 0;
			}
		}

		public float CounterDamageCoef
		{
			get
			{
				return Has(RingEffect.CounterDamageCoef) ? 1.25f : 1f;
			}
		}

		public int BlockStack
		{
			get
			{
				return Has(RingEffect.BlockStack) ? 1 : 0;
			}
		}

		public int DodgeStack
		{
			get
			{
				return Has(RingEffect.DodgeStack) ? 1 : 0;
			}
		}

		public int RangeStack
		{
			get
			{
				return Has(RingEffect.RangeStack) ? 1 : 0;
			}
		}

		public float BlockCooldownCoef
		{
			get
			{
				// A coefficient of 0.85 takes 15 percent off the value it multiplies.
				return Has(RingEffect.BlockCooldownCoef) ? 0.85f : 1f;
			}
		}

		public float DodgeCooldownCoef
		{
			get
			{
				return Has(RingEffect.DodgeCooldownCoef) ? 0.85f : 1f;
			}
		}

		public float RangeCooldownCoef
		{
			get
			{
				return Has(RingEffect.RangeCooldownCoef) ? 0.85f : 1f;
			}
		}

		public float HealthCoef
		{
			get
			{
				return Has(RingEffect.HealthCoef) ? 1.2f : 1f;
			}
		}

		public float MeleeDmgCoef
		{
			get
			{
				return Has(RingEffect.MeleeDmgCoef) ? 1.2f : 1f;
			}
		}

		public float MagicDmgCoef
		{
			get
			{
				return Has(RingEffect.MagicDmgCoef) ? 1.2f : 1f;
			}
		}

		public float RangeDmgCoef
		{
			get
			{
				return Has(RingEffect.RangeDmgCoef) ? 1.2f : 1f;
			}
		}

		public float LifeSteal
		{
			get
			{
				return Has(RingEffect.LifeSteal) ? 0.15f : 0;
			}
		}

		public float PetStatsCoef
		{
			get
			{
				return Has(RingEffect.PetStatsCoef) ? 1.2f : 1f;
			}
		}

		public float RegenChance
		{
			get
			{
				return Has(RingEffect.RegenChance) ? 35 : 0;
			}
		}

		public bool FirstSpellMega
		{
			get
			{
				return Has(RingEffect.FirstSpellMega);
			}
		}

		public float FreeBowOnKillChance
		{
			get
			{
				return Has(RingEffect.FreeBowOnKillChance) ? 50 : 0;
			}
		}

		public float FreeWeaponSpecialChance
		{
			get
			{
				return Has(RingEffect.FreeWeaponSpecialChance) ? 25 : 0;
			}
		}

		public int OmnisoulCooldownReduction
		{
			get
			{
				return Has(RingEffect.OmnisoulCooldownReduction) ? 5 : 0;
			}
		}

		public int SpellCooldownReduction
		{
			get
			{
				return Has(RingEffect.SpellCooldownReduction) ? 2 : 0;
			}
		}

		public float SuperMegaEvasionCoef
		{
			get
			{
				return Has(RingEffect.SuperMegaEvasionCoef) ? 1.5f : 1f;
			}
		}

		public float SuperMegaMeleeCoef
		{
			get
			{
				return Has(RingEffect.SuperMegaMeleeCoef) ? 1.5f : 1f;
			}
		}

		public RingStats(EquipmentState equipState, ItemState itemState
			, [Inject(Id = "SkinHero")]SoulSkin skin)
		{
			this.equipState = equipState;
			this.itemState = itemState;
			this.skin = skin;

			// Each construction replaces Instance, so the most recent RingStats wins.
			Instance = this;
		}

		public static RingStats Instance
		{
			get;
			set;
		}

		private EquipmentState equipState;
		private ItemState itemState;
		private SoulSkin skin;
	}
}
