/*
 * Sets up the town scene on start. It marks the location, starts music and ambience, and unlocks
 * buildings whose condition is met: either owning a pet or reaching the building's step in
 * completed combats. It then plays the tutorial shipwreck intro or the usual camera and parallax
 * scroll, and may start the Soph or mercenary dialogs. Next it swaps the boat for its broken
 * version based on the endless unlock, saves, and passes each building's unlocked flag to its
 * button. Each building unlock reaches onBuildingUnlocked, which plays the matching building's
 * animation after a delay.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TorsaRen;
using Combat;
using DarkTonic.MasterAudio;
using Zenject;

namespace Town
{
/// <summary>
/// Handle the listeners on buildings and setup particles and paralax.
/// </summary>
public class MainTown : MainBase
{
                                private Dialog dialog;
	private ButtonBuilding[] buildings;
	private TorsaRen.UI.SGUIElement mainTitle;
	private ParalaxManager paralax;

	private TownState townState;

        private ScreenWhite screenWhite;
        private Map.StagesState stagesState;
        private Pet.PetState petState;
        private Museum.MuseumCompletion museumCompletion;

	[Inject]
	private void Init(Dialog dialog, ScreenWhite screenWhite, Tutorial tutorial, TownState townState, Map.StagesState stagesState, Pet.PetState petState, Merc.MercState mercState, Museum.MuseumCompletion museumCompletion, PopupEndless popupEndless)
	{
		this.dialog = dialog;

                this.townState = townState;

			this.screenWhite = screenWhite;
                        this.stagesState = stagesState;
                        this.petState = petState;
                        this.mercState = mercState;
                        this.museumCompletion = museumCompletion;
                        this.popupEndless = popupEndless;
    }

        [SerializeField] private GameObject boat;
        [SerializeField] private GameObject boatBroken;
        [SerializeField] private SpriteRenderer boatBrokenSprite;
        [SerializeField] private ParticleSystem particlesShipWreck;

        private PopupEndless popupEndless;
        private Merc.MercState mercState;

        protected override void Start ()
        {
                stagesState.Location = "Town";

                Music.Play("Town");
		Ambient.Play(AmbientId.Town);

		MasterAudio.FadePlaylistToVolume("PlaylistController1", 1f, 2f);
                SteamAPI.SubmitAllAchievements();

                paralax = gameObject.GetComponentInChildren<ParalaxManager>();
		buildings = gameObject.GetComponentsInChildren<ButtonBuilding>(true);

		// Subscribe to world for the new building opened animations 
		townState.BuildingUnlocked += onBuildingUnlocked;

		// Unlocked If we own a pet
                if(petState.OwnAPet && !townState.Get(ScenesId.PetsGarden))
                {
                        townState.Unlock(ScenesId.PetsGarden);
                }

                // Each entry maps a scene to the completed-combat count that opens it; for
                // example, a value of 3 unlocks once TotalCombatCompleted reaches 3. Scenes
                // already unlocked are skipped.
                foreach(KeyValuePair<ScenesId, int> kvp in TownData.BuildingUnlockStep)
                {
                        if(!townState.Get(kvp.Key) && stagesState.TotalCombatCompleted >= kvp.Value)
                                townState.Unlock(kvp.Key);
                }
		
		// Check dialog
		DialogState.Instance.CheckNewInTown(stagesState.TotalCombatCompleted, museumCompletion.OveralAverage);

                // The shipwreck intro plays only while the tutorial runs and the white screen is
                // active. The delayed particle call carries the id TutorialTweenDelayed.
                if(Tutorial.Running && screenWhite.isActiveAndEnabled)
                {
                        var s = DOVirtual.DelayedCall(0.25f, particlesShipWreck.Play, false);
                        s.SetId("TutorialTweenDelayed");

                        // From() starts the sprite at -20 degrees and rotates it back to its
                        // current angle.
                        boatBrokenSprite.transform.DORotate(new Vector3(0f, 0f, -20f), 1.3f).SetDelay(0.2f).SetEase(UIAnimation.EaseStrong).From();
                        boatBrokenSprite.transform.DOShakePosition(1f, new Vector3(0.25f, 0.25f, 0f));
                        screenWhite.Fill(1f, 0f, 0.2f, Ease.OutQuad);

                }
                else
                {
                        Camera.main.Focus(CameraSetup.Default, 5.4f, 5f, 5.1f, Ease.InOutQuad);
                        paralax.ScrollAllToOrigin(Vector2.down, 5f, Ease.OutSine);
                }

		escapeMenu.BtnEscapeMenu.Enable();

		// Check for Soph dialog
		if(GameStatsHelper.HasKilled(NpcId.Soph) && !DialogState.Instance.HasAnyLineToSay(NpcTownId.Barman) && !townState.State["None"])
		{
			// Unlocking ScenesId.None here is what the endless check below reads through
			// townState.Get, so the repaired boat shows in this same Start.
			townState.Unlock(ScenesId.None);
			dialog.Begin(NpcId.Soph.Str(), "EndlessIntro", 1.9f);
		}
		
		Merc.MercHelper.CheckMercEnd(mercState, dialog);

		// Endless test
		bool endlessUnlock = townState.Get(ScenesId.None);
		boat.gameObject.SetActive(endlessUnlock);
		boatBroken.gameObject.SetActive(!endlessUnlock);

                // The endless popup waits while a dialog is running. Clearing IsEndless first
                // means it pops again only after the flag is set anew.
                if(!Dialog.Running && endlessUnlock && CombatManager.IsEndless)
                {
                        CombatManager.IsEndless = false;
                        popupEndless.Pop();
                }

		// Need to save here to avoid replaying this on game interruption
		saveManager.Save();

		// Runs after all unlocks above, so each building button shows the current state.
		foreach (var b in buildings)
		{
			b.UpdateState(townState.Get(b.TargetScene));
		}
	}

	/// <summary>
	/// Unlock the matching building after a short delay.
	/// </summary>
	private void onBuildingUnlocked(ScenesId id)
	{
		foreach (var b in buildings)
		{
			if(b.TargetScene == id)
			{
                                // Tutorial unlocks wait 0.1 s and others 0.5 s.
                                DOVirtual.DelayedCall(Tutorial.Running ? 0.1f : 0.5f, b.Unlock);
			}
		}
	}

	protected override void OnDestroy()
	{
		if(townState != null)
			townState.BuildingUnlocked -= onBuildingUnlocked;
	}
}
}
