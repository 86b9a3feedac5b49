/*
 * Runs a top menu that slides open to anchored Y 0 and closes back to its original Y, with an
 * optional blur. It swaps which of its open and upgrade buttons is enabled. Buying an upgrade sets
 * the static Upgrading flag for upgradingDuration seconds. During that time Update keeps the
 * upgrade button's Prerequisit false, and subclasses refresh their value through updateValue.
 */
using UnityEngine;
using TorsaRen.UI;
using DG.Tweening;
using UnityEngine.UI;

using TorsaRen;

/// <summary>
/// Top menu of the GUI, contains skill buttons and displays stats, etc
/// </summary>
public class TopMenu : SGUIElement
{
    [SerializeField]
    private SGBlur blur;

    // Properties \\\
    public bool IsOpen { get; private set; }
    /// <summary>
    /// The flag is static, so every TopMenu shares it.
    /// </summary>
    public static bool Upgrading { get; set; }
    public SGButton ButtonOpen { get; private set; }
    public ButtonBuy ButtonUpgrade { get; private set; }
    public Text UpgradeValue { get; private set; }

    // Functions \\\
    //   Protected
    protected float upgradingDuration = 1.65f;

    protected override void Awake()
    {
        base.Awake();

        // The children are found by name and each one is optional, so later code checks them
        // before use.
        ButtonOpen = gameObject.GetComponentNamed<SGButton>("ButtonOpen");
        ButtonUpgrade = gameObject.GetComponentNamed<ButtonBuy>("ButtonUpgrade");
        UpgradeValue = gameObject.GetComponentNamed<Text>("UpgradeValue");

        if (ButtonOpen)
        {
            ButtonOpen.Enable();
            ButtonOpen.Clicked += open;
        }

        if (ButtonUpgrade)
        {
            ButtonUpgrade.Disable();
            // The money box is attached under the button's "Content" child at a Y offset of -72.
            ButtonUpgrade.MoneyBox.Display.Set(
                ButtonUpgrade.gameObject.GetComponentNamed<Transform>("Content").transform, new Vector3(0f, -72f)
            );
            ButtonUpgrade.Bought += buy;
        }
    }

    protected virtual void buy(SGButton b)
    {
        // Upgrading stays true for 1.65 s by default, and the delayed call ignores the time scale.
        Upgrading = true;

        UpgradeValue.rectTransform.anchoredPosition = Vector3.zero;
        // The value label is reset to its anchor before the upgrade animation, which calls
        // updateValue.
        UIAnimation.UpgradeValue(UpgradeValue, updateValue);
        DOVirtual.DelayedCall(upgradingDuration, () => Upgrading = false, true);
    }

    public virtual void Close()
    {
        IsOpen = false;
        updateButton();

        if (blur)
        {
            // On close the blur fades in, and open fades it back out.
            blur.FadeIn(0.3f);
        }
    }

    protected override void OnDestroy()
    {
        IsOpen = false;
        // The static flag is cleared so a later TopMenu does not start with it stuck on.
        Upgrading = false;

        if (ButtonOpen)
        {
            ButtonOpen.Clicked -= open;
        }
        if (ButtonUpgrade)
        {
            ButtonUpgrade.Bought -= buy;
        }
    }

    protected virtual void open(SGButton b)
    {
        IsOpen = true;
        updateButton();

        if (blur)
        {
            blur.FadeOut(0.3f);
        }
    }

    protected virtual void updateValue()
    { }

    // Update boutons
    private void updateButton()
    {
        // Open slides the menu to anchored Y 0, closed slides it back to its original Y over 0.45
        // s. Only one of the two buttons is enabled at a time.
        Rect.DOAnchorPosY(IsOpen ? 0f : Display.AnchoredPosOrigin.y, 0.45f).SetEase(UIAnimation.EaseSmooth);
        if (ButtonOpen)
        {
            ButtonOpen.SetEnable(!IsOpen);
        }
        if (ButtonUpgrade)
        {
            ButtonUpgrade.SetEnable(IsOpen);
        }
    }

    protected virtual void Update()
    {
        if (ButtonUpgrade)
        {
            // The upgrade button's Prerequisit is false while an upgrade animation is running.
            ButtonUpgrade.Prerequisit = !Upgrading;
        }
    }
}
