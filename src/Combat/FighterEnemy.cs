/*
 * Enemy fighter. It scales health and power for bosses and mercenaries, faces left, runs the
 * two-phase Soph fight, and records kill stats when it dies. SetEnemy must run after injection,
 * because it uses Taming, and it sets the id, level and boss flags that the scaled properties
 * read.
 */
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Combat
{
    public class FighterEnemy : FighterNpc
    {
        /// <summary>
        /// Cast after scaling, so 100 base with a coefficient of 3 gives 300, doubled to 600 for a
        /// story boss.
        /// </summary>
        public override int HealthPoint { get { return (int)(base.HealthPoint * (IsBoss || IsMerc ? BossHealthCoef : 1) * (IsStoryBoss ? 2 : 1)); } }
        public override int Power { get { return (int)(base.Power * (IsBoss || IsMerc ? BossPowerCoef : 1)); } }

        /// <summary>
        /// Grows with Level relative to the stage's wave count: Level 29 over 10 waves gives 2.5 +
        /// 29 / 5.8 = 7.5, times the tutorial coefficient.
        /// </summary>
        private float BossHealthCoef { get { return (2.5f + Level / (stageData.TotalNbWave * 0.58f)) * tutorial.BossHpCoef; } }
        private float BossPowerCoef { get { return 1.8f + Level / stageData.TotalNbWave; } }
        public bool IsBoss { get; private set; }
        public bool IsMerc { get { return NpcHelper.IsMerc(Id); } }

        public bool IsStoryBoss { get; private set; }
        public int Phase { get; private set; }
        public FighterTaming Taming { get; private set; }

        private Tutorial tutorial;

        [Inject]
        public void Init(FighterTaming taming, Tutorial tutorial)
        {
            Taming = taming;
            this.tutorial = tutorial;
        }

        /// <summary>
        /// In phase 1, Soph doesn't die. Health refills, data switches to Soph2, the pattern
        /// restarts and a hit animation plays.
        /// </summary>
        public override void Die()
        {
            if (Id == NpcId.Soph && Phase == 1)
            {
                HealthPool.Set(HealthPoint);
                Data = NpcFighterData.Get(NpcId.Soph2);
                Phase = 2;
                patternStep = 0;
                Music.Play("BattleFinal2");
                actionFx.DecisiveDeath();

				var background = actionFx.Background.GetComponent<CombatBackgroundFx>();
				if (background != null) { background.PlayParticles(); }

				Anim.Play(GetAnim("getHit"), false, Idle);
            }
            else
            {
                base.Die();

                string bestiaryId = this.Id + GameStatsId.Killed.Str();

                // Read before the increase, so the gallery notice pops only on the first kill of
                // this id.
                if (TorsaRen.GameStats.Get(bestiaryId) == 0)
                {
                    MuseumNotif.Instance.Pop(MuseumNotif.Type.Gallery);
                }

                TorsaRen.GameStats.Increase(bestiaryId, 1);
                TorsaRen.GameStats.Increase(GameStatsId.TotalEnemyKilled, 1);
                TorsaRen.GameStats.StoreMax(GameStatsId.StrongestEnemyKilled, Level);
                Trophy.SubmitBoss();

                if (NpcHelper.IsMerc(Id) || Id == NpcId.SoulElyne || Id == NpcId.Soph)
                {
                    // Outside endless mode, these enemies play a hit animation after death.
                    if (!CombatManager.IsEndless)
                    {
                        Anim.Play(GetAnim("getHit"), false, Idle);
                    }
                }
            }
        }

        public override void Disappear()
        {
            // Story bosses and enemies with intro or outro stay on screen except in endless mode;
            // ForceDisappear bypasses this.
            if ((!IsStoryBoss && !NpcFighterData.HasIntroOutro.Contains(Id)) || CombatManager.IsEndless)
            {
                base.Disappear();
            }
        }

        public void ForceDisappear()
        {
            base.Disappear();
        }

        /// <summary>
        /// Phase resets to 1 so Soph's second phase can trigger again. Data must be set before
        /// setCommongFighterNPC. Scaled bosses grow by 1.55 for story bosses, 1.22 for souls,
        /// otherwise 1.3.
        /// </summary>
        public void SetEnemy(NpcId id, int level, bool isBoss, bool isStoryBoss)
        {
            Id = id;
            name = "Enemy " + id.Str();
            Level = level;
            IsBoss = isBoss;
            IsStoryBoss = isStoryBoss;
            Taming.Set(this);
            Phase = 1;
            Data = NpcFighterData.Get(Id);
            setCommongFighterNPC(Id);

            if (IsBoss && Data.Scaled)
            {
                transform.localScale *= IsStoryBoss ? 1.55f : IsSoul ? 1.22f : 1.3f;
            }

            if (IsSoul && IsBoss)
            {
                Anim.SetAlphaSlots(0, AnimationSpine.SoulSpine.AllHelmetAndHair);
            }

            // The crown shows only on bosses.
            if (!IsSoul && Anim.HasSlot("Crown"))
            {
                Anim.SetAlphaSlots(IsBoss ? 1 : 0, "Crown");
            }
        }

        /// <summary>
        /// The negative x scale mirrors the sprite, and Direction -1 flips the positions
        /// FighterAction computes.
        /// </summary>
        public override void SetFighter(Vector3 pos)
        {
            base.SetFighter(pos);

            transform.SetScaleX(-0.42f);
            Anim.Direction = -1;
        }

        public class Factory : Factory<FighterEnemy>
        {
        }
    }
}
