/*
 * Shows the hero on screen by forwarding to the injected HeroBase, whose values the properties
 * pass through unchanged. Start loads the soul skeleton from resources onto this object and starts
 * the fight idle. PlayAnimEquip plays a one-shot showcase for a bow, throw or shield that returns
 * to IdleFight, and uses IdleFight directly for every other part.
 */
using UnityEngine;
using TorsaRen;
using Zenject;

namespace Hero 
{
	public class HeroDisplay : SGBehaviour
	{
		private HeroBase hero;

		[Inject]
		void Init(HeroBase heroBase)
		{
			hero = heroBase;
			hero.debugID = "heroDisplay";
		}

		public EquipmentStats EquipStats
		{
			get
			{ 
				return hero.EquipStats;
			}
		}
		public EquipmentState EquipState
		{
			get
			{ 
				return hero.EquipState;
			}
		}
		public HeroStats Stats
		{
			get
			{ 
				return hero.Stats;
			}
		}
		public SGAnimation Anim
		{
			get
			{
				return hero.Anim;
			}
			set
			{
				hero.Anim = value;
			}
		}
        public AnimationSpine.SoulSkin Skin
		{
			get
			{ 
				return hero.Skin;
			}
		}
		public resources.XpHero Xp
		{ 
			get
			{ 
				return hero.Xp;
			}
		}

		protected override void Start()
		{
			base.Start();
			hero.Display.Set(transform);
			hero.Anim.SetFromResources(gameObject.name,"UI top"
				,"Animation/Character/Soul/Soul_SkeletonData"
				,transform);
			hero.Anim.SortOrder = 5;
			IdleFight();
		}

		public void Idle()
		{
			hero.Anim.Play("idle", true, null, 0.88f);
		}

		public void IdleFight()
		{
			// The idle clip can vary by melee part through AnimHelper.TrySuffix, and showing the
			// main weapons restores the view after a showcase that showed only the bow or throw.
			hero.Anim.Play(AnimHelper.TrySuffix(Anim, "idleFight", hero.Skin.CurrMeleePart), true, null, 0.8f);
			hero.Skin.ShowMainWeapons(Anim);
		}

		public void PlayAnimEquip(string part)
		{
			if (part == SetPart.Bow)
			{
				
				// IdleFight is passed as the callback of this non-looping clip, and only the bow
				// is shown while it plays.
				hero.Anim.Play("attackBow", false, IdleFight, 1f, true);
				hero.Skin.ShowOnlyBow(hero.Anim);
			}
			else if(part == SetPart.Throw)
			{
				hero.Anim.Play("attackThrowShowcase", false, IdleFight, 1f, true);
				hero.Skin.ShowOnlyThrow(hero.Anim);
			}
			else if(part == SetPart.Shield)
			{
				hero.Anim.Play(AnimHelper.TrySuffix(Anim, "blockIdle", hero.Skin.CurrMeleePart), false, IdleFight, 2f, true);
				hero.Skin.ShowShieldFront(hero.Anim);
			}
			else
			{
				IdleFight();
			}
		}
	}
}
