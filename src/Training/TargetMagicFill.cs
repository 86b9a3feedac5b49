/*
 * A target is scored by circling the SoulceryBall around it inside range. The angle swept since
 * entering fills a radial image, and going past 95%, or wrapping around after more than half,
 * calls validate. Touching its trigger calls Bounce, which drops star eligibility until the next
 * Reset.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;
using TorsaRen;
using UnityEngine.UI;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
	/// <summary> A target rotating </summary>
    public class TargetMagicFill : TargetMagic, IPoolable
    {
        public class FactoryMagicFill : Factory<TargetMagicFill> { }

        [SerializeField] float range;

        [SerializeField] SpriteRenderer perfectOutline;

        [SerializeField] Image fill;
        /// <summary>
        /// The id is per instance, so Kill only stops this target's own fill tweens.
        /// </summary>
        string TweenFillId => GetInstanceID() + "FillTween";

        bool filling;

        bool clockwise;

        float initAngle;

        float prevAngle;

        bool isValidForStar;

        public void Bounce() {
            
            Sfx.Play("ImpactGlass");

            isValidForStar = false;
            TrainingMagic.Instance.BreakStarCombo();
        }

        void validate(){
            
            filling = false;
            fill.fillAmount = 1f;
            GetHit(transform.position);
            GetScored();
        }

        #region Privates

        protected override void displayMiss()
        {
            base.displayMiss();

            DOTween.Kill(TweenFillId);
            fill.DOFillAmount(0, 0.2f).SetId(TweenFillId);
        }

        protected override bool getStarHit(Vector3 pos, Collider2D coll)
        {
            return isValidForStar;
        }

        #endregion Privates

        void FixedUpdate()
        {
            var posBall = (Vector2) SoulceryBall.Instance.transform.position;
            var posTarget = (Vector2) transform.position;

            if(Vector2.Distance(posBall, posTarget) < range){
                
                // If we were not filling
                if(!filling){
                    
                    // Init behaviors
                    filling = true;
                    DOTween.Kill(TweenFillId);
                    fill.fillAmount = 0;
                    // -1 marks the first sample of a pass, so the wrap test is skipped.
                    prevAngle = -1;
                    initAngle = Maths.Angle360(posBall, posTarget);

                    // Set rotation to where the ball were
                    transform.SetAngleZ(initAngle);

                    // Determine the orientation of the fill according to new speed;
                    var angleNext = Maths.Angle360(posBall + (Vector2)SoulceryBall.Instance.Rigid.velocity/100, posTarget);
                    // A point 1/100 of the velocity ahead decides the direction the fill runs.
                    clockwise = initAngle > angleNext;

                }

                // Convert everything into a 0-360 angle
                float angle = Maths.Angle360(posBall, posTarget) - initAngle;

                // Convert everything into a 0-360 angle
                if(clockwise && angle <= 0 || !clockwise && angle < 0)
                    angle += 360;

                // If value is just oposite of last
                // Means we come to the reverse way
                if(prevAngle != -1 && Mathf.Abs(angle - prevAngle) > 180){

                    // If success
                    if(fill.fillAmount > 0.5f){
                        validate();
                        return;

                    }else{

                        // Reverse
                        clockwise = !clockwise;
                    }
                }

                prevAngle = angle;

                // Get the angle back
                angle = clockwise ? 360-angle : angle;

                // Clock or counter clockwise
                fill.transform.SetScaleY(clockwise ? -1:1);

                // 360 --> 1
                fill.fillAmount = angle / 360;

                // If fill is compete
                if(fill.fillAmount > 0.95f){
                    validate();
                }


            }else{
                // Reset behavior
                if(filling){
                    filling = false;
                    initAngle = 0;
                    DOTween.Kill(TweenFillId);
                    // Leaving range drains the fill over 0.5s and starts the next pass from zero.
                    fill.DOFillAmount(0, 0.5f).SetId(TweenFillId);
                }
            }

            perfectOutline.gameObject.SetActive(isValidForStar);
        }

		public override IPoolable Reset()
		{
			// Each reuse from the pool starts eligible for a star again.
			isValidForStar = true;

			DOTween.Kill(TweenFillId);
			fill.fillAmount = 0;

			return base.Reset();
		}
    }
}
