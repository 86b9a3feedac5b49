/*
 * Plays the sound, particle, flash, shake, camera and slow-motion feedback for combat actions, and
 * launches their projectiles. Init runs through Zenject injection: it loads one prefab per action
 * id from Resources and keeps a single inactive instance of each under this object. OnActionShoot
 * reuses that instance as the projectile, so firing the same action again resets the earlier shot.
 * The OnAction methods follow an action through its stages (init, cast, shoot, hit), reading the
 * current action from the fighter's ActionManager and its effect data from ActionViewData.
 * Background must be assigned before DecisiveDeath or any hit or cast effect runs, because all of
 * them shake it.
 */
using UnityEngine;
using System.Collections.Generic;
using TorsaRen;
using DG.Tweening;
using System;
using Zenject;

namespace Combat
{
    public class ActionView : SGBehaviour
    {
        /// <summary>
        /// Holds one live instance for each action id that had a prefab under Combat/Actions. Ids
        /// with no resource get no key, so indexing them throws KeyNotFoundException.
        /// </summary>
        Dictionary<ActionId, SGBehaviour> actionPrefab;
        /// <summary>
        /// OnActionShoot looks an action up here and uses the mapped id's instance, falling back to
        /// the action's own id when there is no entry. For example, PoisonSuper and PoisonMega both
        /// fire the AtkBowPoison object.
        /// </summary>
        Dictionary<ActionId, ActionId> sharedPrefab = new Dictionary<ActionId, ActionId> // These actions share the same fx
        {
            { ActionId.AtkBowCriticTriple, ActionId.AtkBowCritic },
            { ActionId.AtkThrowConfusion, ActionId.AtkThrow },
            { ActionId.Poison, ActionId.AtkBowPoison },
            { ActionId.PoisonSuper, ActionId.AtkBowPoison },
            { ActionId.PoisonMega, ActionId.AtkBowPoison }
        };

        CombatSettings combatSettings;
        ActionViewData dataView;
        public ParalaxManager Background { get; set; }
        ScreenWhite flashScreen;

        [Inject]
        void Init(CombatSettings combatSettings, ActionViewData dataView, ScreenWhite flashScreen)
        {
            this.combatSettings = combatSettings;
            this.dataView = dataView;
            this.flashScreen = flashScreen;
            
            actionPrefab = new Dictionary<ActionId, SGBehaviour>();
            foreach(ActionId id in Enum.GetValues(typeof(ActionId)))
            {
                string idStr = SGExtObject.Str(id);
                SGBehaviour prefab = Resources.Load<SGBehaviour>("Combat/Actions/" + idStr);
                if(prefab != null)
                {
                    // The copy is parented here and disabled until OnActionShoot activates it, so
                    // the scene keeps one reusable object per action.
                    actionPrefab[id] = Instantiate(prefab) as SGBehaviour;
                    actionPrefab[id].transform.SetParent(transform);
                    actionPrefab[id].gameObject.SetActive(false);
                }
            }
        }

        public void Block(Fighter fighter)
        {
            Sfx.Play("Block1");
            Sfx.Play("Block2");
            // Sparks appear 0.35 units below the front impact spot at 0.55 scale.
            Particles.Play(ParticleId.SparksHit, fighter.transform.position + combatSettings.ImpactSpot(Direction.Front) + new Vector3(0f, -0.35f)).SetScale(0.55f);
        }

        public void Counter(SGAnimation anim)
        {
            // Zooms from size 5 to 4.85 and shifts the camera to x -0.8, then eases back over
            // another 0.25 seconds.
            FocusCamera(-0.8f, 4.85f, 0.25f);
            Particles.Play(ParticleId.Counter, anim.transform.position + Vector3.up * 1.5f);
            Sfx.Play("Counter");
            anim.PulseAllSlot(Color.white, 0.9f, 0.25f);
            SGTime.SlowMotion(0.04f, 0.75f, 0.1f, 0.6f, Ease.OutExpo, Ease.InExpo);
        }

        public void CriticLoad(SGAnimation anim, params string[] slotNameToShine)
        {
            Sfx.Play("CriticLoad");
            Particles.Play(ParticleId.LoadWhite, anim.BonePointPos, 0f, "particles1", anim.transform.parent != null);
            anim.PulseManySlots(Color.white, 1f, 0.5f, Ease.InQuad, null, slotNameToShine);
        }

