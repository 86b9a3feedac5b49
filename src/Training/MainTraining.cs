/*
 * Runs the training scene. It maps each trainable stat to its TrainingManager, wires the lobby
 * buttons, and switches between the lobby, a running session and the result screen. A click on a
 * training button starts a session. The manager's start is deferred until the instruction popup
 * closes or a new-feature dialog completes; otherwise it is called at once. The static Running,
 * Current and UI values are read by other training code, such as MissionManager. Back first stops
 * a running session, then closes the top menu, and otherwise leaves for the town.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hero;
using Zenject;
using TorsaRen.UI;
using resources;
using AnimationSpine;
using Merc;

namespace Training
{
    public class MainTraining : MainBase
    {
        /// <summary>
        /// Running and Current describe the session in progress; stop resets Current to None.
        /// </summary>
        public static bool Running { get; private set; }
        public static TrainingUI UI { get; private set; }
        public static Hero.MainStats Current { get; private set; }

        [SerializeField] private TrainingResult result;
        /// <summary>
        /// Keyed by stat, so a button's Stats value selects its manager. Init fills it with five
        /// stats, and None has no entry.
        /// </summary>
        private Dictionary<Hero.MainStats, TrainingManager> managers;
        private ProgressManager progress;
        private TrainingState trainingState;
        private MoneySettings prices;
        private Tutorial tutorial;
        private SoulSkin heroSkin;
        private EquipmentState equipmentState;
        private Dialog dialog;
        private MercState mercState;
        private PopupInstruction instructions;

        [Inject]
        private void Init(
            TrainingMelee melee,
            TrainingRange range,
            TrainingDefense defense,
            TrainingAgility agility,
            TrainingMagic magic,
            Tutorial tutorial,
            EquipmentState equipmentState,
            MercState mercState,
            MoneySettings prices,
            [Inject(Id = "SkinHero")] SoulSkin heroSkin,
            ProgressManager progress,
            TrainingState trainingState,
            Dialog dialog,
            PopupInstruction instruction)
        {
            this.progress = progress;
            this.trainingState = trainingState;
            this.prices = prices;
            this.tutorial = tutorial;
            this.equipmentState = equipmentState;
            this.heroSkin = heroSkin;
            this.dialog = dialog;
            this.mercState = mercState;
            this.instructions = instruction;
            managers = new Dictionary<MainStats, TrainingManager>();
            managers.Add(MainStats.Melee, melee);
            managers.Add(MainStats.Range, range);
            managers.Add(MainStats.Defense, defense);
            managers.Add(MainStats.Agility, agility);
            managers.Add(MainStats.Magic, magic);
            // UI is stored statically here, before Start, because Start and other classes read
            // MainTraining.UI.
            UI = gameObject.GetComponentNamed<TrainingUI>("UI", true);
            UI.gameObject.SetActive(true);
            gameObject.GetComponentInChildren<ParalaxManager>(true).gameObject.SetActive(true);
        }

        protected override void Start()
        {
            TweenCamera(MainStats.None, 0);
            Music.FadeInside(0.4f);
            UI.StopTraining();
            // The scene opens in the lobby with progress reset, and every manager is stopped and
            // parented under this object.
            goBackToLobby();
            foreach (var manager in managers)
            {
                manager.Value.stop();
                manager.Value.transform.SetParent(transform);
            }
            UI.ButtonBack.Clicked += onClickBack;
            foreach (var item in UI.ButtonsTraining)
            {
                item.Clicked += start;
                item.ButtonBuy.Bought += onBuyTraining;
                // Unlock state is keyed by the stat's string form, the same key onBuyTraining
                // writes.
                item.Unlocked = trainingState.Unlocked[item.Stats.Str()];
            }
            updatePrices();
            MercHelper.CheckMercEnd(mercState, dialog);
        }

        private void goBackToLobby()
        {
            progress.Reset();
            UI.OpenLobby(false);
            UI.AvatarHero.SetInteraction(true, false);
        }

        private void onBuyTraining(ButtonBuy b)
        {
            ButtonTraining bT = b.GetComponentInParent<ButtonTraining>();
            bT.UnlockAnimation();
            // The unlock is saved to state first, and the button then reads it back from that
            // state.
            trainingState.Unlocked[bT.Stats.Str()] = true;
            bT.Unlocked = trainingState.Unlocked[bT.Stats.Str()];

            // Unlocking Defense also unlocks the basic shield equipment and shows it on the hero
            // skin.
            if (bT.Stats == MainStats.Defense)
            {
                EquipmentIds ids = new EquipmentIds("Shield", SetId.Basic);
                equipmentState.Unlock(ids.Full, false);
                heroSkin.SetAttachment("Shield", ids.Attachment);
            }

            // Prices are recomputed because the unlock price depends on how many trainings are
            // already unlocked.
            updatePrices();
        }


        private void onClickBack(SGButton b)
        {
            if (Running)
            {
                stop();
                tutorial.HidePointer();
                return;
            }
            if (UI.TopMenu.IsOpen)
            {
                // While an upgrade is in progress, Back does nothing and the top menu stays open.
                if (!TopMenu.Upgrading)
                {
                    TweenCamera(MainStats.None, 0.3f);
                    UI.TopMenu.Close();
                    tutorial.HidePointer();
                }
            }
            else
            {
                sceneManager.NavigateTo(ScenesId.Town, true, -1f, -1f);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // managers and UI are set only in Init, so a null here means this object attached no
            // handlers.
            if (managers == null) return;

            UI.ButtonBack.Clicked -= onClickBack;
            foreach (var item in UI.ButtonsTraining)
            {
                item.ButtonBuy.Bought -= onBuyTraining;
                item.Clicked -= start;
            }
            foreach (var manager in managers.Values)
            {
                // Every manager is detached because start may have attached any one of them to
                // Closed.
                instructions.Closed -= manager.start;
            }
            if (dialog != null)
            {
                dialog.Completed -= onDialogComplete;
            }
        }

        private void onDialogComplete()
        {
            // The handler removes itself, so a later dialog completion does not start the session
            // again.
            dialog.Completed -= onDialogComplete;
            managers[Current].start();
        }

        private void start(SGButton b)
        {
            Running = true;
            // The click may come from the training button itself or from a child of it, in which
            // case the parent button is searched.
            MainStats stats = (b is ButtonTraining) ? ((ButtonTraining)b).Stats : b.GetComponentInParent<ButtonTraining>().Stats;
            Current = stats;

            // When the instruction popup is shown, all managers are first removed from Closed so
            // that only the current one is attached.
            if (instructions.Check(stats))
            {
                foreach (var manager in managers.Values)
                {
                    instructions.Closed -= manager.start;
                }
                instructions.Closed += managers[Current].start;
            }
            else if (TutorialExtra.Instance.CheckNewTrainingFeature(Current))
            {
                dialog.Completed += onDialogComplete;
            }
            else
                managers[Current].start();

            UI.StartTraining();
            TweenCamera(stats, 0.6f);
            tutorial.HidePointer();
        }

        private void stop()
        {
            // Scores are uploaded for Current before it is reset to None at the end of this
            // method.
            SteamAPI.UploadTrainingScore(Current);
            GalaxyAPI.UploadTrainingScore(Current);
            SteamAPI.SubmitMedal();
            Running = false;
            TrainingManager t = managers[Current];
            t.stop();
            UI.StopTraining();
            TweenCamera(MainStats.None, 0.3f);
            // The result screen is shown only when the session achieved something; otherwise the
            // lobby reopens directly.
            if (t.HasAchievedSomething)
            {
                UI.OpenLobby(true);
                result.Begin(Current, t);
                UI.AvatarHero.SetInteraction(false, false);
            }
            else
                goBackToLobby();
            Current = MainStats.None;
        }

        public static void TweenCamera(MainStats type, float duration)
        {
            // MainStats.None gives the camera view used outside any session.
            Camera.main.Focus(TrainingData.CamSetup(type).Position, TrainingData.CamSetup(type).Size, duration, -1f, Ease.OutCirc);
        }

        private void updatePrices()
        {
            // At five unlocks there is no further price, and the check keeps the index below 5.
            // Example: with 2 unlocked, every buy button shows TrainingUnlock[2].
            if (trainingState.GetNbUnlocked() >= 5) return;

            foreach (var item in UI.ButtonsTraining)
            {
                item.ButtonBuy.Price = prices.TrainingUnlock[trainingState.GetNbUnlocked()];
            }
        }
        private void Update()
        {
            if (Tutorial.Running) UI.Npc.gameObject.SetActive(false);
            // The top menu shows only outside a session and the result screen, and during the
            // tutorial only in the upgrade-camp step.
            UI.TopMenu.gameObject.SetActive(!TrainingResult.Running && !Running && (!Tutorial.Running || Tutorial.IsInSteps(Tutorial.StepUpgradeCamp)));
            UI.ButtonBack.gameObject.SetActive(!TrainingResult.Running && (!Tutorial.Running || Tutorial.IsInSteps(Tutorial.StepTrainingBack, false)));
            if (Tutorial.IsInSteps(Tutorial.StepPauseTraining, false))
            {
                // In the pause-training tutorial step, the session pauses once Melee has gained 5
                // stats or Defense 12, and the tutorial then advances.
                if ((Current == MainStats.Melee && managers[Current].StatsGained >= 5) || (Current == MainStats.Defense && managers[Current].StatsGained >= 12))
                {
                    managers[Current].pauseForTuto();
                    tutorial.NextStep();
                }
            }
        }
    }
}
