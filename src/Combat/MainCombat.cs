/*
 * Sets up the combat scene. Init shows the combat UI and passes it to the pet-catch manager. Start
 * creates a "Fighters" parent object and hands it to the combat manager together with the UI and
 * the loot. It then uses the current stage's environment to choose the ambient sound, the reverb
 * and the background. The fighters are attached to the ground layer, and one timing value drives
 * both the camera focus and the background scroll.
 */
using System;
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Combat
{
    public class MainCombat : MainBase
    {
        [SerializeField]
        private ParalaxManager[] backgrounds;
        [SerializeField]
        private CombatUI ui;
        [SerializeField]
        private CombatLoot loot;

        private CombatManager combatManager;
        private CombatSettings settings;
        private ActionView actionFx;

        [Inject]
        private void Init(CombatSettings settings, CombatManager combatManager, PetCatchManager petCatchManager, ActionDataHero actionDataHero, ActionView actionFx)
        {
            this.settings = settings;
            this.combatManager = combatManager;
            this.actionFx = actionFx;

            ui.gameObject.SetActive(true);
            petCatchManager.UI = ui;
            actionDataHero.UpdateValue();
        }

        protected override void Start()
        {
            var _fighters = new GameObject().AddComponent<SGBehaviour>();
            _fighters.name = "Fighters";
            _fighters.transform.SetParent(transform);

            combatManager.Set(_fighters.transform, ui, loot);

            var env = combatManager.CurrStageData.Environment;

            Ambient.Play(env);
            // The reverb comes from a per-environment table, so every environment needs an entry
            // there.
            Camera.main.GetComponent<AudioReverbFilter>().reverbPreset = Map.StageData.Reverberation[env];

            foreach (var paralax in backgrounds)
            {
                // The background prefab is found by matching its object name to the environment's
                // name. If no prefab matches, Background is not assigned here.
                if (paralax.name == env.Str())
                {
                    actionFx.Background = Instantiate(paralax);
                    actionFx.Background.transform.position = Vector3.zero;

                    if (actionFx.Background.Flip != null)
                    {
                        // The flip is applied to the instance made just above.
                        actionFx.Background.Flip.SetScaleX(combatManager.CurrStageData.FlipEnvironment ? -1 : 1);
                    }
                }
            }

            // The fighters scroll at the ground layer's moveRatio, so they stay pinned to the
            // ground during parallax.
            actionFx.Background.AddLayers(actionFx.Background.GetLayer("Ground").moveRatio, _fighters);

            // This sums a fixed 0.6 s with the spawn and start delays. For example, delays of 0.5,
            // 1 and 0.4 give 2.5 s.
            var timeToCamEnd = 0.6f + settings.SpawnDelay + settings.SpawnDuration + settings.CombatStartDelay;
            Camera.main.Focus(CameraSetup.Default, 5.4f, timeToCamEnd, UnityEngine.Random.Range(4f, 5f), Ease.InOutSine);

            actionFx.Background.ScrollAllToOrigin(Maths.RandDirection, timeToCamEnd, UIAnimation.EaseSmooth, null);
        }
    }
}
