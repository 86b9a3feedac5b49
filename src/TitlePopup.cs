/*
 * Shows a title label with a frame that fades in while sliding up 0.1 units to its origin, and
 * fades out when dismissed. The text comes either from a localization term through the Localize
 * component or from plain text, which turns that component off. Every animation method first kills
 * the tweens on the transform, title and frame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;

using TorsaRen.UI;
using TorsaRen;

public class TitlePopup : SGUIElement
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Image frame;
    [SerializeField]
    private Localize loc;

    // Functions \\\
    //   Protected
    protected override void Awake()
    {
        base.Awake();
        // The title starts inactive until Appear is called.
        gameObject.SetActive(false);
    }

    // Functions \\
    //   Public
    public void Appear()
    {
        gameObject.SetActive(true);

        // Any running Disappear tweens are stopped so the fade-out cannot finish and disable the
        // title after it has been shown again.
        DOTween.Kill(transform);
        DOTween.Kill(title);
        DOTween.Kill(frame);

        title.DOFade(1f, 0.15f);
        frame.DOFade(1f, 0.15f);

        transform.SetLocalY(Display.PosOrigin.y - 0.1f);
        transform.DOLocalMoveY(Display.PosOrigin.y, 0.23f).SetEase(UIAnimation.EaseDiscreet);
    }

    public void Appear(string loc, Vector3 position, bool isPlainText = false)
    {
        if(isPlainText)
        {
            SetText(loc);
        }
        else
        {
            SetTerm(loc);
        }

        // The display is moved to the given position before animating, so the slide is relative to
        // that new origin.
        Display.Set(null, position);
        Appear();
    }

    public void Disappear()
    {
        // Returns when the element has not gone through its Awake setup.
        if(!Awaken)
        {
            return;
        }

        DOTween.Kill(transform);
        DOTween.Kill(title);
        DOTween.Kill(frame);

        title.DOFade(0f, 0.1f);
        // Disable runs only once the frame fade has finished.
        frame.DOFade(0f, 0.1f).OnComplete(Disable);

        transform.DOLocalMoveY(Display.PosOrigin.y - 0.1f, 0.1f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Kills the tweens so none keep targeting the destroyed objects.
        DOTween.Kill(transform);
        DOTween.Kill(title);
        DOTween.Kill(frame);
    }

    public void SetText(string text)
    {
        // The Localize component is turned off so it does not overwrite the plain text. A null
        // text keeps the current label, otherwise the text is shown in upper case.
        loc.enabled = false;
        if (text != null)
        {
            title.text = text.ToUpper();
        }
    }

    public void SetTerm(string term)
    {
        // The Localize component is turned back on after any earlier SetText.
        loc.enabled = true;
        loc.SetTerm(term);
    }
}
