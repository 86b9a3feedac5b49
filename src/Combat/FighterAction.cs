/*
 * Runs one fighter's combat action from start to return home. Do settles the final action id,
 * loads its data, picks targets and power, and starts the animation. Spine events registered by
 * AddAnimEvent drive the rest: actionInit aims or loads effects, go moves toward the target,
 * actionShoot fires or hits directly, actionHit and projectile impacts resolve through tryHit, and
 * back returns the fighter and ends the action. Set must run before AddAnimEvent or Do, because
 * each step reads the fighter field; the static FighterActing, shared by every instance, marks
 * whose action is running.
 */
using AnimationSpine;
using DG.Tweening;
using Hero;
using TorsaRen;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Combat
{
	public class FighterAction
	{
		public event FighterHandler OnEndAction;

		/// <summary>
		/// Static, so one value is shared across all fighters; Do and deflectBackAtAttacker set it,
		/// and EndActionIfActing clears it only when it still points at this fighter.
		/// </summary>
		public static Fighter FighterActing { get; set; }
		public ActionDataStru CurrData { get; set; }
		public string CurrDirection { get; set; }
		public ActionId CurrId { get; private set; }
		public float CurrPower { get; set; }
		public bool SuperCritical { get; set; }

		private List<Fighter> currTargets;
		private Fighter currMainTarget;

		private bool isCounter { get { return CurrId == ActionId.AtkBowCounter || CurrId == ActionId.AtkMeleeCounter; } }
		private bool isCritic { get { return CurrId == ActionId.AtkMeleeCritic || CurrId == ActionId.AtkMeleeCriticAlt || CurrId == ActionId.AtkBowCritic || CurrId == ActionId.AtkBowCriticTriple; } }
		private bool isEnemy { get { return fighter is FighterEnemy; } }
		private bool isHero { get { return fighter is FighterHero; } }
		private bool isPotion { get { return CurrId.Str().StartsWith("Potion"); } }

		/// <summary>
		/// Valid only for NPC fighters, since it casts fighter to FighterNpc. The evolution value
		/// plus one is a multiplier: evolution 1 gives evoMod 2, so Thunder with Power 10 yields
		/// 20. Heals ignore Power and return 0.25 × evoMod, and shields return a flat 0.75; the
		/// first matching branch wins.
		/// </summary>
		private float NpcPower
		{
			get
			{
				FighterNpc fighterNpc = (FighterNpc)fighter;
				float power = fighterNpc.Power;
				int evoMod = (int)ActionHelper.GetEvolution(CurrId) + 1;

				if (ActionHelper.IsType(CurrId,SkillId.Thunder, SkillId.Fireball))
				{
					power *= evoMod;
				}
				else if (CurrData.HasProperty(PropId.Heal))
				{
					power = 0.25f * evoMod;
				}
				else if (CurrId.Str().EndsWith("Critic"))
				{
					power *= 2;
				}
				else if (ActionHelper.IsType(CurrId, SkillId.Shield))
				{
					power = 0.75f;
				}

				return power;
			}
		}

		public HeroController HeroControler { get; private set; }
		public ActionView Fx { get; private set; }

		private int Direction { get { return fighter.Anim.Direction; } }
		private FighterHero hero { get { return (FighterHero)fighter; } }

		/// <summary>
		/// Hit-all attacks use the spot from combat settings, mirrored by Direction. Otherwise the
		/// fighter stops AtkDistance short of the main target's origin: target x 3, distance 1 and
		/// Direction 1 give x 2.
		/// </summary>
		public Vector3 MeleeAtkPos
		{
			get
			{
				if (CurrData.TargetType == Target.AllOpponents)
				{
					Vector3 world = combatSettings.MeleeHitAllPos();
					return new Vector3(world.x * Direction - combatSettings.AtkDistance * Direction, world.y);
				}

				return new Vector3(currMainTarget.Display.PosOrigin.x - combatSettings.AtkDistance * Direction, currMainTarget.Display.PosOrigin.y, 0);
			}
		}
		/// <summary>
		/// Reads the target's current transform rather than its origin, so the counterer reaches
		/// the target wherever it stands now.
		/// </summary>
		public Vector3 MeleeAtkCounterPos
		{
			get { return new Vector3(currMainTarget.transform.position.x - combatSettings.AtkDistance * Direction, currMainTarget.transform.position.y, 0); }
		}
		/// <summary>
		/// Aim point sits 1.25 up from the main target's origin and 0.4 along the shooter's facing.
		/// </summary>
		public Vector3 ProjDestination { get { return currMainTarget.Display.PosOrigin + new Vector3(Direction * 0.4f, 1.25f); } }
		/// <summary>
		/// Steps 2.5 units back from the fighter's own origin, against its facing.
		/// </summary>
		public Vector3 RangedAtkCounterPos { get { return fighter.Display.PosOrigin + new Vector3(-Direction * 2.5f, 0); } }

		/// <summary>
		/// Angle from the bow bone to ProjDestination as Maths.Angle360 gives it, multiplied by
		/// Direction; for left-facing fighters (-1) it is also shifted by 180 degrees.
		/// </summary>
		private float angleShot
		{
			get
			{
				float res = Maths.Angle360(fighter.Anim.BonePointPos, ProjDestination) * Direction;

				if (Direction == -1)
				{
					res += 180;
				}

				return res;
			}
		}

		private Hero.ItemState itemState;
		private SkillStats skillStats;
		private HeroStats heroStats;

		#region Omnisoul

		private float omnisoulMagicBowPowerMod;
		private List<string> chainAnim;

		#endregion

		#region Ranged action

		/// <summary>
		/// Vertical shift applied to Hand2 when aiming up or down; see aim.
		/// </summary>
		private const float BowOffset = 0.5f;
		private const float AimDuration = 0.2f;
		private BoneToTween hand1;
		private BoneToTween hand2;

		#endregion

		#region Init

		private Fighter fighter;

		private ActionData actionDataNpc;
		private ActionDataHero actionDataHero;
		private CombatSettings combatSettings;
		private CombatManager combatManager;
		private TargetController targetControler;

		/// <summary>
		/// Zenject method injection; it only stores the services, and the fighter comes later
		/// through Set.
		/// </summary>
		[Inject]
		void Init(
			ActionData actionDataNpc
			, ActionDataHero actionDataHero
			, CombatSettings combatSettings
			, ActionView fx
			, CombatManager combatManager
			, TargetController targetControler
			, Hero.ItemState itemState
			, HeroController heroControler
			, Hero.SkillStats skillStats
			, Hero.HeroStats heroStats )
		{
			this.actionDataNpc = actionDataNpc;
			this.actionDataHero = actionDataHero;
			this.combatSettings = combatSettings;
			this.Fx = fx;
			this.combatManager = combatManager;
			this.targetControler = targetControler;
			this.itemState = itemState;
			this.HeroControler = heroControler;
			this.skillStats = skillStats;
			this.heroStats = heroStats;
		}

		/// <summary>
		/// These events are what move an action forward after Do. An animation without a "back"
		/// event leaves the fighter away, with FighterActing still set, unless an Omnisoul chain
		/// running out calls OnBack.
		/// </summary>
		public void AddAnimEvent()
		{
			fighter.Anim.AddEventAction("actionCast", onActionCast);
			fighter.Anim.AddEventAction("actionInit", onActionInit);
			fighter.Anim.AddEventAction("actionHit", onActionHit);
			fighter.Anim.AddEventAction("actionShoot", onActionShoot);
			fighter.Anim.AddEventAction("back", OnBack);
			fighter.Anim.AddEventAction("chainOmni", onChainOmnisoul);
			fighter.Anim.AddEventAction("die", onDie);
			fighter.Anim.AddEventAction("go", onGo);
		}

		/// <summary>
		/// Each target first gets the status scaled by power, then each property rolls on its own:
		/// it applies when Maths.Rand * 100 is at most its Chance. Death rolls only on OneShotable
		/// targets and deals damage equal to the target's max health.
		/// </summary>
		public void ApplyStatusAndProperty(List<Fighter> targets, ActionDataStru data, float power)
		{
			foreach (Fighter target in targets)
			{
				if (data.Status != null)
				{
					target.Status.AddStatus(data.Status, power);
				}

				if (data.Properties != null)
				{
					foreach(Property property in data.Properties)
					{
						if(Maths.Rand * 100 <= property.Chance && (property.Id != PropId.Death || target.OneShotable))
						{
							Fx.Property(property.Id, target);
							switch(property.Id)
							{
								case PropId.Cure:
									if (target.Status.Manager.Has(FighterStatus.Negative))
									{
										target.TextDisplayer.Bonus(target.AbovePos, "Combat/Property/Cure");
										target.Status.RemoveNegative();
									}
									break;
								case PropId.Dispel:
									if (target.Status.Manager.Has(FighterStatus.Positive))
									{
										target.TextDisplayer.Malus(target.AbovePos, "Combat/Property/Dispel");
										target.Status.RemovePositive();
									}
									break;
								case PropId.Death:
									target.TextDisplayer.Malus(target.AbovePos, "Combat/Property/Death");
									target.GetDamage(target.HealthPool.Max, DmgText.SuperCritic);
									break;
								case PropId.Heal:
									// Heal uses this action's CurrPower, not the power argument.
									target.GetHeal(CurrPower);
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Determine currId, enemies currData, heroes currData and for counter, the counterer currData. 
		/// </summary>
		public void Do(ActionId actionId)
		{
			// Clears state left by the previous action. A null CurrDirection lets onActionInit or
			// onGo fill it from the animation event.
			SuperCritical = false;
			CurrDirection = null;
			fighter.ResetState();
			fighter.ResetAnim();

			// CurrId
			CurrId = actionId;

			if (isHero)
			{
				// Heroes may have the requested id swapped before its evolution is read.
				CurrId = hero.TryRangeSpecial(CurrId);
			}

			SkillEvolution currEvolution = ActionHelper.GetEvolution(CurrId);
			float evolutionMod = 1;

			// The evolution coefficient comes from the incoming id, and only heroes get it, so
			// enemies keep 1. The id is then replaced by the skin's current melee part name, first
			// letter raised, followed by "Special".
			if (ActionHelper.IsType(CurrId, SkillId.WeaponSpecial))
			{
				if (isHero)
				{
					if (currEvolution == SkillEvolution.Super)
					{
						evolutionMod = skillStats.WeaponSpecialSuperDmgCoef();
					}
					else if (currEvolution == SkillEvolution.Mega)
					{
						evolutionMod = skillStats.WeaponSpecialMegaDmgCoef();
					}
				}

				CurrId = (((SoulSkin)fighter.Skin).CurrMeleePart.FirstToUpper() + "Special").ToEnum<ActionId>();
			}

			// Data is loaded only once the id is final; getTargets and the anim choice below both
			// read CurrData.
			setCurrentData();

			// Action on Targets
			currTargets = getTargets();
			// Must follow getTargets; with an empty target list getMainTarget throws.
			currMainTarget = getMainTarget();

			// Anim
			string animId = CurrData.AnimID;

			// Fighters lacking an "attackSelf" animation use their melee attack instead.
			if (animId == "attackSelf" && !fighter.Anim.HasAnim("attackSelf"))
			{
				animId = fighter.GetAnim("attackMelee");
			}

			if (isEnemy)
			{
				// Enemies lunge one unit along their facing with an OutBack ease, and the action
				// animation starts only when the lunge ends.
				fighter.transform.DOMoveX(fighter.Display.PosOrigin.x + fighter.Anim.Direction, combatSettings.PreAttackDuration).SetEase(Ease.OutBack).OnComplete(() =>
				{
					playAnimAction(animId);
				});

				// Target markers show only when the enemy aims at the other side, not at fellow
				// enemies.
				if (!(currMainTarget is FighterEnemy))
				{
					foreach (Fighter target in currTargets)
					{
						Particles.Play(ParticleId.EnemyTargetSelect, target.transform.position);
					}
				}
			}
			else
			{
				playAnimAction(animId);
			}

			// Weapon
			if (fighter.Skin is SoulSkin)
			{
				SoulSkin soulSkin = (SoulSkin)fighter.Skin;

				if (CurrId.Str().StartsWith(ActionId.AtkBow.Str()) || ActionHelper.IsType(CurrId, SkillId.Poison))
				{
					soulSkin.ShowOnlyBow(fighter.Anim);
				}
				else if (ActionHelper.IsType(CurrId, SkillId.Bash))
				{
					soulSkin.ShowShieldFront(fighter.Anim);
				}
				else if (CurrId.Str().StartsWith(ActionId.AtkThrow.Str()))
				{
					soulSkin.ShowOnlyThrow(fighter.Anim);
				}
			}

			// Power
			CurrPower = isHero ? (CurrData.HeroProp == null ? 0 : CurrData.HeroProp.Invoke()) : NpcPower;
			CurrPower *= evolutionMod;

			if (fighter.GetAnim(animId).EndsWith("Daggers"))
			{
				CurrPower *= 0.5f;
			}

			// Counter
			if (isCounter)
			{
				Fx.Counter(fighter.Anim);

				if (CurrId == ActionId.AtkMeleeCounter)
				{
					// A melee counter plays faster, while a bow counter instead steps back to
					// RangedAtkCounterPos.
					fighter.Anim.SetTimeScale(1.4f);
				}
				else if (CurrId == ActionId.AtkBowCounter)
				{
					fighter.transform.DOMove(RangedAtkCounterPos, combatSettings.AtkReachSpeed).SetEase(Ease.OutQuad);
				}
			}

			// Chain
			if (ActionHelper.IsType(CurrId, SkillId.Omnisoul))
			{
				// The order table is copied, so RemoveAt in onChainOmnisoul consumes only this
				// action's chain. The first link plays at once, and each chainOmni event plays the
				// next.
				omnisoulMagicBowPowerMod = AnimId.OmnisoulDmgMod[currEvolution];
				chainAnim = new List<string>(AnimId.OmnisoulAnimOrder[currEvolution]);
				onChainOmnisoul();
			}

			// FighterActing
			FighterActing = fighter;
		}

		/// <summary>
		/// Calls from a fighter that isn't the current actor do nothing, so OnEndAction fires at
		/// most once per setting of FighterActing.
		/// </summary>
		public void EndActionIfActing()
		{
			if (FighterActing == fighter)
			{
				FighterActing = null;

				if (OnEndAction != null)
				{
					OnEndAction(fighter);
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Called on the blocking target's instance from the attacker's tryHit. It copies the
		/// attacker's action state and shoots it back with the attacker as sole target. It takes
		/// over FighterActing, so the attacker's own later EndActionIfActing does nothing.
		/// </summary>
		private void deflectBackAtAttacker(Fighter attacker)
		{
			SuperCritical = false;

			FighterActing = fighter;
			CurrDirection = attacker.ActionManager.CurrDirection;
			CurrId = attacker.ActionManager.CurrId;
			CurrData = attacker.ActionManager.CurrData;
			CurrPower = attacker.ActionManager.CurrPower;

			currMainTarget = attacker;
			currTargets = new List<Fighter>() { attacker };

			onActionShoot();
			playAnimAction("blockDeflect");
			((SoulSkin)fighter.Skin).ShowMainWeapons(fighter.Anim);
		}

		/// <summary>
		/// One target is taken as is; with several, the second entry is the main one, e.g. index 1
		/// of three allies.
		/// </summary>
		private Fighter getMainTarget()
		{
			return currTargets[currTargets.Count == 1 ? 0 : 1];
		}

		private List<Fighter> getTargets()
		{
			// A hero with more than one ally may spread a heal or shield to every ally when the
			// HelpAllyChance roll passes.
			if(combatManager.Allies.Count > 1 && ActionHelper.IsType(CurrId, SkillId.Heal, SkillId.Shield) && isHero && ((FighterHero)fighter).TryAbility(SkillId.HelpAllyChance))
			{
				return combatManager.Allies;
			}

			List<Fighter> result = new List<Fighter>();

			// Sides flip for enemies: an enemy's Opponent is a random ally, while a hero's is the
			// currently selected target. A type not listed yields an empty list.
			switch (CurrData.TargetType)
			{
				case Target.Any:
					result.Add(combatManager.RandFighter);
					break;
				case Target.Attacker:
					result.Add(fighter.EvadedAttacker);
					break;
				case Target.Opponent:
					result.Add(isEnemy ? combatManager.RandAlly : targetControler.CurrTarget);
					break;
				case Target.AllOpponents:
					result.AddRange(isEnemy ? combatManager.Allies : combatManager.EnemiesAsFighter);
					break;
				case Target.Ally:
					result.Add(isEnemy ? combatManager.RandEnemy : combatManager.RandAlly);
					break;
				case Target.AllAllies:
					result.AddRange(isEnemy ? combatManager.EnemiesAsFighter : combatManager.Allies);
					break;
				case Target.AllyLow:
					result.Add(isEnemy ? combatManager.LowestEnemy : combatManager.LowestAlly);
					break;
				case Target.Self:
					result.Add(fighter);
					break;
			}

			return result;
		}

		/// <summary>
		/// currTargets stays null until the first Do.
		/// </summary>
		public bool IsTargeting(Fighter fighter)
		{
			return currTargets.Contains(fighter);
		}

		#endregion

		#region Anim events

		private void onActionCast()
		{
			// Potion2 also raises the hero's action charge before the shared cast effects.
			if (CurrId == ActionId.Potion2)
			{
				HeroControler.IncreaseActionCharge();
			}

			Fx.OnActionCast(fighter);
			ApplyStatusAndProperty(currTargets, CurrData, CurrPower);
		}

		private void onActionHit()
		{
			tryHit();
		}

		private void onActionInit()
		{
			// Keeps a direction already set, by onGo or a deflect, and only otherwise reads the
			// event's string.
			if(CurrDirection == null || CurrDirection == string.Empty)
			{
				CurrDirection = fighter.Anim.LastEvent.String;
			}

			Fx.OnActionInit(CurrId, fighter, CurrData);

			// While drinking, a hero's stock of that potion drops by one, and the skin shows a
			// potion attachment named after the action id.
			if (fighter.Anim.IsPlaying("drink"))
			{
				if(isHero)
				{
					itemState.Decrease(CurrId.Str());
				}

				fighter.Skin.SetAttachment("Potion", CurrId.Str());
				fighter.Skin.Apply(fighter.Anim);
			}
			else if (fighter.Anim.IsPlayingType("attackMeleeCritic"))
			{
				Fx.CriticLoad(fighter.Anim, "Weapon", "WeaponOff", "WeaponClaw", "WeaponOffClaw");
			}
			else if (fighter.Anim.IsPlayingType("attackBow"))
			{
				aim();

				if (fighter.Anim.IsPlaying("attackBowCritic"))
				{
					Fx.CriticLoad(fighter.Anim, "Bow", "Arrow");
				}
			}
		}

		/// <summary>
		/// Ends the aim override first. Non-projectile actions resolve right away, except
		/// BlueFlame, which doesn't call tryHit here. Projectiles resolve in onProjectileHit on
		/// impact, and a bow counter fires the normal AtkBow projectile.
		/// </summary>
		private void onActionShoot()
		{
			fighter.IsGone = true;
			fighter.Anim.RemoveBoneDelegate(updateAnimAim);

			if(currMainTarget != null)
			{
				if (ActionHelper.IsNotProjectile(CurrId))
				{
					Fx.OnActionShootNotProj(CurrId, fighter, currMainTarget);

					if (CurrId != ActionId.BlueFlame)
					{
						tryHit();
					}
				}
				else
				{
					ActionId id = CurrId == ActionId.AtkBowCounter ? ActionId.AtkBow : CurrId;
					Fx.OnActionShoot(id, fighter, ProjDestination, onProjectileHit);
				}
			}
		}

		/// <summary>
		/// Returns at 0.6 × the reach speed, and ends the action only when the move completes.
		/// </summary>
		public void OnBack()
		{
			fighter.IsGone = false;
			fighter.SetSortingOrder(fighter.Anim.SortOrderOrigin);

			fighter.transform.DOMove(fighter.Display.PosOrigin, combatSettings.AtkReachSpeed * 0.6f).SetEase(Ease.OutQuad).OnComplete(EndActionIfActing);
		}

		/// <summary>
		/// Each call consumes the front of chainAnim. Magic and bow links are super critical with
		/// power = hero stat × omnisoulMagicBowPowerMod; melee links use plain melee damage. NPCs
		/// keep their CurrPower. Once the list is empty, the fighter goes back.
		/// </summary>
		private void onChainOmnisoul()
		{
			if(chainAnim.Count > 0)
			{
				string anim = chainAnim[0];
				playAnimAction(anim);

				if (anim == "attackOmnisoulMagic")
				{
					SuperCritical = true;
					Fx.CriticLoad(fighter.Anim, "Weapon", "WeaponOff", "WeaponClaw", "WeaponOffClaw");
					if (isHero)
					{
						CurrPower = heroStats.MagicDmg() * omnisoulMagicBowPowerMod;
					}
					CurrId = ActionId.OmnisoulMagic;
				}
				else if (anim == "attackOmnisoulBow")
				{
					SuperCritical = true;
					Fx.CriticLoad(fighter.Anim, "Bow", "Arrow");
					((SoulSkin)fighter.Skin).ShowOnlyBow(fighter.Anim);
					if (isHero)
					{
						CurrPower = heroStats.RangeDmg() * omnisoulMagicBowPowerMod;
					}
					CurrId = ActionId.OmnisoulBow;
				}
				else
				{
					SuperCritical = false;
					((SoulSkin)fighter.Skin).ShowMainWeapons(fighter.Anim);
					if (isHero)
					{
						CurrPower = heroStats.MeleeDmg();
					}
					CurrId = ActionId.OmnisoulMelee;
				}

				// Reloaded because CurrId just changed and tryHit reads CurrData.Reach.
				setCurrentData();
				chainAnim.RemoveAt(0);
			}
			else
			{
				OnBack();
			}
		}

		private void onDie()
		{
			fighter.Die();
		}

		/// <summary>
		/// The event's float scales travel time, with 0 read as 1: AtkReachSpeed 0.3 and float 2
		/// give a 0.6 s move. Critic variants use a sharper OutExpo ease.
		/// </summary>
		private void onGo()
		{
			fighter.IsGone = true;
			CurrDirection = fighter.Anim.LastEvent.String;

			if (CurrId != ActionId.AtkSelf)
			{
				float duration = fighter.Anim.LastEvent.Float;
				duration = duration == 0 ? 1 : duration;
				Ease ease = CurrId.Str().StartsWith(ActionId.AtkMeleeCritic.Str()) ? Ease.OutExpo : Ease.OutQuad;
				Vector2 movePos = fighter.ActionManager.isCounter ? MeleeAtkCounterPos : MeleeAtkPos;

				fighter.transform.DOMove(movePos, combatSettings.AtkReachSpeed * duration).SetEase(ease);
			}
		}

		/// <summary>
		/// Unsubscribes so one projectile resolves only once; if the main target dodged, the
		/// projectile keeps flying.
		/// </summary>
		private void onProjectileHit(Projectile proj)
		{
			proj.OnHitTarget -= onProjectileHit;

			if(tryHit().dodged)
			{
				proj.ContinueCourse();
			}
		}

		#endregion

		#region Private stuff

		/// <summary>
		/// An empty id plays nothing. When the clip ends the fighter returns to idle, except for
		/// SelfExplodeMega, whose fighter tryHit hides instead.
		/// </summary>
		private void playAnimAction(string animId)
		{
			if(animId == string.Empty)
			{
				return;
			}

			System.Action onEnd = CurrId != ActionId.SelfExplodeMega ? fighter.Idle : (System.Action)null;
			fighter.Anim.Play(fighter.GetAnim(animId), false, onEnd, 1f, true);
		}

		/// <summary>
		/// Kills only Hand1's rotation tween; it does nothing before the first aim creates hand1.
		/// </summary>
		public void ResetAnim()
		{
			if (hand1 != null)
			{
				DOTween.Kill(hand1.rotation);
			}
		}

		private void setCurrentData()
		{
			CurrData = isHero ? actionDataHero.Get(CurrId) : actionDataNpc.Get(CurrId);
		}

		public void Set(Fighter fighter)
		{
			this.fighter = fighter;
		}

		/// <summary>
		/// For each target, dodge is tried first, then block, then a real hit. A melee block makes
		/// the attacker get blocked, passing the counter flag. A ranged block by a hero with
		/// counter may deflect the action back. The result reports only the main target's dodge and
		/// block, which onProjectileHit relies on.
		/// </summary>
		private HitResult tryHit()
		{
			EvadeResult mainDodge = new EvadeResult();
			EvadeResult mainBlock = new EvadeResult();

			foreach (Fighter target in currTargets)
			{
				// Dodge
				EvadeResult dodge = new EvadeResult();

				// Block
				EvadeResult block = new EvadeResult();

				// Hit
				bool hit = false;

				//Try dodge
				dodge = target.TryDodge(fighter);

				if (!dodge.success)
				{
					//Try block
					block = target.TryBlock(fighter);

					if (block.success)
					{
						//Melee
						if (CurrData.Reach == Reach.Melee)
						{
							fighter.GetBlocked(block.counter);
						}
						//Deflect
						else if (target is FighterHero && block.counter && ActionHelper.IsDeflectable(fighter.ActionManager.CurrId) && ((FighterHero)target).TryAbility(SkillId.BlockDeflectChance))
						{
							target.ActionManager.deflectBackAtAttacker(fighter);
						}
					}
					else
					{
						//Hit enemy
						hit = target.GetHit(fighter);

						//Ring regen
						if (!target.State.Dead && target is FighterHero && target.HealthPool.Ratio <= 0.5f && !target.Status.Manager.Has(StatusId.Regen) && ((FighterHero)target).TryRing(RingEffect.RegenChance, RingStats.Instance.RegenChance))
						{
							target.Status.AddStatus(Status.Regen5, 1);
						}
					}

				}

				// Update fighter counter
				if(currMainTarget == target)
				{
					mainDodge = dodge;
					mainBlock = block;
				}

				// VFX
				Fx.OnActionHit(fighter, target, hit, dodge.success);
			}

			// Lifesteal
			if(isHero)
			{
				FighterHero hero = (FighterHero)fighter;

				// Lifesteal applies only on a super critical AtkMeleeCritic.
				if (SuperCritical && CurrId == ActionId.AtkMeleeCritic && hero.TryRing(RingEffect.LifeSteal, 100))
				{
					hero.GetHeal(RingStats.Instance.LifeSteal);
				}

				// Ring effects land on the main target alone, and only for melee actions when it
				// is still alive; burn lasts 2 turns plus the ring bonus.
				if (CurrData.Reach == Reach.Melee && !currMainTarget.State.Dead)
				{
					// Ring burn
					if (hero.TryRing(RingEffect.BurnMeleeChance, RingStats.Instance.BurnMeleeChance))
					{
						currMainTarget.Status.AddStatus(new Status(StatusId.Burn, 2 + RingStats.Instance.BurnDurationBonus, 100), CurrPower);
					}

					// Ring poison
					if (hero.TryRing(RingEffect.PoisonMeleeChance, RingStats.Instance.PoisonMeleeChance))
					{
						currMainTarget.Status.AddStatus(Status.Poison, hero.Hero.SkillStats.PoisonDmg());
					}

					// Pickpocket
					if (CurrId != ActionId.AtkSelf)
					{
						hero.TryPickpocket(currMainTarget);
					}
				}
			}

			// The self-exploding fighter is made invisible once its hit resolves.
			if(CurrId == ActionId.SelfExplodeMega)
			{
				fighter.Anim.SetAlpha(0);
			}

			return new HitResult(mainDodge.success, mainBlock.success);
		}

		#endregion

		#region Ranged action

		/// <summary>
		/// The hand bone wrappers are built on first aim. Running tweens are killed, and the
		/// delegate is removed before being added again so it never runs twice. For angles above
		/// 300 the tween starts at 359, so 350 sweeps 359→350 instead of 0→350. Hand2 shifts by
		/// -BowOffset above 300, +BowOffset above 5, otherwise 0.
		/// </summary>
		private void aim()
		{
			if (hand1 == null)
			{
				hand1 = new BoneToTween(fighter.Anim, "Hand1");
				hand2 = new BoneToTween(fighter.Anim, "Hand2", 0, 3);
			}

			hand1.UpdateAnim(fighter.Anim);
			hand2.UpdateAnim(fighter.Anim);

			DOTween.Kill(hand1.rotation);
			DOTween.Kill(hand2.rotation);
			DOTween.Kill(hand2.Y);

			fighter.Anim.RemoveBoneDelegate(updateAnimAim);

			float angle = angleShot;
			hand1.rotation = angle > 300 ? 359 : 0;
			DOTween.To(() => hand1.rotation, i => hand1.rotation = i, angle, AimDuration).SetEase(Ease.OutExpo);

			hand2.rotation = angle > 300 ? 359 : hand2.rotationOrigin;
			hand2.Y = hand2.bone.Y;
			float targetY = angle > 300 ? -BowOffset : angle > 5 ? BowOffset : 0;
			DOTween.To(() => hand2.rotation, i => hand2.rotation = i, hand2.rotationOrigin + angle, AimDuration).SetEase(Ease.OutExpo);
			DOTween.To(() => hand2.Y, i => hand2.Y = i, hand2.YOrigin + targetY, AimDuration).SetEase(Ease.OutExpo);

			fighter.Anim.AddBoneDelegate(updateAnimAim);
		}

		/// <summary>
		/// Runs each update as a bone delegate, writing the tweened values over the animated pose
		/// until onActionShoot removes it.
		/// </summary>
		private void updateAnimAim(ISkeletonAnimation skel)
		{
			hand1.bone.Rotation = hand1.rotation;
			hand2.bone.Rotation = hand2.rotation;
			hand2.bone.Y = hand2.Y;
		}

		#endregion
	}
}
