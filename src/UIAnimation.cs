/*
 * Provides static DOTween helpers for UI feedback: sounds, shakes, fades, flashes, card entry and
 * exit, sliding panels and value pop-ups. The four AnimationCurve eases are static properties
 * filled by UISettings.Awake, so helpers that use them need that step to have run first. Most
 * helpers kill existing tweens on their target before starting new ones. A repeated call therefore
 * restarts the effect from the current state instead of stacking a second tween.
 */
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

public static class UIAnimation
{
    //  COLORS

    public static readonly Color ColorBrown = new Color(0.078f, 0.047f, 0.019f);
    public static readonly Color ColorYellow = new Color(0.97f, 0.67f, 0.22f); // F7AB39ff
    public static readonly Color ColorGolden = new Color(0.9f, 0.42f, 0f); // E66B00ff
    public static readonly Color ColorResourceDenied = new Color(1f, 0.26f, 0f); // FF4300ff
    public static readonly Color ColorValueUp = new Color(0.46f, 0.85f, 0f); // 75D800ff
    public static readonly Color ColorValueDown = new Color(1f, 0.26f, 0f); // FF4300ff



    //  GLOBALS

    public static AnimationCurve EaseDiscreet { get; set; }
    public static AnimationCurve EaseInDiscreet { get; set; }
    public static AnimationCurve EaseSmooth { get; set; }
    public static AnimationCurve EaseStrong { get; set; }



    //  ACTIONS

    public static void ActionDenied(SGUIElement e)
    {
        Sfx.Play("ButtonEnter" + ButtonType.Base, 1f, 0.7f);

        e.transform.DOKill();
        // Rotation is zeroed first because the tween uses From(): the element jumps to ±10
        // degrees, with RandSign choosing the side, and springs back to 0.
        e.transform.localRotation = TorsaRen.Maths.Angle2D(0f);
        e.transform.DORotate(new Vector3(0f, 0f, 10 * TorsaRen.Maths.RandSign), 0.3f, RotateMode.Fast).SetEase(Ease.OutElastic).From();
    }

    public static void ActionTry(bool success, SGUIElement e)
    {
        if (success) ActionUse(e);
        else ActionDenied(e);
    }

    public static void ActionUse(SGUIElement e)
    {
        Sfx.Play("ButtonEnter" + ButtonType.Base);
    }



    //  BUILD

    public static void Build(SpriteRenderer sprite, TweenCallback buildPop, float duration = 1f, bool cleanable = false)
    {
        Sfx.Play("UpgradeLoad"); // UpgradeLoad

        // Transparence => visible
        if (cleanable == false)
        {
            sprite.color = SGColors.Alpha0;
            sprite.DOFade(1f, duration);
        }

        // Monte du sol au rythme des clignotements
        sprite.transform.DOShakePositionIn(duration, 0.06f, 50, 8).OnComplete(buildPop);
        EffectHelper.Flash(sprite.material, Color.white, 0f, 1f, duration, Ease.InQuad);
    }

    public static void BuildPop(SpriteRenderer sprite)
    {
        Sfx.Play("Upgrade");

        // Flash Blanc
        EffectHelper.Flash(sprite.material, Color.white, 1f, 0f, 0.25f, Ease.Unset);

        Vector3 bounds = sprite.sprite.bounds.extents;
        // The extents are reordered as (z, x, y) and doubled. For example, extents (0.5, 1, 0)
        // give a particle scale of (0, 1, 2).
        Vector3 size = new Vector3(bounds.z, bounds.x, bounds.y) * 2f;
        Particles.Play(ParticleId.UpgradeTraining, sprite.transform.position, 0f, string.Empty, false).SetScale(size);
    }



    //  CARDS

    public static void CardIn(int index, SGUIElement card, float MoveIntensity = 1f, bool fade = true, bool enableOnComplete = true)
    {
        // Every tween below uses From(). After Display.Reset the card starts offset, rotated and
        // enlarged, then animates back. index is divided by float literals, so later cards take
        // longer. For example, index 2 with intensity 1 gives a 0.35 s rotation from 4 degrees, a
        // 0.483 s move, a 0.644 s scale from 1.55 and a fade delayed by 0.586 s.
        card.transform.DOKill();

        // Nouvelle position d'origine
        Vector3 newPos = card.Display.PosOrigin + new Vector3(-75f, -100f);
        float newScale = 1.55f;
        card.Display.Reset();

        // Transition d'apparition
        if (fade) card.FadeGroup(1f, 0.3f).SetDelay(0.3f + index / 7f);
        card.transform.DOLocalRotate(new Vector3(0f, 0f, 2f + index) * MoveIntensity, 0.15f + index / 10f, RotateMode.Fast).From().SetEase(EaseSmooth);
        // MoveIntensity multiplies the whole start position, PosOrigin included, not only the
        // (-75, -100) offset.
        card.transform.DOLocalMove(newPos * MoveIntensity, 0.15f + index / 6f).From().SetEase(EaseDiscreet);
        Tweener scale = card.transform.DOScale(newScale * MoveIntensity, 0.2f + index / 4.5f).From().SetEase(EaseSmooth);
        // The scale tween is the longest of the three transform tweens for any index of 0 or more.
        // That is why the card is enabled on its completion.
        if (enableOnComplete) scale.OnComplete(() => card.enabled = true);
    }

