using System;
using System.Collections.Generic;
using DG.Tweening;
using TorsaRen;
using UnityEngine;

namespace Training
{
	/// <summary>
	/// A pooled training target. Spawn shows it after a delay; a target with a lifetime
	/// (TargetData Duration) warns when it runs out and misses WarningDuration later. GetHit shows
	/// the hit and puts it to sleep a second later; GetScored then reports the score to the
	/// training through OnGetScored (a Stick target scores once, a Bounce one, the coin, on every
	/// hit); Miss reports through OnMiss.
	/// </summary>
	public abstract class TargetBase : SGBehaviour, IPoolable
	{
		public enum Type { Ground, Extent, Roll, Oscilate, Rotate, RotateOscilate, Dummy, Coin, Gravity, Still, Fill, Star, Ring, Chaser, Egg }

		public delegate void ScoredHandler(TargetBase target, bool star, float starScale = 1);

		/// <summary>Limits of the range spawn area and the depth curve, set by TrainingRange.</summary>
		public static Transform BotL, BotR, TopL, TopR;
		public static AnimationCurve ScaleByDepth;

		public event ScoredHandler OnGetScored;
		public event Action OnMiss;

		[SerializeField] protected SpriteRenderer targetSprite;
		[SerializeField] protected Transform spritePivot;

		protected SGAnimation anim;
		protected Rigidbody2D rigid;
		protected Dictionary<SpriteRenderer, SpriteData> sprites;
		protected Vector3 targetSpriteOrigin;
		protected Type type;
		protected TargetDataStru currData;
		protected float scale = 1;
		protected bool starHit;

		// Spawned and neither missed nor scored (for a Stick target); hit once.
		private bool alive, hit;

		public Depth Depth { get; protected set; }
		public bool IsStar { get { return type == Type.Star; } }
		public CollisionMode CollisionMode { get { return currData.CollisionMode; } }

		/// <summary>Id of this target's delayed calls (life, sleep), killed together.</summary>
		protected string TweenCallSleep { get { return GetInstanceID() + "CallSleep"; } }

		protected override void Awake()
		{
			base.Awake();
			anim = GetComponentInChildren<SGAnimation>(true);
			rigid = GetComponent<Rigidbody2D>();
			sprites = new Dictionary<SpriteRenderer, SpriteData>();
			foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>(true))
				sprites[s] = new SpriteData(s.color, s.sortingOrder);
			if (targetSprite)
				targetSpriteOrigin = targetSprite.transform.localPosition;
		}

		/// <summary>Shows the target after delay seconds, with the settings of its type.</summary>
		public void Spawn(Type type, float delay)
		{
			this.type = type;
			currData = TargetData.Get(type);
			// Kept invisible (and out of reach) during the delay.
			transform.localScale = Vector3.zero;
			if (delay > 0)
				DOVirtual.DelayedCall(delay, spawn, false).SetId(TweenCallSleep);
			else
				spawn();
		}

		protected virtual void spawn()
		{
			alive = true;
			setScale();
			setPosition();
			if (currData.SfxPop != string.Empty)
				Sfx.Play(currData.SfxPop);
			displaySpawn();
			if (currData.Duration > 0)
			{
				DOVirtual.DelayedCall(currData.Duration, displayWarning, false).SetId(TweenCallSleep);
				DOVirtual.DelayedCall(currData.Duration + TargetData.WarningDuration, Miss, false).SetId(TweenCallSleep);
			}
		}

		protected virtual void setPosition() { }

		protected virtual void setScale()
		{
			scale = currData.ScaleLimits.Max;
			transform.localScale = Vector3.one * scale;
		}

		/// <summary>Records the hit (star or not) and shows it; the target sleeps a second later.</summary>
		public virtual void GetHit(Vector3 pos, Collider2D coll = null)
		{
			if (!alive || hit)
				return;
			hit = true;
			// Stops the life timer and the target's own update (a chaser stops moving).
			DOTween.Kill(TweenCallSleep);
			killMoveTween();
			enabled = false;
			starHit = getStarHit(pos, coll);
			displayHitFx(pos);
			DOVirtual.DelayedCall(1, Sleep, false).SetId(TweenCallSleep);
		}

		/// <summary>Reports the score; bonus makes it a star (an arrow piercing several targets, a chaser escaped).</summary>
		public void GetScored(bool bonus = false)
		{
			if (!alive)
				return;
			if (CollisionMode == CollisionMode.Stick)
			{
				alive = false;
				enabled = false;
			}
			if (OnGetScored != null)
				OnGetScored(this, starHit || bonus);
		}

		public void Miss()
		{
			if (!alive || hit)
				return;
			alive = false;
			DOTween.Kill(TweenCallSleep);
			killMoveTween();
			displayMiss();
			if (OnMiss != null)
				OnMiss();
			DOVirtual.DelayedCall(TargetData.MissFadeDuration, Sleep, false).SetId(TweenCallSleep);
		}

		/// <summary>Removes the target quickly without any score or miss.</summary>
		public void ForceDisappear()
		{
			if (!gameObject.activeSelf)
				return;
			alive = false;
			DOTween.Kill(TweenCallSleep);
			killMoveTween();
			transform.DOScale(Vector3.zero, TargetData.ForcedFadeDuration).OnComplete(Sleep);
		}

		public virtual Vector3 GetStarPos()
		{
			return transform.position;
		}

		public virtual IPoolable Reset()
		{
			alive = hit = starHit = false;
			enabled = true;
			DOTween.Kill(TweenCallSleep);
			DOTween.Kill(transform);
			killMoveTween();
			transform.rotation = Quaternion.identity;
			foreach (var s in sprites)
				s.Key.color = s.Value.ColorOrigin;
			return this;
		}

		public void Sleep()
		{
			alive = false;
			DOTween.Kill(TweenCallSleep);
			killMoveTween();
			gameObject.SetActive(false);
		}

		protected virtual bool getStarHit(Vector3 pos, Collider2D coll)
		{
			return false;
		}

		protected virtual void killMoveTween() { }

		protected virtual void displaySpawn() { }

		protected virtual void displayHitFx(Vector3 pos)
		{
			displayHitFxBase(pos);
		}

		/// <summary>What every hit shows: the type's hit sound.</summary>
		protected void displayHitFxBase(Vector3 pos)
		{
			if (currData.SfxHit != string.Empty)
				Sfx.Play(currData.SfxHit);
		}

		protected virtual void displayWarning()
		{
			if (targetSprite)
				targetSprite.DOColor(TargetData.WarningColor, TargetData.WarningDuration);
		}

		protected virtual void displayMiss()
		{
			transform.DOShakePosition(0.45f, 0.42f, 85);
			if (targetSprite)
			{
				targetSprite.color = TargetData.MissColor;
				targetSprite.DOColor(SGColors.Alpha0, TargetData.MissFadeDuration);
			}
		}
	}
}
