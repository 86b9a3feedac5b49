/*
 * A ground target carried around a pivot. axis2 spins endlessly from a random start angle in a
 * random direction, and higher difficulty shortens each turn. For RotateOscilate, axis1 also
 * swings between +45° and -45° with the same period. Awake finds both axes by name, killMoveTween
 * stops both loops, and Reset zeroes both axes for reuse.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
    public class TargetRotate : TargetGround, IPoolable
    {
        [SerializeField] private AnimationCurve easeOscilate;

        private Transform axis1, axis2;
        private Tweener oscilation, rotation;
        /// <summary>
        /// Seconds per turn, read with ByRatio(difficulty).
        /// </summary>
        private readonly Couple RotateDuration = new Couple(3.4f, 2);

        public class Factory : Factory<TargetRotate> { }

        protected override void Awake()
        {
            base.Awake();

            axis1 = gameObject.GetComponentNamed<Transform>("Axis1", true);
            axis2 = gameObject.GetComponentNamed<Transform>("Axis2", true);
        }

        protected override void displaySpawn()
        {
            transform.DOScale(scale / 4, 0.4f).From().SetEase(Ease.OutBack);
            spritePivot.transform.DOScale(0.5f, 0.7f).From().SetEase(Ease.OutBounce);
        }

        protected override void killMoveTween()
        {
            if (oscilation != null) oscilation.Kill();
            if (rotation != null) rotation.Kill();
        }

        public override IPoolable Reset()
        {
            base.Reset();

            axis1.localRotation = Maths.Angle2D(0);
            axis2.localRotation = Maths.Angle2D(0);

            return this;
        }

        public TargetRotate SetMove(TargetBase.Type type, float difficulty)
        {
            float angle = Maths.Rand * 360;
            axis2.localRotation = Maths.Angle2D(angle);

            // RotateOscilate turns 1.3 times slower, so 2 s becomes 2.6 s, and its swing uses the
            // same duration.
            float duration = RotateDuration.ByRatio(difficulty) * (type == TargetBase.Type.RotateOscilate ? 1.3f : 1);

            rotation = axis2
                .DORotate(new Vector3(0, 0, 359 * Maths.RandSign), duration, RotateMode.LocalAxisAdd)
                .SetEase(Ease.Linear)
                .SetLoops(-1);

            if (type == TargetBase.Type.RotateOscilate)
            {
                Vector3 oscAngle = new Vector3(0, 0, 45);
                axis1.localRotation = Quaternion.Euler(oscAngle);

                oscilation = axis1
                    .DOLocalRotate(-oscAngle, duration)
                    .SetEase(easeOscilate)
                    .SetLoops(-1, LoopType.Yoyo);
            }

            return this;
        }
    }
}
