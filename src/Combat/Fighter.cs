/*
 * Defines the tunable hit effects and text colors (ActionSettings) and the Unity behaviour for one
 * combatant. Zenject calls Init first, then SetFighter, SetFighterUI and Spawn ready the fighter,
 * and TryExecuteTurn runs once per turn. Incoming attacks go through GetHit to computeDamageTaken,
 * then GetDamage, and may end in Die, then Disappear, then the Disappeared event. State flags,
 * HealthPool and Status are shared by all these steps. Subclasses supply Resistance, executeTurn,
 * TryBlock, TryDodge and TryCritic.
 */
using AnimationSpine;
using DG.Tweening;
using Hero;
using TorsaRen;
using TorsaRen.Animation;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Combat
{
	[Serializable]
	public class ActionSettings
	{
		[Header("Hit FX")]
		[SerializeField]
		private HitFXData[] hitFX = Array.ConvertAll(new HitFXData[7], x => new HitFXData()); // one per HitPower, P0..P6

		[Header("Colors")]
		[SerializeField]
		private Color dgmColor;

		[SerializeField]
		private Color dmgCriticColor;

		[SerializeField]
		private Color blockedDmgColor;

		[SerializeField]
		private Color healColor;

		[SerializeField]
		private Color burnColor;

		[SerializeField]
		private Color poisonColor;

		[SerializeField]
		private Color confusedColor;

		public HitFXData[] HitFX
		{
			get
			{
				return this.hitFX;
			}
		}

		public Color DmgColor
		{
			get
			{
				return this.dgmColor;
			}
		}

		public Color DmgCriticColor
		{
			get
			{
				return this.dmgCriticColor;
			}
		}

		public Color BlockedDmgColor
		{
			get
			{
				return this.blockedDmgColor;
			}
		}

		public Color HealColor
		{
			get
			{
				return this.healColor;
			}
		}

		public Color BurnColor
		{
			get
			{
				return this.burnColor;
			}
		}

		public Color PoisonColor
		{
			get
			{
				return this.poisonColor;
			}
		}
	}

	public class Fighter : SGBehaviour
	{
		/// <summary>
		/// Matches the literal scale that SetFighter passes to Display.Set.
		/// </summary>
		public const float Scale = 0.42f;

		private GameObject statusParticles;

		protected Fighter lastAttacker;

		/// <summary>
		/// Set when the prevent-death ring saves a hero, and cleared in Spawn, so the save can
		/// happen once per spawn.
		/// </summary>
		private bool escapedDeathOnce;

		protected CombatSettings combatSettings;

		protected ActionView actionFx;

		/// <summary>
		/// A tween id built from the GameObject name, which Die uses to cancel this fighter's
		/// pending delayed calls; fighters with the same name share it.
		/// </summary>
		public string DelayedCall {
			get {
				return "FighterDelayedCall" + base.name;
			}
		}

		public event FighterHandler OnDie;

		public event Action Disappeared;

		public SGAnimation Anim {
			get;
			protected set;
		}

		public float IdleTimeScale {
			get;
			set;
		}

		public SGSkin Skin {
			get;
			protected set;
		}

		public int Level {
			get;
			set;
		}

		public ResourcePool HealthPool {
			get;
			protected set;
		}

		public Race Race {
			get;
			protected set;
		}

		public virtual Resistance Resistance {
			get {
				return null;
			}
		}

		public FighterState State {
			get;
			private set;
		}

		/// <summary>
		/// For example, a ShieldProtectRatio of 0.3 leaves 0.7 of the damage.
		/// </summary>
		protected virtual float DmgReductionRatio {
			get {
				return 1f - Status.ShieldProtectRatio;
			}
		}

		/// <summary>
		/// Strong is checked first, so a fighter with both Strong and Weak deals double damage.
		/// </summary>
		private float StatusDamageMod {
			get {
				if (Status.Manager.Has(StatusId.Strong)) {
					return 2f;
				} else if (Status.Manager.Has(StatusId.Weak)) {
					return 0.5f;
				} else {
					return 1f;
				}
			}
		}

		public virtual bool CanDoTurn {
			get {
				return !State.Dead && !Status.Manager.Has(StatusId.Stun);
			}
		}

		/// <summary>
		/// True for any fighter that is not an enemy, and for enemies that are neither boss nor
		/// merc.
		/// </summary>
		public bool OneShotable {
			get {
				return !(this is FighterEnemy) || (!(this as FighterEnemy).IsBoss && !(this as FighterEnemy).IsMerc);
			}
		}

		public string CurrMeleePart {
			get {
				if (Skin != null && Skin.HasSlot("Weapon")) {
					return EquipmentHelper.GetWeaponPart(Skin.GetAttachment("Weapon"));
				} else {
					return string.Empty;
				}
			}
		}

		public Fighter EvadedAttacker {
			get;
			protected set;
		}

		public bool IsGone {
			get;
			set;
		}

		public bool IsSoul {
			get {
				return Race == global::Race.Soul;
			}
		}

		public SfxAtk MeleeAtkSfx {
			get;
			protected set;
		}

		public FighterUI UI {
			get;
			protected set;
		}

		public Vector2 AbovePos {
			get {
				return Anim.GetBonePos("PointAbove", 1f);
			}
		}

		public Vector2 AbovePosOffset(float offsetUp) {
			return Anim.GetBonePos("PointAbove", 1f) + Vector3.up * offsetUp;
		}

		public Vector2 CorePos {
			get {
				return Anim.GetBonePos("PointCore", 1f);
			}
		}

		public TextDisplayer TextDisplayer {
			get;
			private set;
		}

		public FighterStatus Status {
			get;
			private set;
		}

		public FighterAction ActionManager {
			get;
			private set;
		}

		/// <summary>
		/// Gives Status and ActionManager a back reference to this fighter and disables the
		/// behaviour, so Update does not run until Spawn.
		/// </summary>
		[Inject]
		private void Init(CombatSettings combatSettings, ActionView actionFx, FighterStatus status, FighterAction action, TextDisplayer textDisplayer) {
			this.combatSettings = combatSettings;
			this.actionFx = actionFx;
			Status = status;
			ActionManager = action;
			TextDisplayer = textDisplayer;
			Status.Set(this);
			ActionManager.Set(this);
			State = new FighterState();
			HealthPool = new ResourcePool();
			IdleTimeScale = 1f;
			base.enabled = false;
		}

		/// <summary>
		/// Needs Anim to be set already; a Soul-race fighter's Skin must be a SoulSkin for the cast
		/// to succeed.
		/// </summary>
		protected void addComAnimEvent() {
			ActionManager.AddAnimEvent();
			Anim.AddEventAction("dodgeEnd", onDodgeEnd);
			if (Race == global::Race.Soul) {
				(Skin as SoulSkin).AddEventAnim(Anim);
			}
		}

		/// <summary>
		/// Example: power 40 with Strong (x2) and 10 blocked gives 70; element resistance 0.25
		/// leaves 0.75; shield ratio 0.2 leaves 0.8; 70 × 0.75 × 0.8 = 42.
		/// </summary>
		protected float computeDamageTaken(Fighter attacker, float blockedDmg = 0f) {
			float dmg = attacker.ActionManager.CurrPower * attacker.StatusDamageMod - blockedDmg;
			float reductionRatio = 1f - Resistance.Get(attacker.ActionManager.CurrData.Element);

			return dmg * reductionRatio * DmgReductionRatio;
		}

		public virtual void Deactivate() {
			base.enabled = false;
			base.transform.DOKill();
		}

		/// <summary>
		/// Stops Update and transform tweens first, then cancels delayed calls and statuses.
		/// State.Dead is set before OnDie fires, and the die animation calls Disappear when it
		/// finishes.
		/// </summary>
		public virtual void Die() {
			Deactivate();
			DOTween.Kill(DelayedCall);
			IsGone = false;
			Status.Stop();
			ResetState();
			State.Dead = true;
			Anim.Play("die", false, Disappear, 1f, false, 0f);
			Anim.CancelPulse();
			ActionManager.EndActionIfActing();
			if (this.OnDie != null) {
				this.OnDie(this);
			}
		}

		/// <summary>
		/// Fades the animation to zero over DisappearDuration and raises Disappeared only once the
		/// fade completes.
		/// </summary>
		public virtual void Disappear() {
			Anim.Fade(-1f, 0f, combatSettings.DisappearDuration, Ease.Linear, new TweenCallback(disappearComplete), 0f);
		}

		private void disappearComplete() {
			if (this.Disappeared != null) {
				this.Disappeared();
			}
		}

		/// <summary>
		/// The default turn counts toward status turn counters.
		/// </summary>
		protected virtual TurnInfo executeTurn() {
			return new TurnInfo(true, false);
		}

		/// <summary>
		/// Heroes use a default NpcId; other fighters are read as FighterNpc to get their Id for
		/// the skin-specific suffix.
		/// </summary>
		public string GetAnim(string id) {
			NpcId reference = (!(this is FighterHero)) ? (this as FighterNpc).Id : default(NpcId);
			return AnimHelper.TrySuffix(Anim, id, NpcHelper.GetAnimSuffixForSkin(reference, Race, Skin, this));
		}

		public void GetBlocked(bool countered) {
			Anim.Play(Anim.TryId("getBlock", "getHit"), false, idleCheckGone, 1f, false, 0f);
		}

		/// <summary>
		/// If health drops to zero or below, a hero that has not been saved yet gets one ring roll
		/// to survive on 1 health with negative statuses cleared; every other case calls Die.
		/// </summary>
		public void GetDamage(float value, DmgText type) {
			HealthPool.Decrease(value);
			TextDisplayer.Damage(type, AbovePos, -Anim.Direction, value);
			if (HealthPool.Curr <= 0f) {
				if (this is FighterHero && !escapedDeathOnce && (this as FighterHero).TryRing(RingEffect.PreventDeath, 100f)) {
					escapedDeathOnce = true;
					HealthPool.Curr = 1f;
					Status.RemoveNegative();
					GameStats.Set(GameStatsId.UsedOofRing, 1f);
					SteamAPI.SubmitMisc();
				} else {
					Die();
				}
			}
		}

		/// <summary>
		/// Returns false without any effect if the fighter is already dead. Zero damage shows the
		/// Resist text but still goes through GetDamage. The hit animation plays only if it can cut
		/// the current one, the damage is nonzero and there is no Shield. Status effects apply only
		/// while the fighter is still alive.
		/// </summary>
		public bool GetHit(Fighter attacker) {
			if (!State.Dead) {
				lastAttacker = attacker;
				ResetState();
				ResetAnim();
				float damage = computeDamageTaken(attacker, 0f);
				if (damage == 0f) {
					TextDisplayer.Bonus(AbovePos, "Combat/Event/Resist");
				}
				GetDamage(damage, ActionHelper.GetDamageText(attacker));
				if (!State.Dead) {
					if (Anim.CanBeCut && damage != 0f && !Status.Manager.Has(StatusId.Shield)) {
						Anim.Play(GetAnim("getHit"), false, idleCheckGone, 1f, true, 0f);
					}
					ActionManager.ApplyStatusAndProperty(new List<Fighter>
					{
						this
					}, attacker.ActionManager.CurrData, damage);
				} else if (attacker is FighterHero && SGExtObject.Str(attacker.ActionManager.CurrId).StartsWith("AtkBow") && (attacker as FighterHero).TryRing(RingEffect.FreeBowOnKillChance, RingStats.Instance.FreeBowOnKillChance)) {
					(attacker as FighterHero).HeroUI.BtnAtkBow.IncreaseStack(1);
				}
				// If a hero's bow attack kills this fighter, a ring chance can add one stack to
				// the hero's bow button.
				return true;
			} else {
				return false;
			}
		}

		public void GetHeal(float ratio) {
			// Heals a fraction of max health, rounded up, e.g. 0.15 × 110 = 16.5 becomes 17.
			int value = Mathf.CeilToInt(ratio * HealthPool.Max);
			HealthPool.Increase(value);
			TextDisplayer.Heal(AbovePos, value);
		}

		public void Idle() {
			ResetState();
			ResetAnim();
			// The stun idle is used only when the fighter is stunned and the skeleton has that
			// animation.
			string id = (!Status.Manager.Has(StatusId.Stun) || !Anim.HasAnim("idleStun")) ? "idleFight" : "idleStun";
			Anim.Play(GetAnim(id), true, null, 1f, false, 0f);
		}

		/// <summary>
		/// Runs as the end callback of the hit and block animations; a fighter marked IsGone then
		/// returns through ActionManager.OnBack.
		/// </summary>
		private void idleCheckGone() {
			Idle();
			if (IsGone) {
				ActionManager.OnBack();
			}
		}

		protected void initState() {
			State.Dead = false;
			State.Activated = true;
		}

		private void onDodgeEnd() {
			State.Dodging = false;
		}

		protected override void OnDestroy() {
			Status.Stop();
		}

		public void ResetAnim() {
			ActionManager.ResetAnim();
			if (Skin is SoulSkin) {
				(Skin as SoulSkin).ShowMainWeapons(Anim);
			}
		}

		public void ResetState() {
			State.PlayingFlute = false;
			State.Dodging = false;
			State.Blocking = false;
		}

		public virtual void SetFighter(Vector3 pos) {
			// Scale 0.42 matches the Scale constant.
			Display.Set(null, pos, Vector3.one * 0.42f, -999.9f, true);
			ResetState();
			TextDisplayer.Set();
		}

		/// <summary>
		/// Hands the UI's status icons to the status manager and binds the health bar, then starts
		/// with the UI disabled.
		/// </summary>
		public void SetFighterUI(FighterUI ui) {
			UI = ui;
			Status.Manager.StatusIconsManager = UI.StatusIcons;
			Status.Manager.StatusIconsManager.Set<StatusId>("Sprites/StatusIcons/", 30f);
			HealthPool.SetBar(UI.HealthBar);
			UI.Disable();
		}

		public void SetSortingOrder(int sortingOrder) {
			Anim.SortOrder = sortingOrder;
			Status.UpdateSortingOrder(sortingOrder);
		}

		/// <summary>
		/// Re-arms the death save, enables Update, and fades in over half of SpawnDuration.
		/// </summary>
		public virtual void Spawn() {
			escapedDeathOnce = false;
			base.enabled = true;
			Idle();
			Status.Reset();
			SetSortingOrder(Anim.SortOrderOrigin);
			Anim.Fade(0f, 1f, combatSettings.SpawnDuration / 2f, Ease.Unset, null, 0f);
		}

		public virtual EvadeResult TryBlock(Fighter attacker) {
			return default(EvadeResult);
		}

		public virtual bool TryCritic() {
			return false;
		}

		public virtual EvadeResult TryDodge(Fighter attacker) {
			return default(EvadeResult);
		}

		/// <summary>
		/// A dead or stunned fighter skips its action, a confused one attacks itself, and the rest
		/// use the subclass executeTurn. Status turns are counted only when the result says it
		/// counts as a turn.
		/// </summary>
		public TurnInfo TryExecuteTurn() {
			TurnInfo result;
			if (!CanDoTurn) {
				result = new TurnInfo(true, true);
			} else if (Status.Manager.Has(StatusId.Confused)) {
				ActionManager.Do(ActionId.AtkSelf);
				result = new TurnInfo(true, false);
			} else {
				result = executeTurn();
			}
			if (result.CountAsTurn) {
				Status.CountTurn();
			}
			return result;
		}

		public virtual bool TryResistStatus(StatusId id) {
			if (Resistance != null) {
				// The resist succeeds when the stored resistance value is greater than the
				// Maths.Rand roll.
				bool flag = (double)Resistance.Get(id) > Maths.Rand;
				if (flag) {
					TextDisplayer.Bonus(AbovePos, "Combat/Event/Resist");
				}
				return flag;
			} else {
				return false;
			}
		}

		public override string ToString() {
			return base.ToString();
		}

		/// <summary>
		/// Runs only while enabled, between Spawn and Deactivate; any idle-type animation is kept
		/// at IdleTimeScale each frame.
		/// </summary>
		protected virtual void Update() {
			Status.UpdateGfxPos();
			if (Anim.IsPlayingType("idle")) {
				Anim.SetTimeScale(IdleTimeScale);
			}
		}

		public void WalkAway(int direction = 1) {
			// Moves to 3 units past the main camera's right edge, mirrored when direction is -1,
			// over 2.65 seconds, and flips the sprite to face the way it walks.
			base.transform.DOMoveX((SGExtCameraOrtho.Right(Camera.main) + 3f) * (float)direction, 2.65f, false).SetEase(Ease.Linear);
			Anim.Play("walk", true, null, 1f, false, 0f);
			Anim.FlipX = !Anim.FlipX;
		}

		public virtual void Win() {
			Idle();
			// Plays the idle at 0.6 speed.
			Anim.SetTimeScale(0.6f);
		}
	}
}
