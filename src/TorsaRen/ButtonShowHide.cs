/*
 * Slides an SGUIElement between its display origin and the offscreen local position, toggled by
 * click or, with showOnEnter, by pointer enter and exit. switchState picks the direction from
 * UIElement.Visible, snaps the element to the start point and tweens it, so each call reverses the
 * last one. Hiding ends by calling Hide or Disable, depending on onlyHide; showing enables (and,
 * with onlyHide, shows) the element before it slides in. All tweens run on unscaled time, so they
 * play even while the time scale is 0.
 */
namespace TorsaRen
{
    using DG.Tweening;
    using TorsaRen.UI;
    using UnityEngine;

    public class ButtonShowHide : SGButton
    {
        [Header("Activate/Deactivate Settings"), SerializeField]
        private SGUIElement UIElement;
        [SerializeField, Tooltip("Use SGUIElement methods Hide and Show instead of Disable Enable")]
        private bool onlyHide;
        [SerializeField]
        private bool showOnEnter;
        [Header("Animation"), SerializeField]
        private float animDuration = -1f;
        [SerializeField]
        private float animDelay;
        [SerializeField]
        private Ease easeIn;
        [SerializeField]
        private Ease easeOut;
        [SerializeField]
        private bool tweenAlpha;
        [SerializeField]
        private Vector3 offscreen;

        public Vector3 OffScreen =>
            this.offscreen;

        protected override void Start()
        {
            base.Start();
            if (this.UIElement == null)
            {
                Debug.LogError(this + base.name + " UIElement is null. Don't forget to assign a SGUIElement in the inspector.");
            }
        }

        protected override void Enter()
        {
            base.Enter();
            if (this.showOnEnter)
            {
                this.switchState();
            }
        }

        protected override void Exit()
        {
            base.Exit();
            if (this.showOnEnter)
            {
                this.switchState();
            }
        }

        protected override void Click()
        {
            base.Click();
            if (!this.showOnEnter)
            {
                this.switchState();
            }
        }

        private void switchState()
        {
            // Stops any move still running on this transform without completing it, so a reversed
            // slide-out never fires its Hide or Disable callback.
            DOTween.Kill(this.UIElement.transform, false);
            if (this.UIElement.Visible)
            {
                TweenCallback callback;
                if (this.onlyHide)
                {
                    callback = new TweenCallback(this.UIElement.Hide);
                }
                else
                {
                    callback = new TweenCallback(this.UIElement.Disable);
                }
                this.UIElement.transform.localPosition = this.UIElement.Display.PosOrigin;
                this.UIElement.transform.DOLocalMove(this.offscreen, this.animDuration, false).SetEase<Tweener>(this.easeOut).SetDelay<Tweener>(this.animDelay).OnComplete<Tweener>(callback).SetUpdate<Tweener>(true);
                // Visible flips at the start of the slide, not at its end, so a second toggle
                // during the tween slides the element back in.
                this.UIElement.Visible = false;
                if (this.tweenAlpha)
                {
                    this.UIElement.CanvasGroup.DOFade(0f, this.animDuration).SetUpdate<Tweener>(true);
                }
            }
            else
            {
                // The element is enabled before moving so it can be seen while it slides in from
                // offscreen.
                this.UIElement.Enable();
                if (this.onlyHide)
                {
                    this.UIElement.Show();
                }
                this.UIElement.transform.localPosition = this.offscreen;
                this.UIElement.transform.DOLocalMove(this.UIElement.Display.PosOrigin, this.animDuration, false).SetEase<Tweener>(this.easeIn).SetDelay<Tweener>(this.animDelay).SetUpdate<Tweener>(true);
                this.UIElement.Visible = true;
                if (this.tweenAlpha)
                {
                    // Starts from fully transparent so the fade always runs from 0 to 1.
                    this.UIElement.CanvasGroup.alpha = 0f;
                    this.UIElement.CanvasGroup.DOFade(1f, this.animDuration).SetUpdate<Tweener>(true);
                }
            }
        }
    }
}