    public static void CardOut(int index, SGUIElement card, float MoveIntensity = 1f, bool fade = true)
    {
        card.transform.DOKill();

        // Transition de disparition
        float time = 0.1f + index / 30f;
        if (fade) card.FadeGroup(0f, time);
        card.transform.DOLocalRotate(new Vector3(0f, 0f, -2f + index) * MoveIntensity, time).SetEase(Ease.OutQuad);
        card.transform.DOLocalMove(card.Display.PosOrigin + new Vector3(56f, 75f) * MoveIntensity, time).SetEase(Ease.OutQuad);
        card.transform.DOScale(1f - 0.30f * MoveIntensity, time).SetEase(Ease.OutQuad);
    }



    //  MISC

    public static void MessageUp(SGUIElement e, float duration = 2f, float offsetFrom = -40f)
    {
        // Init
        e.ForceAwake();
        e.Text.DOKill();
        e.transform.DOKill();
        e.gameObject.SetActive(true);
        e.Display.ResetPos(false);

        // Animation génerique
        e.transform.DOLocalMoveY(e.Display.PosOrigin.y + offsetFrom, duration).From().SetEase(EaseDiscreet);
        e.Text.SetAlpha(0f);
        e.Text.DOFade(1f, 1.25f).SetEase(Ease.OutExpo).SetLoops(2, LoopType.Yoyo);
    }

    public static void OutlineButtonOn(Image outline)
    {
        // The On/Off pairs kill first so toggling mid-fade turns back from the current alpha;
        // fading out is slightly faster (0.1 s vs 0.15 s).
        outline.DOKill();
        outline.DOFade(1f, 0.15f);
    }

    public static void OutlineButtonOn(SpriteRenderer outline)
    {
        outline.DOKill();
        outline.DOFade(1f, 0.15f);
    }

    public static void OutlineButtonOff(Image outline)
    {
        outline.DOKill();
        outline.DOFade(0f, 0.1f);
    }

    public static void OutlineButtonOff(SpriteRenderer outline)
    {
        outline.DOKill();
        outline.DOFade(0f, 0.1f);
    }

    public static void OutlineNpcOn(SGAnimation anim, params string[] slotsNotToFills)
    {
        // On and Off differ only in the second argument (0.1 vs 0); both pass white, 0.1 s and
        // linear ease, leaving the named slots untouched.
        anim.FillSmoothSlotsExcept(Color.white, 0.1f, 0.1f, Ease.Linear, slotsNotToFills);
    }

    public static void OutlineNpcOff(SGAnimation anim, params string[] slotsNotToFills)
    {
        anim.FillSmoothSlotsExcept(Color.white, 0f, 0.1f, Ease.Linear, slotsNotToFills);
    }

    public static void PanelBottomIn(SGUIElement e, float outScreen = -300f, float duration = 0.25f)
    {
        // The panel is placed off-screen before Enable, so the slide always starts from outScreen.
        e.Rect.SetAnchoredPosY(outScreen);
        e.Enable();
        e.Rect.DOAnchorPosY(0f, duration).SetEase(Ease.OutCubic);
    }

    public static void PanelBottomOut(SGUIElement e, float outScreen = -300f, float duration = 0.2f)
    {
        // Enabled first so the slide-out is visible even if the panel was hidden, then disabled
        // once it finishes.
        e.Enable();
        e.Rect.DOAnchorPosY(outScreen, duration).SetEase(Ease.OutSine).OnComplete(e.Disable);
    }

    public static void RequirementMsg(SGUIElement e, string msg)
    {
        // Text tweens are killed here because ResourceDenied kills only the transform's tweens.
        // The message is shaken and pulsed red, then fades out over 1 s after a 1 s delay.
        e.Text.DOKill();
        e.Text.color = Color.white;
        e.Text.text = msg;
        ResourceDenied(e, null, e.Text);
        e.Text.DOFade(0f, 1f).SetDelay(1f);
    }

