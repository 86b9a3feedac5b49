/*
 * Runs the endless mode: a stage counter decides which shell type (A or B) is being filled and the
 * rank each type has reached. A generator turns that counter into a seeded, repeatable combat
 * stage and an enemy level, and a popup shows five progress shells plus two rank shells.
 * EndlessState is shared through its static Instance, which ShellView reads directly, while the
 * generator and the view receive it by injection. The view keeps StageIndexNew behind StageIndex
 * to spot a cleared stage, pops that stage's shell, and on every fifth stage plays a timed rank-up
 * sequence before redrawing.
 */
using System;
using DG.Tweening;
using I2.Loc;
using JetBrains.Annotations;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = System.Random;

#region EndlessState

public class EndlessState
{
#region EndlessState

    /// <summary>
    /// Each construction overwrites Instance, so ShellView reads the most recently created state.
    /// </summary>
    private EndlessState () {
        Instance = this;
    }

#endregion EndlessState

#region Getter/Setter

    public static EndlessState Instance { get; private set; }

    /// <summary>
    /// Number of endless stages cleared, starting at 0; every derived value below comes from it,
    /// and it also seeds the stage generator.
    /// </summary>
    public int StageIndex { get; set; }

    /// <summary>StageIndex displayed</summary>
    public int StageIndexNew { get; set; }

    public int DefaultStageIndex => 0;

    public int DefaultStageIndexSeen => 0;

    /// <summary>0 to 4</summary>
    public int CurrStage => StageIndex%EndlessData.Step;

    /// <summary>
    /// Return shell type (A for the first five stages of every ten, B otherwise)
    /// </summary>
    public ShellType ShellType => StageIndex%10 < 5 ? ShellType.A : ShellType.B;

    /// <summary>
    /// Return shell rank (clamped to EndlessData.NbShellRank if true)
    /// </summary>
    public int GetRank (ShellType type, bool clamped = true) {
        // Shell A is offset by 6, so its rank rises at stages 4, 14, 24 while B rises at 10, 20,
        // 30; for example StageIndex 5 gives A rank 11/10 = 1 and B rank 5/10 = 0.
        var shellIndex = StageIndex + (type == ShellType.A ? 6 : 0);
        var rank = shellIndex/10;

        // The lower bound is 0 either way; unclamped, the upper bound is the rank itself, so only
        // the clamped call caps at NbShellRank (StageIndex 70 gives B rank 7, clamped to 6).
        return Mathf.Clamp(rank, 0, clamped ? EndlessData.NbShellRank : rank);
    }

#endregion Getter/Setter
}

#endregion EndlessState

#region EndlessGenerator

public class EndlessGenerator
{
    /// <summary>
    /// Wave count for each position within a five-stage block, indexed by stage modulo Step;
    /// GetEnemyLevel sums the same table, so both read these values.
    /// </summary>
    private static readonly int[] NbWave = {3, 3, 4, 5, 7};
    private EndlessState endlessState;
    private Map.StageData stagesData;

    #region Init

    [Inject]
    private void Init (EndlessState endlessState, Map.StageData stagesData) {
        this.endlessState = endlessState;
        this.stagesData = stagesData;
    }

    #endregion Init

    #region LocalFunc

    private static string randEnemy(Random rand) {
        var enemyIndex = rand.Next(0, EndlessData.Enemies.Count);
        var enemyId = EndlessData.Enemies[enemyIndex];

        return enemyId.Str();
    }

    #endregion LocalFunc

