/*
 * Turns player input into hero actions during combat. Skill and item clicks or key presses go into
 * a queue, which ExecuteTurn takes from one entry per turn. Per-turn Counters hold the skill
 * cooldowns and advance through CountTurn, while real-time Timers refill the bow, block and dodge
 * charge buttons. Set must run first, because it builds the counters and timers and wires the
 * buttons that isQueueable and Update depend on. stop and start then halt and resume the cooldowns
 * between fights.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Hero;
using resources;
using TorsaRen;
using TorsaRen.UI;
using Training;
using UnityEngine;
using Zenject;
using AnimationSpine;

namespace Combat
{
    public class HeroController : SGBehaviour
    {
        /// <summary>
        /// Keyed by skill ActionId. Each value is a cooldown measured in turns, and CountTurn
        /// advances it.
        /// </summary>
        private readonly Dictionary<ActionId, Counter> counters = new Dictionary<ActionId, Counter>();
        /// <summary>
        /// Keyed by AtkBow, Block and Dodge only. Each value is a real-time timer that is shared
        /// with the matching charge button.
        /// </summary>
        private readonly Dictionary<ActionId, Timer> timers = new Dictionary<ActionId, Timer>();
        /// <summary>
        /// Player-requested actions in click order. tryQueue keeps at most one entry per id.
        /// </summary>
        private readonly List<ActionId> queue = new List<ActionId>();
        private HeroUI heroUI;
        /// <summary>
        /// Each flag stops its proc from firing on two turns in a row until ResetProcs clears it.
        /// </summary>
        private bool hasJustThrown, hasJustQuickAttack;

        private FighterHero hero;

        private Timer.Factory timerFactory;
        private HeroStats heroStats;
        private SkillState skillState;
        private SkillStats skillStats;
        private ItemState itemState;
        private XpHero xp;
        private TrainingState trainingState;

        [Inject]
        private void Init(FighterHero hero, SkillState skillState, SkillStats skillStats, XpHero xp, TrainingState trainingState, Timer.Factory timerFactory, HeroStats heroStats, ItemState itemState)
        {
            this.xp = xp;
            this.hero = hero;
            this.trainingState = trainingState;
            this.timerFactory = timerFactory;
            this.heroStats = heroStats;
            this.skillState = skillState;
            this.skillStats = skillStats;
            this.itemState = itemState;
        }

        /// <summary>
        /// Needs a non-empty queue. The ring roll happens only when WeaponSpecial is at the head,
        /// and on success it pushes that skill's cooldown counter.
        /// </summary>
        private void checkFreeSpecialRing()
        {
            if (queue[0] == ActionId.WeaponSpecial && hero.TryRing(RingEffect.FreeWeaponSpecialChance, RingStats.Instance.FreeWeaponSpecialChance))
            {
                counters[ActionId.WeaponSpecial].Push();
            }
        }

        /// <summary>
        /// Returns true when an action was done here, outside the normal turn order. A queued
        /// WeaponSpecial jumps the queue when the melee part is "Spear", and otherwise one queued
        /// bow shot is spent with a critic roll.
        /// </summary>
        public bool CheckTotalPriority()
        {
            if (hero.CanDoTurn)
            {
                // hero.Skin must be a SoulSkin, or the cast throws.
                if (((SoulSkin)hero.Skin).CurrMeleePart == "Spear" && queue.Contains(ActionId.WeaponSpecial))
                {
                    checkFreeSpecialRing();

                    queue.Remove(ActionId.WeaponSpecial);
                    doAction(ActionId.WeaponSpecial);
                    return true;
                }
                if (hero.AtkBowQueued > 0)
                {
                    tryCritic(ActionId.AtkBow, ActionId.AtkBowCritic);

                    hero.AtkBowQueued--;
                    return true;
                }
            }
            return false;
        }

        public void CountTurn()
        {
            foreach (var counter in counters.Values)
            {
                if (counter.Active)
                {
                    counter.Increase(1);
                }
            }
        }

        private void doAction(ActionId id)
        {
            // For skills, the ActionId's name must also be a SkillId name.
            if (ActionHelper.IsSkill(id))
            {
                var skillId = id.Str().ToEnum<SkillId>();
                GameStats.Increase(skillId + GameStatsId.SkillUsed.Str());

                SkillEvolution evo;
                // The ring's free Mega applies once per hero, to the first Thunder or Fireball.
                // Every other skill use rolls TrySuperMega at the skill's current level.
                if (RingStats.Instance.FirstSpellMega && !hero.FirstSpellMegaUsed && (skillId == SkillId.Thunder || skillId == SkillId.Fireball))
                {
                    evo = SkillEvolution.Mega;
                    hero.FirstSpellMegaUsed = true;
                    hero.TextDisplayer.Ring(hero.AbovePos, RingEffect.FirstSpellMega);
                }
                else
                {
                    evo = skillStats.TrySuperMega(skillId, skillState.Get(skillId).Level);
                }

                if (evo != SkillEvolution.Normal)
                {
                    // The evolution name is appended to the action name. For example, Fireball
                    // with Mega becomes the ActionId named FireballMega, which must exist.
                    id = (id.Str() + evo.Str()).ToEnum<ActionId>();
                    hero.TextDisplayer.SuperMega(hero.AbovePos, skillId, evo);
                }
            }

            hero.ActionManager.Do(id);

            // Only the actions that own a timer restart it here. Renamed evolution ids never match
            // a timer key.
            if (timers.ContainsKey(id))
            {
                timers[id].start();
            }
        }

        public void ResetProcs()
        {
            hasJustQuickAttack = false;
            hasJustThrown = false;
        }

        /// <summary>
        /// Tries the options in a fixed order: a quick-attack proc, then the queue, then a throw
        /// proc, and otherwise a plain melee attack with a critic roll. CountAsTurn is cleared for
        /// the procs, for potions and for the spells listed below.
        /// </summary>
        public TurnInfo ExecuteTurn()
        {
            var turnInfo = new TurnInfo(true, false);
            hero.TryEnraged();

            // A queued Flute blocks the quick-attack proc.
            if (!queue.Contains(ActionId.Flute) && !hasJustQuickAttack && hero.TryAbility(SkillId.QuickAttackChance))
            {
                hasJustQuickAttack = true;

                turnInfo.CountAsTurn = false;

                doAction(ActionId.AtkMeleeQuick);
            }
            else if (queue.Count > 0)
            {
                checkFreeSpecialRing();

                if (queue[0].IsType(SkillId.Fireball, SkillId.Thunder, SkillId.Poison)
                    || (hero.CurrMeleePart == "Staff" && queue[0].IsType(default(SkillId))))
                {
                    turnInfo.CountAsTurn = false;
                }

                // A Flute anywhere in the queue is played before the head entry, and the head
                // stays queued for a later turn.
                if (!queue.Contains(ActionId.Flute))
                {
                    if (queue[0].IsPotion())
                    {
                        turnInfo.CountAsTurn = false;
                    }

                    doAction(queue[0]);
                    // The head is removed only after doAction. doAction uses only its argument, so
                    // the order matters only for what the queue holds at that moment.
                    queue.RemoveAt(0);
                }
                else
                {
                    queue.Remove(ActionId.Flute);
                    doAction(ActionId.Flute);

                    hero.FluteController.PlayStart();
                }
            }
            else if (!hasJustThrown && hero.TryThrow())
            {
                hasJustThrown = true;

                doAction(ActionId.AtkThrow);
                turnInfo.CountAsTurn = false;
            }
            else
            {
                // A coin flip picks between the two melee variants. Both share the same critic
                // action.
                tryCritic(Maths.FlipCoin ? ActionId.AtkMelee : ActionId.AtkMeleeAlt, ActionId.AtkMeleeCritic);
            }

            return turnInfo;
        }

        public void IncreaseActionCharge()
        {
            // Each button adds one charge, capped at its own maximum.
            heroUI.BtnBlock.IncreaseStack(1);
            heroUI.BtnDodge.IncreaseStack(1);
            heroUI.BtnAtkBow.IncreaseStack(1);
        }

        private bool isQueueable(ActionId id)
        {
            var isItem = id.Str().IsItem();
            // Items count as unlocked when at least one is owned, and skills when their button
            // shows them unlocked. Skill ids must already be in BtnActionsById and in counters,
            // both filled by Set.
            var unlocked = isItem ? itemState.Get(id.Str().ToEnum<ItemId>()) > 0 : heroUI.BtnActionsById[id.Str().ToEnum<SkillId>()].SkillDisplayer.Unlocked;
            var cdComplete = isItem || counters[id].IsComplete;
            // Nothing can be queued while the flute plays, and an id already in the queue cannot
            // be added again.
            return !hero.State.PlayingFlute && unlocked && !queue.Contains(id) && cdComplete;
        }

        private Counter newCounter(int duration, bool applyGlobalCDMod = true)
        {
            if (applyGlobalCDMod)
            {
                duration = Mathf.RoundToInt(duration);
            }
            return new Counter().Set(duration, 1);
        }

        private Timer newTimer(float duration, bool applyGlobalCDMod = true)
        {
            if (applyGlobalCDMod)
            {
                duration *= 1;
            }

            // Each timer is bound to this transform and starts at once. The charge buttons stop it
            // again while their stacks are full.
            var timer = timerFactory.Create();
            timer.Set(transform, duration);
            timer.start();
            return timer;
        }

        private void onClickAction(SGButton b)
        {
            var button = (ButtonAction)b;
            button.ApplyFXExit();
            // Hides the first-use alert as soon as the button is tried, whether or not the action
            // gets queued.
            button.Alert.gameObject.SetActive(false);
            // ActionTry receives the queueing result, so a rejected click still plays an
            // animation.
            UIAnimation.ActionTry(tryQueue(button.ActionId), b);
        }

        private void onClickItem(SGButton b)
        {
            var button = (ButtonItem)b;
            button.ApplyFXExit();
            UIAnimation.ActionTry(tryQueue(button.ActionId), b);
        }

        protected override void OnDestroy()
        {
            xp.LevelUp -= onLevelUp;
            // These guards cover a controller that is destroyed before Set ran.
            if (heroUI != null && heroUI.BtnActions != null)
            {
                foreach (var button in heroUI.BtnActions)
                {
                    button.Clicked -= onClickAction;
                }
                foreach (var button in heroUI.BtnItems)
                {
                    button.Clicked -= onClickItem;
                }
            }
        }

        private void onLevelUp()
        {
            foreach (var button in heroUI.BtnActions)
            {
                // Re-checks every skill button's unlock state after a level-up.
                button.SkillDisplayer.UpdateState(hero.Hero.State.IsUnlocked(button.SkillId, trainingState));
            }
        }

        public void Pause()
        {
            enabled = false;
        }

        public void ResetOneSoulcerySkill()
        {
            List<ActionId> toReset = new List<ActionId> { ActionId.WeaponSpecial, ActionId.Fireball };
            // Thunder can be picked only when its button is unlocked. The pick is random among two
            // or three skills.
            if (heroUI.BtnActionsById[SkillId.Thunder].SkillDisplayer.Unlocked)
            {
                toReset.Add(ActionId.Thunder);
            }
            counters[toReset.GetRandom()].Push();
        }

        public void ResetOneBowCharge()
        {
        }

        public void Resume()
        {
            enabled = true;
        }

        public void Set(HeroUI heroUI)
        {
            this.heroUI = heroUI;

            // The three timers and eight counters must exist before the buttons below are bound to
            // them.
            timers[ActionId.AtkBow] = newTimer(skillStats.RangeCooldown());
            timers[ActionId.Block] = newTimer(heroStats.BlockCooldown());
            timers[ActionId.Dodge] = newTimer(heroStats.DodgeCooldown());

            counters[ActionId.Bash] = newCounter(skillStats.BashCooldown());
            counters[ActionId.WeaponSpecial] = newCounter(skillStats.WeaponSpecialCooldown());
            counters[ActionId.Poison] = newCounter(skillStats.PoisonCooldown());
            counters[ActionId.Omnisoul] = newCounter(skillStats.OmnisoulCooldown());
            counters[ActionId.Fireball] = newCounter(skillStats.FireballCooldown());
            counters[ActionId.Thunder] = newCounter(skillStats.ThunderCooldown());
            counters[ActionId.Shield] = newCounter(skillStats.ShieldCooldown());
            counters[ActionId.Heal] = newCounter(skillStats.HealCooldown());

            heroUI.BtnAtkBow.Set(timers[ActionId.AtkBow], skillStats.RangeStack(), trainingState.IsUnlocked(MainStats.Range));
            heroUI.BtnDodge.Set(timers[ActionId.Dodge], skillStats.DodgeStack(), trainingState.IsUnlocked(MainStats.Agility));
            heroUI.BtnBlock.Set(timers[ActionId.Block], skillStats.BlockStack(), trainingState.IsUnlocked(MainStats.Defense));

            heroUI.UpdateView();

            var i = 0;
            // ActiveSkills are matched to BtnActions by position, so there must be at least as
            // many buttons as active skills. Each skill name must also be an ActionId key in
            // counters. A second Set on the same HeroUI throws on the duplicate BtnActionsById
            // key.
            foreach (var skillId in SkillData.ActiveSkills)
            {
                var button = heroUI.BtnActions[i];
                heroUI.BtnActionsById.Add(skillId, button);

                var count = counters[skillId.Str().ToEnum<ActionId>()];

                button.Set(skillId, count);

                var unlocked = hero.Hero.State.IsUnlocked(skillId, trainingState);

                // The alert shows only for an unlocked skill whose use count is still zero.
                button.Alert.gameObject.SetActive((unlocked) && (GameStats.Get(skillId + GameStatsId.SkillUsed.Str()) == 0));
                button.SkillDisplayer.UpdateState(unlocked);

                button.Clicked += onClickAction;

                i++;
            }

            foreach (var button in heroUI.BtnItems)
            {
                button.Clicked += onClickItem;
            }

            xp.LevelUp += onLevelUp;
        }

        /// <summary>
        /// Freezes every cooldown and disables Update, so no input is read.
        /// </summary>
        public void stop()
        {
            enabled = false;

            foreach (var counter in counters.Values)
            {
                counter.Stop();
            }

            foreach (var timer in timers.Values)
            {
                timer.Stop();
            }
        }

        public void start()
        {
            enabled = true;

            // Only the counters are restarted and pushed here. The timers restart through doAction
            // or through the charge buttons.
            foreach (var counter in counters.Values)
            {
                counter.Start();
                counter.Push();
            }
        }

        private void tryCritic(ActionId normal, ActionId critic)
        {
            if (hero.TryCritic())
            {
                GameStats.Increase(GameStatsId.TotalCritic);
                hero.PromptSuperCritical();
                hero.ActionManager.Do(critic);
            }
            else
            {
                hero.ActionManager.Do(normal);
            }
        }

        private bool tryQueue(ActionId id)
        {
            if (isQueueable(id))
            {
                queue.Add(id);                
                if (!id.Str().IsItem())
                {
                    // The skill's cooldown counter starts when the action is queued, not when it
                    // runs. Items have no counter.
                    counters[id].Start();
                }
                return true;
            }
            return false;
        }

        private void Update()
        {
            foreach (var timer in timers.Values)
            {
                // Set before the pause check, so the timers stay blocked even on frames that
                // return early.
                timer.BlockCounter = hero.State.PlayingFlute || !UISettings.UIClearAndUnpaused();
            }

            if (GlobalManager.GamePaused || Dialog.Running)
            {
                return;
            }

            foreach (var button in heroUI.BtnActions)
            {
                // The Clickable and Overable checks are reassigned every frame, and they re-run
                // isQueueable on each call.
                button.Overable = button.Clickable = () => isQueueable(button.ActionId);
            }

            foreach (var button in heroUI.BtnItems)
            {
                button.Overable = button.Clickable = () => isQueueable(button.ActionId);
            }

            if (!Prompt.Running && !hero.State.Dead)
            {
                foreach (var button in heroUI.BtnActions)
                {
                    if (SGInput.GetDown(button.name))
                    {
                        onClickAction(button);
                    }
                }
                foreach (var button in heroUI.BtnItems)
                {
                    if (SGInput.GetDown(button.name))
                    {
                        onClickItem(button);
                    }
                }

                if (SGInput.GetDown("AtkBow"))
                {
                    hero.AddAtkBowInQueue();
                }

                // Block is held and dodge is tapped. When the block key is up or no block charge
                // is left, BlockOut runs every frame. A press with no charges plays the denied
                // animation.
                if (UISettings.UIClearAndUnpaused() && hero.CanDoRealtime)
                {
                    if (SGInput.GetDown("Block") && heroUI.BtnBlock.CannotUse)
                    {
                        UIAnimation.ActionDenied(heroUI.BtnBlock);
                    }
                    if (SGInput.GetDown("Dodge") && heroUI.BtnDodge.CannotUse)
                    {
                        UIAnimation.ActionDenied(heroUI.BtnDodge);
                    }

                    if (SGInput.GetHold("Block") && heroUI.BtnBlock.CanUse)
                    {
                        hero.BlockIn();
                    }
                    else
                    {
                        hero.BlockOut();
                    }
                    
                    if (SGInput.GetDown("Dodge") && heroUI.BtnDodge.CanUse && !hero.State.Dodging)
                    {
                        hero.Dodge();
                    }
                }
            }

            // This debug shortcut refills all cooldowns and timers and gives one of each potion.
            // It runs even while a prompt is open or the hero is dead.
            if (SGDebug.IsPressing && Input.GetKeyDown(KeyCode.N))
            {
                foreach (var counter in counters.Values)
                {
                    counter.Start();
                    counter.Push();
                }
                foreach (var timer in timers.Values)
                {
                    timer.Push();
                }
                itemState.Acquire(ItemId.Potion1);
                itemState.Acquire(ItemId.Potion2);
                itemState.Acquire(ItemId.Potion3);
            }
        }
    }
}
