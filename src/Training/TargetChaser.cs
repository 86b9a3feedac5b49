/*
 * Moves a target sideways from the half of the screen it spawned on toward the opposite edge. When
 * it gets within one unit of that edge it calls GetScored(true) itself. The SoulceryBall hits it
 * on contact and then dies.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
    /// <summary> A target that move in space </summary>
    public class TargetChaser : TargetMagic, IPoolable
    {
        [SerializeField] ParticleSystem particles;

        [SerializeField] Couple speedLimit;

        /// <summary>
        /// SetMove fills both vectors and Reset zeroes them, so a chaser that was never given a
        /// move stays still and matches neither edge test in Update.
        /// </summary>
        Vector3 forceMax;
        Vector3 forceCurr;

        /// <summary>
        /// Hit and miss only stop the trail particles and do not call the base display code.
        /// </summary>
        protected override void displayMiss()
        {
            particles.Stop();
        }

        protected override void displayHitFx(Vector3 pos)
        {
            particles.Stop();
        }

        protected override void displaySpawn()
        {
            base.displaySpawn();
            particles.Play();
        }

        public override void GetHit(Vector3 pos, Collider2D coll = null)
        {
            base.GetHit(pos, coll);
        }


        public class FactoryChaser : Factory<TargetChaser>
        {
        }

        public override IPoolable Reset()
        {
            forceMax = Vector2.zero;
            forceCurr = Vector2.zero;

            return base.Reset();
        }

        /// <summary>
        /// The sign depends on the side it starts on. If ByRatio returns 4 at x = -3, then forceMax
        /// is (4,0,0) and each frame adds forceCurr (0.4,0,0) scaled by SGTime.SmoothScaled.
        /// </summary>
        public void SetMove(float difficulty)
        {
            forceMax =
                new Vector3(speedLimit.ByRatio(difficulty)*(transform.position.x < 0 ? 1 : -1), 0, 0);
            forceCurr = forceMax/10;
        }

        void Update()
        {
            // Only the edge in the direction of travel is tested, one unit inside the camera
            // bounds.
            if ((forceMax.x > 0 && transform.position.x >= SGExtCameraOrtho.Right(Camera.main) - 1) ||
                forceMax.x < 0 && transform.position.x <= SGExtCameraOrtho.Left(Camera.main) + 1)
            {
                GetScored(true);
                particles.Stop();
            }
            else
            {
                transform.position += forceCurr*SGTime.SmoothScaled;
            }
        }
    }
}
