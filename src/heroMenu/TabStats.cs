/*
 * Runs the hero stats tab. Main stat buttons spend stats points, and hovering a main or derived
 * button highlights related stats and shows a localized description. Awake finds the text fields
 * and tagged derived buttons and subscribes to the button events and the level-up event, and
 * OnDestroy removes each subscription. updateView redraws points, main values, unlock state and
 * derived values; it runs on enable, on level-up and after each spend.
 */
using DG.Tweening;
using heroMenu;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using Hero;
using resources;
using System.Collections.Generic;
using Zenject;
using Training;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu {
  public class TabStats : SGBehaviour {
    // alert
    [SerializeField] SGUIElement statsPointsFrame;

    [SerializeField] ButtonStatsMain[] btnStatsMain;
    /// <summary>
    /// Keyed by GameObject name. A duplicate name keeps only the last button found, and a name from
    /// GetDerivedFrom that is missing here makes the lookups below throw.
    /// </summary>
    Dictionary<string, ButtonStatsDerived> statsDerived;

    Text statsPoints;
    Text statsDesc;
    Localize statsDescLoc;

    // injected
    HeroStats    heroStats;
    HeroState    heroState;
    XpHero       heroXp;
    Tutorial     tutorial;
    TrainingState trainingState;

    [Inject]
    void Init (HeroStats heroStats, HeroState heroState, XpHero heroXp, Tutorial tutorial, TrainingState trainingState) {
      this.heroStats = heroStats;
      this.heroState = heroState;
      this.heroXp    = heroXp;
      this.tutorial  = tutorial;
      this.trainingState = trainingState;
    }

    protected override void Awake () {
      base.Awake();

      statsPoints = gameObject.GetComponentNamed<Text>("StatsPoints");
      statsDesc = gameObject.GetComponentNamed<Text>("StatsDesc");
      // Descriptions are shown through this Localize term, and the text is only written directly
      // to clear it.
      statsDescLoc = statsDesc.GetComponent<Localize>();

      foreach (var btn in btnStatsMain) {
        btn.Clicked += onClickStatsMain;
        btn.Entered += onEnterStatsMain;
        btn.Exited  += onExitStatsMain;
      }

      statsDerived = new Dictionary<string, ButtonStatsDerived>();
      foreach (var derived in gameObject.GetComponentsInChildrenWithTag<ButtonStatsDerived>("StatsDerived")) {
        statsDerived[derived.name] = derived;
        derived.Entered += onEnterStatsDerived;
        derived.Exited  += onExitStatsDerived;
      }

      statsDesc.text = string.Empty;

      heroXp.LevelUp += onHeroLevelUp;
    }

    void highlightDerivedStats (string mainStats, bool showVariation = true) {
      foreach (string derivedName in heroStats.GetDerivedFrom(mainStats)) {
        // When showVariation is false, each derived stat is still focused, but with 0 instead of
        // the value from GetValueIncrease.
        float variation = showVariation ? heroStats.GetValueIncrease(mainStats, derivedName, heroStats.StatsPointPitch) : 0f;
        statsDerived[derivedName].Focus(variation, false, true);
      }
    }

    // ------------------------------------------------------------------
    #region Callbacks

    void onClickStatsMain (SGButton btn) {
      // Clicks are ignored while StatsMainView.RankingUp is set.
      if (StatsMainView.RankingUp) {
        return;
      }

      var btnStats = (ButtonStatsMain)btn;
      if (btnStats.Unlocked) {
        // used is the number of points actually spent; 0 plays the denied animation on the points
        // frame instead.
        int used = heroStats.TryUseStatsPoint();
        if (used > 0) {
          MainStats stats = btnStats.StatsMainView.Stats;
          Sfx.Play("StatsUp");
          btnStats.StatsMainView.ParticleIncrease.Play();

          // stats variation for child buttons
          btnStats.StatsView.DisplayVariationMainStats(heroStats.StatsPointPitch);

          // The state is changed before the redraw. updateView(false) skips the rank refresh, so
          // this button's rank is refreshed by UpdateRank(true) below.
          heroState.IncreaseStats(stats.Str(), used);
          updateView(false);
          btnStats.StatsMainView.UpdateValue();
          btnStats.StatsMainView.UpdateRank(true);
          btnStats.StatsMainView.ParticleIncrease.Play();

          highlightDerivedStats(btnStats.name);
        }
        else {
          UIAnimation.ResourceDenied(statsPointsFrame, null, statsPoints);
        }

        // This runs even when no point was spent, so a click with zero points left also reports
        // the tutorial step.
        if (heroState.StatsPoints == 0) {
          tutorial.CheckProgress(Tutorial.StepSpendStats);
        }
      }
    }

    void onHeroLevelUp () {
      updateView();
    }

    void onEnterStatsMain (SGButton btn) {
      var hero = (ButtonStatsMain)btn;
      // The preview appears only when the stat is unlocked and the pitch is nonzero.
      if (hero.Unlocked && heroStats.StatsPointPitch != 0) {
        hero.StatsView.DisplayVariationMainStats(heroStats.StatsPointPitch);
      }

      // Derived stats are highlighted even for a locked stat, just without variation.
      highlightDerivedStats(btn.name, hero.Unlocked);

      string description = "HeroStats/Description/" + btn.name;
      statsDescLoc.SetTerm(description);
    }

    void onEnterStatsDerived (SGButton btn) {
      var derived = (ButtonStatsDerived)btn;
      derived.StatsView.Highlight();

      string description = "HeroStats/Description/" + btn.name;
      statsDescLoc.SetTerm(description);
    }

    void onExitStatsMain (SGButton btn) {
      var hero = (ButtonStatsMain)btn;
      // Undoes both previews started in onEnterStatsMain.
      hero.StatsView.HideVariation();

      foreach (string s in heroStats.GetDerivedFrom(btn.name)) {
        statsDerived[s].StatsView.HighlightOut();
      }

      statsDesc.text = string.Empty;
    }

    void onExitStatsDerived (SGButton btn) {
      var stats = (ButtonStatsDerived)btn;
      stats.StatsView.HighlightOut();

      statsDesc.text = string.Empty;
    }

    #endregion

    // ------------------------------------------------------------------
    
    protected override void OnDestroy () {
      heroXp.LevelUp -= onHeroLevelUp;

      // statsDerived is null if Awake never ran, so each loop is guarded.
      if (btnStatsMain != null) {
      foreach (var btn in btnStatsMain) {
          btn.Clicked -= onClickStatsMain;
          btn.Entered -= onEnterStatsMain;
          btn.Exited  -= onExitStatsMain;
        }
      }

      if (statsDerived != null) {
      foreach (var pair in statsDerived) {
          pair.Value.Entered -= onEnterStatsDerived;
          pair.Value.Exited  -= onExitStatsDerived;
        }
      }
    }

    void OnEnable () {
      updateView();
    }

    void updateView (bool updateRank = true) {
      HeroMenu.Instance.Alerts.UpdateTabStats();

      statsPoints.text = heroState.StatsPoints + " " + ScriptLocalization.Common.PointsShort;

      foreach (ButtonStatsMain btn in btnStatsMain) {
        // Buttons are forced awake before their views are used, because the order of Awake across
        // objects is not guaranteed when this runs from OnEnable.
        btn.ForceAwake();

        btn.StatsView.UpdateValue(heroState.Stats[btn.name].Str());
        // Unlock state comes from training; a locked button is drawn as unavailable, and
        // onClickStatsMain ignores it.
        btn.Unlocked = trainingState.Unlocked[btn.name];
        btn.SetAvailableView(btn.Unlocked);
        if (updateRank) {
          btn.StatsMainView.UpdateRank(false, true);
        }
      }

      foreach (var pair in statsDerived) {
        var btn = pair.Value;
        btn.ForceAwake();

        btn.StatsView.UpdateValue(StatsHelper.Format(pair.Key, heroStats.GetStatsDerivedValueFromString(pair.Key), false));
        btn.StatsView.HighlightOut();
      }
    }
  }
}
