/*
 * Holds the services injected for one hero and exposes them as properties to components such as
 * HeroDisplay. Init also parents the injected SGAnimation under this object and waits for its
 * OnSet event, which runs the animation cut, mix and main-weapon setup once.
 */
using UnityEngine;
using TorsaRen;
using System.Linq;
using Zenject;

namespace Hero
{
	public class HeroBase : SGBehaviour
	{
		[Inject] 
		void Init(resources.XpHero xp, HeroStats stats, HeroState state, SkillStats skillStats, EquipmentStats equipStats, EquipmentState equipState, HeroSettings settings, [Inject(Id="SkinHero")]AnimationSpine.SoulSkin skin, SGAnimation anim)
		{
			Xp = xp;
			Stats = stats;
			State = state;
			SkillStats = skillStats;
			EquipStats = equipStats;
			EquipState = equipState;
			Settings = settings;
			Skin = skin;
			Anim = anim;
			Anim.name = "SGAnimation from HeroBase";
			Anim.transform.SetParent(this.transform);
			// initAnim unsubscribes itself first, so the setup runs only on the first OnSet;
			// OnDestroy removes it again in case OnSet never fired.
			Anim.OnSet += initAnim;
		}

		void initAnim()
		{
			Anim.OnSet -= initAnim;
			HeroHelper.SetAnimCut(Anim);
			HeroHelper.SetAnimMix(Anim);
			Skin.ShowMainWeapons(Anim);
		}

		protected override void OnDestroy()
		{
			Anim.OnSet -= initAnim;
		}

		public resources.XpHero Xp
		{ get; private set; }
		public HeroStats Stats
		{ get; private set; }
		public HeroState State 
		{ get; private set; }
		public EquipmentStats EquipStats 
		{ get; private set; }
		public EquipmentState EquipState 
		{ get; private set; }
		public HeroSettings Settings 
		{ get; private set; }
        public AnimationSpine.SoulSkin Skin
		{ get; private set; }
        public SkillStats SkillStats 
		{ get; private set; }
		public SGAnimation Anim
		{ get; set; }
		public string debugID;
	}
}
