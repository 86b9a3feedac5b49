using DG.Tweening;
using UnityEngine;
using Zenject;
using TorsaRen;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
    /// <summary> A target meant to be hit by the SoulceryBall </summary>
    public class TargetStar : TargetMagic, IPoolable
    {
        public class FactoryStar : Factory<TargetStar>
        {
        }

	protected override void displayMiss()
        {
            targetSprite.DOColor(SGColors.Alpha0, 0.3f);
        }

        protected override void displaySpawn()
        {
            base.displaySpawn();

            Particles.Play(ParticleId.CollectStar, transform.position);
        }
    }
}
