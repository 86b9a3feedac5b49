/*
 * Flashes a save indicator. The image starts invisible, and each Appear call plays a particle and
 * pulses the image to 0.7 alpha and back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using TorsaRen.UI;
using TorsaRen;
using I2.Loc;

public class SavePopup : SGUIElement
{
    [SerializeField]
    private ParticleSystem particle;

    // Functions \\\
    //   Protected
    protected override void Awake()
    {
        base.Awake();
        Image.color = Image.color.SetAlpha(0f);
    }

    // Functions \\
    //   Public
    public void Appear()
    {
        Canvas.worldCamera = Camera.main;
        // Running tweens are killed so that a repeated call restarts the pulse instead of stacking
        // a second one.
        DOTween.Kill(transform);
        DOTween.Kill(Image);

        particle.Play();
        Image.color = Image.color.SetAlpha(0f);
        // A yoyo with 2 loops fades in over 1 s, then fades back out over 1 s. SetUpdate(true)
        // keeps it running when Time.timeScale is 0.
        Image.DOColor(Image.color.SetAlpha(0.7f), 1f)
            .SetDelay(0.1f)
            .SetEase(Ease.OutExpo)
            .SetLoops(2, LoopType.Yoyo)
            .SetUpdate(true);
    }
}
