/*
 * Publishes inspector-assigned assets into static properties during Awake: the card fan curve, a
 * Russian font and the four ease curves that UIAnimation reads. UIAnimation's eased helpers
 * therefore depend on this component having awoken. UIClear reports whether none of the listed
 * blocking UI states is active. UIClearAndUnpaused also requires the game not to be paused.
 * UILockLog prints the value of each condition.
 */
using DG.Tweening;
using heroMenu;
using Map;
using TorsaRen;
using Training;
using Town;
using UnityEngine;

public class UISettings : SGBehaviour
{
    [SerializeField]
    private AnimationCurve cardFanLayoutY;
    [SerializeField]
    private Font russianFont;
    [SerializeField]
    private AnimationCurve discreet, inDiscreet, smooth, strong;



    //  PROPERTIES

    public static AnimationCurve CardFanLayoutY { get; private set; }
    public static Font RussianFont { get; private set; }



    //  FUNCTIONS

    protected override void Awake()
    {
        base.Awake();
        RussianFont = russianFont;
        CardFanLayoutY = cardFanLayoutY;

        UIAnimation.EaseDiscreet = discreet;
        UIAnimation.EaseInDiscreet = inDiscreet;
        UIAnimation.EaseSmooth = smooth;
        UIAnimation.EaseStrong = strong;
    }

    public static bool UIClear()
    {
        // HeroMenu.Instance and Leaderboard.Instance are dereferenced directly, so those objects
        // must exist when this runs, while a missing ScreenWhite counts as clear. IsBuying blocks
        // whenever it holds any non-null value.
        return ButtonBuilding.IsUnlocking == false && SkillSuperMegaView.IsUnlocking == false && ChapterManager.ObjectiveTraveling == false && HeroMenu.Instance.isActiveAndEnabled == false && Leaderboard.Instance.isActiveAndEnabled == false && Dialog.Running == false && ScenesManager.Transitioning == false && TopMenu.Upgrading == false && TrainingResult.Running == false && StatsMainView.RankingUp == false && Popup.Running == false && PopupChapter.Running == false && ButtonBuyEquipment.IsBuying == null && (ScreenWhite.Instance == null || ScreenWhite.Instance.isActiveAndEnabled == false);
    }

    public static void UILockLog()
    {
        // Logs the same 14 conditions UIClear checks, as raw values: true means blocking, except
        // IsBuying, which blocks when not null.
        Debug.LogError("ScreenWhite.Instance.isActiveAndEnabled) = " + (ScreenWhite.Instance != null && ScreenWhite.Instance.isActiveAndEnabled) + "\nButtonBuilding.IsUnlocking = " + ButtonBuilding.IsUnlocking + "\nSkillSuperMegaView.IsUnlocking = " + SkillSuperMegaView.IsUnlocking + "\nChapterManager.ObjectiveTraveling = " + ChapterManager.ObjectiveTraveling + "\nHeroMenu.Instance.isActiveAndEnabled  = " + HeroMenu.Instance.isActiveAndEnabled + "\nLeaderboard.Instance.isActiveAndEnabled  = " + Leaderboard.Instance.isActiveAndEnabled + "\nDialog.Running  = " + Dialog.Running + "\nScenesManager.Transitioning  = " + ScenesManager.Transitioning + "\nTopMenu.Upgrading = " + TopMenu.Upgrading + "\nTrainingResult.Running = " + TrainingResult.Running + "\nStatsMainView.RankingUp = " + StatsMainView.RankingUp + "\nPopup.Running = " + Popup.Running + "\nPopupChapter.Running = " + PopupChapter.Running + "\nButtonBuyEquipment.IsBuying = " + ButtonBuyEquipment.IsBuying);
    }

    public static bool UIClearAndUnpaused()
    {
        // The && short-circuits, so the pause flag is read only when the UI is clear.
        return UIClear() && GlobalManager.GamePaused == false;
    }
}
