/*
 * Gives magic targets their scale animations. A spawn grows from 0.02 to scale, and a hit shrinks
 * to 0.05 and then calls Sleep.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
    /// <summary> A target meant to be hit by the SoulceryBall </summary>
    public class TargetMagic : TargetBase, IPoolable
    {
        public class Factory : Zenject.Factory<TargetMagic>
        {
        }

        #region Privates

        protected override void displayHitFx(Vector3 pos)
        {
            base.displayHitFx(pos);

            transform.localScale = Vector3.one*scale;
            // The shrink waits 0.2s and lasts 0.19s, and Sleep runs only when it completes. Two
            // explosions play, one at the hit point and one on the sprite.
            transform.DOScale(Vector3.one*0.05f, 0.19f).SetEase(Ease.InQuad).SetDelay(0.2f).OnComplete(Sleep);

            var buttonCollectParticle = Particles.Play(ParticleId.ExplosionFireSpiky, pos);
            buttonCollectParticle.SetScale(1f);

            var collectParticle = Particles.Play(ParticleId.ExplosionFireNova, targetSprite.transform.position);
            collectParticle.SetScale(0.55f);
        }

        protected override void displaySpawn()
        {
            transform.localScale = Vector3.one*0.02f;

            transform.DOScale(Vector3.one*scale, 0.75f).SetEase(UIAnimation.EaseDiscreet);
        }

        /// <summary>
        /// Star status ignores where or how the target was hit.
        /// </summary>
        protected override bool getStarHit(Vector3 pos, Collider2D coll)
        {
            return IsStar;
        }

        #endregion Privates
    }
}
