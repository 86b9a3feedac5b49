using TorsaRen;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TorsaRen.UI;
using Pet;
using Combat;
using Zenject;

namespace Town
{
	public class MainPetGarden : MainBase
	{
		private const float GroundY = -2.8f;

		[SerializeField] private Pet.PetDisplayer petPrefab = null;
		[SerializeField] private PetInfoDisplayer panel = null;
		[SerializeField] private PetPopupLite popupLite = null;
		[SerializeField] private Hero.ItemView petFood = null;
		[SerializeField] private RectTransform petContainer = null;

		private List<PetDisplayer> pets;
		private Image[] petSpots;
		private SGUIElement mainTitle;
		private float levelUpSfxPitch = 1;
		private PetDisplayer petSelected;
		private PetState petState;
		private TargetSelect targetSelect;
		private PopupConfirmation popupConfirmation;

		[Inject]
		private void Init(PetState petState, TargetSelect targetSelect, PopupConfirmation popupConfirmation)
		{
			this.petState = petState;
			this.targetSelect = targetSelect;
			this.popupConfirmation = popupConfirmation;
		}

		protected override void Start()
		{
			base.Start();
			levelUpSfxPitch = 1;

			targetSelect.Hide(false);

			panel.gameObject.SetActive(true);
			panel.ButtonFeed.Clicked += onClickFeed;
			panel.ButtonRelease.Clicked += onClickRelease;
			panel.gameObject.SetActive(false);

			//Fetch pets' positions
			petSpots = petContainer.GetComponentsInChildren<Image>(true);

			foreach(Image spot in petSpots)
			{
				spot.enabled = false;
			}

			updatePetPool();

			if(petState.Equipped != NpcId.None)
			{
				foreach(PetDisplayer go in pets)
				{
					if(petState.Equipped == go.Id)
					{
						petSelected = go;
						panel.ShowInfo(go.Id);
						updateButtonFeed();
						targetSelect.transform.position = go.transform.position;
						targetSelect.Show();
					}
				}
			}
		}

		private void onClickFeed(SGButton btn)
		{
			if(panel.TryLevelUp && petFood.TryUse(petSelected.transform))
			{
				panel.Feed(petSelected);
				Sfx.Play("LevelUp", 1, levelUpSfxPitch);
				levelUpSfxPitch += 0.1f;
			}

			updateButtonFeed();
		}

		private void OnClickPet(SGButton b)
		{
			levelUpSfxPitch = 1;
			petSelected = b.GetComponent<PetDisplayer>();

			if(petState.Get(petSelected.Id).IsNew)
			{
				petSelected.Alert.gameObject.SetActive(false);
				petState.Get(petSelected.Id).IsNew = false;
			}

			if(petState.Equipped == petSelected.Id)
			{
				petState.Equipped = NpcId.None;
				panel.HideInfo();
				targetSelect.Hide();
				Sfx.Play("ButtonSmallDown");
			}
			else
			{
				petState.Equipped = petSelected.Id;
				panel.ShowInfo(petSelected.Id);
				updateButtonFeed();
				targetSelect.transform.position = petSelected.transform.position;
				targetSelect.Show();
				Sfx.Play("ButtonSmallUp");
			}
		}

		private void onClickRelease(SGButton btn)
		{
			popupConfirmation.Pop(PopupConfirmation.Type.ReleasePet, releasePet);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if(panel != null)
			{
				panel.ButtonRelease.Clicked -= onClickRelease;
				panel.ButtonFeed.Clicked -= onClickFeed;
			}

			if(pets != null)
			{
				foreach(PetDisplayer go in pets)
				{
					go.Button.Entered -= onEnterPet;
					go.Button.Exited -= onExitPet;
					go.Button.Released -= OnClickPet;
				}
			}
		}
		
		private void onEnterPet(SGButton b)
		{
			PetDisplayer pet = b.GetComponent<PetDisplayer>();
			pet.Anim.FillAllSlots(Color.white, .15f);
			popupLite.ShowInfo(pet);
		}

		private void onExitPet(SGButton b)
		{
			PetDisplayer pet = b.GetComponent<PetDisplayer>();
			pet.Anim.FillAllSlots(Color.white, 0);
			popupLite.HideInfo();
		}

		private void releasePet()
		{
			petState.Remove(panel.CurrId);
			NpcId petDisplayerToRemove = panel.CurrId;

			if(petState.Equipped == petDisplayerToRemove)
			{
				petState.Equipped = NpcId.None;
				targetSelect.Hide(false);
			}

			foreach(PetDisplayer go in pets)
			{
				if(go.Id == petDisplayerToRemove)
				{
					go.Release();
					pets.Remove(go);
					break;
				}
			}

			panel.HideInfo();
		}

		private void updateButtonFeed()
		{
			panel.ButtonFeed.UpdateStateOnOff(petFood.Value > 0, false);
		}

		private void updatePetPool()
		{
			//Create or reset pool
			if(pets == null)
			{
				pets = new List<PetDisplayer>();
			}
			else
			{
				foreach(PetDisplayer go in pets)
				{
					Destroy(go.gameObject);
				}

				pets.Clear();
			}

			int i = 0;

			foreach(NpcId id in PetData.PetList)
			{
				if (id != NpcId.None && petState.Get(id).Owned)
				{
					PetDisplayer petDisplayer = Instantiate(petPrefab);
					petDisplayer.transform.SetParent(petContainer);
					petDisplayer.transform.localPosition = petSpots[i].rectTransform.localPosition;
					Destroy(petSpots[i].gameObject);
					petDisplayer.transform.localScale = new Vector3(petDisplayer.transform.position.x > 0f ? -1 : 1, 1f) * .42f;
					petDisplayer.Set(id);
					petDisplayer.Alert.gameObject.SetActive(petState.Get(id).IsNew);
					petDisplayer.Button.Entered += onEnterPet;
					petDisplayer.Button.Exited += onExitPet;
					petDisplayer.Button.Released += OnClickPet;
					pets.Add(petDisplayer);

					i++;
				}
			}
		}
	}
}