    /// <summary>
    /// Return random StageDataStru for combat
    /// </summary>
    /// <returns></returns>
    public Map.StageDataStru GetNext () {
        // Seeding with the stage index makes a given stage produce the same waves, environment and
        // flags every time; adding, removing or reordering any rand call below changes every
        // generated stage.
        var rand = new Random(endlessState.StageIndex);
        var idNext = endlessState.StageIndex + 1;
        var idCurr = endlessState.StageIndex;
        // Every thirtieth stage after the first (30, 60, ...) ends with a wave holding only Soph
        // and is set in the volcano.
        var isSophStep = idCurr != 0 && idCurr%30 == 0;

        #region waves

        // Stage 7 gives 7 % 5 = 2, so four waves.
        var waves = new Map.CombatWave[NbWave[idCurr%EndlessData.Step]];

        for (var j = 0; j < waves.Length; j++) {
            waves[j] = default(Map.CombatWave);
            if (isSophStep && j == waves.Length - 1) {
                waves[j].EnemiesString = new [] {NpcId.Soph.ToString()};
                continue;
            }
            // Next(1, 4) yields 1, 2 or 3, the number of random enemies in the wave; each enemy is
            // drawn separately, so one wave can repeat an enemy.
            var waveType = rand.Next(1, 4);

            if (waveType == 1) {
                waves[j].EnemiesString = new[] {randEnemy(rand)};
            }
            else if (waveType == 2) {
                waves[j].EnemiesString = new[] {
                    randEnemy(rand),
                    randEnemy(rand)
                };
            }
            else if (waveType == 3) {
                waves[j].EnemiesString = new[] {
                    randEnemy(rand),
                    randEnemy(rand),
                    randEnemy(rand)
                };
            }
        }

        #endregion waves

        // rand.Next(1, 100) returns 1 to 99, so the trio-boss flag is set for 19 of 99 values and
        // the later flag compared with 50 for 49 of 99. The environment is an integer from 1 to
        // two below the count of EnvironmentId values, cast to the enum. The name continues after
        // the story combats: with TotalNbCombat 20, stage 0 is Combat21.
        return new Map.StageDataStru(string.Empty,
                                     true,
                                     rand.Next(1, 100) < EndlessData.TrioBossChance,
                                     true,
                                     0,
                                     string.Empty,
                                     isSophStep ? Map.EnvironmentId.Volcano :
                                         (Map.EnvironmentId) rand.Next(1, SGUtils.EnumToArray<Map.EnvironmentId>().Length - 1),
                                     SetId.Antic,
                                     EquipmentLoot.None,
                                     0,
                                     rand.Next(1, 100) < 50,
                                     "Combat" + (stagesData.TotalNbCombat + idNext),
                                     endlessState.CurrStage == EndlessData.Step,
                                     ScenesId.Combat,
                                     waves);
    }

    #region GetEnemyLevel

    /// <summary>
    /// Level starts at 1, adds every wave of every story combat, then the waves of each endless
    /// stage already cleared; with 30 story waves and StageIndex 7 it is 1 + 30 + (3+3+4+5+7) +
    /// (3+3) = 59.
    /// </summary>
    public int GetEnemyLevel () {
        var level = 1;

        for (var i = 0; i < stagesData.TotalNbCombat; i++) {
            level += stagesData.Get("Combat" + i).NbWaves;
        }

        for (var i = 0; i < endlessState.StageIndex; i++) {
            level += NbWave[i%EndlessData.Step];
            Debug.Log("Level = " + level);
        }

        return level;
    }

    #endregion GetEnemyLevel
}

#endregion EndlessGenerator

#region EndlessData

public class EndlessData
{
    /// <summary>
    /// Step is the number of stages per shell block and the size of the progress shell row;
    /// TrioBossChance is compared against a draw of 1 to 99.
    /// </summary>
    public const int Step = 5, TrioBossChance = 20;
    /// <summary>
    /// Highest rank a shell icon can show; GetRank clamps to it, and EndlessView plays a rank-up
    /// pop only while the unclamped rank stays within it.
    /// </summary>
    public const int NbShellRank = 6;
    public const int SophStep = 30;
    /// <summary>
    /// Built on the first read of Enemies, then cached for the life of the process.
    /// </summary>
    private static System.Collections.Generic.List<NpcId> enemies;
    public static System.Collections.Generic.List<NpcId> Enemies {
        get {
            if (enemies == null) {
                enemies = new System.Collections.Generic.List<NpcId>();

                foreach (var enemy in SGUtils.EnumToArray<NpcId>()) {
                    // Soph is excluded here and enters only through the thirtieth-stage wave in
                    // GetNext; None and the other listed ids are never drawn as random enemies.
                    if (enemy == NpcId.None || enemy == NpcId.Soph || enemy == NpcId.Soph2 ||
                        enemy == NpcId.SoulMerc1 || enemy == NpcId.SoulMerc2 || enemy == NpcId.SoulMerc3)
                        continue;

                    enemies.Add(enemy);
                }
            }

            return enemies;
        }
    }
}

#endregion EndlessData

#region EndlessView

public class EndlessView : SGUIElement
{
#region Getter

    /// <summary>
    /// True while a rank-up animation runs, from the start of rankUp until its final delayed call
    /// redraws the view.
    /// </summary>
    public static bool RankingUp { get; private set; }

#endregion Getter

    [SerializeField]
    private Text stage;

    [SerializeField]
    private Text xpCoefValue;

    [SerializeField]
    private Text bonus;

    [SerializeField]
    private SGButton buttonPlay;

    [SerializeField]
    private ShellView shellModel;

    [SerializeField]
    private ShellView shellViewRankA;

    [SerializeField]
    private ShellView shellViewRankB;

    /// <summary>
    /// Localize component of the bonus text, fetched in Awake so rankUp can switch its term.
    /// </summary>
    private Localize bonusLoc;
    /// <summary>
    /// One progress shell per stage of the current five-stage block, cloned from shellModel in
    /// Awake.
    /// </summary>
    private ShellView[] shells;
    /// <summary>
    /// Coefficient text captured in OnEnable, before it is refreshed, so rankUp can show the old
    /// value and animate up to the new one.
    /// </summary>
    private string previousXpCoefValue;
    private EndlessState state;
    private ScenesManager scenesManager;
    private resources.XpCoef xpCoef;
    private Hero.SkillState skillState;

#region Init

