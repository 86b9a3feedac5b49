/*
 * Shows the hired mercenary's avatar and keeps it in step with MercState and PetState events.
 * Start subscribes to them, shows the avatar only when a merc is hired, and places it at the wide
 * X if a pet is equipped; OnDestroy unsubscribes. Hiring pops it in and applies that merc's skin,
 * a change leaving no merc hired pops it out, and pet switches slide it sideways.
 */
using TorsaRen;
using Spine.Unity;
using UnityEngine;
using Zenject;

namespace Merc
{
	public class MercAvatar : AllyAvatar
	{
		private SGAnimation anim;
		private SkeletonGraphic skeletonGraphic;

		private MercState mercState;
		private Pet.PetState petState;
		[Inject]
		private void Init(MercState mercState, Pet.PetState petState)
		{
			this.mercState = mercState;
			this.petState = petState;
		}

		protected override void Start()
		{
			base.Start();

			anim = GetComponentInChildren<SGAnimation>(true);
			skeletonGraphic = GetComponentInChildren<SkeletonGraphic>(true);
			skeletonGraphic.gameObject.SetActive(true);         // Can be disabled by default, to enable Bounds computation
			anim.SetFromComponent("MercAvatar", "UI top", skeletonGraphic.gameObject, skeletonGraphic.transform);

			mercState.MercChanged += onMercChange;
			mercState.MercHired += onMercHired;
			petState.PetSwitch += onPetSwitch;

			this.gameObject.SetActive(mercState.Hired != NpcId.None);
			Rect.SetAnchoredPosX(petState.Equipped == NpcId.None ? PosX1 : PosX2);

			updateSkin();
		}

		protected override void OnDestroy()
		{
			mercState.MercChanged -= onMercChange;
			mercState.MercHired -= onMercHired;
			petState.PetSwitch -= onPetSwitch;
		}

		private void onPetSwitch()
		{
			if (petState.Equipped != NpcId.None)
			{
				expand();
			}
			else
			{
				collapse();
			}
		}

		private void onMercChange(MercStateStru state)
		{
			if (mercState.Hired == NpcId.None)
			{
				popOut();
			}
		}
		private void onMercHired()
		{
			popIn();
			updateSkin();
		}

		private void updateSkin()
		{
			if (mercState.Hired != NpcId.None)
			{
				// The skin is only applied while a merc is hired.
				NpcSkinData.Get(mercState.Hired).Apply(anim, false);
			}
		}
	}

}
