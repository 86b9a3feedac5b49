using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TorsaRen;
using TorsaRen.UI;
using Zenject;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
    /// <summary> The ball of light that the player control in magic training </summary>
    public class SoulceryBall : SGBehaviour
    {
        /// <summary>The ball curve for it's lifespan</summary>
        /*<info level="advenced">This curve determine the size of the ball depending on it's state</info>*/
        [SerializeField]
        AnimationCurve sizeOverLifespan;

        /// <summary>Particles showing soul renew</summary>
        [SerializeField]
        ParticleSystem particleRenew;

        // The force added when updating the ball position
        [SerializeField]
        float updateForceCoef;

        /// <summary>Length of ball's lifespan</summary>
        /*<info level="advenced">After it's given amount of seconds, the ball component get disabled and turned off</info>*/
        [SerializeField]
        float lifeSpanMax;

        /// <summary>Maximum speed</summary>
        /*<info level="advenced">The velocity cannot exceed this limit</info>*/
        [SerializeField]
        float velocityMax;

        float timeAlive;
        float scaleOrigin;
        float bumpedCnt;

        ParticleSystem particles;

        CircleCollider2D[] colliders;

        public event Action OnDie;

        public static SoulceryBall Instance { get; private set; }

        public bool Alive => enabled;

        public Rigidbody2D Rigid { get; private set; }
    
        protected override void Awake()
        {
            base.Awake();

            // The last ball to wake becomes the shared Instance that targets and the shadow ball
            // read.
            Instance = this;

            // Get the components
			colliders = GetComponents<CircleCollider2D>();
            Rigid = GetComponent<Rigidbody2D>();
            particles = GetComponentInChildren<ParticleSystem>(true);

            // This is the full-size reference scale for the lifespan curve; it is read before
            // anything rescales the ball.
            scaleOrigin = transform.localScale.x;

            // The ball starts stopped, so Alive is false until Fire.
            Stop();
        }

        public void Die(bool triggerEvent = true)
        {
            // The cursor comes back on death even when the event is suppressed.
            Cursor.visible = true;

            Stop();

            if (triggerEvent)
            {
                OnDie?.Invoke();
            }
        }

        public void ExtendLife(float time)
        {
            // Lowering timeAlive gives more time; it can go negative, which lengthens the next
            // stretch of life past lifeSpanMax.
            timeAlive -= time;
        }

        /// <summary>
        /// Fire the ball within the track
        /// </summary>
        public void Fire()
        {
            // The cursor is hidden while the ball is in play; Update shows it again only near the
            // back button or while paused.
            Cursor.visible = false;

            // Start the particle system
            particles.Play();

            // Activate the collider
			foreach (var coll in colliders) {
				coll.enabled = true;
			}

            // Activate the ball
            enabled = true;

            // Renew the ball
            Renew();

            Rigid.velocity = Vector2.zero;
            Rigid.WakeUp();

            // Clearing the bump timer means mouse steering resumes at once after a fire.
            bumpedCnt = 0;
        }

        void OnTriggerEnter2D(Collider2D coll)
        {
            if (coll.tag == "TargetChaser")
            {
                coll.GetComponent<TargetChaser>().GetHit(coll.transform.position);
                // Touching a chaser scores it and also ends the ball's life.
                Die();
            }
            else if (coll.tag == "TrainerMagic")
            {
                var t = coll.GetComponent<TrainerMagic>();
                
                t.GetHit();
            }
            else if (coll.tag == "Target")
            {
                var t = coll.GetComponent<TargetBase>();

                // A null check is here because tagged targets may lack a TargetBase.
                if (t != null)
                {
                    t.GetHit(transform.position);
                    t.GetScored();
                }
            }else if (coll.tag == "TargetFill"){

                var t = coll.GetComponent<TargetMagicFill>();
                t.Bounce();

            }

            // Every trigger, whatever its tag, also goes through the ring angle test.
            testCollideRing(coll);
            
		}

        void OnTriggerStay2D(Collider2D coll)
        {
            // Rings are checked on stay as well, so a ball that enters at a bad angle still counts
            // once its heading becomes valid.
            testCollideRing(coll);
        }
        

        /// <summary>
        /// Renew the ball (= get skin renew)
        /// </summary>
        public void Renew()
        {
            // Volume rises with age and pitch falls: at half life they are 0.5 and 1.2. This must
            // come before timeAlive is reset.
            Sfx.Play("SoulceryBallRenew", timeAlive/lifeSpanMax, 1.7f - timeAlive/lifeSpanMax);
            timeAlive = 0;
            particleRenew.Play();
        }

        /// <summary>
        /// Stop the ball
        /// </summary>
        public void Stop()
        {
            Cursor.visible = true;

            // Stop the particle system
            particles.Stop();

            // Turn off the collider
			foreach (var coll in colliders) {
				coll.enabled = false;
			}

            // Disable the ball
            enabled = false;

            // Unapply any physics reaction
            Rigid.Sleep();
        }

        void testCollideRing(Collider2D coll)
        {
			// A wall
            if (coll.tag == "TargetRing")
            {
                var t = coll.GetComponentInParent<TargetRing>();

                // Angle of the ball's velocity in [-180, 180]
                var angVelocity = Maths.GetAngleFromVector(Rigid.velocity);

                // Angle of the wall in [0, 360]
                var angZ = t.transform.eulerAngles.z;

                // Limit ball's angle in [0,360]
                if (angVelocity < 0) { angVelocity += 360; }

                // Getting the angle between ball and wall between [0, 360];
                var angRel = angVelocity - angZ;
                if (angRel < 0) { angRel += 360; }

                // Valid headings lie within 75° of perpendicular to the ring on either side, so
                // 15°–165° and 195°–345°.
                var angMargin = 75;

                if ((angRel > 90 - angMargin && angRel < 90 + angMargin)
                    || (angRel > 270 - angMargin && angRel < 270 + angMargin))
                {
                    t.GetHit(transform.position);
                    t.GetScored();
                }
            }
		}

        void Update()
        {
            // The cursor is shown while paused or within 3 units of the back button, so the button
            // can be aimed at.
            Cursor.visible = GlobalManager.GamePaused || Vector2.Distance((Vector2) SGExtCameraOrtho.MousePos2D(Camera.main), (Vector2) MainTraining.UI.ButtonBack.transform.position) < 3f;

            // Scaling and aging stop once life is used up; the death check inside runs only once
            // per life.
            if (timeAlive < lifeSpanMax)
            {
                // Determine the scale depending on the animation curve
                particles.transform.localScale =
                    Vector3.one*
                    sizeOverLifespan.Get(timeAlive, lifeSpanMax, scaleOrigin, 0.06f);

                // Increment counter
                timeAlive += SGTime.DeltaTime;
                // Die is reached only from aging, so ExtendLife cannot revive a ball that is
                // already dead.
                if (timeAlive >= lifeSpanMax)
                {
                    Die();
                }
            }

            Rigid.velocity = new Vector2(
                Maths.Limit(Rigid.velocity.x, velocityMax),
                Maths.Limit(Rigid.velocity.y, velocityMax)
            );
        }

        void FixedUpdate()
        {
            // While bumpedCnt is above zero, mouse steering is skipped and the counter runs down
            // in seconds.
            if (bumpedCnt == 0)
            {
                Rigid.AddForce(
                    (SGExtCameraOrtho.MousePos(Camera.main) - transform.position).normalized*updateForceCoef,
                    ForceMode2D.Impulse
                );
            } else {
                bumpedCnt -= SGTime.DeltaTime;
                // The count is clamped at zero, so steering resumes on an exact zero test.
                if(bumpedCnt < 0){bumpedCnt = 0;}
            }
        }
    }
}