    [Inject]
    private void Init (
        EndlessState endlessState,
        ScenesManager scenesManager,
        resources.XpCoef xpCoef,
        Hero.SkillState skillState) {
        state = endlessState;
        this.scenesManager = scenesManager;
        this.xpCoef = xpCoef;
        this.skillState = skillState;
    }

#endregion Init

#region Unity Buildin

    protected override void Awake () {
        base.Awake();

        bonusLoc = bonus.GetComponent<Localize>();
        buttonPlay.Clicked += onClickPlay;

        // The template is cloned Step times under its own parent, spaced 55 apart on X, then
        // destroyed so only the clones remain.
        shells = new ShellView[EndlessData.Step];
        for (var i = 0; i < shells.Length; i++) {
            shells[i] = Instantiate(shellModel, shellModel.transform.parent);
        }
        UIHelper.DistributeX(shells, 55);
        Destroy(shellModel.gameObject);
    }

    protected override void Start () {
        base.Start();

        updateView();
    }

    private void onClickPlay (SGButton b) {
        scenesManager.NavigateTo(ScenesId.Combat, true);
    }

    protected override void OnEnable () {
        // Captured before updateView rewrites the text, since updateCoefValue already shows the
        // new coefficient.
        previousXpCoefValue = xpCoefValue.text;

        // Redraws only when Awaken is set; Start performs its own redraw.
        if (Awaken) updateView();

        // The current stage index is sent to both Steam and Galaxy each time the popup is enabled.
        SteamAPI.SubmitEndless();
        SteamAPI.UploadEndless(state.StageIndex);
        GalaxyAPI.UploadEndless(state.StageIndex);
    }

#endregion Unity Buildin

    #region LocalFunc

    private void updateCoefValue () {
        xpCoefValue.text = "x" + Maths.RoundDecimals(1, 1 + xpCoef.GlobalCoef);
    }

    private void updateView () {
        bonus.SetAlpha(0);
        // StageIndex is 0-based, so the label shows it plus one.
        stage.text = Loc.Get("Interface/PopUp/Endless/Stage") + " " + (state.StageIndex + 1);

        updateCoefValue();

        // StageIndexNew lags behind StageIndex when a stage was cleared since the last draw, and
        // ima is the shell slot of the stage just finished; with StageIndexNew 4 and StageIndex 5,
        // shell 4 pops, and since CurrStage is 0 the rank-up plays.
        bool inc = state.StageIndexNew < state.StageIndex;
        int ima = state.StageIndexNew%EndlessData.Step;

        if (inc) {
            // Only the shell of the finished stage animates here; the full refresh happens when
            // rankUp ends or on a later updateView.
            shells[ima].PopProgress(ima);

            if (state.StageIndex != 0 && state.CurrStage == 0) 
                rankUp();
        }
        else {
            for (var i = 0; i < shells.Length; i++) {
                shells[i].UpdateViewProgress(i);
            }

            shellViewRankA.UpdateViewRank(ShellType.A);
            shellViewRankB.UpdateViewRank(ShellType.B);
        }

        // Syncing here stops the next call from replaying the pop, so the final updateView in
        // rankUp takes the full refresh branch.
        state.StageIndexNew = state.StageIndex;
    }