        public void DecisiveDeath(bool decisiveOnEnemy = true)
        {
            // Shake directions are chosen at random through RandSign on both axes.
            Background.Shake(Maths.RandSign, 0.4f * Maths.RandSign, 0.4f, 60, 1f, true);
            // decisiveOnEnemy selects the stronger variant: slow-motion argument 1 instead of
            // 0.58, and a 0.5-second flash instead of 0.28.
            SGTime.SlowMotion(0f, decisiveOnEnemy ? 1f : 0.58f, 0.1f, 0.35f, Ease.OutCubic, Ease.InCubic);
            this.flashScreen.Flash(Color.white, decisiveOnEnemy ? 0.5f : 0.28f, false);
        }

        void displayHitFx(HitPower hitPower, Fighter target = null, bool hitSuccess = true)
        {
            // HitFX is indexed by the HitPower enum's integer value, so it needs one entry per
            // HitPower, in enum order.
            HitFXData hitFx = this.combatSettings.Actions.HitFX[(int)hitPower];
            flashScreen.Flash(hitFx.screenColorFlash.color, hitFx.screenColorFlash.duration, false);

            ScreenShakeData paralax = hitFx.backgroundParalax;
            this.Background.Shake(paralax.value * Maths.RandSign, paralax.value * Maths.RandSign, paralax.duration, paralax.vibrato, paralax.elasticity, false);

            ScreenShakeData shake = hitFx.cameraRotation;
            // Scaling by 45 means a value of 1 rotates the camera up to ±45 degrees, with the sign
            // chosen at random.
            CameraShake.Rotation(shake.value * 45f * Maths.RandSign, shake.duration, shake.vibrato, shake.elasticity);

            // Cast effects pass no target, so they get only the screen-wide effects. Missed hits
            // skip the target pulse.
            if (target != null && hitSuccess)
            {
                FlashColorDataStru flash = hitFx.targetColorFlash;
                target.Anim.PulseAllSlot(flash.color, flash.color.a, flash.duration);
            }
        }

        public void FocusCamera(float xOffset, float orthoSize, float duration)
        {
            // Running camera tweens are killed first, and transform tweens are completed so the
            // position is settled before the new move starts.
            DOTween.Kill(Camera.main);
            DOTween.Kill(Camera.main.transform, true);
            Camera.main.orthographicSize = 5f;
            // With a two-loop yoyo, the size goes out to orthoSize and back to 5, which takes
            // twice the duration in total.
            Camera.main.DOOrthoSize(orthoSize, duration).SetEase(Ease.OutQuart).SetLoops(2, LoopType.Yoyo);
            Camera.main.transform.DOMove(new Vector3(xOffset, 0f, -10f), duration).SetEase(Ease.OutBack).SetLoops(2, LoopType.Yoyo);
        }

        public void OnActionCast(Fighter fighter)
        {
            // The action id comes from the fighter's current action, so this must run while that
            // action is still current.
            ActionFxDataStru fx = this.dataView.Get(fighter.ActionManager.CurrId);

            Particles.Play(fx.particleHappen, fighter.CorePos);
            Sfx.Play(fx.sfxHappen);

            displayHitFx(fx.hitPower);
        }