    public static void ResourceDenied(SGUIElement e, Image image = null, Text text = null)
    {
        Sfx.Play("Denied");

        // Shake
        e.transform.DOKill();
        // The position is reset before the 0.25 s shake (strength 5, vibrato 40, randomness 90),
        // so repeated denials don't drift.
        e.Display.ResetPos(true);
        e.Rect.DOShakeAnchorPos(0.25f, 5f, 40, 90f, false);

        // Color to red
        if (image != null) EffectHelper.PulseImageColor(image, ColorResourceDenied, Color.white, 0.07f);
        if (text != null) EffectHelper.PulseTextColor(text, ColorResourceDenied, Color.white, 0.07f);
    }

    public static Tweener ResourceIncrease(SGUIElement e, float scaleRatio = 1.1f)
    {
        e.transform.DOKill();
        e.Display.ResetScale();

        // From() makes the element jump to the uniform scale scaleRatio and ease back to the scale
        // set by ResetScale. ResourceDecrease instead starts from 0.85 × ScaleOrigin.
        return e.transform.DOScale(scaleRatio, 0.3f).SetEase(EaseStrong).From();
    }

    public static Tweener ResourceDecrease(SGUIElement e)
    {
        e.transform.DOKill();
        e.Display.ResetScale();

        return e.transform.DOScale(e.Display.ScaleOrigin * 0.85f, 0.25f).From().SetEase(EaseSmooth);
    }

    public static void StatsVariationOff(Text value, Text valueAdd, Vector2 posOrigin)
    {
        value.rectTransform.DOKill();
        valueAdd.DOKill();
        // Each tween starts only when the value is not already at its rest position or the added
        // text is not already fully transparent.
        if (value.rectTransform.anchoredPosition != posOrigin) value.rectTransform.DOAnchorPos(posOrigin, 0.15f);
        if (valueAdd.color != ColorValueUp.SetAlpha(0f)) valueAdd.DOColor(ColorValueUp.SetAlpha(0f), 0.15f);
    }

    public static void StatsVariationOn(Text value, Text valueAdd, Vector2 posOrigin)
    {
        value.rectTransform.DOKill();
        valueAdd.DOKill();
        // The shift is 13 units plus 8 per character, plus 5 for a trailing "%". For example,
        // "+12%" gives 13 + 32 + 5 = 50 units to the left.
        Vector2 newPosVariation = new Vector2(13f + valueAdd.text.Length * 8f + (valueAdd.text.EndsWith("%") ? 5 : 0), 0f);
        value.rectTransform.DOAnchorPos(posOrigin - newPosVariation, 0.18f).SetEase(Ease.OutExpo);
    }

    public static void TitleBigIn(SGUIElement title)
    {
        title.Text.DOKill();
        title.transform.DOKill();
        title.Display.Reset();

        // SetUpdate(true) runs these tweens on unscaled time, so they play even when
        // Time.timeScale is 0. The title drops in from 90 units above, and TitleBigOut sends it
        // 180 units above.
        title.transform.DOLocalMoveY(title.Display.PosOrigin.y + 90f, 0.4f).From().SetEase(Ease.OutBack).SetUpdate(true);
        title.Text.color = SGColors.Alpha0;
        title.Text.DOColor(Color.white, 0.32f).SetUpdate(true);
    }

    public static void TitleBigOut(SGUIElement title)
    {
        title.Text.DOKill();
        title.transform.DOKill();

        title.transform.DOLocalMoveY(title.Display.PosOrigin.y + 180f, 0.2f).SetEase(Ease.OutSine).SetUpdate(true);
        title.Text.DOColor(SGColors.Alpha0, 0.2f).SetUpdate(true);
    }

    public static void UpgradeValue(Text value, TweenCallback updateValue = null)
    {
        value.DOKill();
        value.transform.DOKill();
        // Scale is reset to one so the From() pop on the completion callback settles at normal
        // size. updateValue runs at the end of the shake, so the new number appears together with
        // the pop, sound and particles.
        value.transform.localScale = Vector3.one;

        value.transform.DOShakePositionIn(0.2f, 3f, 35, 4).OnComplete(() =>
        {
            if (updateValue != null) updateValue();

            // Sfx
            Sfx.Play("UpgradeValueUp", 1f, 1.25f);

            // Juice
            value.transform.DOScale(Vector3.one * 0.40f, 0.45f).From().SetEase(EaseStrong);
            Particles.Play(ParticleId.EyeCatcher, value.transform.position, 0f, string.Empty, false).SetScale(0.8f);
            Particles.Play(ParticleId.ExplosionWhite, value.transform.position, 0f, "particles4", true);
        });
    }
}
