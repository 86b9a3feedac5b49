/*
 * Small popup with a pet's name, level, health and power, placed just below the pet's "PointCore"
 * bone. It builds its XpSystem the same way PetInfoDisplayer does, which needs xpSettings from
 * Init before Awake, and it starts disabled. ShowInfo fills the texts, enables the popup and fades
 * it in over 0.15 s; HideInfo fades it out over 0.1 s.
 */
using DG.Tweening;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Pet
{
	public class PetPopupLite : SGUIElement
	{
		[SerializeField] private Localize idText;
		[SerializeField] private Text levelText;
		[SerializeField] private Text healthValue;
		[SerializeField] private Text powerValue;

		[Inject]
		private void Init(PetState petState, resources.XPSettings xpSettings)
		{
			this.petState = petState;
			this.xpSettings = xpSettings;
		}



		private XpSystem xpComputer;
		

		private PetState petState;
		private resources.XPSettings xpSettings;

		protected override void Awake()
		{
			base.Awake();
			xpComputer = new XpSystem();
			xpComputer.SetEvolution(300, 10, 100000, xpSettings.XpNeededCurve);
			Disable();
		}

		public void HideInfo()
		{
			FadeGroup(0f, 0.1f);
			   
		}

		public void ShowInfo(PetDisplayer pet)
		{
			var currPetState = petState.Get(pet.Id);
			xpComputer.Value = currPetState.TotalXp;

			int currLvl = xpComputer.Level;

			var fighterData = NpcFighterData.Get(pet.Id);

			
			idText.SetTerm(NpcHelper.GetNameTerm(pet.Id));

			// The bool casts use UnityEngine.Object's implicit check, so an unassigned level,
			// health or power text is skipped. idText has no such check.
			if( (bool)levelText)
				levelText.text = currLvl.Str();

			if ((bool)healthValue)
				healthValue.text = Mathf.Round(NpcHelper.HealthPet(fighterData, currLvl)).USNumber();

			if ((bool)powerValue)
				powerValue.text = Mathf.Round(NpcHelper.PowerPet(fighterData, currLvl)).USNumber();

			Enable();

			// Stops the previous slide so the relative move below starts from the freshly set
			// position.
			Rect.DOKill();
			
			FadeGroup(1f, 0.15f);

			transform.position = pet.Anim.GetBonePos("PointCore") + Vector3.down*2;
			// SetRelative makes -15 an offset from the current anchored Y, so the popup eases 15
			// units further down.
			Rect.DOAnchorPosY(-15, 0.14f).SetRelative().SetEase(UIAnimation.EaseDiscreet);
		}
	}
}
