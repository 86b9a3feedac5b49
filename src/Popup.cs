/*
 * Base for modal popups that subclasses open from their own Pop methods. Awake finds the named
 * child parts and records the frame's full size. open plays the entry animations and, after
 * delayBeforeClosable seconds, marks the popup closable. close plays the shrink and fade, and its
 * completion clears Running, disables the popup and raises Closed. Subclasses can set
 * closableByAnyClick to false so only their own buttons close it.
 */
using Zenject;
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;

// Base Popup class.
public class Popup : SGUIElement
{
	public static bool Running { get; private set; }

	public event System.Action Closed;

	[SerializeField]
	private ParticleSystem particle;

	private CanvasGroup global;
	private CanvasGroup content;

	private SGUIElement mainFrame;
	private Vector2 frameSizeOrigin;

	private SGBlur blur;

	/// <summary>
	/// Set by the delayed call in open; Update allows click-to-close only once it is true, so an
	/// early click cannot dismiss the popup.
	/// </summary>
	private bool seenEnough;

	protected Localize mainTitle;
	protected Text popupTitle;
	protected Text desc, descSub;
	protected Image mainIcon, popupIcon, popupIconFrame;
	protected Tutorial tutorial;

	protected bool closableByAnyClick = true;

	[Inject]
	private void Init(Tutorial tutorial)
	{
		this.tutorial = tutorial;
	}

	protected override void Awake()
	{
		base.Awake();

		Disable();
		mainFrame = gameObject.GetComponentNamed<SGUIElement>("MainFrame", true);
		desc = gameObject.GetComponentNamed<Text>("Desc", true);
		descSub = gameObject.GetComponentNamed<Text>("DescSub", true);
		mainTitle = gameObject.GetComponentNamed<Localize>("MainTitle", true);
		mainIcon = gameObject.GetComponentNamed<Image>("MainIcon", true);
		popupTitle = gameObject.GetComponentNamed<Text>("PopupTitle", true);
		popupIcon = gameObject.GetComponentNamed<Image>("PopupIcon", true);
		popupIconFrame = gameObject.GetComponentNamed<Image>("PopupIconFrame", true);
		blur = gameObject.GetComponentInChildren<SGBlur>(true);
		content = gameObject.GetComponentNamed<CanvasGroup>("Content", true);
		global = GetComponent<CanvasGroup>();
		mainFrame.ForceAwake();

		// Kept so open can restore the full size after close has shrunk the height to 60.
		frameSizeOrigin = mainFrame.Rect.sizeDelta;

		if (popupTitle)
		{
			// Rest position of the title; open animates it in from y 0.
			popupTitle.rectTransform.anchoredPosition = new Vector2(35f, 46f);
		}
	}

	// Just close the window.
	protected virtual void close()
	{
		seenEnough = false;

		// Only the height shrinks, to 60, and the width stays as it is.
		mainFrame.Rect.DOSizeDelta(new Vector2(mainFrame.Rect.sizeDelta.x, 60f), 0.3f).SetEase(Ease.InOutBack);
		blur.FadeOut(0.25f);

		// Once fading completed, disable all.
		global.DOFade(0f, 0.15f).SetDelay(0.15f).OnComplete(onCloseComplete);
	}

	protected void open(float delayBeforeClosable = 1.5f)
	{
		Running = true;
		seenEnough = false;
		Canvas.worldCamera = Camera.main;
		Enable();
		mainTitle.DOKill();
		// Reset because close faded it to 0.
		global.alpha = 1f;
		Sfx.Play("BookOpen");

		if (particle)
		{
			particle.Play();
		}

		blur.FadeIn(0.4f);
		content.alpha = 0f;
		content.DOFade(1f, 0.4f);

		if (popupIconFrame)
		{
			popupIconFrame.transform.DOScale(0.01f, 0.5f).From().SetEase(UIAnimation.EaseStrong);
			popupIconFrame.transform.DORotate(new Vector3(0f, 0f, -30f), 1f).From().SetEase(UIAnimation.EaseStrong);
		}

		mainFrame.Rect.sizeDelta = frameSizeOrigin;
		// From() starts the frame at height 60 and grows it back to frameSizeOrigin.
		mainFrame.Rect.DOSizeDelta(
			new Vector2(mainFrame.Rect.sizeDelta.x, 60f), 0.5f).From().SetEase(UIAnimation.EaseSmooth);

		if (popupTitle)
		{
			popupTitle.DOFade(0f, 0.15f).From();
			popupTitle.rectTransform.DOAnchorPosY(0f, 0.4f).From().SetEase(Ease.OutBack);
		}

		// The true argument makes the delay ignore Time.timeScale; with 0, as the subclasses here
		// pass, the popup becomes closable on the next tween update.
		DOVirtual.DelayedCall(delayBeforeClosable, () => seenEnough = true, true);
	}

	protected virtual void onCloseComplete()
	{
		Running = false;
		Disable();

		if (Closed != null)
		{
			Closed();
		}
	}

	/// <summary>
	/// Scales the object from 0.02 to full size over 0.8 s.
	/// </summary>
	protected void popInfo(GameObject go)
	{
		go.transform.localScale = Vector3.one * 0.02f;
		go.transform.DOScale(1f, 0.8f).SetEase(UIAnimation.EaseDiscreet);
	}

	private void Update()
	{
		// GetMouseButton is true on every frame the button is held, but close resets seenEnough,
		// so a held click closes only once.
		if (closableByAnyClick && seenEnough && Input.GetMouseButton(0))
		{
			close();
		}
	}
}
