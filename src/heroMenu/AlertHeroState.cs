/*
 * Exposes live hero-menu alert conditions from injected state: equipment news, and whether unspent
 * stat or skill points remain (a count above zero). Nothing is cached; each property reads its
 * state when accessed.
 */
using TorsaRen;
using UnityEngine;
using TorsaRen.UI;
using Zenject;

#pragma warning disable 0618

namespace heroMenu
{
    public class AlertHeroState
    {
	    private Hero.HeroState heroState;
	    private Hero.SkillState skillState;
	    private Hero.EquipmentState equipmentState;

	    [Inject]
	    private void Init(Hero.HeroState heroState, Hero.SkillState skillState, Hero.EquipmentState equipmentState)
	    {
		    this.heroState = heroState;
		    this.skillState = skillState;
		    this.equipmentState = equipmentState;
	    }

        public Hero.EquipmentNews EquipmentNews { get { return equipmentState.GetNews(); } }
	    public bool HasStatsPoint { get { return heroState.StatsPoints > 0; } }
	    public bool HasSkillPoint { get { return skillState.SkillPoints > 0; } }
}
}
