/*
 * Runs the agility training, in which a trainer repeatedly attacks the hero and the hero must
 * dodge in the attack's direction. The timer's OnIncrease fires attack. The trainer's animation
 * events drive the rest: "actionHit" judges the dodge, and "back" rearms the timer and may roll
 * one extra action — switching sides, loading a charged attack, or showing a prompt. A prompt ends
 * in promptSuccess (the hero counterattacks and scores a star) or in promptFail and OnEnd (the
 * star combo breaks). start and stop show or hide the actors and attach or detach attack, while
 * Start and OnDestroy pair the prompt subscriptions.
 */
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
    public class TrainingAgility : TrainingManager
    {
        const int ComboStep3Direction = 4;
        const float DodgeStarTiming = 0.295f;
        const float PromptDuration = 0.66f;
        const float TrainerOffsetX = 4.5f;

        private Couple earlyAddInterval = new Couple(0f, 0.14f);
        private Couple atkLoadDuration = new Couple(0.65f, 2.5f);
        private Couple atkSpeed = new Couple(0.88f, 1.3f);
        private Couple atkSpeedLoad = new Couple(1.2f, 1.8f);

        bool hasJustMissed;
        bool loadAttack;

        Vector3 trainerPos;

        Vector3 StarPos { get { return heroAgility.transform.position + Vector3.up * 2.4f; } }

        [SerializeField] AnimationCurve trainerLoadTime;

        HeroAgility heroAgility;
        Timer timer;
        Prompt prompt;
        TrainerAgility trainer;

        /// <summary>
        /// Gates for the extra actions: rank at least 3, 1 and 2, and combo above 6, 8 and 5
        /// respectively. onTrainerBack tries them in the order Switch, Load, Prompt, and only the
        /// first that passes runs.
        /// </summary>
        TrainerAction Load = new TrainerAction(3, 6, new ComplexRandom(5, 2, 25));
        TrainerAction Switch = new TrainerAction(1, 8, new ComplexRandom(8, 2, 30));
        TrainerAction Prompt = new TrainerAction(2, 5, new ComplexRandom(10, 5, 40));

        private class TrainerAction
        {
            public TrainerAction(int fromRank, int fromCombo, ComplexRandom chances)
            {
                FromRank = fromRank;
                FromCombo = fromCombo;
                Chances = chances;
            }
            public int FromRank { get; private set; }
            public int FromCombo { get; private set; }
            public ComplexRandom Chances { get; private set; }
        }

        [Inject]
        private void Init(HeroAgility heroAgility, TrainerAgility trainer, Timer timer, Prompt prompt)
        {
            this.heroAgility = heroAgility;
            this.trainer = trainer;
            this.timer = timer;
            this.prompt = prompt;

            type = MainStats.Agility;

            Vector2 pos = TrainingData.HeroPos(type);
            // The trainer stands 4.5 to the right of the hero; a side switch moves it 9 left, to
            // 4.5 on the hero's left.
            trainerPos = new Vector2(pos.x + TrainerOffsetX, pos.y);

            trainer.Anim.AddEventAction("actionHit", onTrainerHit);
            trainer.Anim.AddEventAction("back", onTrainerBack);

            // Zenject calls this injected method, which sets up both actors, so prompt and the
            // actors are ready before Start uses them.
            this.heroAgility.Display.Set(transform, pos, Vector3.one * TrainingData.HeroScale(type), -999.9f, true);
            this.trainer.Display.Set(transform, trainerPos, Vector3.one * TrainingData.HeroScale(type) * 1.025f, -999.9f, true);
            timer.Display.Set(transform);
        }

        protected override void Start()
        {
            base.Start();

            prompt.Set(transform, PromptDuration, 1);
            prompt.Display.Set(null, Vector3.zero, Vector3.one * 0.525f, -999.9f, true);

            prompt.OnFail += promptFail;
            prompt.OnEnd += promptFail;
            prompt.OnSucess += promptSuccess;
        }

        private void attack()
        {
            timer.Stop();

            // Combo 0 reads each speed range at ratio 0 and Combo 116 at ratio 0.5. The loaded
            // range applies to one attack only, because loadAttack is cleared right after.
            float comboCoef = Combo / 232f;
            float delay = loadAttack ? atkSpeedLoad.ByRatio(comboCoef) : atkSpeed.ByRatio(comboCoef);

            // The second argument becomes true once Combo exceeds 4.
            trainer.Attack(delay, Combo > ComboStep3Direction);

            loadAttack = false;
        }

        public override void Miss()
        {
            base.Miss();
            hasJustMissed = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            prompt.OnFail -= promptFail;
            prompt.OnEnd -= promptFail;
            prompt.OnSucess -= promptSuccess;
        }

        public Vector3 PromptPos()
        {
            return trainer.transform.position + Vector3.up * 3;
        }

        private void onTrainerBack()
        {
            // Turns the trainer to face the hero for whichever side it is on.
            trainer.Anim.FlipX = !trainer.Switched;

            // After a miss, the next attack waits progress.InitDelayByComboReached and no extra
            // action is rolled.
            if (hasJustMissed)
            {
                hasJustMissed = false;
                timer.Interval = progress.InitDelayByComboReached;
                timer.start();

                return;
            }

            // The interval depends on Combo/10, so it changes only over the first 10 combo; that
            // ratio is not clamped here.
            timer.Interval = earlyAddInterval.Max - earlyAddInterval.ByRatio(Combo / 10f);
            timer.start();

            if (tryAction(Switch))
            {
                // Any running move tween on the trainer is killed before the side-switch move
                // starts, so two moves never compete. The switch itself scores a star.
                trainer.transform.DOKill();

                trainer.Switch();
                heroAgility.Switch(trainer.Switched);

                trainer.transform.DOMove(trainer.Switched ? trainerPos + Vector3.left * TrainerOffsetX * 2 : trainerPos, trainer.SwitchDuration).SetEase(Ease.OutSine);
                timer.Stop();
                Score(true, StarPos);

                return;
            }

            if (tryAction(Load))
            {
                loadAttack = true;
                trainer.Load();

                // Replaces the interval just set with a curve-sampled load time. atkLoadDuration's
                // Max and Min are passed in that order, so the sample falls between 2.5 s and 0.65
                // s.
                timer.Interval = trainerLoadTime.Get(Maths.Rand, 1, atkLoadDuration.Max, atkLoadDuration.Min);

                return;
            }

            if (tryAction(Prompt))
            {
                Sfx.Play("PopTarget");
                trainer.Prompt();
                // The timer stays stopped while the prompt is shown; promptSuccess or promptFail
                // restarts it.
                prompt.Start(0, trainer.Switched ? "Left" : "Right", promptSuccess, PromptPos);
                timer.Stop();

                return;
            }
        }

        private void onTrainerHit()
        {
            // The hit lands, and counts as a miss, unless the hero is dodging in the same
            // direction as the trainer's attack.
            if (!heroAgility.Dodging || heroAgility.DodgeDirection != trainer.AttackDirection)
            {
                Miss();
                heroAgility.GetHit();
                return;
            }

            // A star needs the dodge animation to be at most 29.5% done, meaning an early dodge; a
            // later correct dodge scores without a star.
            bool star = heroAgility.AnimProgress <= DodgeStarTiming;
            Score(star, StarPos, 0.75f);
        }

        /// <summary>
        /// Bound to both OnFail and OnEnd, so letting the prompt run out is treated as a failure.
        /// </summary>
        private void promptFail()
        {
            BreakStarCombo();
            trainer.Idle();
            timer.start();
        }

        private void promptSuccess()
        {
            heroAgility.Attack();
            trainer.GetHit();
            timer.start(0.4f);
            // A small random camera shake, scaled by 0.15, around the agility camera position.
            CameraShake.Position(Maths.RandVector2 * 0.15f, 0.25f, 10, TrainingData.CamSetup(MainStats.Agility).Position);
            Score(true, StarPos);
        }

        public override void Score(bool star, Vector3 starPos = default(Vector3), float starScale = 1)
        {
            base.Score(star, starPos, starScale);
            // In this mode any non-star score also resets the star combo.
            if (!star) BreakStarCombo();
        }

        public override void start()
        {
            base.start();

            heroAgility.SetActive(true);
            trainer.Idle();
            trainer.gameObject.SetActive(true);

            timer.Set(transform);
            timer.start();
            // Subscribed here and removed in stop, so repeated start and stop cycles do not stack
            // attack handlers.
            timer.OnIncrease += attack;
        }

        public override void stop()
        {
            base.stop();

            Sfx.Stop("Spinning");
            heroAgility.SetActive(false);
            trainer.gameObject.SetActive(false);

            timer.Stop();
            timer.OnIncrease -= attack;
        }

        private bool tryAction(TrainerAction action)
        {
            // Rank only has to reach FromRank, but Combo must strictly exceed FromCombo. Because
            // && short-circuits, Chances.Try runs only when both gates pass.
            return Rank >= action.FromRank && Combo > action.FromCombo && action.Chances.Try();
        }
    }
}
