/*
 * A ring target whose front and back particles run while it is alive. The SoulceryBall scores it
 * only when its velocity crosses the ring within 75 degrees of perpendicular.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;
using TorsaRen;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
	/// <summary> A target meant to be hit by the SoulceryBall </summary>
    public class TargetRing : TargetMagic, IPoolable
    {
		[SerializeField] ParticleSystem particleFront;
		[SerializeField] ParticleSystem particleBack;
        [SerializeField] ParticleSystem particleHit;

        public class FactoryRing : Factory<TargetRing> { }

        #region Privates

		protected override void displaySpawn()
		{
			base.displaySpawn();

			particleHit.gameObject.SetActive(false);

			particleBack.SetSimulationSpeed(1).Play();
			particleFront.SetSimulationSpeed(1).Play();
		}

		protected override void displayHitFx(Vector3 pos)
		{
            // Uses displayHitFxBase rather than base.displayHitFx.
            displayHitFxBase(pos);

            particleHit.gameObject.SetActive(true);
            particleHit.Play();

			particleBack.SetSimulationSpeed(5).Stop();
			particleFront.SetSimulationSpeed(5).Stop();

            // DelayedCall runs with ignoreTimeScale set, so Sleep follows one real second later
            // even when time is scaled.
            DOVirtual.DelayedCall(1, Sleep, true).SetId(TweenCallSleep);
		}

		protected override void displayMiss()
		{
            killMoveTween();

			particleBack.SetSimulationSpeed(3.5f).Stop();
			particleFront.SetSimulationSpeed(3.5f).Stop();

			// The shake also runs on unscaled time.
			transform.DOShakePosition(0.45f, 0.42f, 85).SetUpdate(true);
		}

		public override IPoolable Reset()
		{
			// The scale is set before base Reset.
			transform.localScale = Vector3.one * 0.01f;

			return base.Reset();
		}
        #endregion Privates
    }
}
