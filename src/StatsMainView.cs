/*
 * Shows one hero stat's rank card: its value, rank bar, rank title, card sprite and frame sprite.
 * It also runs the rank-up animation. When UpdateRank sees the rank computed from the hero's stat
 * value rise above previousRank, the steps run in order: load, then explode when the shake
 * completes, then the challenge-plus step for low ranks, then the skill popup, then the end.
 * Tweens and delayed calls chain each step to the next. The static RankingUp flag is shared by
 * every instance and is true from load to end. Stats must be assigned and the injection done
 * before UpdateRank runs.
 */
using System;
using DG.Tweening;
using Hero;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

public class StatsMainView : SGUIElement
{
    [SerializeField]
    private bool liteCard = false;
    private Text statsValueText, rankTitle;
    private SGUIElement difficultyUpMsg;
    private Image card, cardFill1, cardFill2;
    private ParticleSystem particleRankUp;

    /// <summary>
    /// -1 means no rank has been recorded yet. The first UpdateRank call therefore only records the
    /// rank and never animates.
    /// </summary>
    private int previousRank = -1;

    private HeroState heroState;
    private SkillState skillState;
    private PopupSkill popupSkill;

    public event Action RankUpEnded, RankUpStarted;
    /// <summary>
    /// Static, so it reflects a rank-up running on any instance.
    /// </summary>
    public static bool RankingUp { get; private set; }

    public Image FrameIcon { get; private set; }

    public MainStats Stats { get; set; }

    public ParticleSystem ParticleIncrease { get; private set; }
    public Bar RankBar { get; private set; }

    [Zenject.Inject]
    private void Init(HeroState heroState, SkillState skillState, PopupSkill popupSkill)
    {
        this.heroState = heroState;
        this.skillState = skillState;
        this.popupSkill = popupSkill;
    }