        public void OnActionHit(Fighter attacker, Fighter target, bool hitSuccess, bool dodgeSuccess)
        {
            ActionId id = attacker.ActionManager.CurrId;
            ActionDataStru actionData = attacker.ActionManager.CurrData;
            ActionFxDataStru actionFx = dataView.Get(id);
            bool melee = actionData.Reach == Reach.Melee;

            if (hitSuccess)
            {
                // Shield feedback plays on any successful hit, whether or not impact effects are
                // shown below.
                if (target.Status.Manager.Has(StatusId.Shield))
                {
                    target.Status.Manager.PlayInitGfx(StatusId.Shield);
                    Sfx.Play(Sfx.Combat.Status[StatusId.Shield]);
                }
            }

            if (melee) // Melee attack animation bypasses order system, so it has to be reset manually
            {
                attacker.SetSortingOrder(target.Anim.SortOrder + 1);
            }

            if (hitSuccess || actionFx.alwaysShowImpact)
            {
                // A super critical always uses the strongest tier, P5, in place of the action's
                // configured power.
                HitPower hitPower = attacker.ActionManager.SuperCritical ? HitPower.P5 : actionFx.hitPower;
                displayHitFx(hitPower, target, hitSuccess);

                Vector2 posImpact = (Vector2)(target.transform.position + combatSettings.ImpactSpot(actionData.Direction));

                // Scale grows with the enum's integer value. A value of 3 gives 1 + 3 / 1.5 = 3.
                Particles.Play(ParticleId.Hit2, posImpact).SetScale(1f + (int)hitPower / 1.5f);
                foreach (ParticleId particle in dataView.GetRaceParticles(target.Race))
                {
                    Particles.Play(particle, posImpact);
                }
                // posImpact is reused: melee effects land on the target's position, and ranged
                // ones land where the projectile was aimed.
                posImpact = melee ? target.transform.position : attacker.ActionManager.ProjDestination;
                Particles.Play(actionFx.particleHappen, posImpact);

                if (attacker is FighterHero && attacker.ActionManager.CurrData.Reach == Reach.Melee)
                {
                    FighterHero heroAttacker = attacker as FighterHero;
                    // Only hero melee attacks with a positive magic ratio add the blue nova. Its
                    // size and sound argument both scale by 3.5 times the ratio.
                    float magicRatio = heroAttacker.Hero.SkillStats.MagicMeleeRatio();
                    if (magicRatio > 0f)
                    {
                        Particles.Play(ParticleId.ExplosionBlueNova, posImpact).SetScale(magicRatio * 3.5f);
                        Sfx.Play("FireballHit", magicRatio * 3.5f);
                    }
                }

                if (attacker.ActionManager.CurrData.Reach == Reach.Melee)
                {
                    Sfx.Play("Melee" + attacker.MeleeAtkSfx);
                }
                Sfx.Play(actionFx.sfxHappen);
            }
        }

        public void OnActionInit(ActionId id, Fighter fighter, ActionDataStru actionData)
        {
            ActionFxDataStru fx = dataView.Get(id);
            // Charge effect
            if (ActionHelper.IsType(id, Hero.SkillId.Fireball, Hero.SkillId.Thunder))
            {
                int evolution = (int)ActionHelper.GetEvolution(id);
                Sfx.Play(fx.sfxInit, 0.6f + evolution / 3f, 2f - evolution / 2f);
                Particles.Play(fx.particleInit, fighter.Anim.BonePointPos).SetScale(0.35f + evolution / 1.5f);
            }
            else
            {
                Sfx.Play(fx.sfxInit);
                Particles.Play(fx.particleInit, fighter.Anim.BonePointPos);
            }
            if (actionData.Reach == Reach.Melee)
            {
                // An empty melee part falls back to a generic swing sound.
                if(fighter.CurrMeleePart != string.Empty)
                {
                    // Critical melee variants are recognised by their name starting with the
                    // AtkMeleeCritic name.
                    if(SGExtObject.Str(id).StartsWith(SGExtObject.Str(ActionId.AtkMeleeCritic)))
                    {
                        Sfx.Play(Sfx.Combat.WeaponInitCritic[fighter.CurrMeleePart]);
                    }
                    else
                    {
                        Sfx.Play(Sfx.Combat.WeaponInit[fighter.CurrMeleePart]);
                    }
                }
                else
                {
                    Sfx.Play("SwingShort");
                }
            }
            if (actionData.Status != null)
            {
                foreach (Status status in actionData.Status)
                {
                    // Only statuses with a guaranteed chance (100 or more) get load feedback.
                    // Poison, Burn and Confused add particles, and only Poison and Burn tint the
                    // weapon slot.
                    if (status.Chance >= 100f)
                    {
                        Sfx.Play(Sfx.Combat.StatusLoad[status.Id]);
                        if (status.Id == StatusId.Poison)
                        {
                            Particles.Play(ParticleId.LoadPoison, fighter.Anim.BonePointPos, 0f, "particles1", fighter.Anim.transform.parent != null);
                            fighter.Anim.PulseManySlots(combatSettings.Actions.PoisonColor, 1f, 0.5f, Ease.InQuad, null, "Weapon");
                        }
                        else if (status.Id == StatusId.Burn)
                        {
                            Particles.Play(ParticleId.LoadBurn, fighter.Anim.BonePointPos, 0f, "particles1", fighter.Anim.transform.parent != null);
                            fighter.Anim.PulseManySlots(combatSettings.Actions.BurnColor, 1f, 0.5f, Ease.InQuad, null, "Weapon");
                        }
                        else if (status.Id == StatusId.Confused)
                        {
                            Particles.Play(ParticleId.LoadConfusion, fighter.Anim.BonePointPos, 0f, "particles1", fighter.Anim.transform.parent != null);
                        }
                    }
                }
            }
        }