    private void rankUp () {
        RankingUp = true;

        xpCoefValue.text = previousXpCoefValue;

        var delay = 0f;
        // The type to rank up belongs to the block just completed, the opposite of the type
        // StageIndex now points to; at StageIndex 10 that is B.
        var type = state.ShellType == ShellType.B ? ShellType.A : ShellType.B;

        for (var i = 0; i < shells.Length; i++) {
            shells[i].PopProgress(i);
        }

        // Each step below adds its delay only when it runs, so a skipped step pulls the later ones
        // earlier; with all four the redraw comes after 1.2 + 1.1 + 0.8 + 1.3 = 4.4 seconds. The
        // unclamped rank stops the rank pop once it passes NbShellRank, and the trailing true
        // makes these delays ignore the time scale.
        if (state.GetRank(type, false) <= EndlessData.NbShellRank) {
            delay += 1.2f;
            DOVirtual.DelayedCall(delay, () => { (type == ShellType.A ? shellViewRankA : shellViewRankB).PopRankUp(type); }, true);
        }

        // The bonus banner is skipped only for a B rank-up when the hero already owns every skill
        // point; an A rank-up always shows XpGain.
        if (type != ShellType.B || skillState.TotalPointsOwned < Hero.SkillData.TotalNbPoints) {
            delay += 1.1f;
            DOVirtual.DelayedCall(delay, () => {
                                      bonusLoc.SetTerm(
                                          "Interface/PopUp/Endless/" + (type == ShellType.A ? "XpGain" : "SkillPoint"));

                                      bonus.SetAlpha(0);
                                      bonus.transform.SetScale(1);

                                      // Fades in while scaling from 1.5 down to 1, then plays
                                      // particles and a sound, holds 1.5 seconds and fades out
                                      // over 0.3.
                                      DOTween.Sequence()
                                             .Append(bonus.DOFade(1, 0.2f))
                                             .Join(bonus.transform.DOScale(1.5f, 0.2f)
                                                        .From().SetEase(Ease.OutBack))
                                             .AppendCallback(() => {
                                                                 Particles.Play(ParticleId.EyeCatcher,
                                                                                bonus.transform.position, 0, string.Empty, false).SetScale(0.8f);

                                                                 Particles.Play(ParticleId.ExplosionWhite,
                                                                                bonus.transform.position, 0, "particles4", true);

                                                                 Sfx.Play("UpgradeSkill", 0.5f, 1.2f);
                                                             })
                                             .AppendInterval(1.5f)
                                             .Append(bonus.DOFade(0, 0.3f));
                                  },
                                  true);
        }

        delay += 0.8f;
        DOVirtual.DelayedCall(delay, () => {
                                  // A raises the experience coefficient, animating the text up
                                  // from the value restored above; B may grant a skill point.
                                  if (type == ShellType.A) UIAnimation.UpgradeValue(xpCoefValue, updateCoefValue);
                                  else if (type == ShellType.B) skillState.CheckNewPointFromEndless();
                              },
                              true);

        delay += 1.3f;
        // Runs last, so the redraw takes the full refresh branch and the flag clears only after
        // every step above has fired.
        DOVirtual.DelayedCall(delay, () => {
                                  updateView();
                                  RankingUp = false;
                              },
                              true);
    }

    #endregion LocalFunc

    #region Debug

    private void Update () {
        // Debug shortcut: advancing the stage here takes the same incremental path as a real
        // clear.
        if (SGDebug.IsPressing && Input.GetKeyDown(KeyCode.F)) {
            state.StageIndex++;
            updateView();
        }
    }

    #endregion Debug
}

#endregion EndlessView

#region ShellView

public class ShellView : SGUIElement
{
    /// <summary>
    /// Dimmed colour for shells of stages not yet cleared.
    /// </summary>
    private readonly Color ColorOff = new Color(0, 0, 0, 0.3f);

    [SerializeField]
    private ParticleSystem particles;

    public void PopProgress (int index) {
        // Each index starts 0.1 s later, so five shells pop in order from 0.45 to 0.85 s, with the
        // sound pitch rising from 1.2 to 1.6.
        var delay = 0.45f + index*0.1f;

        Image.color = Color.white;

        // Two yoyo loops scale to 0.75 and back.
        Image.transform.DOScale(0.75f, 0.2f).SetEase(Ease.OutBack).SetDelay(delay).SetLoops(2, LoopType.Yoyo);

        Sfx.Play("Shell", pitch: 1.2f + index*0.1f, delay: delay);
        DOVirtual.DelayedCall(delay, particles.Play);
    }

    public void PopRankUp (ShellType shellType) {
        Sfx.Play("MuseumTrophy", 0.5f);
        Sfx.Play("ImpactWoodChain", 0.1f);

        particles.Play();

        UpdateViewRank(shellType);

        Image.transform.DOScale(1.1f, 0.2f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo);
    }

    public void UpdateViewProgress (int index) {
        // Shells before CurrStage are lit; StageIndex 7 has CurrStage 2, so shells 0 and 1 are
        // white and 2 to 4 are dimmed.
        Image.color = index < EndlessState.Instance.CurrStage ? Color.white : ColorOff;

        var shell = EndlessState.Instance.ShellType;
        var rank = EndlessState.Instance.GetRank(shell);

        // Shows the icon of the next rank for the current type, clamped to 1..NbShellRank; at
        // StageIndex 7, type B has rank 0, so the icon is rank 1.
        Image.sprite = Icons.Get(Mathf.Clamp(rank + 1, 1, EndlessData.NbShellRank), shell);
        Image.SetNativeSize();
    }

    public void UpdateViewRank (ShellType shellType) {
        ForceAwake();

        var rank = EndlessState.Instance.GetRank(shellType);

        // At rank 0 the image is hidden; from rank 1 on, the icon for that rank is shown.
        Image.enabled = rank > 0;
        Image.sprite = Icons.Get(rank, shellType);
        Image.SetNativeSize();
    }
}

#endregion ShellView
