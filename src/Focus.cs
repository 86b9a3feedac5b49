/*
 * Shows a highlight in one of two shapes at a given position and hides it again. Awake maps each
 * Mode value to the child element named after it and starts this element disabled. Show enables
 * this element, leaves only the requested shape enabled, and animates that shape's fade and the
 * scale. Close fades every shape and disables this element once the fades end.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;

public class Focus : SGUIElement
{


    public enum Mode { Round, Rectangle }
    private const string TweenCloseFocus = "TweenCloseFocus";

    private Dictionary<Mode, SGUIElement> shapes;
    private SGUIElement rectangle;
    private SGUIElement round;

    protected override void Awake()
    {
        base.Awake();


        this.shapes = new Dictionary<Mode, SGUIElement>();
        foreach (Mode item in TorsaRen.SGUtils.EnumToArray<Mode>())
        {
            this.shapes[item] = gameObject.GetComponentNamed<SGUIElement>(item.Str(), true);
        }

        this.Disable();
    }

    public void Close()
    {
        // Runs Disable 0.31 s from now, just after the 0.3 s fades, on scaled time because
        // ignoreTimeScale is false. Show kills this call by its id, so a quick reopen is not
        // hidden.
        DOVirtual.DelayedCall(0.31f, Disable, false).SetId(TweenCloseFocus);

        foreach (Mode item in TorsaRen.SGUtils.EnumToArray<Mode>())
        {
            this.shapes[item].FadeGroup(0, 0.3f);
        }
    }

    public void Show(Mode mode, Vector3 pos, float scale = 1, float delay = 0, float alpha = 0.55f)
    {
        this.Enable();
        this.Rect.position = pos;
        foreach (SGUIElement item in shapes.Values)
        {
            item.Disable();
        }

        this.shapes[mode].Enable();
        
        DOTween.Kill(TweenCloseFocus);
        DOTween.Kill(this.Rect);
        foreach (UnityEngine.UI.Image item in this.Images)
        {
            DOTween.Kill(item);
        }

        // A scale of 2 starts at 3 and eases to 2 over ti seconds, while the fade takes half of
        // ti; both wait the given delay.
        var ti = 1;

        this.shapes[mode].FadeGroup(alpha, ti / 2f).SetDelay(delay);
        this.Rect.SetScale(scale * 1.5f);
        this.Rect.DOScale(scale, ti).SetEase(Ease.OutExpo).SetDelay(delay);
    }
}
