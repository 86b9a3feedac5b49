/*
 * Shows a pet's name, level, health and power in a panel that slides in, and feeds the pet XP up
 * to the level of the strongest enemy killed. Init stores the injected PetState and XP settings,
 * and Awake needs xpSettings to build one XpSystem. ShowInfo sets CurrId, which TryLevelUp and
 * Feed then read. Because that XpSystem is shared across pets, every method loads the current
 * pet's total XP into it before reading Level. Feed adds XP and then calls ShowInfo so the panel
 * shows the new level.
 */
using DG.Tweening;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Pet
{
	public class PetInfoDisplayer : SGUIElement
	{
		[SerializeField] private Localize idText;
		[SerializeField] private Text healthValue;
		[SerializeField] private Text powerValue;
		[SerializeField] private Text levelText;
		[SerializeField] private TextPopAlert notHungry;


		public SGButton ButtonFeed { get; private set; }
		public SGButton ButtonRelease { get; private set; }

		public NpcId CurrId { get; set; }


		private XpSystem xpComputer;
		private PetState petState;
		private resources.XPSettings xpSettings;


		[Inject]
		private void Init(PetState petState, resources.XPSettings xpSettings)
		{
			this.petState = petState;
			this.xpSettings = xpSettings;
		}

		protected override void Awake()
		{
			base.Awake();
			ButtonFeed = gameObject.GetComponentNamed<SGButton>("ButtonFeed");
			ButtonRelease = gameObject.GetComponentNamed<SGButton>("ButtonRelease");


			xpComputer = new XpSystem();
			// Same evolution parameters as PetPopupLite, so both views show the same level for a
			// given XP.
			xpComputer.SetEvolution(300, 10, 100000, xpSettings.XpNeededCurve);
		}

		public void HideInfo()
		{
			// Kills any running slide first so an unfinished ShowInfo tween cannot fight this one.
			Rect.DOKill();
			Rect.DOAnchorPosY(100, 0.2f).SetEase(Ease.OutExpo);
		}

		public void ShowInfo(NpcId id)
		{
			CurrId = id;

			var currPetState = petState.Get(id);
			xpComputer.Value = currPetState.TotalXp;

			var currLvl = xpComputer.Level;

			Combat.NpcFighterDataStru fighterData = NpcFighterData.Get(id);

			levelText.text = currLvl.Str();


			idText.SetTerm(NpcHelper.GetNameTerm(CurrId));

			healthValue.text = Mathf.Round(NpcHelper.HealthPet(fighterData, currLvl)).USNumber();
			powerValue.text = Mathf.Round(NpcHelper.PowerPet(fighterData, currLvl)).USNumber();

			Enable();


			Rect.DOKill();
			Display.Reset();
			// From() plays the move from y -225 back to the panel's current anchored position, so
			// the panel slides in to where it already sits.
			Rect.DOAnchorPosY(-225f, 0.4f).From().SetEase(UIAnimation.EaseDiscreet);
		}

		/// <summary>
		/// Reading this has side effects. It returns true while the pet's level is below the
		/// StrongestEnemyKilled stat. Otherwise it pops the notHungry alert and plays the "Denied"
		/// sound on every read; for example, level 5 with a stat of 5 gives false.
		/// </summary>
		public bool TryLevelUp
		{
			get
			{
                xpComputer.Value = petState.Get(CurrId).TotalXp;

                if (xpComputer.Level < GameStats.Get(GameStatsId.StrongestEnemyKilled))
                {
                    return true;
                }
                
                notHungry.Pop(string.Empty); 
				Sfx.Play("Denied");
				
				return false;
			}
		}

		public void Feed(PetDisplayer pet)
		{
			xpComputer.Value = petState.Get(CurrId).TotalXp; 

			// compute total xp

			var totXp = 0f;
			var incr = 0;
			// Sums, for each level from the current one up to one below the stat, that level's
			// needed XP divided by 1.5. For example, level 3 with a stat of 6 adds levels 3, 4 and
			// 5.
			for (var i = xpComputer.Level; i < GameStats.Get(GameStatsId.StrongestEnemyKilled); i++)
			{
				// The check runs before adding, so at most 16 levels (incr 0 to 15) are summed.
				if (incr > 15) break; // dont eat more than 15 lvl at a time
				totXp += xpComputer.GetNeededForLevel(i) / 1.5f;

				incr++;
			}

			var minFeed = xpComputer.GetNeededForLevel(-1);

			// Only raises totXp to minFeed. When the loop never runs (level already at or above
			// the stat), totXp is 0 and the pet still gets minFeed.
			totXp = Mathf.Clamp(totXp, minFeed, totXp);
			// The XP goes to the pet passed in, while the refresh below uses CurrId.
			petState.IncreaseXp(pet.Id, totXp);


			Particles.Play(ParticleId.LevelUpPet, pet.Anim.GetBonePos("PointCore"));
			ShowInfo(CurrId);
		}
	}
}
