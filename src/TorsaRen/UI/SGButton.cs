/*
 * Implements a UI button driven by Unity EventSystem pointer callbacks. Awake resolves a visual
 * target (an Image, else a SpriteRenderer, else the bare transform) and hands it to Effects with a
 * cloned material. It also prepares the optional over effect and the StateOn and StateOff
 * children. Each pointer callback checks the Clickable, Overable and Interactable predicates, then
 * applies effects and sound through the ApplyFX methods. It then raises Clicked, Released, Entered
 * or Exited through virtual methods that subclasses override. SetSelect shows selection using
 * GroupSetting, which SGButtonGroup assigns before its first call.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;

namespace TorsaRen.UI
{
	[Serializable]
	public class SGButton : SGUIElement, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private ButtonType buttonType;
		[SerializeField]
		private Effects effects;
		[Header("Over and Select"), SerializeField, Tooltip("The image that will be enabled, disabled if selected/unselected in a SGButtonGroup")]
		protected Image selectEffect;
		[SerializeField, Tooltip("The image that will be enabled, disabled when enter/exit")]
		protected Image overEffect;
		[SerializeField]
		private SGButton.OverEffectMode overEffectMode;
		/// <summary>
		/// Set by SetTooltip; while false, pointer enter and exit leave the shared tooltip alone.
		/// </summary>
		private bool hasTooltip;
		private string tooltipText;
		private Tween tweenTooltip;
		/// <summary>
		/// Material stashed by Awake in EnableDisableMaterial mode and put back on pointer enter.
		/// </summary>
		private Material materialOver;
		protected Transform stateOn;
		protected Transform stateOff;
		protected Image stateOffImage;
		private SGTooltip tooltip;
		/// <summary>
		/// Inspector default copied into ActiveSfx in Awake; later changes go through the property.
		/// </summary>
		[SerializeField]
		private bool activeSfx = true;
		[Header("Mouse Effects"), SerializeField, Tooltip("Reference to a transform on which to apply effect (default = this.transform)")]
		protected Transform tweenTarget;
		public event SGButton.ButtonHandle Clicked;

		public event SGButton.ButtonHandle Entered;

		public event SGButton.ButtonHandle Exited;

		public event SGButton.ButtonHandle Released;
        public Image OverEffect { get { return overEffect; } set { overEffect = value; } }
		public SGButton.OverEffectMode OverMode
		{
			get
			{
				return this.overEffectMode;
			}
		}
		public bool ActiveSfx
		{
			get;
			set;
		}
		/// <summary>
		/// Predicates consulted on every pointer event. Awake replaces any left null with one
		/// returning true, so assign them before Awake to gate input.
		/// </summary>
		public SGButton.CanFireEvent Clickable
		{
			get;
			set;
		}
		public SGButton.CanFireEvent Overable
		{
			get;
			set;
		}
		public SGButton.CanFireEvent Interactable
		{
			get;
			set;
		}
		public bool IsOvered
		{
			get;
			set;
		}
		public bool Selected
		{
			get;
			private set;
		}
		public SGButtonGroupSettings GroupSetting
		{
			get;
			set;
		}
		private string SfxDown
		{
			get
			{
				return "ButtonDown" + this.buttonType.ToString();
			}
		}
		private string SfxEnter
		{
			get
			{
				return "ButtonEnter" + this.buttonType.ToString();
			}
		}
		/// <summary>
		/// Receives the shared tooltip through Zenject injection; the pointer handlers use it only
		/// after SetTooltip.
		/// </summary>
		[Inject]
		private void Inject(SGTooltip tooltip)
		{
			this.tooltip = tooltip;
		}
		/// <summary>
		/// Applies a group color only when its Use flag is set, otherwise the image keeps its
		/// current color. Requires GroupSetting to be assigned.
		/// </summary>
		private void appplySelectionColor(Image img)
		{
            if (img != null)
            {
                if(this.Selected)
                {
                    img.color = this.GroupSetting.UseColorSelected ? this.GroupSetting.ColorSelected : img.color;
                }
                else
                {
                    img.color = this.GroupSetting.UseColorUnselected ? this.GroupSetting.ColorUnselected : img.color;
                }
            }
		}
		protected override void Awake()
		{
			// Setup runs once; the inherited Awaken flag makes repeated calls return early.
			if (this.Awaken)
			{
				return;
			}
			base.Awake();
			this.ActiveSfx = this.activeSfx;
			if (this.Clickable == null)
			{
				this.Clickable = (() => true);
			}
			if (this.Overable == null)
			{
				this.Overable = (() => true);
			}
			if (this.Interactable == null)
			{
				this.Interactable = (() => true);
			}
			// Image falls back to the first Image on this object or its children. A SpriteRenderer
			// is searched only when no Image exists.
			if (this.Image == null)
			{
				this.Image = base.gameObject.GetComponentInChildren<Image>();
			}
			if (this.Image == null && this.spriteRenderer == null)
			{
				this.spriteRenderer = base.gameObject.GetComponentInChildren<SpriteRenderer>();
			}
			// Effects get exactly one target: the Image, else the sprite, else the bare transform
			// with no material.
			if (this.Image != null)
			{
				this.setEffect(this.Image, true);
			}
			else if (this.spriteRenderer != null)
			{
				this.setEffect(this.spriteRenderer, true);
			}
			else
			{
				this.setEffect(true);
			}
			// Either lookup may find nothing; the non-fade path of UpdateStateOnOff checks for
			// that.
			this.stateOn = base.gameObject.GetComponentNamed<Transform>("StateOn", true) ;
			this.stateOff = base.gameObject.GetComponentNamed<Transform>("StateOff", true) ;
			if (this.stateOff != null)
			{
				this.stateOffImage = this.stateOff.GetComponentInChildren<Image>(true);
			}
			// In image mode the over image starts hidden. In material mode its material is stashed
			// and cleared so enter can restore it.
			if (overEffect != null)
			{
                if(overEffectMode == OverEffectMode.EnableDisableImage)
                {
                    this.overEffect.enabled = false;
                } else if (overEffectMode == OverEffectMode.EnableDisableMaterial)
                {
                    materialOver = overEffect.material;
                    overEffect.material = null;
                }
			}
		}
		/// <summary>
		/// The down flag picks the press or release effect. Sound plays only when ActiveSfx and
		/// withSfx are both true; OnPointerUp passes false, so a full click sounds once.
		/// </summary>
		public void ApplyFXClick(bool withSfx = true, bool down = true)
		{
            if (down)
            {
                this.effects.ApplyDown();
            }
            else
            {
                this.effects.ApplyUp();
            }
			if (this.ActiveSfx && this.SfxDown != null && withSfx)
			{
				Sfx.Play(this.SfxDown, 1f, null, 0f, null);
			}
		}
		/// <summary>
		/// Plays the enter effect, then shows the over effect according to OverEffectMode.
		/// ApplyFXExit undoes the same two steps.
		/// </summary>
		public void ApplyFXEnter(bool witfhSfx = true)
		{
			this.effects.ApplyEnter();
            if(overEffect != null)
            {
                if (overEffectMode == OverEffectMode.EnableDisableImage)
                {
                    this.overEffect.enabled = true;
                }
                else if (overEffectMode == OverEffectMode.EnableDisableMaterial)
                {
                    this.overEffect.material = materialOver;
                }
            }
			if (this.ActiveSfx && this.SfxEnter != null && witfhSfx)
			{
				Sfx.Play(this.SfxEnter, 1f, null, 0f, null);
			}
		}
		public void ApplyFXExit()
		{
			this.effects.ApplyExit();
            if (overEffect != null)
            {
                if (overEffectMode == OverEffectMode.EnableDisableImage)
                {
                    this.overEffect.enabled = false;
                }
                else if (overEffectMode == OverEffectMode.EnableDisableMaterial)
                {
                    this.overEffect.material = null;
                }
            }
		}
		/// <summary>
		/// Subclasses override this to act after Clicked is raised, as the switch, language and URL
		/// buttons do.
		/// </summary>
		protected virtual void Click()
		{
			if (this.Clicked != null)
			{
				this.Clicked(this);
			}
		}
        protected virtual void ClickRelease()
        {
            if (Released != null)
            {
                Released(this);
            }
        }
		protected virtual void Enter()
		{
			this.IsOvered = true;
			if (this.Entered != null)
			{
				this.Entered(this);
			}
		}
		protected virtual void Exit()
		{
			this.IsOvered = false;
			if (this.Exited != null)
			{
				this.Exited(this);
			}
		}
		/// <summary>
		/// Clears hover visuals so a disabled button doesn't come back highlighted. Exited is not
		/// raised here.
		/// </summary>
		protected override void OnDisable()
		{
			this.ApplyFXExit();
		}
		/// <summary>
		/// The press, not the release, raises Clicked, so a group selection changes on pointer
		/// down.
		/// </summary>
		public void OnPointerDown(PointerEventData data)
		{
			if (this.Clickable() && this.Interactable())
			{
				this.ApplyFXClick(true, true);
				this.Click();
			}
		}
        public void OnPointerUp(PointerEventData data)
        {
            if (this.Clickable() && this.Interactable())
            {
                this.ApplyFXClick(false, false);
                this.ClickRelease();
            }
        }
		public void OnPointerEnter(PointerEventData data)
		{
			if (this.Overable() && this.Interactable())
			{
				this.ApplyFXEnter(true);
				this.Enter();
				if (this.hasTooltip)
				{
					// A pending tooltip tween is killed without completing before the tooltip
					// shows this button's text.
					if (this.tweenTooltip != null)
					{
						TweenExtensions.Kill(this.tweenTooltip, false);
					}
					this.tooltip.Show();
					this.tooltip.Message = this.tooltipText;
				}
			}
		}
		public void OnPointerExit(PointerEventData data)
		{
			if (this.Overable() && this.Interactable())
			{
				this.ApplyFXExit();
				this.Exit();
				// Hides only while the tooltip still shows this button's text, so it won't clear a
				// message set by a button entered since.
				if (this.hasTooltip && this.tooltip.Message == this.tooltipText)
				{
					if (this.tweenTooltip != null)
					{
						TweenExtensions.Kill(this.tweenTooltip, false);
					}
					this.tooltip.Hide();
					this.tooltip.Message = string.Empty;
				}
			}
		}
		/// <summary>
		/// Fallback with no material, used when neither an Image nor a SpriteRenderer was found.
		/// </summary>
		private void setEffect(bool init = false)
		{
			effects.Set(transform, Display, null,init);
		}
		private void setEffect(Image img, bool init = false)
		{
			if (img != null)
			{
				// Cloning the material lets effects change this button alone and not every
				// renderer sharing the original.
				img.material = new Material(img.material);
				// Without tweenTarget, effects drive this transform through Display. Otherwise a
				// fresh SGDisplay is built around the target.
				if (this.tweenTarget == null)
				{
					effects.Set(transform, Display, img.material, init);
				}
				else
				{
					SGDisplay sGDisplay = new SGDisplay(this.tweenTarget);
					sGDisplay.Set(null, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), -999.9f, true);
					this.effects.Set(this.tweenTarget, sGDisplay, img.material, init);
				}
			}
		}
		/// <summary>
		/// Same as the Image overload, for sprite-based buttons.
		/// </summary>
		private void setEffect(SpriteRenderer sprite, bool init = false)
		{
			if (sprite != null)
			{
				sprite.material = new Material(sprite.material);
				if (this.tweenTarget == null)
				{
					this.effects.Set(base.transform, this.Display, sprite.material, init);
				}
				else
				{
					SGDisplay sGDisplay = new SGDisplay(this.tweenTarget);
					sGDisplay.Set(null, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), -999.9f, true);
					this.effects.Set(this.tweenTarget, sGDisplay, sprite.material, init);
				}
			}
		}
		/// <summary>
		/// Without a selectEffect, the button's own Image gets the group colors. Otherwise
		/// GroupSetting.SelectEffectMode decides how the effect image shows selection. GroupSetting
		/// must be set first.
		/// </summary>
		public void SetSelect(bool select)
		{
			this.Selected = select;
            if(selectEffect == null)
            {
                this.appplySelectionColor(this.Image);
            } else
            {
                if (GroupSetting.SelectEffectMode == SGButtonGroupSettings.Mode.ApplyColorOnEffect)
                {
                    this.appplySelectionColor(selectEffect);
                }
                else if (GroupSetting.SelectEffectMode == SGButtonGroupSettings.Mode.EnableDisableEffect)
                {
                    // The object is activated in every case and only the Image's enabled flag
                    // follows selection; the color resets to white.
                    selectEffect.gameObject.SetActive(true);
                    selectEffect.enabled = Selected;
                    selectEffect.color = Color.white;
                }
                else if (GroupSetting.SelectEffectMode == SGButtonGroupSettings.Mode.DontUseEffect)
                {
                    selectEffect.enabled = false;
                }
            }
		}
		public void SetTooltip(string text)
		{
			this.hasTooltip = true;
			this.tooltipText = text;
		}
		/// <summary>
		/// Enables every image and text of the element and returns this for chaining.
		/// </summary>
		public override SGUIElement Show()
		{
			this.Images.SetAllEnable(true);
			this.Texts.SetAllEnable(true);
			return this;
		}
        /// <summary>
        /// Only the fields change. The initial hide or material capture that Awake does for the
        /// over effect is not repeated here.
        /// </summary>
        public void SetupOverEffect(Image overEffect, OverEffectMode mode)
        {
            this.overEffect = overEffect;
            this.overEffectMode = mode;
        }
		/// <summary>
		/// Without fade, StateOn and StateOff are toggled opposite each other when present. With
		/// fade, only StateOff is used. Turning off activates it and fades its image to half alpha
		/// over 0.3 s. Turning on fades it to zero and deactivates it when the tween completes. The
		/// fade path needs StateOff and an Image under it.
		/// </summary>
		public void UpdateStateOnOff(bool on, bool withFade = false)
		{
            // Called first because stateOn, stateOff and stateOffImage are only assigned in Awake.
            ForceAwake();
			if (!withFade)
			{
				if (this.stateOn)
				{
					this.stateOn.gameObject.SetActive(on);
				}
				if (this.stateOff)
				{
					this.stateOff.gameObject.SetActive(!on);
				}
			}
			else if (withFade)
			{
				if (!on)
				{
					this.stateOffImage.DOFade(0.5f, 0.3f);
					this.stateOff.gameObject.SetActive(true);
				}
				else
				{
					TweenSettingsExtensions.OnComplete<Tweener>(this.stateOffImage.DOFade(0f, 0.3f), delegate
					{
						this.stateOff.gameObject.SetActive(false);
					});
				}
			}
		}
		/// <summary>
		/// With None, overEffect is left untouched; the other modes toggle the Image or swap its
		/// material.
		/// </summary>
		public enum OverEffectMode
		{
			None,
			EnableDisableImage,
            EnableDisableMaterial,
        }
		public delegate void ButtonHandle(SGButton b);

		/// <summary>
		/// Predicate type used by Clickable, Overable and Interactable.
		/// </summary>
		public delegate bool CanFireEvent();
	}
}
