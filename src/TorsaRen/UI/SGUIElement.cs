/*
 * Base class for UI pieces that caches its own Canvas, CanvasGroup and RectTransform plus its
 * child Image, Text and SpriteRenderer components on the first Awake. It exposes them through
 * IDisplay along with an SGDisplay built on its transform. Public entry points call Awake
 * themselves if it has not run, so they work on objects that were never activated. Fade and Slide
 * tag their DOTween tweens with per-instance ids, which lets Disable, OnDestroy and a new Slide
 * stop only this element's tweens. Show and Hide act on the cached child arrays and leave the
 * GameObject's active state alone, while Enable and Disable switch the GameObject itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TorsaRen.UI;

namespace TorsaRen.UI
{
    public class SGUIElement : UnityEngine.EventSystems.UIBehaviour, IDisplay
    {

        protected SpriteRenderer spriteRenderer;
        public Canvas Canvas { get; private set; }
        public CanvasGroup CanvasGroup { get; protected set; }
        public RectTransform Rect { get; protected set; }
        public SGDisplay Display { get; protected set; }
        public Image Image { get; protected set; }
        public Text Text { get; protected set; }
        public Image[] Images { get; set; }
        public SpriteRenderer[] Sprites { get; set; }
        public Text[] Texts { get; set; }

        public bool Visible { get; set; }
        public bool Awaken { get; private set; }


        //	GETTER / SETTER

        private string TweenFadeId
        {
            get
            {
                // Appending GetInstanceID keeps the id distinct from every other element's, so
                // DOTween.Kill by id never touches another instance.
                return "SGUIElementTweenFade" + GetInstanceID();
            }
        }
        private string TweenSlideId
        {
            get
            {
                return "SGUIElementTweenSlide" + GetInstanceID();
            }
        }

        //	IDISPLAY

        Transform IDisplay.transform
        {
            get
            {
                return transform;
            }
        }

        GameObject IDisplay.gameObject
        {
            get
            {
                return gameObject;
            }
        }


        //  AWAKE

        protected override void Awake()
        {
            // This method can be reached both from Unity and from Enable, Fade, FadeGroup and
            // ForceAwake. The flag makes the caching run only once.
            if (Awaken)
                return;

            base.Awake();
            Awaken = true;

            // Visible starts from the object's own active state.
            Visible = gameObject.activeSelf;
            CanvasGroup = GetComponent<CanvasGroup>();
            Rect = GetComponent<RectTransform>();
            // Image and Text hold the first match, searching inactive children as well. The arrays
            // below collect every match.
            Image = GetComponentInChildren<Image>(true);
            Canvas = GetComponent<Canvas>();
            Text = GetComponentInChildren<Text>(true);
            Images = GetComponentsInChildren<Image>(true);
            Texts = GetComponentsInChildren<Text>(true);
            Sprites = GetComponentsInChildren<SpriteRenderer>(true);

            Display = new SGDisplay(transform);
            Display.Set(parent: null, pos: Vector3.zero, scale: Vector3.zero, rotationZ: -999.9f, asOrigin: true);
        }


        //  DISABLE

        public virtual void Disable()
        {
            // Both tweens are killed without completing, so they stop where they are instead of
            // jumping to their end values, and then the object is deactivated.
            DOTween.Kill(TweenSlideId, false);
            DOTween.Kill(TweenFadeId, false);
            gameObject.SetActive(false);
            Visible = false;
        }


        //  ENABLE

        protected void displayOnStart()
        {
            // Used as the fade's OnStart callback, so a fade on a hidden element activates it only
            // when the tween actually begins.
            Enable();
        }

        public virtual SGUIElement Enable()
        {
            gameObject.SetActive(true);
            Visible = true;
            // Activation comes first, and Awake is forced only if it still has not run.
            if (!Awaken)
                Awake();
            return this;
        }


        //  FADE

        public Tweener Fade(float from, float to, float duration)
        {
            if (!Awaken)
                Awake();

            // -1 means keep the current alpha. For example, Fade(-1, 0, 0.5) fades from whatever
            // alpha the image has now down to 0.
            from = (from == -1f ? Image.color.a : from);
            to = (to == -1f ? Image.color.a : to);
            // The start alpha is applied immediately, so the image holds it until the tween
            // starts.
            Image.color = Image.color.SetAlpha(from);

            return Image.DOColor(Image.color.SetAlpha(to), duration)
                .OnStart(displayOnStart)
                .SetId(TweenFadeId);
        }

        public Tweener FadeGroup(float value, float duration)
        {
            if (!Awaken)
                Awake();
            // This only logs the error; the DOFade call below still runs.
            if (CanvasGroup == null)
                Debug.LogError("FadeGroup requires a CanvasGroup on " + name);
            return CanvasGroup.DOFade(value, duration);
        }

        public void ForceAwake()
        {
            if (!Awaken)
                Awake();
        }


        //  HIDE

        public virtual void Hide()
        {
            Images.SetAllEnable(false);
            Sprites.SetAllEnable(false);
            Texts.SetAllEnable(false);
            Visible = false;
        }


        //  DESTROY

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DOTween.Kill(TweenFadeId, false);
            DOTween.Kill(TweenSlideId, false);
        }


        //  SET ENABLE

        public void SetEnable(bool active)
        {
            if (active)
            {
                // The call is skipped when the state already matches, so repeated calls neither
                // kill running tweens nor re-activate the object.
                if (!gameObject.activeSelf)
                    Enable();
            }
            else
            {
                if (gameObject.activeSelf)
                    Disable();
            }
        }


        //  SHOW

        public virtual SGUIElement Show()
        {
            Images.SetAllEnable(true);
            Sprites.SetAllEnable(true);
            Texts.SetAllEnable(true);
            Visible = true;
            return this;
        }


        //  SLIDE

        public virtual void Slide(
            Vector2 from,
            Vector2 to,
            float duration,
            float dellay = 0f,
            Ease ease = Ease.InOutQuad,
            TweenCallback callback = null
        )
        {
            // The previous slide is killed first so two tweens never fight over anchoredPosition.
            // Then the element snaps to the start position.
            DOTween.Kill(TweenSlideId, false);

            Rect.anchoredPosition = from;

            DOTween.To(() => Rect.anchoredPosition, x => Rect.anchoredPosition = x, to, duration)
                .SetDelay(dellay)
                .SetEase(ease)
                .OnComplete(callback)
                .SetId(TweenSlideId)
                .SetUpdate(true);
        }
    }
}
