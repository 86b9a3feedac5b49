/*
 * Runs the hero, mercenary, NPC and pet combatants, plus their per-fighter state flags, status
 * effects, pet taming and flute playing. FighterHero settles blocks and dodges against the
 * attacker's current action data and rolls percent chances for skills, rings, criticals and
 * throws. FighterNpc plays its data pattern one action per turn; FighterMerc also wraps that
 * pattern at a limit, and both merc and pet only act while a target exists. Id, Level and Data
 * must be set through SetMerc or SetPet before SetFighter, which reads them. FighterStatus must
 * receive its fighter through Set before AddStatus, because its callbacks and checks go through
 * that fighter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnimationSpine;
using DG.Tweening;
using Map;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Combat
{
  public class FighterHero : Fighter
  {
    /// <summary>
    /// Grows by SGTime.SmoothScaled on every BlockIn call and returns to zero in BlockOut. TryBlock
    /// treats a block as a counter only while this is at most 0.14, so only a freshly raised block
    /// counters.
    /// </summary>
    private float blockingTimeCnt;
    private Prompt prompt;
    private HeroController heroControler;
    private Hero.SkillStats skillStats;

    public FighterHero() { }
    public event FighterHandler Pickpocket;

    public override Resistance Resistance => new Resistance();
    /// <summary>
    /// Armor scales the base reduction down; with armor 0.2 the ratio becomes base times 0.8.
    /// </summary>
    protected override float DmgReductionRatio => base.DmgReductionRatio * (1 - Hero.Stats.Armor());

    public bool FirstSpellMegaUsed { get; set; }
    public int AtkBowQueued { get; set; }
    /// <summary>
    /// Realtime input needs a normal turn permission and an interruptible animation, and it is
    /// refused while this hero is the fighter currently acting.
    /// </summary>
    public bool CanDoRealtime => CanDoTurn && Anim.CanBeCut && FighterAction.FighterActing != this;
    public Hero.HeroStats Stats => Hero.Stats;
    public HeroUI HeroUI { get; set; }
    public FluteController FluteController { get; private set; }
    public Hero.HeroBase Hero { get; private set; }

    /// <summary>
    /// Injected dependencies; the FluteController is built here because it keeps a reference to
    /// this hero.
    /// </summary>
    [Inject]
    private void Init(Hero.HeroBase hero, Prompt prompt, HeroController heroControler, Hero.SkillStats skillStats)
    {
      Hero = hero;
      this.prompt = prompt;
      this.heroControler = heroControler;
      this.skillStats = skillStats;
      FluteController = new FluteController(this);
    }

    protected override void Start()
    {
      base.Start();
      Race = Race.Soul;
      // The display call and the prompt setup both need the transform, so they run after
      // base.Start.
      Hero.Display.Set(transform, default, default, -999.9f);
      name = "Hero";
      Hero.debugID = "heroFighter";
      prompt
        .Set(transform.parent, 0.5f, 1.0f)
        .SetSounds("CriticValid", "CriticMiss");
    }

    //--- Methodes ---------------------------------

    private void doSuperCritical()
    {
      GameStats.Increase(GameStatsId.TotalSuperCritic, 1f);
      ActionManager.CurrPower = ActionManager.CurrId == ActionId.AtkMeleeCritic ? Stats.MeleeSuperCritDmg() : Stats.RangeSuperCritDmg();
      ActionManager.SuperCritical = true;
      if (CurrMeleePart == "Staff" && TorsaRen.Maths.Rand * 100 <= skillStats.MagicCritResetChance())
      {
        TextDisplayer.Ability(AbovePos, global::Hero.SkillId.MagicCritResetChance);
        heroControler.ResetOneSoulcerySkill();
      }
    }
    /// <summary>
    /// The queue only grows when the bow button is usable, and that button is used up at once;
    /// otherwise the button plays the denied animation.
    /// </summary>
    public void AddAtkBowInQueue()
    {
      if (HeroUI.BtnAtkBow.CanUse)
      {
        AtkBowQueued++;
        HeroUI.BtnAtkBow.Use(false);
      }
      else
      {
        UIAnimation.ActionDenied(HeroUI.BtnAtkBow);
      }
    }
    public void BlockIdle()
    {
      Hero.Skin.ShowMainWeapons(Anim);
      Hero.Skin.ShowShieldFront(Anim);
      Anim.Play(GetAnim("blockIdle"), loop: true);
    }
    /// <summary>
    /// The timer grows on every call, but the blocking state, idle pose and sound start only on the
    /// first call, and never while dodging.
    /// </summary>
    public void BlockIn()
    {
      blockingTimeCnt += 1f * SGTime.SmoothScaled;
      if (!State.Blocking && !State.Dodging)
      {
        State.Blocking = true;
        BlockIdle();
        Sfx.Play("BlockIn");
      }
    }
    /// <summary>
    /// Idle is played only if a block animation is still running, so an animation that already
    /// replaced the block is left alone.
    /// </summary>
    public void BlockOut()
    {
      blockingTimeCnt = 0f;
      if (State.Blocking)
      {
        State.Blocking = false;
        if (Anim.IsPlayingType("block"))
        {
          Idle();
          Sfx.Play("BlockOut");
        }
      }
    }
    /// <summary>
    /// If the acting fighter targets this hero, the dodge button is used with the result of a
    /// DodgeFreeChance roll. The dodge direction comes from the attacker's current direction
    /// string; a null or empty string keeps Front, so the played animation name is "dodge" plus
    /// that direction.
    /// </summary>
    public void Dodge()
    {
      Sfx.Play("Dodge");
      Direction dodgeDir = Direction.Front;
      if (FighterAction.FighterActing != null)
      {
        if (FighterAction.FighterActing.ActionManager.IsTargeting(this))
        {
          HeroUI.BtnDodge.Use(TryAbility(global::Hero.SkillId.DodgeFreeChance));
        }
        string dir = FighterAction.FighterActing.ActionManager.CurrDirection;
        if (dir != null && dir != string.Empty)
        {
          dodgeDir = dir.ToEnum<Direction>();
        }
      }

      Hero.Skin.ShowMainWeapons(Anim);
      State.Dodging = true;
      State.Blocking = false;
      string animDir = "dodge" + dodgeDir.Str();
      Anim.Play(animDir, false, () => Idle());
    }
    public override void Die()
    {
      base.Die();
      Hero.Skin.ShowMainWeapons(Anim);
    }
    /// <summary>
    /// Left empty so the hero does not leave the field the way NPCs do.
    /// </summary>
    public override void Disappear() { }
    protected override TurnInfo executeTurn()
    {
      return heroControler.ExecuteTurn();
    }
    /// <summary>
    /// Passed as a function to the prompt so the position follows the hero; x offsets are mirrored
    /// by Anim.Direction, and a melee critic puts the prompt higher and farther out.
    /// </summary>
    protected Vector3 GetPromptPos()
    {
      if (ActionManager.CurrId == ActionId.AtkMeleeCritic)
      {
        return transform.position + new Vector3(Anim.Direction * 1.6f, 3.4f);
      }
      else
      {
        return transform.position + new Vector3(Anim.Direction * 1.35f, 2.2f);
      }
    }
    public void PromptSuperCritical()
    {
      Sfx.Play("CriticAlert");
      prompt.Start(0.5f, "Prompt", doSuperCritical, GetPromptPos);
    }
    /// <summary>
    /// The hero's shared animation object is loaded and kept invisible with alpha 0. State, health
    /// and UI are then reset from the hero stats, and animation events are registered last.
    /// </summary>
    public override void SetFighter(Vector3 pos)
    {
      base.SetFighter(pos);
      Anim = Hero.Anim;
      Anim.SetFromResources(name, "fighters", "Animation/Character/Soul/Soul_SkeletonData", transform, false);
      Anim.SetAlpha(0);
      Anim.Direction = 1;

      initState();
      FirstSpellMegaUsed = false;
      HealthPool.Set(Hero.Stats.Health());
      UI.Enable();
      UI.Level.text = Hero.Xp.Level.Str();
      UI.Name.text = global::Hero.HeroState.Name.ToUpper();
      Skin = Hero.Skin;
      MeleeAtkSfx = global::Hero.EquipmentHelper.GetAtkSound(CurrMeleePart);
      addComAnimEvent();
    }
    /// <summary>
    /// The flag read here is the attacker's Unblockable property. Returns (evaded, countered);
    /// anything other than a successful block returns (false, false).
    /// </summary>
    public override EvadeResult TryBlock(Fighter attacker)
    {
      ActionDataStru attackerData = attacker.ActionManager.CurrData;
      bool undodgeable = attackerData.HasProperty(PropId.Unblockable);
      if (State.Blocking)
      {
        HeroUI.BtnBlock.Use(false);
        if (!undodgeable)
        {
          EvadedAttacker = attacker;
          Hero.Skin.ShowMainWeapons(Anim);
          Hero.Skin.ShowShieldFront(Anim);
          Anim.Play(GetAnim("block"), false, () => BlockIdle());
          Anim.PulseSlot("Shield", Color.white, 0.8f, 0.2f);
          actionFx.Block(this);

          // Blocked damage runs through the normal damage computation and is floored at zero
          // before being applied.
          float tmpDmgTaken = computeDamageTaken(attacker, Hero.Stats.BlockedDmg());
          tmpDmgTaken = tmpDmgTaken < 0 ? 0 : tmpDmgTaken;
          bool isCounter = false;
          bool missCounter = false;
          if (!Tutorial.Running && !State.Dead)
          {
            // Counters are disabled during the tutorial and when dead. A counter against a ranged
            // attack cancels all damage but launches no attack back.
            if (blockingTimeCnt <= 0.14f)
            {
              isCounter = true;
              if (attackerData.Reach == Reach.Range)
              {
                missCounter = true;
                tmpDmgTaken = 0;
              }
            }
          }
          GetDamage(tmpDmgTaken, DmgText.Block);

          if (isCounter && !State.Dead)
          {
            TextDisplayer.Counter(AbovePos);
            if (!missCounter)
            {
              // The melee counter starts after 0.04 s, tagged with DelayedCall so the tween can be
              // found by that id.
              DOVirtual
                .DelayedCall(0.04f, () => ActionManager.Do(ActionId.AtkMeleeCounter))
                .SetId(DelayedCall);
            }
          }
          return new EvadeResult(true, isCounter && !State.Dead);
        }
        else
        {
          // Reached when the attack is unblockable: the hero leaves its block state, plays the
          // get-block reaction and shows the Unblockable malus.
          ResetState();
          Anim.Play("getBlock", false, () => Idle());
          if (undodgeable)
          {
            TextDisplayer.Malus(AbovePos, "Combat/Property/Unblockable");
            Sfx.Play(Sfx.Combat.Property[PropId.Unblockable]);
          }
        }
      }
      return new EvadeResult(false, false);
    }
    /// <summary>
    /// Outside the tutorial this is a percent roll: a CriticalChance of 15 succeeds when Rand times
    /// 100 is at most 15.
    /// </summary>
    public override bool TryCritic()
    {
      if (Tutorial.Running)
      {
        return Tutorial.ForceCritic;
      }
      else
      {
        return TorsaRen.Maths.Rand * 100 <= Hero.Stats.CriticalChance();
      }
    }
    /// <summary>
    /// Evasion also succeeds while a bow attack animation is playing, not only while dodging. A
    /// counter needs the dodge animation in its first 20 percent of progress and fires
    /// AtkBowCounter immediately. Undodgeable attacks show a malus and return (false, false).
    /// </summary>
    public override EvadeResult TryDodge(Fighter attacker)
    {
      ActionDataStru attackerData = attacker.ActionManager.CurrData;
      bool undodgeable = attackerData.HasProperty(PropId.Undodgeable);
      if (State.Dodging || Anim.IsPlayingType("attackBow"))
      {
        if (!undodgeable)
        {
          EvadedAttacker = attacker;
          bool isCounter = false;
          if (!Tutorial.Running && Anim.IsPlayingType("dodge") && Anim.Progress < 0.2f)
          {
            TextDisplayer.Counter(AbovePos);
            isCounter = true;
            ActionManager.Do(ActionId.AtkBowCounter);
          }
          return new EvadeResult(true, isCounter);
        }
        if (undodgeable)
        {
          TextDisplayer.Malus(AbovePos, "Combat/Property/Undodgeable");
        }
      }
      return new EvadeResult(false, false);
    }


    /// <summary>
    /// Daggers halve every skill and ring chance that goes through this multiplier.
    /// </summary>
    public float WeaponChanceMod => CurrMeleePart == "Daggers" ? 0.5f : 1;
    /// <summary>
    /// Calls the skillStats member whose name is the skill id's string and treats the result as a
    /// percent. Example: 30 with Daggers becomes 15, so the roll succeeds when Rand times 100 is at
    /// most 15.
    /// </summary>
    public bool TryAbility(Hero.SkillId id)
    {
      float value = (float)SGUtils.CallMethodNamed(skillStats, id.Str()) * WeaponChanceMod;
      if (TorsaRen.Maths.Rand * 100 <= value)
      {
        TextDisplayer.Ability(AbovePos, id);
        return true;
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Needs health under 25 percent and no Strong status already, and the ability roll happens
    /// only after both checks pass.
    /// </summary>
    public void TryEnraged()
    {
      bool condition1 = HealthPool.Ratio < 0.25f;
      bool condition2 = !Status.Manager.Has(StatusId.Strong);
      if (condition1 && condition2 && TryAbility(global::Hero.SkillId.StrongChance))
      {
        Status.AddStatus(Combat.Status.Strong, 1);
      }
    }
    /// <summary>
    /// On success the Pickpocket event is raised with the target if anything is subscribed; true is
    /// returned either way.
    /// </summary>
    public bool TryPickpocket(Fighter target)
    {
      if (TryAbility(global::Hero.SkillId.PickpocketChance))
      {
        if (Pickpocket != null)
        {
          Pickpocket(target);
        }
        return true;
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// For the bow, fire is rolled first and poison only when fire fails, so poison needs two
    /// separate rolls. Throws can turn into confusion. Any other id, or all failed rolls, returns
    /// the id unchanged.
    /// </summary>
    public ActionId TryRangeSpecial(ActionId id)
    {
      if (id == ActionId.AtkBow)
      {
        if (TryAbility(global::Hero.SkillId.RangeSpeChance))
        {
          return ActionId.AtkBowFire;
        }
        else if (TryAbility(global::Hero.SkillId.RangePoisonChance))
        {
          return ActionId.AtkBowPoison;
        }
      }
      else if (id == ActionId.AtkThrow)
      {
        if (TryAbility(global::Hero.SkillId.RangeSpeChance))
        {
          return ActionId.AtkThrowConfusion;
        }
      }
      return id;
    }
    /// <summary>
    /// The ring must be owned. With the default chance of 100, Daggers lower the effective chance
    /// to 50.
    /// </summary>
    public bool TryRing(Hero.RingEffect effect, float chance = 100f)
    {
      float value = chance * WeaponChanceMod;
      if (global::Hero.RingStats.Instance.Has(effect) && TorsaRen.Maths.Rand * 100 <= value)
      {
        TextDisplayer.Ring(AbovePos, effect);
        return true;
      }
      else
      {
        return false;
      }
    }
    public bool TryThrow()
    {
      // Uses a strict comparison, unlike the other rolls here.
      return TorsaRen.Maths.Rand * 100 < Hero.Stats.ThrowChance();
    }
  }
  public class FighterMerc : FighterNpc
  {
    /// <summary>
    /// Upper bound on pattern steps, supplied by SetMerc.
    /// </summary>
    private int paternLimitation;
    private TargetController targetControler;

    public FighterMerc() { }

    /// <summary>
    /// A merc only takes turns while the target controller has a current target.
    /// </summary>
    public override bool CanDoTurn => base.CanDoTurn && targetControler.CurrTarget != null;

    [Inject]
    private void Init(TargetController targetControler)
    {
      this.targetControler = targetControler;
    }

    /// <summary>
    /// The base turn already wraps at the pattern length; this also wraps at the limit. With limit
    /// 2 and a pattern of 4 actions, the steps run 0, 1, 0, 1. With limit 0 the first action
    /// repeats every turn.
    /// </summary>
    protected override TurnInfo executeTurn()
    {
      TurnInfo turn = base.executeTurn();

      if (patternStep >= paternLimitation || patternStep >= Data.Pattern.Count)
      {
        patternStep = 0;
      }

      return turn;
    }
    public override void SetFighter(Vector3 pos)
    {
      base.SetFighter(pos);
      // Data is looked up from Id, so SetMerc must have run before this.
      Data = NpcFighterData.Get(Id);
      setCommongFighterNPC(Id);
      Anim.Direction = 1;
    }
    public void SetMerc(NpcId id, int level, int paternLimitation)
    {
      Id = id;
      name = Id.Str();
      Level = level;
      Debug.Log("paternLimitation = " + paternLimitation);
      this.paternLimitation = paternLimitation;
    }
  }
  public class FighterNpc : Fighter
  {
    /// <summary>
    /// Index into Data.Pattern for the next turn's action.
    /// </summary>
    protected int patternStep;
    protected NpcSkinData npcSkinData;
    protected StageData stageData;

    public FighterNpc() { }

    public NpcFighterDataStru Data { get; protected set; }
    public NpcId Id { get; protected set; }

    /// <summary>
    /// Virtual so pets can use their own health and power formulas for the same data and level.
    /// </summary>
    public virtual int HealthPoint => NpcHelper.Health(Data, Level);
    public virtual int Power => NpcHelper.Power(Data, Level);
    public override Resistance Resistance => Data.Resistance;

    [Inject]
    private void Init(NpcSkinData npcSkinData, StageData stageData, SGAnimation anim)
    {
      this.npcSkinData = npcSkinData;
      this.stageData = stageData;
      Anim = anim;
    }

    public override void Deactivate()
    {
      base.Deactivate();
      Anim.CancelPulse();
    }
    public override void Disappear()
    {
      base.Disappear();
      UI.Disable();
    }
    /// <summary>
    /// Performs the current pattern action, then advances and wraps the step back to zero at the
    /// pattern's end.
    /// </summary>
    protected override TurnInfo executeTurn()
    {
      ActionId actionId = Data.Pattern[patternStep];
      ActionManager.Do(actionId);
      patternStep++;
      if (patternStep >= Data.Pattern.Count)
      {
        patternStep = 0;
      }
      return new TurnInfo(true, false);
    }
    /// <summary>
    /// Limits how early hit and block reactions can be cut, and sets mix times so animations switch
    /// into these reactions without blending.
    /// </summary>
    protected void setAnimMixAndCut()
    {
      Anim.AddMultipleCutRestriction(1f, AnimId.WithAllPhase("getBlock"));
      Anim.AddMultipleCutRestriction(1f, AnimId.WithAllPhase("getHit"));
      Anim.AddCutRestriction("attackSelf", 1f);
      Anim.AddCutRestriction("getHitWeak", 1f);

      Anim.SetMixAllToMany(0f, AnimId.WithAllPhase("getHit"), 0.1f);
      Anim.SetMixAllToMany(0f, AnimId.WithAllPhase("getHitWeak"), 0.1f);
      Anim.SetMixAllToMany(0f, AnimId.WithAllPhase("getBlock"), 0.1f);

      Anim.SetMixGroup(0.2f, AnimId.WithAllPhase("idleFight"));
      Anim.SetMixManyToMany(0f, AnimId.WithAllPhase("getBlock"), AnimId.WithAllPhase("getHit"), 0f);
      Anim.SetMixManyToMany(0f, AnimId.WithAllPhase("getBlock"), AnimId.WithAllPhase("getHitWeak"), 0f);
    }
    /// <summary>
    /// Requires Data to be set already. Soul NPCs show their main weapons, while other NPCs apply
    /// their skin. Soph gets the chain sickle sound; everyone else takes theirs from the current
    /// melee part, replacing the Data sound assigned above.
    /// </summary>
    protected void setCommongFighterNPC(NpcId id)
    {
      patternStep = 0;
      initState();
      Race = Data.Race;
      MeleeAtkSfx = Data.SfxAtk;
      Anim.SetFromResources(id.Str(), "fighters", ResourcePath.GetSkeleton(id), null, false);
      Anim.SetAlpha(0);

      setAnimMixAndCut();
      Skin = NpcSkinData.Get(id);
      if (IsSoul)
      {
        (Skin as SoulSkin).ShowMainWeapons(Anim);
      }
      else
      {
        Skin.Apply(Anim);
      }
      MeleeAtkSfx = id == NpcId.Soph ? SfxAtk.ChainSickle : Hero.EquipmentHelper.GetAtkSound(CurrMeleePart);
      addComAnimEvent();
      UI.Enable();
      HealthPool.Set(HealthPoint);
      UI.NameLoc.SetTerm(NpcHelper.GetNameTerm(id));
      UI.Level.text = Level.Str();
    }
    public override void SetFighter(Vector3 pos)
    {
      base.SetFighter(pos);
      Anim.Display.Set(transform, default, default, -999.9f);
    }
    /// <summary>
    /// The From tween slides the NPC in from 1.5 units behind its facing direction. The duration is
    /// up to 0.3 s shorter than the configured spawn time, and the animation starts at a random
    /// point.
    /// </summary>
    public override void Spawn()
    {
      base.Spawn();
      float duration = combatSettings.SpawnDuration + UnityEngine.Random.Range(-0.3f, 0f);
      transform
        .DOMoveX(transform.position.x - 1.5f * Anim.Direction, duration)
        .SetEase(Ease.OutQuad)
        .From();

      if (!IsSoul)
      {
        Anim.SetAlphaSlots(SpineSlots.ShadowColor.a, "Shadow");
      }
      Anim.GoToTimeRandom();
    }
  }
  public class FighterPet : FighterNpc
  {
    private TargetController targetControler;

    public FighterPet() { }

    public NpcId NpcId { get; private set; }
    /// <summary>
    /// Pets use the pet-specific health and power formulas from NpcHelper.
    /// </summary>
    public override int HealthPoint => NpcHelper.HealthPet(Data, Level);
    public override int Power => NpcHelper.PowerPet(Data, Level);

    public override bool CanDoTurn => base.CanDoTurn && targetControler.CurrTarget != null;

    [Inject]
    private void Init(TargetController targetControler)
    {
      this.targetControler = targetControler;
    }

    /// <summary>
    /// Sets Id, Level and Data so that SetFighter can build the pet from them.
    /// </summary>
    public void SetPet(NpcId id, int level)
    {
      NpcId = id;
      Level = level;
      name = "Pet " + NpcId.Str();
      Id = id;
      Data = NpcFighterData.Get(Id);
    }
    public override void SetFighter(Vector3 pos)
    {
      base.SetFighter(pos);
      setCommongFighterNPC(Id);
      Anim.Direction = 1;
    }
  }
  public class FighterState
  {
    public bool Activated;
    public bool Blocking;
    public bool Dead;
    public bool Dodging;
    public bool PlayingFlute;
  }
  public class FighterStatus
  {
    private static StatusGfx prefab;
    private float burnDmg;
    private float poisonDmg;
    /// <summary>
    /// Counts poison applications; shown as the "xN" text on the poison status.
    /// </summary>
    private float poisonStack;
    private Fighter fighter;
    private StatusGfx gfx;
    private ActionView actionDisplayer;

    public const float BurnDmgCoef = 0.4f;
    public const float PoisonDmgCoef = 0.25f;
    public const float RegenCoef = 0.08f;

    public static readonly StatusId[] Negative = new[] { StatusId.Burn, StatusId.Confused, StatusId.Poison, StatusId.Stun, StatusId.Weak };
    public static readonly StatusId[] Positive = new[] { StatusId.Regen, StatusId.Shield, StatusId.Strong };

    private FighterStatus(StatusManager<StatusId> statusManager, ActionView actionDisplayer)
    {
      Manager = statusManager;
      this.actionDisplayer = actionDisplayer;
    }

    public StatusManager<StatusId> Manager { get; private set; }
    public float ShieldProtectRatio { get; private set; }

    /// <summary>
    /// Nothing is added to a dead fighter. Positive statuses skip both the chance roll and
    /// resistance; resistance is only checked when the chance roll passes. Strong and Weak remove
    /// each other, and burn damage is replaced by the newest application.
    /// </summary>
    public void AddStatus(Status status, float power)
    {
      if (fighter.State.Dead) { return; }
      bool chanceOk = status.Chance >= Maths.Rand * 100 && !fighter.TryResistStatus(status.Id);
      if (chanceOk || IsPositive(status.Id))
      {
        Sfx.Play(Sfx.Combat.StatusStart[status.Id]);
        switch (status.Id)
        {
          case StatusId.Strong:
            Manager.Remove(StatusId.Weak);
            break;
          case StatusId.Weak:
            Manager.Remove(StatusId.Strong);
            break;
          case StatusId.Burn:
            burnDmg = power * BurnDmgCoef;
            break;
          case StatusId.Poison:
            // Poison stacks and each stack adds at least 1. Two poisons at power 10 add 2.5 each,
            // giving 5 damage per tick and the text "x2"; power 2 gives 0.5, raised to 1.
            float tmpPoisonDmg = power * PoisonDmgCoef;
            tmpPoisonDmg = Mathf.Clamp(tmpPoisonDmg, 1, tmpPoisonDmg);
            poisonDmg += tmpPoisonDmg;
            poisonStack++;
            break;
          case StatusId.Shield:
            ShieldProtectRatio = power;
            break;
        }
        string msg = status.Id == StatusId.Poison ? ("x" + poisonStack) : string.Empty;
        Manager.Add(status.Id, status.Duration, msg);
      }
    }
    public void AddStatus(List<Status> list, float power)
    {
      foreach (Status status in list)
      {
        AddStatus(status, power);
      }
    }
    public void CountTurn()
    {
      Manager.CountTurn();
    }
    /// <summary>
    /// Linear scan of the Positive array.
    /// </summary>
    public bool IsPositive(StatusId id)
    {
      foreach (StatusId pid in Positive)
      {
        if (pid == id)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Burn and regen skip their last loop, while poison applies on every loop.
    /// </summary>
    private void onBurnApply()
    {
      if (!Manager.IsLastLoop(StatusId.Burn))
      {
        actionDisplayer.OnStatusApply(StatusId.Burn, fighter);
        fighter.GetDamage(burnDmg, DmgText.Dot);
      }
    }
    private void onRegenApply()
    {
      if (!Manager.IsLastLoop(StatusId.Regen))
      {
        actionDisplayer.OnStatusApply(StatusId.Regen, fighter);
        fighter.GetHeal(RegenCoef);
      }
    }
    private void onShieldComplete()
    {
      ShieldProtectRatio = 0;
    }
    private void onPoisonApply()
    {
      actionDisplayer.OnStatusApply(StatusId.Poison, fighter);
      fighter.GetDamage(poisonDmg, DmgText.Dot);
    }
    private void onStunComplete()
    {
      fighter.Anim.CancelPulse();
      fighter.Idle();
    }
    /// <summary>
    /// Clears stored damage with the statuses so that a later poison starts a new stack.
    /// </summary>
    public void RemoveNegative()
    {
      Manager.RemoveMany(Negative);
      poisonStack = 0;
      poisonDmg = 0;
      burnDmg = 0;
    }
    public void RemovePositive()
    {
      Manager.RemoveMany(Positive);
      ShieldProtectRatio = 0;
    }
    /// <summary>
    /// The prefab is loaded once and cached in a static field, but every call creates a new effect
    /// object. Burn, regen and poison get apply callbacks; shield and stun only get completion
    /// callbacks.
    /// </summary>
    public void Set(Fighter fighter)
    {
      if (prefab == null)
      {
        prefab = Resources.Load<StatusGfx>("Combat/Actions/StatusGFX");
      }
      gfx = GameObject.Instantiate<StatusGfx>(prefab);
      this.fighter = fighter;
      Manager
        .Set(this.fighter.gameObject, gfx.gameObject)
          .SetEvents(StatusId.Burn, onBurnApply)
          .SetEvents(StatusId.Regen, onRegenApply)
          .SetEvents(StatusId.Shield, null, onShieldComplete)
          .SetEvents(StatusId.Poison, onPoisonApply)
          .SetEvents(StatusId.Stun, null, onStunComplete);
      gfx.transform.position = Vector2.zero;
      gfx.transform.localScale = Vector3.one * 4;
    }
    public void UpdateGfxPos()
    {
      Manager.SetParticlePos(StatusId.Confused, fighter.AbovePos);
      // Poison particles take two positions, above the fighter and at its core.
      Manager.SetParticlePos(StatusId.Poison, fighter.AbovePos, fighter.CorePos);
      Manager.SetParticlePos(StatusId.Stun, fighter.AbovePos);
      Manager.SetParticlePos(StatusId.Burn, fighter.CorePos);
      Manager.SetParticlePos(StatusId.Shield, fighter.CorePos);
      Manager.SetParticlePos(StatusId.Regen, fighter.CorePos);
    }
    public void UpdateSortingOrder(int fighterSortingOrder)
    {
      // Places the renderers listed in gfx.Above one step in front of the fighter's sorting order.
      Array.ForEach(gfx.Above, renderer => renderer.sortingOrder = fighterSortingOrder + 1);
    }
    /// <summary>
    /// Resets only the stored values; active statuses in Manager are left as they are.
    /// </summary>
    public void Reset()
    {
      poisonStack = 0;
      poisonDmg = 0;
      burnDmg = 0;
      ShieldProtectRatio = 0;
    }
    public void Stop()
    {
      Manager.Stop();
    }
  }
  public class FighterTaming
  {
    private FighterEnemy enemy;
    private Pet.PetData petData;

    public FighterTaming(Pet.PetData petData)
    {
      this.petData = petData;
    }

    public NpcId NpcId { get; private set; }
    public int[] Melody { get; set; }
    public int Step { get; set; }
    public bool Captured { get; set; }

    /// <summary>
    /// Starts at step 1 under slow motion. Each Progress plays HeartPoof with the current step and
    /// then advances: 1, 2 and 3 are played, and the third call moves the step to 4, which
    /// captures.
    /// </summary>
    public void Start()
    {
      SGTime.SlowMotion(0.5f, 1.5f, 0.25f, 0.25f, Ease.OutCubic, Ease.InCubic);
      Step = 1;
    }
    public void Progress()
    {
      Particles.Play(("HeartPoof" + Step).ToEnum<ParticleId>(), enemy.AbovePos);
      Step++;
      if (Step > 3)
      {
        Captured = true;
        SGTime.SlowMotion(0.5f, 2.0f, 0.25f, 0.25f, Ease.OutCubic, Ease.InCubic);
        Sfx.Play("UnlockMajor");
        // On capture the enemy is deactivated and killed, then plays idleFight once at 0.4 speed
        // and disappears when it ends.
        enemy.Deactivate();
        enemy.Die();
        enemy.Anim.Play(
          enemy.GetAnim("idleFight"),
          loop: false,
          onEnd: enemy.Disappear,
          timeScale: 0.4f,
          forceRepeat: true
        );
      }
    }
    /// <summary>
    /// A melody is loaded only for enemies whose id is a pet; any other enemy keeps a null melody.
    /// </summary>
    public void Set(FighterEnemy enemy)
    {
      this.enemy = enemy;
      Melody = null;
      Step = 0;
      Captured = false;

      if (enemy.Id.IsPet())
      {
        NpcId = enemy.Id;
        Step = 0;
        Melody = petData.Get(NpcId).Melody;
      }
    }
  }
  public class FluteController
  {
    private FighterHero hero;

    public FluteController(FighterHero fighterHero)
    {
      hero = fighterHero;
    }

    /// <summary>
    /// Stops the flute and ends the hero's action if the hero is still acting.
    /// </summary>
    public void CompleteMelody()
    {
      stop();
      hero.ActionManager.EndActionIfActing();
    }
    public void PlayNote(int index)
    {
      // The note index selects the "Flute" sound variant, and a music note particle appears at the
      // animation's bone point.
      Sfx.Play("Flute", 1f, null, 0f, "Flute" + index);
      Particles.Play(ParticleId.MusicNote, hero.Anim.BonePointPos);
    }
    /// <summary>
    /// Hides the shields and melee weapon and shows the instrument. When the one-shot playFlute
    /// animation ends, stop runs.
    /// </summary>
    public void PlayStart()
    {
      hero.HeroUI.SwitchFlutePanel();
      hero.State.PlayingFlute = true;
      hero.Hero.Skin.Hide("Shield");
      hero.Hero.Skin.Hide("ShieldFront");
      hero.Hero.Skin.Show("Instrument");
      hero.Hero.Skin.HideMeleeWeapon(hero.Anim);
      hero.Anim.Play("playFlute", false, () => stop(), 1.0f, forceRepeat: true);
    }
    /// <summary>
    /// Makes the same SwitchFlutePanel call as PlayStart, clears the flute state and returns the
    /// hero to idle.
    /// </summary>
    public void stop()
    {
      hero.HeroUI.SwitchFlutePanel();
      hero.State.PlayingFlute = false;
      hero.Idle();
    }
  }
}