        public Projectile OnActionShoot(ActionId id, Fighter attacker, Vector3 destination, Projectile.CollHandler onHit)
        {
            // The effect data still comes from the original id, so actions that share an instance
            // keep their own speed, sound and impact.
            ActionId prefabId = sharedPrefab.ContainsKey(id) ? sharedPrefab[id] : id;
            // Throws when the resolved id has no loaded prefab.
            Projectile projPrefab = actionPrefab[prefabId].GetComponent<Projectile>();
            ActionFxDataStru actionFx = dataView.Get(id);
            Vector2 shootFrom = attacker.Anim.BonePointPos;

            Sfx.Play(actionFx.projData.sfxShoot);
            Particles.Play(actionFx.projData.shootParticle, shootFrom);
            projPrefab.gameObject.SetActive(true);
            projPrefab.Reset();
            projPrefab.Set(shootFrom).Fire(destination, actionFx.projData.speed).SetAnimation(new Projectile.Animation(true, 0f, actionFx.projData.fromScale)).
                SetCollision(Projectile.Collision.Coordinate).SetImpact(actionFx.projData.impact);
            // Removing before adding keeps the same handler from being attached twice when this
            // pooled instance is fired again.
            projPrefab.OnHitTarget -= onHit;
            projPrefab.OnHitTarget += onHit;

            if (id == ActionId.AtkThrow || id == ActionId.AtkThrowConfusion)
            {
                // Thrown weapons take their sprite from the equipment set of the attacker's
                // current Throw attachment.
                projPrefab.Sprite.sprite = Hero.EquipmentHelper.GetSprite("Throw", Hero.EquipmentHelper.GetSet(attacker.Skin.GetAttachment("Throw")));
            }

            return projPrefab;
        }

        public void OnActionShootNotProj(ActionId id, Fighter attacker, Fighter target)
        {
            // The particle is found by converting the action's name to ParticleId, so each such
            // action needs a ParticleId with the same name.
            ParticleId particle = SGExtObject.Str(id).ToEnum<ParticleId>();
            if (id == ActionId.BlueFlame)
            {
                Particles.Play(particle, attacker.Anim.BonePointPos);
            }
            else if (id == ActionId.Thunder)
            {
                // Thunder is spawned at the target's origin and then moved to its core. Its
                // Lightning child is turned on Y by the angle between the target's core and the
                // attacker's bone point.
                ParticleSystem ps = Particles.Play(particle, target.Display.PosOrigin);
                ParticleSystem lightning = ps.gameObject.GetComponentNamed<ParticleSystem>("Lightning", true);
                ps.transform.position = target.CorePos;
                lightning.transform.SetAngleY(-Maths.Angle360(target.CorePos, attacker.Anim.BonePointPos));
            }
            else
            {
                Particles.Play(particle, target.transform.position);
            }
        }

        public void OnStatusApply(StatusId id, Fighter target)
        {
            target.Status.Manager.PlayParticle(id);

            FlashColorDataStru flash = dataView.GetHitColor(id);
            target.Anim.PulseAllSlot(flash.color, flash.color.a, flash.duration);

            Sfx.Play(Sfx.Combat.Status[id]);

            // Scale is reset to one before the punch, so the squash always starts from rest.
            DOTween.Kill(target);
            target.Anim.transform.localScale = Vector3.one;
            // The punch squashes the target slightly on Y over 0.2 seconds.
            target.Anim.transform.DOPunchScale(new Vector3(0f, -0.019f), 0.2f, 10, 1f);
        }

        public void Property(PropId property, Fighter target)
        {
            // Unblockable produces no feedback at all. Other properties play a sound only if one
            // is mapped for them.
            if (property != PropId.Unblockable)
            {
                if (Sfx.Combat.Property.ContainsKey(property))
                {
                    Sfx.Play(Sfx.Combat.Property[property]);
                }

                // Only Cure, Dispel and Heal add visuals; any other property gets the sound alone.
                switch (property)
                {
                    case PropId.Cure:
                        Particles.Play(ParticleId.Cure, target.CorePos);
                        break;
                    case PropId.Dispel:
                        Particles.Play(ParticleId.Dispel, target.CorePos);
                        break;
                    case PropId.Heal:
                        target.Anim.PulseAllSlot(combatSettings.Actions.HealColor, 0.8f, 0.5f, Ease.Unset);
                        Particles.Play(ParticleId.Heal, target.transform.position);
                        break;
                }
            }
        }
    }

}
