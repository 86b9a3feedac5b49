/*
 * Tavern scene controller. It fills the merc cards from the unlocked mercs, keeps their price and
 * hireability in step with MercState, and runs the hire and help dialogs. Awake pairs cards with
 * the unlocked list in order and disables the rest, syncs once, then subscribes to
 * Dialog.Completed and MercState.MercChanged; OnDestroy removes these handlers. Start starts the
 * music and ambience and plays the entrance animation for each active card. When certain dialogs
 * finish, the tavern either pops a chapter jingle or saves and moves to the credits.
 */
using System.Collections.Generic;
using I2.Loc;
using Zenject;
using TorsaRen;
using Merc;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using Map;
using resources;

namespace Town
{
	public class MainTavern : MainBase
	{
		private GameObject ui;

		private ButtonHireMerc[] buttonsMerc;
		private MercState mercState;
		private Dialog dialog;


		private MoneySettings moneySettings;

		private PopupChapter chapterJingle;
		private readonly Vector2 intervalCard = new Vector2(300, 10);
		private StagesState stagesState;

		[Inject]
		private void Init(MercState mercState, Dialog dialog, MoneySettings moneySettings, PopupChapter chapterJingle, StagesState stagesState)
		{
			this.mercState = mercState;
			this.dialog = dialog;
			this.moneySettings = moneySettings;
			this.chapterJingle = chapterJingle;
			this.stagesState = stagesState;
		}

		protected override void Awake()
		{
			base.Awake();

			// Includes inactive cards so every slot is found, whether used or not.
			buttonsMerc = GetComponentsInChildren<ButtonHireMerc>(true);
			ui = gameObject.GetComponentNamed<Transform>("UI").gameObject;
			ui.gameObject.SetActive(true);
			chapterJingle.gameObject.SetActive(false);


			var list = mercState.MercsUnlocked;
			int incr = 0;

			foreach (var trigger in buttonsMerc)
			{
				// Card i gets unlocked merc i. For example, with 3 unlocked mercs and 5 cards, the
				// last two cards are disabled and never get Set, so their Help stays null.
				if (incr < list.Count)
				{
					var currNpc = list[incr];
					var currState = mercState.Get(currNpc);

					trigger.Set(currNpc, (AnimationSpine.SoulSkin)NpcSkinData.Get(currNpc), currState, moneySettings.GetHireMerc(currNpc, mercState));
					trigger.Display.Set(ui.transform);
					trigger.Bought += onMercHire;
					trigger.Help.Clicked += onClickHelp;
				}
				else
				{
					trigger.Disable();
				}
				incr++;
			}

			UIHelper.DistributeInArc(buttonsMerc, intervalCard, UISettings.CardFanLayoutY, 3, includeInactive: true);

			// Called once directly so prices and views are right before the first MercChanged
			// event.
			onMercChange();

			dialog.Completed += onDialogComplete;
			mercState.MercChanged += onMercChange;

			if (list.Count > 0)
			{
				TutorialExtra.Instance.Check(GameStatsId.TutoHire, 0.2f, NpcId.SoulMerc1);
			}
		} 

		protected override void Start()
		{
			base.Start();
			Music.FadeInside(0.4f);
			Ambient.Play(AmbientId.Tavern);
			Ambient.Play(AmbientId.TavernFire);

			for (int i = 0; i < buttonsMerc.Length; i++)
			{
				if (buttonsMerc[i].gameObject.activeSelf)
				{
					UIAnimation.CardIn(i, buttonsMerc[i]);
				}
			}


		}


		

		private void onClickHelp(SGButton b)
		{
			var card = b.GetComponentInParent<ButtonHireMerc>();

			var npcId = card.Id;

			var state = mercState.Get(npcId);
			var relationLvl = MercHelper.RelationLevel(state.NbContractDone);
			var npcFighterData = NpcFighterData.Get(npcId);

			var special = string.Empty;


			// Lists the first relationLvl moves of the merc's pattern as "A, B and C.". Tracing 3
			// gives ", " then " and " then "."; 2 gives " and " then "."; 1 gives "."; 0 leaves it
			// empty. Pattern needs at least relationLvl entries.
			for (int i = 0; i < relationLvl; i++)
			{
				special += Loc.Get("Combat/ActionId/" + npcFighterData.Pattern[i]);
				special += relationLvl > 1 && i < relationLvl - 2 ? ", " : i < relationLvl - 1 ? " " + Loc.Get("Common/And").ToLower() + " " : ".";
			}


			var rootTerm = "DialogMerc/" + npcId + "/";


			var diagList = new List<string>
			{
				Loc.Get(rootTerm + "Help" + relationLvl) + " " + special,
			};


			// The extra "InfoLearn" line appears only below relation level 5.
			if (relationLvl < 5)
			{
				diagList.Add(Loc.Get(rootTerm + "InfoLearn"));
			}

			dialog.Begin(npcId.Str(), string.Empty, 0, null, 0.5f, true, true, diagList);
		}


		private void onDialogComplete()
		{
			if (dialog.DialogId.Contains("Chapter"))
			{
				stagesState.Location = stagesState.GetHighestStage(StageState.Unlocked);
				// Parses the last character of the dialog id as the chapter number, so such ids
				// must end in one digit, for example "...Chapter3" gives 3.
				chapterJingle.Pop(int.Parse(dialog.DialogId.GetLastChars(1)));
			}
			else if (dialog.DialogId == "Chat" + 1)
			{
				saveManager.Save();
				sceneManager.NavigateTo(ScenesId.Credits, true, 0f, 4f);
				MainCredits.FromTavern = true;
			}
		}

		private void onMercChange(MercStateStru state = null)
		{
			foreach (var mercButton in buttonsMerc)
			{
				if (mercButton.gameObject.activeSelf)
				{
					mercButton.Price = moneySettings.GetHireMerc(mercButton.Id, mercState);
					// A merc counts as hireable only when no merc is hired and this one has no
					// rest left.
					mercButton.UpdateView((int)mercState.Hired == 0 && mercState.Get(mercButton.Id).RestCnt == 0);
				}
			}
		}

		private void onMercHire(ButtonBuy b)
		{
			var mercButton = b.GetComponent<ButtonHireMerc>();

			Particles.Play(ParticleId.BuyMerc, mercButton.transform.position);


			mercState.Hire(mercButton.Id, 2); // 2 combats

			var nbContractDone = mercState.Get(mercButton.Id).NbContractDone;

			// The dialog id uses NbContractDone, read after Hire, plus one.
			var id = DialogId.HireBegin(nbContractDone + 1);
			dialog.Begin(mercButton.Id.Str(), id, 0.5f, null, 0.5f, true);
		}

		protected override void OnDestroy()
		{
			// Each handler removal is guarded so teardown still works if Init or Awake never
			// assigned these fields.
			if (mercState != null) mercState.MercChanged -= onMercChange;
			if (dialog != null) dialog.Completed -= onDialogComplete;

			if (buttonsMerc != null)
			{
				foreach (var buttonMerc in buttonsMerc)
				{
					buttonMerc.Bought -= onMercHire;

					// Help is checked because cards disabled in Awake never had Set called, so
					// their Help is null.
					if (buttonMerc.Help) buttonMerc.Help.Clicked -= onClickHelp;
				}
			}
		}
	}
}
