/*
 * Shows a shaking alert text that shrinks in from 0.7 scale, fades out over 1.8 s and then
 * disables itself. It starts disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using TorsaRen.UI;
using TorsaRen;


/// <summary>
/// Pop up that alerts the player (usually used for errors)
/// </summary>
public class TextPopAlert : SGUIElement
{
    // Functions \\\
    //   Protected
    protected override void Awake()
    {
        base.Awake();
        Disable();
    }

    // Functions \\
    //   Public
    public void Pop(string text = "", bool forceRepeat = false)
    {
        // While the alert is visible, a new call is ignored unless forceRepeat is set.
        if (!Visible || forceRepeat)
        {
            Enable();
            DOTween.Kill(Text);
            DOTween.Kill(transform);

            Display.Reset();

            // An empty string keeps the previous message.
            if (text != string.Empty)
            {
                Text.text = text;
            }

            Text.color = Color.white;
            Text.transform.localScale = Vector2.one;
            Text.transform.DOScale(0.7f, 0.3f)
                .From()
                .SetEase(UIAnimation.EaseDiscreet);
            Text.transform.DOShakePosition(0.7f, 6f, 40, 90f, false, true);
            // The fade ends by calling Disable, which hides the element again.
            Text.DOColor(SGColors.Alpha0, 1.8f).SetEase(Ease.InExpo).OnComplete(Disable);
        }
    }
}
