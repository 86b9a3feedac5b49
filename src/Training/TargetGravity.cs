/*
 * Throws a target with a one-off physics impulse so it arcs under gravity while spinning. SetMove
 * must run before spawn, because spawn reads the stored force. Reset, a hit and a miss all make
 * the body kinematic and still.
 */
using System;
using DG.Tweening;
using Malee;
using TorsaRen;
using UnityEngine;
using Zenject;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
    /// <summary> A target that move in space </summary>
    public class TargetGravity : TargetMagic, IPoolable
    {
        Vector2 force;
        float rotateSpeed;

        public class FactoryGravity : Factory<TargetGravity>
        {
        }

        protected override void displayHitFx(Vector3 pos)
        {
            base.displayHitFx(pos);

            // Apply
            rigid.isKinematic = true;
            rigid.velocity = Vector2.zero;
        }

        public override IPoolable Reset()
        {
            base.Reset();

            force = Vector2.zero;

            rigid.isKinematic = true;
            rigid.velocity = Vector2.zero;

            return this;
        }

        protected override void spawn()
        {
            base.spawn();

            rigid.isKinematic = false;
            rigid.velocity = Vector2.zero;
            // Random.Range with int arguments returns 10 to 19. The spin sign follows force.x +
            // force.y, so a force of (-3,5) gives a positive speed.
            rigid.AddForce(force, ForceMode2D.Impulse);

            rotateSpeed = Maths.GetSign(force.x + force.y)*UnityEngine.Random.Range(10, 20);
        }

        public void SetMove(Vector2 force)
        {
            this.force = force;
        }

        void Update()
        {
            transform.Rotate(new Vector3(0f, 0f, rotateSpeed*SGTime.SmoothScaled));
            // The spin decays each frame, down to about 22% of its value after 100 frames.
            rotateSpeed *= 0.985f;

            // I it goes down
            if (rigid.velocity.y < 0 && // And it goes down
                !SGExtCameraOrtho.Include(Camera.main, transform, 0))
            {
                Miss();

                rigid.isKinematic = true;
                rigid.velocity = Vector2.zero;
            }
        }
    }
}