    protected override void Awake()
    {
        // Guards against a second Awake, so the child lookups run once.
        if (Awaken)
        {
            return;
        }
        base.Awake();

        RankBar = GetComponentInChildren<Bar>(true);
        rankTitle = gameObject.GetComponentNamed<Text>("RankTitle", true);
        statsValueText = gameObject.GetComponentNamed<Text>("StatsValue", true);
        difficultyUpMsg = gameObject.GetComponentNamed<SGUIElement>("DifficultyUpMsg", true);

        FrameIcon = gameObject.GetComponentNamed<Image>("FrameIcon", true);
        card = gameObject.GetComponentNamed<Image>("Card", true);
        cardFill1 = gameObject.GetComponentNamed<Image>("CardFill1", true);
        cardFill2 = gameObject.GetComponentNamed<Image>("CardFill2", true);
        particleRankUp = gameObject.GetComponentNamed<ParticleSystem>("ParticleRankUp", true);
        ParticleIncrease = gameObject.GetComponentNamed<ParticleSystem>("ParticleIncrease", true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the shared flag so a view destroyed mid-animation does not leave RankingUp stuck
        // true.
        RankingUp = false;
    }

    public void rankUpStepLoad()
    {
        if (RankUpStarted != null)
        {
            RankUpStarted();
        }
        RankingUp = true;

        // Shows the bar as full just before the rank changes. The real values come back when the
        // explode step calls UpdateRank.
        RankBar.Set(0.999f, 1, true);
        Sfx.Play("RankBarFull");
        Sfx.Play("RankUpLoad");
        var duration = 2.0f;
        RankBar.PulseColor(Color.white, 1, 1);

        cardFill1.gameObject.SetActive(true);
        cardFill2.gameObject.SetActive(true);
        // Both fills start fully transparent. They fade in to 0.7 and 0.5 alpha over the same two
        // seconds as the shake.
        cardFill1.color = cardFill2.color = SGColors.Alpha0;
        cardFill1.DOFade(0.7f, duration).SetEase(Ease.InCubic);
        cardFill2.DOFade(0.5f, duration).SetEase(Ease.InCubic);

        // The explode step is started only by this shake's completion.
        transform.DOShakePositionIn(duration, 10).OnComplete(rankUpStepExplode);
    }

    public void rankUpStepExplode()
    {
        // Passing false takes the plain refresh branch, which redraws the bar, title, card and
        // frame for the new rank.
        UpdateRank(false, true);
        Sfx.Play("RankUp");
        Sfx.Play("ImpactDeep", 0.75f);
        particleRankUp.Play();

        // Kills any fade-in still running so it cannot fight the fade-out below.
        DOTween.Kill(cardFill1);
        DOTween.Kill(cardFill2);
        cardFill1.DOFade(0, 0.25f);
        cardFill2.DOFade(0, 0.25f);

        transform.DOPunchScale(Vector3.one * 0.05f, 1, 8);

        // UpdateRank has already stored the new rank in previousRank by this point. A new rank of
        // 3 shows the difficulty message; a rank of 4 or more goes straight to the skill popup
        // after the same 0.8 second delay.
        if (previousRank < 4) // rank ++ and challenge ++ can be triggered
        {
            DOVirtual.DelayedCall(0.8f, rankUpStepChallengePlus);
        }
        else
        {
            DOVirtual.DelayedCall(0.8f, rankUpStepPopupSkill);
        }
    }

    void rankUpStepChallengePlus()
    {
        UIAnimation.MessageUp(difficultyUpMsg, 2);
        Sfx.Play("StatsUp", 1.0f, 1.6f);
        DOVirtual.DelayedCall(1, rankUpStepPopupSkill);
    }

    void rankUpStepPopupSkill()
    {
        cardFill1.gameObject.SetActive(false);
        cardFill2.gameObject.SetActive(false);

        // When the popup opens, the chain waits for its Closed event. Removing the handler before
        // adding it keeps repeated rank-ups from subscribing twice.
        if (popupSkill.Check(Stats, previousRank))
        {
            popupSkill.Closed -= rankUpStepEnd;
            popupSkill.Closed += rankUpStepEnd;
        }
        else
        {
            rankUpStepEnd();
        }
    }

    void rankUpStepEnd()
    {
        RankingUp = false;
        if (RankUpEnded != null)
        {
            RankUpEnded();
        }
    }

    public void UpdateRank(bool checkRankUp, bool skipBarSmooth = true)
    {
        // The hero's value for this stat is looked up by the Stats key string and converted to a
        // rank.
        var newRank = StatsRankHelper.Rank(Stats, heroState.Stats[Stats.Str()]);
        var newStatsValue = heroState.Stats[Stats.Str()];

        // Animates only when asked to, when a rank was already recorded, and when the rank went
        // up.
        if (checkRankUp && previousRank != -1 &&
            (newRank > previousRank))
        {
            skillState.CheckNewPointsFromRankUp(newRank);

            // While SGDebug.IsPressing is true, the animation is skipped: the card refreshes at
            // once and the end step fires. RankUpStarted is not raised on this path.
            if (SGDebug.IsPressing)
            {
                UpdateRank(false, true);
                rankUpStepEnd();
            }
            else
            {
                rankUpStepLoad();
            }
            // Set right after the chain starts, before any later step reads it.
            previousRank = newRank;
            DialogState.Instance.CheckNewAfterRankup();

            if (StatsRankHelper.NbRankMax == 5) // all platine
            {
                Trophy.Unlock(TrophyId.TrainingMaster);
            }
        }
        else
        {
            previousRank = newRank;
            RankBar.Set(StatsRankHelper.CurrPoint(Stats, newStatsValue), StatsRankHelper.NeededPoint(Stats, newStatsValue), skipBarSmooth);
            // A lite card drops the "Rank" prefix. For example, rank 2 reads only the text
            // localized from "HeroStats/Rank2".
            rankTitle.text = (liteCard ? string.Empty : Loc.Get("Common/Rank") + " ") + Loc.Get("HeroStats/Rank" + newRank);
            card.sprite = Icons.GetCards(newRank, liteCard);
            FrameIcon.sprite = Icons.GetStatsFrameRank(newRank);
        }
    }

    public void UpdateStatsNameIcon()
    {
    }

    public void UpdateValue()
    {
        // Updates only the number; the rank visuals change only through UpdateRank.
        statsValueText.text = heroState.Stats[(Stats.Str())].Str();
    }
}
