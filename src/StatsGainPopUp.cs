/*
 * Pops a "+value" label with a stat icon. Both elements fade in and rise into place, and unless
 * the popup is permanent it fades out after a second and disables itself. Awake finds the "Value"
 * and "Icon" children, and each Pop restarts a single stored tween sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using TorsaRen.UI;
using TorsaRen;
using I2.Loc;


/// <summary>
/// Pop up that tells player that they have acquired points in one of the hero's stat and by how much
/// </summary>
public class StatsGainPopUp : SGUIElement
{
    [SerializeField]
    private bool permanent;

    private SGUIElement valueText;
    private SGUIElement icon;
    private Sequence sequence;

    // Functions \\
    //   Protected
    protected override void Awake()
    {
        base.Awake();
        // The children must be named "Value" and "Icon". ForceAwake makes sure their own setup has
        // run before Pop uses their Image, Text and Display.
        valueText = gameObject.GetComponentNamed<SGUIElement>("Value");
        icon = gameObject.GetComponentNamed<SGUIElement>("Icon");
        valueText.ForceAwake();
        icon.ForceAwake();
    }

    protected override void Start()
    {
        base.Start();
        if (!permanent)
        {
            // Non-permanent popups start hidden until Pop is called.
            Disable();
        }
    }

    // Public
    public void Pop(int value, Hero.MainStats stats)
    {
        Enable();
        if (sequence != null)
        {
            // Killing the previous sequence lets a quick second Pop restart the animation cleanly.
            sequence.Kill();
        }

        // The From() tweens below animate toward the current values, so colors and positions are
        // reset to their final state first.
        icon.Image.color = Color.white;
        valueText.Text.color = Color.white;

        valueText.Display.Reset();
        icon.transform.SetLocalY(0f);

        Set(value, stats);

        // Particles
        Particles.Play(ParticleId.EyeCatcher, transform.position).SetScale(0.9f);

        // The offset scales with the popup, so at scale 0.5 the elements start 10 units below
        // their origin and rise into place.
        var translation = -20f * transform.localScale.y;
        var fadeDuration = 0.35f;

        sequence = DOTween.Sequence()
            .Append(
                icon.Image.DOColor(SGColors.Alpha0, fadeDuration)
                    .From()
                    .SetEase(Ease.OutCirc)
            )
            .Join(
                icon.transform.DOLocalMoveY(icon.Display.PosOrigin.y + translation, fadeDuration)
                    .From()
                    .SetEase(Ease.OutBack)
            )
            .Join(
                valueText.Text.DOColor(SGColors.Alpha0, fadeDuration)
                    .From()
                    .SetEase(Ease.OutCirc)
                    .SetDelay(0.12f)

            )
            .Join(
                valueText.transform.DOLocalMoveY(valueText.Display.PosOrigin.y + translation, fadeDuration)
                    .From()
                    .SetEase(Ease.OutBack)
            );

        if (!permanent)
        {
            // After the 0.35 s intro, the popup holds for 1 s, fades both elements out over 0.2 s,
            // and then disables itself.
            sequence.AppendInterval(1f)
                .Append(icon.Image.DOColor(SGColors.Alpha0, 0.2f).SetEase(Ease.InQuad))
                .Join(valueText.Text.DOColor(SGColors.Alpha0, 0.2f).SetEase(Ease.InQuad))
                .AppendCallback(Disable);
        }
    }

    /// <summary>
    /// Updates only the icon and the text, with no animation. A value of 5 shows "+5".
    /// </summary>
    public void Set(int value, Hero.MainStats stats)
    {
        icon.Image.sprite = Icons.Get(stats);
        valueText.Text.text = "+" + value;
    }
}
