/*
 * A town building that acts as a button leading to another scene. Awake creates one alert icon per
 * configured alert type, hooks hover and click on the SGButtonLite, places a title popup and gives
 * the building its own material copy. Clicking counts a visit, then starts the trainer dialog,
 * opens the endless popup when no scene is set, or navigates to the scene. UpdateState enables or
 * disables the building and shows each alert from an AlertTownState method found by name; Unlock
 * plays the unlock effects and raises the static IsUnlocking flag for two seconds.
 */
using DG.Tweening;
using resources;
using TorsaRen;
using TorsaRen.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Town
{
    [RequireComponent(typeof(SGButtonLite))]
    public class ButtonBuilding : SGBehaviour
    {
		[SerializeField]
		private ScenesId targetScene;

        [SerializeField]
        private NpcTownId[] npc;

		[SerializeField]
		private SpriteRenderer building;
        [SerializeField]
        private SpriteRenderer outline;

		[SerializeField]
		private GameObject titleSpot;

        [SerializeField]
        private Vector2 alertCenter;
        [SerializeField]
        private AlertId[] alertTypes;
        [SerializeField]
        private Vector2[] alertPos;
        [SerializeField]
        private AlertIcon alertPrefab;

		private SGButtonLite button;
        /// <summary>
        /// One icon per entry of alertTypes; Add throws if a type appears twice.
        /// </summary>
        private Dictionary<AlertId, AlertIcon> alerts;

        private PopupEndless popupEndless;
        private ScenesManager sceneManager;
        private AlertTownState alertTownState;
        private TitlePopup title;
        private Dialog dialog;

        [Inject]
        private void Init(PopupEndless popupEndless, ScenesManager sceneManager, Dialog dialog, AlertTownState alertTownState, TitlePopup title)
        {
            this.popupEndless = popupEndless;
            this.sceneManager = sceneManager;
            this.dialog = dialog;
            this.alertTownState = alertTownState;
            this.title = title;
        }

        /// <summary>
        /// Static, so shared by all buildings; set for two seconds after any Unlock and reset
        /// whenever a building is destroyed.
        /// </summary>
        static public bool IsUnlocking;

        public ScenesId TargetScene { get { return targetScene; } }

		protected override void Awake ()
		{
            base.Awake();
            button = GetComponent<SGButtonLite>();
            // A method group is assigned, so the property holds canInteract as a delegate rather
            // than a fixed bool.
            button.Interactable = canInteract;

            alerts = new Dictionary<AlertId, AlertIcon>();
            int i = 0;
            foreach (var type in alertTypes)
            {
                AlertIcon al = Instantiate(alertPrefab);
                alerts.Add(type, al);
                al.SetIcon(type, i);
                al.transform.SetParent(transform);
                // alertPos is read with the same counter, so it needs at least as many entries as
                // alertTypes; Quest icons ignore it and sit at (0, 0.8) though the counter still
                // advances.
                al.transform.localPosition = type == AlertId.Quest ? new Vector2(0f, 0.8f) : alertCenter + alertPos[i];
                i++;
            }


            button.Click += onClick;
            button.Enter += onEnter;
            button.Exit += onExit;

            title.Display.Set(transform, titleSpot.transform.localPosition, default(Vector3), -999.9f, true);
            // The title term is "Town/" plus the scene name, or "Town/Boat" when no scene is set.
            title.SetTerm("Town/" + (targetScene != ScenesId.None ? targetScene.Str() : "Boat"));

            //creates duplicate material to controle color without interferating with the other buildings
			building.material = new Material(building.material);

            outline.enabled = true;
            // The outline stays enabled but fully transparent, so hiding it is done by color.
            outline.color = SGColors.Alpha0;
		}

		private bool canInteract()
		{
            bool isTutaBlacksmith = targetScene == ScenesId.Blacksmith && Tutorial.IsInSteps(Tutorial.StepClickBlacksmith);
            bool isTutaMap = targetScene == ScenesId.Map && Tutorial.IsInSteps(Tutorial.StepClickMap);
            bool isTutaTraining = targetScene == ScenesId.Training && Tutorial.IsInSteps(Tutorial.StepClickTraining);
            // Outside the tutorial every building works once the UI is clear and unpaused; during
            // it only the blacksmith, map or training building works, and only in its matching
            // click step.
            return UISettings.UIClearAndUnpaused() && (!Tutorial.Running || isTutaBlacksmith || isTutaMap || isTutaTraining);
            
		}

		private void onClick(GameObject go)
		{
            TorsaRen.GameStats.Increase(targetScene.Str() + GameStatsId.Visited, 1f);
            // Training is redirected to a trainer dialog while the barman still has a line to say.
            if (targetScene == ScenesId.Training && DialogState.Instance.HasAnyLineToSay(NpcTownId.Barman))
                dialog.Begin(NpcId.Trainer.Str(), "TrainingLock");
            else if (targetScene == ScenesId.None)
                popupEndless.Pop();
            else
                sceneManager.NavigateTo(targetScene);
            // Calling onExit hides the title and outline after a click, as if the pointer had
            // left.
            onExit(go);
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            button.Click -= onClick;
            button.Enter -= onEnter;
            button.Exit -= onExit;
            // Clears the shared flag in case the two-second delayed call never fires before the
            // scene unloads.
            IsUnlocking = false;
        }

        private void onEnter(GameObject go)
        {
            title.Appear();
            UIAnimation.OutlineButtonOn(outline);
        }

		private void onExit(GameObject go)
		{
            title.Disappear();
            UIAnimation.OutlineButtonOff(outline);
        }

        public void Unlock()
        {
            IsUnlocking = true;
            DOVirtual.DelayedCall(2f, delegate () { IsUnlocking = false; });
            UpdateState(true);
            // Starts slightly shrunk and tweens to full size with an OutBack overshoot.
            transform.localScale = Vector3.one * 0.92f;
            transform.DOScale(1f, 1f).SetEase(Ease.OutBack);
            building.material.Flash(Color.white, 1f, 0f, 2f);
            Sfx.Play("UnlockMajor", 1f, 0.8f);
            Particles.Play(ParticleId.UnlockBuilding, transform.position);
        }

        public void UpdateState(bool unlocked)
		{
			// Disabling the component, the button and the title makes a locked building ignore
			// input and show no title.
			enabled = unlocked;
			button.enabled = unlocked;
            title.enabled = unlocked;
            foreach(var pair in alerts)
            {
                AlertIcon alert = pair.Value;
                alert.gameObject.SetActive(
                    unlocked && 
                    !Tutorial.Running && 
                    (bool)SGUtils.CallMethodNamed(alertTownState, targetScene.Str() + pair.Key)
                );
            }
		}
	}
}
