/*
 * Spawns pooled projectiles on a circle around a target and wires their hit events to the
 * TrainingManager. Set supplies the manager, pool and radius, and it has to run before Spawn or
 * Clear. Handlers are detached before they are attached, because pooled projectiles are reused and
 * would otherwise pile up subscriptions.
 */
using Spine.Unity;
using TorsaRen;
using DG.Tweening;
using UnityEngine;

namespace Training
{
    public class ProjectileDefenseSpawner<T>
    {
        // Properties for all the projectiles
        public const float ProjDefenseScale = 1f;
        private const float NormalSpeed = 8f;
        private const float FastSpeed = 12f;

        private TrainingManager trainingManager;
        private Pool<Projectile> projPool;
        private float spawnRadius;

        public void Clear()
        {
            // Detaches the handlers from every pooled item before the pool is cleared.
            foreach (Projectile item in projPool.Items)
                removeAllEvent(item);

            projPool.Clear();
        }

        private void removeAllEvent(Projectile proj)
        {
            proj.OnHitSmthgElse -= trainingManager.OnProjDestroyed;
            proj.OnHitTarget -= trainingManager.OnProjHitHero;
            proj.OnOutOfScreen -= trainingManager.OnProjOutOfScreen;
        }

        // Public
        public void Set(TrainingManager trainingManager, Pool<Projectile> projPool, float spawnRadius)
        {
            this.trainingManager = trainingManager;
            this.projPool = projPool;
            this.spawnRadius = spawnRadius;
        }

        public Projectile Spawn(ProjDataStru projData, Vector2 target, float angle, bool inSequence = false)
        {
            // Shurikens get this panned swing plus the plain one in the fast-speed branch below.
            if (projData.Type == ProjId.Shuriken)
                Sfx.Play("SwingShort" + 1, pitch: 2f).ActingVariation.VarAudio.panStereo = Maths.RandSplit(2f);

            // GameStats for achievments
            if (projData.Type.Str().StartsWith("Apple"))
                GameStats.Increase(GameStatsId.TotalApple);

            // The spawn point lies spawnRadius away from target in the direction of angle, and the
            // projectile is then fired straight at target.
            Vector2 pos = Maths.PointOnCircle(target, spawnRadius, angle);
            float speed = NormalSpeed;
            if (projData.Type == ProjId.Knife || projData.Type == ProjId.Shuriken)
            {
                speed = FastSpeed;
                Sfx.Play("SwingShort" + 1, pitch: 2f);
            }

            Projectile p = projPool.Draw().Set(pos, projData.Type).SetScale(ProjDefenseScale)
                .Fire(target, speed).SetAnimation(projData.Anim).SetImpact(projData.Impact)
                .SetCollision(Projectile.Collision.Coordinate).SetOutOfScreen(false);
            // From() makes the projectile grow from 0.01 to its set scale over 0.35 seconds.
            p.transform.DOScale(0.01f, 0.35f).From().SetEase(Ease.OutBack);

            // Clears handlers left from the projectile's previous use before subscribing again.
            removeAllEvent(p);
            p.OnHitSmthgElse += trainingManager.OnProjDestroyed;
            p.OnHitTarget += trainingManager.OnProjHitHero;
            return p;
        }
    }
}
