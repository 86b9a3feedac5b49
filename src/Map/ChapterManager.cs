/*
 * Places the world-map camera on the player's latest chapter. The first time a chapter with a
 * given quest is visited, it plays a scripted sequence instead: the witch spell grows, the camera
 * zooms and pans to the chapter's objective, and then it settles on the chapter position. Setup
 * reads the injected stagesState and itemState, so it must run after Init. The static
 * ObjectiveTraveling flag is raised for the whole sequence, with the camera controller disabled.
 * travelComplete or OnDestroy clears it.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;

namespace Map {
  public class ChapterManager : SGBehaviour {
    const string TweenTravel = "ChapterManagerTweenTravel";

    [SerializeField] CameraControler    camControler;
    [SerializeField] ChapterElements[]  elements;
    [SerializeField] AnimationCurve move;
    [SerializeField] AnimationCurve zoom;
    [SerializeField] AnimationCurve zoomDiscreet;
    [SerializeField] GameObject chapterUI;
    [SerializeField] GameObject cloudContainer;
    [SerializeField] ParticleSystem witchSpell;
    [SerializeField] ParticleSystem witchSpellGrow;
    [SerializeField] ParticleSystem sophSpell;
    [SerializeField] SGButton buttonNext;
    [SerializeField] SGButton buttonPrev;
    [SerializeField] UnityEngine.UI.Text chapter;
    [SerializeField] Localize chapterTitle;
    [SerializeField] ChapterCloud[] clouds;
    int chapterIndex;
    int chapterLatest;
    /// <summary>
    /// Static, so it outlives this instance; OnDestroy resets it so that leaving the scene
    /// mid-sequence does not leave it stuck at true.
    /// </summary>
    public static bool ObjectiveTraveling { get; private set; }

    // Injected
    StagesState stagesState;
    Hero.ItemState  itemState;

    /// <summary>
    /// One-based chapter number used in quest ids, stats flags and localization terms; for example,
    /// chapterIndex 2 gives 3.
    /// </summary>
    int chapterNum {
      get {
        return chapterIndex + 1;
      }
    }

    [Inject]
    void Init (StagesState stagesState, Hero.ItemState itemState) {
      this.stagesState = stagesState;
      this.itemState   = itemState;
    }

    protected override void OnDestroy () {
      base.OnDestroy();
      ObjectiveTraveling = false;
    }

    public void Setup () {
      // activate chapter HUD if chapter is unlocked
      chapterUI.SetActive(DialogState.Instance.HasGivenQuest(1));

      for (int i = 1; i <= elements.Length; i++) {
        bool interacting = DialogState.Instance.HasGivenQuest(i);
        // Chapter 6 skips the QuestItem check, so its objective shows whenever its quest is given;
        // other chapters hide the objective once their QuestItem count is nonzero.
        bool notValidated = (i == 6 || itemState.Get(("QuestItem" + i).ToEnum<Hero.ItemId>()) == 0);
        elements[i - 1].Objective.gameObject.SetActive(interacting && notValidated);
      }

      chapterLatest = stagesState.LatestChapter;
      // LatestChapter is treated as one-based and must lie in 1..elements.Length to index elements
      // and clouds.
      chapterIndex = chapterLatest - 1;
      ChapterElements chapter = elements[chapterIndex];

      // clouds
      cloudContainer.SetActive(true);
      // Only clouds after the current chapter stay active; for example, chapterIndex 2 hides
      // clouds 1 and 2 and shows cloud 3 onward.
      for (int i = 1; i < clouds.Length; i++) { // exception: first chapter has no clouds
        clouds[i].gameObject.SetActive(i > chapterIndex);
      }

      witchSpell.gameObject.SetActive(GameStats.Get(NpcId.SoulElyne.Str() + GameStatsId.Killed) == 0);
      // The spell is sized for the previous chapter so that spellPop can grow it to the current
      // size; for example, chapterIndex 2 sets 1.1 here and 1.6 in spellPop.
      witchSpell.SetScale(spellScale(chapterIndex - 1));
      witchSpell.Play();

      sophSpell.gameObject.SetActive(chapterLatest == 6 && GameStats.Get(NpcId.Soph.Str() + GameStatsId.Killed) == 0);

      // if first time traveling to chapter spell
      if (DialogState.Instance.HasGivenQuest(chapterNum) && GameStats.TryFlag(GameStatsId.TraveledChapter.Str() + chapterNum)) {
        // Reached only when the quest for chapterNum has been given and TryFlag succeeds; because
        // of &&, TryFlag is not called at all otherwise.
        ObjectiveTraveling = true;

        camControler.enabled = false;

        if (chapterIndex != 0) {
          // The current chapter's cloud was turned off by the loop above, so it is shown again to
          // dissolve 6 seconds in, as the camera approaches.
          clouds[chapterIndex].gameObject.SetActive(true);
          DOVirtual.DelayedCall(6f, () => clouds[chapterIndex].Disappear());
        }

        // hide spell for tweening
        sophSpell.SetScale(0.01f);
        Camera.main.orthographicSize = 3.2f;
        // In chapter 6 the sequence starts on Soph's spell instead of the witch's spell.
        Camera.main.SetPos2D(chapterLatest == 6 ? sophSpell.transform.position : witchSpell.transform.position);
        // Timeline: the spell pops at 1s; the zoom to 3.5 over 4s starts now; the pan to the
        // objective starts at 2s and lasts 4s; the zoom out to 5.4 starts at 3s and lasts 6s; the
        // final 3s pan to the chapter position starts at 6.2s, and its completion hands control
        // back.
        DOVirtual.DelayedCall(1f, spellPop, false);
        Camera.main.Zoom(3.5f, 4f).SetEase(zoom);
        DOVirtual.DelayedCall(2f, () => Camera.main.Move(chapter.Objective.position, 4f).SetEase(move), false);
        DOVirtual.DelayedCall(3f, () => Camera.main.Zoom(5.4f, 6f).SetEase(zoom), false);
        DOVirtual.DelayedCall(6.2f, () => Camera.main.Move(chapter.ChapterPos, 3f).SetEase(move).OnComplete(travelComplete), false);
      }
      else {
        Camera.main.SetPos2D(chapter.ChapterPos);
        Camera.main.orthographicSize = 5.2f;
        // A plain visit starts slightly zoomed in at 5.2 and eases out to 5.4.
        Camera.main.Zoom(5.4f, 3f).SetEase(zoomDiscreet);
      }

      updateTitle();
    }

    void spellPop () {
      float spellEnd = spellScale(chapterIndex);
      // The spell starts at half its target size and pops to full size in 0.15s; for example,
      // chapterIndex 2 goes from 0.8 to 1.6.
      witchSpell.SetScale(spellEnd / 2f);
      witchSpellGrow.SetScale(spellEnd).Play();

      if (witchSpell.gameObject.activeSelf) {
        witchSpell.transform.DOScale(spellEnd, 0.15f).SetEase(UIAnimation.EaseDiscreet);
      }

      if (sophSpell.gameObject.activeSelf) {
        sophSpell.transform.DOScale(1f, 0.3f).SetEase(UIAnimation.EaseDiscreet);
      }

      // The sound argument and all shake arguments grow with chapterIndex; for example, index 3
      // gives 0.4 for the sound and 2, 1, 17 for the shake.
      Sfx.Play("WitchSpell", 0.1f + chapterIndex / 10f);
      CameraShake.Rotation(0.5f + chapterIndex / 2f, 0.5f + chapterIndex / 6f, 8 + chapterIndex * 3, 1f);
    }

    float spellScale (int index) {
      // Linear scale: index 0 gives 0.6 and each chapter adds 0.5, so the index -1 that Setup
      // passes on chapter 1 gives 0.1.
      return 0.6f + index / 2f;
    }

    void travelComplete () {
      camControler.enabled = true;
      ObjectiveTraveling = false;
    }

    void updateSelection () {
      updateTitle();

      // Killing by id first stops any earlier pan, so quick selection changes do not leave two
      // moves fighting over the camera.
      DOTween.Kill(TweenTravel);
      Vector2 pos = elements[chapterIndex].ChapterPos;
      // Keeps the camera's current z so that only x and y change.
      Camera.main.Move(new Vector3(pos.x, pos.y, Camera.main.transform.position.z), 0.7f)
        .SetEase(Ease.OutCirc)
        .SetId(TweenTravel);
    }

    void updateTitle () {
      // Joins the localized word for chapter with the roman-numeral term for chapterNum; the title
      // term for chapter 3 is Interface/Chapter3.
      chapter.text  = ScriptLocalization.Interface_PopUp.Chapter + " " + Loc.Get("Interface/RomanNumeral/" + chapterNum);
      chapterTitle.SetTerm("Interface/Chapter" + chapterNum);
    }
  }

  /// <summary>
  /// Per-chapter map data, indexed by chapterIndex: the objective marker shown in Setup and the
  /// camera position for that chapter.
  /// </summary>
  [System.Serializable]
  public class ChapterElements {
    [SerializeField] Transform objective;
    [SerializeField] Vector2 chapterPos;
    public Transform Objective {
      get {
        return objective;
      }
    }
    public Vector2 ChapterPos {
      get {
        return chapterPos;
      }
    }
  }
}
