/*
 * Sets up the world map scene. Awake builds the stage table once from the StageDataBehaviour
 * children. Start unlocks the first fight of every chapter whose quest has been given, hands the
 * vertices to GraphManager, restores the last location, may show a quest-item popup, refreshes the
 * graph, starts the music, saves, and updates the alerts. Stage buttons reach OnEnterStage,
 * OnExitStage and OnClickStage through the subscriptions GraphManager adds, and OnDestroy removes
 * them.
 */
using UnityEngine;
using Zenject;
using TorsaRen;
using TorsaRen.UI;
using TorsaRen.GraphEditor;
using DarkTonic.MasterAudio;


namespace Map
{
	public class MainMap : MainBase
	{
		[SerializeField] private MapUI ui;
		[SerializeField] private ChapterManager chapterManager;
		[SerializeField] private BoxCollider boxColliderEditor;
		private Vertex location;

		// injection
		private GraphManager graphManager;
		private StagesState stagesState;
		private ScenesManager gameManager;
		private system.SaveManager saveSystem;
		private Merc.MercState mercState;
		private Hero.ItemState itemState;
		private PopupItem popupItem;
		private Dialog dialog;

		[Inject]
		private void Init(StagesState stagesState, GraphManager graphManager, ScenesManager gameManager,
			system.SaveManager saveSystem, Merc.MercState mercState, Hero.ItemState itemState,
			PopupItem popupItem, Dialog dialog
		)
		{
			this.graphManager = graphManager;
			this.stagesState = stagesState;
			this.gameManager = gameManager;
			this.saveSystem = saveSystem;
			this.mercState = mercState;
			this.itemState = itemState;
			this.popupItem = popupItem;
			this.dialog = dialog;
		}

		// private method
		protected override void Awake()
		{
			base.Awake();

			// store dynamic data
			if (stagesData.Data == null)
			{
				var allStagesBehaviour = transform.GetComponentInChildren<GraphBuilder>(true).GetComponentsInChildren<StageDataBehaviour>(true);
				stagesData.StoreBehaviourData(allStagesBehaviour);

				checkBoot();
			}
		}

		protected override void Start()
		{
			kartridgeAPI.SubmitAllStat();

			// Chapters are numbered from 1 to TotalNbChapter, and GetFirstFightFromChapter looks
			// up the key "Chapter"+i, so chapter parents must carry those names. This runs before
			// UpdateGraph so the newly unlocked fight is shown in this pass.
			for (int i = 1; i <= stagesData.TotalNbChapter; ++i)
			{
				if (DialogState.Instance.HasGivenQuest(i))
				{
					stagesState.SetState(stagesData.GetFirstFightFromChapter(i), StageState.Unlocked);
				}
			}

			// retrieve all StageButtons
			var vertices = gameObject.GetComponentInChildren<GraphBuilder>().GetComponentsInChildren<Vertex>(true);

			// initialize graph manager
			graphManager.Start(this, vertices);

			// find the last location
			location = graphManager.Get(stagesState.Location);
			// A stored location that no longer matches any vertex falls back to the default
			// location.
			if (location == null)
				location = graphManager.Get(stagesState.DefaultLocation);

			// check quest popup
			{
				// Read here, before UpdateGraph clears it, so this popup check must stay ahead of
				// UpdateGraph.
				var id = stagesState.NewlyCompletetedStage;
				if (id != null && id != string.Empty)
				{
					var data = stagesData.Get(id);
					// For example, completing a story boss whose chapter number is 2 pops
					// QuestItem2 when CheckNewQuestItem(2) is true.
					if ((data.StoryBoss) && (itemState.CheckNewQuestItem(data.ChapterNum)))
						popupItem.Pop(SGExtString.ToEnum<Hero.ItemId>("QuestItem" + data.ChapterNum));
				}
			}
			// setup graph
			graphManager.UpdateGraph();

			// disable collider
			boxColliderEditor.enabled = false;

			// check is merc has ended up
			Merc.MercHelper.CheckMercEnd(mercState, dialog);

			// setup state
			chapterManager.Setup();
			Music.Play("Map");

			// fade playlist volume
			MasterAudio.FadePlaylistToVolume("PlaylistController1", 1.0f, 2.0f);

			// important : save the new map (dialog/town flags) after we display the choice
			saveSystem.Save();

			// update alert    
			ui.UpdateAlerts();
		}

		/// <summary>
		/// The location is stored before any branch runs, so every click moves the saved location,
		/// including clicks that navigate nowhere. A combat click with the debug key held completes
		/// the stage in place, refreshes the graph and enables cloud detection. Otherwise a combat
		/// click loads the Combat scene. A non-combat stage opens its target scene only when it has
		/// one and the debug key is not held.
		/// </summary>
		public void OnClickStage(SGButton btn)
		{
			var id = btn.GetComponent<Vertex>().Id;
			var data = stagesData.Get(id);

			stagesState.Location = data.Id;

			// debug only: avoid the loading penalty
			if (data.Combat == true)
			{				
				if (SGDebug.IsPressing)
				{
					stagesState.CompleteStage(data.Id);
					graphManager.UpdateGraph();
					// enable cloud detection
					var clouds = this.gameObject.GetComponentsInChildren<Cloud>(true);
					foreach (var c in clouds)
						c.EnableDetection();
				}
				else
					gameManager.NavigateTo(ScenesId.Combat);
			}
			else if (data.TargetScene != ScenesId.None && SGDebug.IsPressing == false)
				gameManager.NavigateTo(data.TargetScene);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// don't need listener on destroy
			graphManager.Stop();
		}

		/// <summary>
		/// Shows the stage's title term at the button's world position.
		/// </summary>
		public void OnEnterStage(SGButton btn)
		{
			var data = stagesData.Get(btn.GetComponent<Vertex>().Id);
			ui.DisplayTitle(data.TitleTerm, btn.transform.position);
		}

		public void OnExitStage(SGButton btn)
		{
			ui.HideTitle();
		}
	};
};
