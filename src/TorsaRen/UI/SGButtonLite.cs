/*
 * A lightweight button built on MouseListener callbacks instead of UI events. Awake enables sound,
 * registers the optional collider and builds a default SGDisplay for this transform. It also finds
 * sprites and hands the first SpriteRenderer's cloned material to Effects. The onClick, onEnter,
 * onExit and onRightClick overrides call the base first, then play the matching effect. Click and
 * enter also play a sound keyed by ButtonType.
 */
using DG.Tweening;
using UnityEngine;

namespace TorsaRen.UI
{
	public sealed class SGButtonLite : MouseListener
	{
		[Header("Mouse Effects"), SerializeField, Tooltip("Reference to a transform on which to apply effect (default = this.transform)")]
		private Transform transformTarget;
		[SerializeField]
		private ButtonType type;
		[SerializeField]
		private Effects effects;
		[SerializeField]
		private Collider2D mouseCollider;
		private SGDisplay display;
        /// <summary>
        /// Setting it also passes the collider to SetCollider, as Awake does for the serialized
        /// one.
        /// </summary>
        public Collider2D MouseCollider {
            get
            {
                return this.mouseCollider;
            }
            set
            {
                mouseCollider = value;
                SetCollider(mouseCollider);
            }
        }
		private string SfxDown
		{
			get
			{
				return "ButtonDown" + this.type.ToString();
			}
		}
		private string SfxEnter
		{
			get
			{
				return "ButtonEnter" + this.type.ToString();
			}
		}
		public bool ActiveSfx
		{
			get;
			set;
		}
		public bool ActiveSfxClick
		{
			get;
			set;
		}
		public SpriteRenderer Sprite
		{
			get;
			private set;
		}
		public SpriteRenderer Sprite2
		{
			get;
			private set;
		}
		protected override void Awake()
		{
			base.Awake();
			// Both sound switches turn on at every Awake; the click sound needs both.
			this.ActiveSfx = true;
			this.ActiveSfxClick = true;
			if (this.mouseCollider != null)
			{
				this.SetCollider(mouseCollider);
			}
			this.display = new SGDisplay(base.transform);
			this.display.Set(null, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), -999.9f, true);
			// First SpriteRenderer on this object or its children, inactive ones included. Sprite2
			// is the child named Dagger2, if any.
			this.Sprite = base.GetComponentInChildren<SpriteRenderer>(true);
			this.Sprite2 = base.gameObject.GetComponentNamed<SpriteRenderer>("Dagger2", true);
			this.setEffect(this.Sprite, true);
		}
		protected override void onClick()
		{
			base.onClick();
			this.effects.ApplyDown();
			if (this.ActiveSfx && this.ActiveSfxClick && this.SfxDown != null)
			{
				Sfx.Play(this.SfxDown, 1f, null, 0f, null);
			}
		}
		protected override void onEnter()
		{
			base.onEnter();
			this.effects.ApplyEnter();
			if (this.ActiveSfx && this.SfxEnter != null)
			{
				Sfx.Play(this.SfxEnter, 1f, null, 0f, null);
			}
		}
		protected override void onExit()
		{
			base.onExit();
			this.effects.ApplyExit();
		}
		/// <summary>
		/// A right click plays the down effect without sound.
		/// </summary>
		protected override void onRightClick()
		{
			base.onRightClick();
			this.effects.ApplyDown();
		}
		/// <summary>
		/// Clones the material so effects don't change shared ones. With no sprite, effects still
		/// drive this transform through the default display, without a material.
		/// </summary>
		private void setEffect(SpriteRenderer sprite, bool init = false)
		{
			if (sprite != null)
			{
				sprite.material = new Material(sprite.material);
				if (this.transformTarget == null)
				{
					this.effects.Set(base.transform, this.display, sprite.material, init);
				}
				else
				{
					SGDisplay sGDisplay = new SGDisplay(this.transformTarget);
					sGDisplay.Set(null, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), -999.9f, true);
					this.effects.Set(this.transformTarget, sGDisplay, sprite.material, init);
				}
			}
			else
			{
				this.effects.Set(base.transform, this.display, null, init);
			}
		}
	}
}
