/*
 * Tracks which enemy the hero is targeting, moves a selector marker onto it and shows that enemy's
 * selection highlight. start takes the enemy list and targets the first enemy. The target then
 * changes through clicks on enemy buttons, the switch key or SwitchTargetDead. stop clears
 * everything. Every real target change, and stop, raises OnSwitchTarget.
 */
using System;
using System.Collections.Generic;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;

namespace Combat
{
    public class TargetController : SGBehaviour
    {
        private TargetSelect targetSelect;

        private List<FighterEnemy> enemies;

        public event Action OnSwitchTarget;

        public FighterEnemy CurrTarget { get; set; }

        [Inject]
        private void Init(TargetSelect targetSelect)
        {
            this.targetSelect = targetSelect;
            // The selector starts hidden until a target is set.
            this.targetSelect.Hide(false);
            this.targetSelect.Display.Set(transform, Vector3.zero, Vector3.zero, -999.9f, true);
        }

        private void onClickEnemyHp(SGButton b)
        {
            if (!GlobalManager.GamePaused)
            {
                // Finds the enemy whose button was clicked. Clicks are ignored while the game is
                // paused.
                foreach (var enemy in enemies)
                {
                    if (b == enemy.UI.Button)
                    {
                        Sfx.Play("TargetSwitch");
                        setTarget(enemy);
                    }
                }
            }
        }

        public void Pause()
        {
            enabled = false;
        }

        public void Resume()
        {
            enabled = true;
        }

        private void setTarget(FighterEnemy enemy)
        {
            // Does nothing for an empty list, a null enemy or the enemy that is already targeted.
            // In those cases no event fires and no sound-related state changes.
            if (enemies.Count > 0 && enemy != null && CurrTarget != enemy)
            {
                CurrTarget = enemy;
                if (OnSwitchTarget != null)
                {
                    OnSwitchTarget();
                }
                targetSelect.Show();

                // Every highlight is cleared before the new target's is turned on, so at most one
                // enemy is shown as selected.
                foreach (var e in enemies)
                {
                    e.UI.Selection.SetActive(false);
                }            
                CurrTarget.UI.Selection.SetActive(true);
            }
        }

        public void start(List<FighterEnemy> _enemies)
        {
            // Keeps a reference to the caller's list, not a copy. Later changes to that list, and
            // the Clear in stop, affect both.
            enemies = _enemies;

            enabled = true;
            if (enemies.Count > 0)
            {
                setTarget(enemies[0]);
            }

            foreach (var enemy in enemies)
            {
                enemy.UI.Button.enabled = true;
                // Removing the handler before adding it means a repeated start does not stack
                // duplicate handlers.
                enemy.UI.Button.Clicked -= onClickEnemyHp;
                enemy.UI.Button.Clicked += onClickEnemyHp;
            }
        }

        public void stop()
        {
            targetSelect.Hide(false);
            enabled = false;
            // Listeners are notified after CurrTarget is cleared, so they see a null target.
            CurrTarget = null;
            if (OnSwitchTarget != null)
            {
                OnSwitchTarget();
            }

            if (enemies != null)
            {
                foreach (var enemy in enemies)
                {
                    enemy.UI.Selection.SetActive(false);
                    enemy.UI.Button.Clicked -= onClickEnemyHp;
                }
                enemies.Clear();
            }
        }

        public void SwitchTargetDead(FighterEnemy deadEnemy)
        {
            deadEnemy.UI.Selection.SetActive(false);
            deadEnemy.UI.Button.enabled = false;
            // Retargets to the first enemy in the list only when the dead enemy was the current
            // target.
            if (CurrTarget == deadEnemy && enemies.Count > 0)
            {
                setTarget(enemies[0]);
            }
        }

        private void switchToNext()
        {
            // Wraps around to the start. For example, with 3 enemies and the target at index 2,
            // the next index is 3, which is past the end, so it becomes 0. A null target gives
            // IndexOf -1, which leads to index 0.
            var indexTarget = enemies.IndexOf(CurrTarget) + 1;
            if (indexTarget > enemies.Count - 1)
            {
                indexTarget = 0;
            }

            setTarget(enemies[indexTarget]);
            Sfx.Play("TargetSwitch");
        }

        private void Update()
        {
            if (CurrTarget != null)
            {
                // Without an enemy list, a leftover target has its selector and highlight hidden
                // instead of being followed.
                if (enemies != null)
                {
                    targetSelect.transform.position = CurrTarget.transform.position;
                }
                else
                {
                    targetSelect.Hide(false);
                    CurrTarget.UI.Selection.SetActive(false);
                }
            }
            if (SGInput.GetDown("SwitchTarget"))
            {
                Sfx.Play("ButtonDown" + ButtonType.Base);
                switchToNext();
            }
        }
    }
}
