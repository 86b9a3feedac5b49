/*
 * A ground target whose sprite sits at the end of a bar mounted on a rotating axis, with motion
 * chosen from the target type's name. "Extent" types loop the target's height and the bar's length
 * between fully collapsed and an extension that grows with difficulty. "Oscilate" types fix a
 * random extension and swing the axis back and forth. A name containing both words gets both
 * motions. killMoveTween stops whichever looping tweens exist, and Reset returns the axis to angle
 * 0.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
    public class TargetExtent : TargetGround, IPoolable
    {
        private const float ExtentDuration = 1f;
        private const float OscilationDuration = 2f;

        private const float ExtentOscilateMin = 0.4f;
        private const float ExtentMoveMin = 0.6f;

        [SerializeField] private AnimationCurve easeExtent, easeOscilate;

        private Transform bar, target, axis;
        private Tweener extensionTarget, extensionBar, oscilation;

        /// <summary>
        /// Swing half-angle in degrees, picked by difficulty.
        /// </summary>
        private readonly Couple OscilationMinMax = new Couple(60, 85);
        private readonly Couple TargetPosY = new Couple(2.3f, 6.43f);
        private readonly Couple BarScaleLimit = new Couple(0.05f, 1.2f);

        public class Factory : Factory<TargetExtent> { }

        protected override void Awake()
        {
            base.Awake();

            axis = gameObject.GetComponentNamed<Transform>("Axis", true);
            bar = gameObject.GetComponentNamed<Transform>("Bar", true);
            target = gameObject.GetComponentNamed<Transform>("Target", true);
        }

        protected override void displaySpawn()
        {
            transform.DOScale(scale / 4, ExtentOscilateMin).From().SetEase(Ease.OutBack);
            spritePivot.transform.DOScale(0.5f, 0.7f).From().SetEase(Ease.OutBounce);
        }

        protected override void killMoveTween()
        {
            if (oscilation != null) oscilation.Kill();
            if (extensionTarget != null) extensionTarget.Kill();
            if (extensionBar != null) extensionBar.Kill();
        }

        public override IPoolable Reset()
        {
            base.Reset();

            axis.localRotation = Maths.Angle2D(0);

            return this;
        }

        private void setExtent(float ratio)
        {
            // The same ratio feeds both ranges, so the bar's length and the target's height stay
            // matched at any extension.
            float barScaleY = BarScaleLimit.ByRatio(ratio);
            float targetPosY = TargetPosY.ByRatio(ratio);

            target.SetLocalY(targetPosY);
            bar.localScale = new Vector3(1, barScaleY, 1);
        }

        public TargetExtent SetMove(TargetBase.Type type, float randAngleValue, float difficulty)
        {
            if (type.Str().Contains("Extent"))
            {
                setExtent(0);

                // Difficulty 0 gives 0.6 and difficulty 1 gives 1.0, so an extending target always
                // reaches at least 60% of the range.
                float value = ExtentMoveMin + ((1 - ExtentMoveMin) * difficulty);

                float barScaleY = BarScaleLimit.ByRatio(value);
                float targetPosY = TargetPosY.ByRatio(value);

                // Infinite yoyo loops ping-pong between the collapsed state set above and this
                // extension until killMoveTween kills them. Target and bar use the same duration
                // and curve so they stay in step.
                extensionTarget = target
                    .DOLocalMoveY(targetPosY, ExtentDuration)
                    .SetEase(easeExtent)
                    .SetLoops(-1, LoopType.Yoyo);
                extensionBar = bar
                    .DOScaleY(barScaleY, ExtentDuration)
                    .SetEase(easeExtent)
                    .SetLoops(-1, LoopType.Yoyo);
            }

            if (type.Str().Contains("Oscilate"))
            {
                // The fixed extension is 0.4 plus a random share of the gap up to difficulty. For
                // example, difficulty 0.8 with a random factor of 0.5 gives 0.6.
                setExtent(ExtentOscilateMin + (difficulty - ExtentOscilateMin) * Maths.Rand);

                // The swing starts at ±angle with a random sign and yoyos to the mirror angle.
                Vector3 angle = new Vector3(0, 0, OscilationMinMax.ByRatio(difficulty) * Maths.RandSign);
                axis.localRotation = Quaternion.Euler(angle);

                oscilation = axis
                    .DOLocalRotate(-angle, OscilationDuration)
                    .SetEase(easeOscilate)
                    .SetLoops(-1, LoopType.Yoyo);
            }

            return this;
        }
    }
}
