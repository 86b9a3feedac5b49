/*
 * A pooled 2D projectile that moves each frame toward a point or tracked transform, along a fixed
 * angle, or under a push force that a counter force keeps bending, and that decides when it has
 * arrived by comparing distances. Callers configure it through chainable setters and then call a
 * Fire overload, which enables the component so Unity starts calling Update. On collision it stops
 * moving, plays an impact of impulse, rotation and fade, then deactivates its GameObject after a
 * delay. It raises events for collisions and leaving the screen. Reset kills pending tweens and
 * restores defaults so the instance can be reused.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace TorsaRen
{
    /// <summary>
    /// Reset returning IPoolable is what lets a pool return this instance to an empty state before
    /// it is configured again.
    /// </summary>
    public class Projectile : SGBehaviour, IPoolable
    {
        /// <summary>
        /// All four events pass the projectile that raised them, so one handler can serve many
        /// pooled instances.
        /// </summary>
        public delegate void CollHandler(Projectile proj);
        public event CollHandler OnCollide;
        public event CollHandler OnHitTarget;
        /// <summary>
        /// Also raised when the life span runs out, because Update calls Collide with its defaults.
        /// </summary>
        public event CollHandler OnHitSmthgElse;
        public event CollHandler OnOutOfScreen;


        [SerializeField]
        private Sprite[] externalSprites;

        private ParticleSystem[] particles;
        /// <summary>
        /// Keyed by child GameObject name and matched against Id.Str() in Set, so child renderer
        /// names must be unique, since Dictionary.Add throws on a duplicate key during Awake.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, SpriteRenderer> sprites;

        private Movement movement;
        private Vector3 posPreviousFrame;
        private Collision collision;

        /// <summary>
        /// Each Fire overload sets this to float.MaxValue, so the first frame can never count as a
        /// rising distance.
        /// </summary>
        private float prevDistanceTarget;
        /// <summary>
        /// The value -1 turns the threshold off, and RisingDistance is then checked on every frame.
        /// </summary>
        private float dontCheckDistanceBefore;

        /// <summary>
        /// In Elipse movement this is added to force each frame, so a constant counter force bends
        /// the path a little more every frame.
        /// </summary>
        private Vector2 forceCounter;
        private Vector2 force;
        private Vector3 target;
        private Transform targetTransform;
        private bool outOfScreenCheck;
        /// <summary>
        /// SetOutOfScreen overwrites this with its own margin argument, which defaults to 0.
        /// </summary>
        private float outOfScreenMargin = 2f;
        private float duration;
        /// <summary>
        /// The value -1 turns the life span off, and Reset sets it to -1.
        /// </summary>
        private float durationMax;

        private Impact impact;
        private Animation anim;

        // Name of DOTween animation to kill
        private string TweenFadeThenSleep { get { return "TweenFadeThenSleep" + GetInstanceID().ToString(); } }

        public ProjId Id { get; private set; }
        public Rigidbody2D RigidBody { get; private set; }
        public CircleCollider2D Collider { get; private set; }
        public SpriteRenderer Sprite { get; private set; }
        public float Speed { get; set; }
        public Vector3 Angle { get; set; }

        /// <summary>
        /// Delta distance since previous frame
        /// </summary>
        private float deltaPos { get { return Vector3.Distance(posPreviousFrame, transform.position); } }

        public class Factory : Factory<Projectile> { }


        #region Monobehaviour

        /// <summary>
        /// Caches components once per instance and leaves the component disabled, so nothing moves
        /// until a Fire overload enables it again.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Collider = GetComponent<CircleCollider2D>();
            RigidBody = GetComponent<Rigidbody2D>();
            Sprite = GetComponent<SpriteRenderer>();
            // Falls back to the first child renderer, inactive ones included, when the root has no
            // SpriteRenderer.
            if (Sprite == null) Sprite = GetComponentInChildren<SpriteRenderer>(true);

            particles = GetComponentsInChildren<ParticleSystem>(true);
            sprites = new System.Collections.Generic.Dictionary<string, SpriteRenderer>();
            foreach (var s in GetComponentsInChildren<SpriteRenderer>(true))
            {
                sprites.Add(s.name, s);
            }
            enabled = false;
            Display.Set();
        }

        protected override void Start()
        {
            base.Start();
            this.NotInProjectContext();
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Set projectile identical to another
        /// </summary>
        public void Clone(Projectile proj)
        {
            // Copies position, scale, movement mode, speed, angle, target, collision, impact and
            // animation, but not force, counter force, life span, off-screen settings or event
            // subscribers, and it does not enable movement.
            transform.position = proj.transform.position;
            transform.localScale = proj.transform.localScale;
            this.movement = proj.movement;
            this.Speed = proj.Speed;
            this.Angle = proj.Angle;
            this.target = proj.target;
            this.targetTransform = proj.targetTransform;
            this.collision = proj.collision;
            this.impact = proj.impact;
            this.anim = proj.anim;
        }

        /// <summary>
        /// Resume projectile course along its angle after a collision
        /// </summary>
        public Projectile ContinueCourse()
        {
            // Kills the impact rotation, fade and delayed Sleep that Collide started, so the
            // projectile is not deactivated mid-flight.
            DG.Tweening.DOTween.Kill(this.transform);
            DG.Tweening.DOTween.Kill(this.Sprite);
            DG.Tweening.DOTween.Kill(this.TweenFadeThenSleep);
            // Scales the stored point away from the origin, for example (2,1,0) becomes (6,3,0),
            // because Angular movement still measures collision distance against this point.
            target *= 3f;
            this.Fire(this.Angle.z, this.Speed);
            setEnable(true);
            startParticles();
            // Clears any impulse that Collide added, so only the angular movement in Update moves
            // the projectile.
            RigidBody.velocity = new Vector2(0, 0);
            return this;
        }

        /// <summary>
        /// Collide the projectile with target or anything, and triggers events
        /// </summary>
        public void Collide(bool withTarget = false, bool fireEvents = true)
        {
            // Turning isKinematic off makes the body dynamic, which is what lets the impulse below
            // push it.
            setEnable(false);
            stopParticles();

            // Impact force
            if (impact.Power != 0f)
            {
                // Points roughly back along the travel direction, with the angle offset by
                // Maths.RandSplit of half the current angle and the impact Bump added.
                var force = -Maths.GetVectorFromAngle(Angle.z + Maths.RandSplit(Angle.z / 2)) + impact.Bump;
                RigidBody.AddForce(force * impact.Power, ForceMode2D.Impulse);
            }
            else
            {
                // A zero Power makes the body kinematic, so the projectile stays where it hit.
                RigidBody.isKinematic = true;
            }

            if (impact.Rotation != 0f)
            {
                // Rotates to an absolute z angle of Rotation over Duration, not by a relative
                // amount.
                this.transform
                    .DORotate(new Vector3(0, 0, impact.Rotation), impact.Duration)
                    .SetEase(Ease.OutCubic);
            }
            if (Sprite != null)
            {
                // Impact fade
                if (impact.FadeByScale)
                {
                    // The fade waits FadeDelay and then lasts Duration minus FadeDelay, so the
                    // default impact fades for 0.05 seconds after a 0.2 second wait.
                    this.transform
                        .DOScale(0.01f, impact.Duration - impact.FadeDelay)
                        .SetDelay(impact.FadeDelay);
                }
                else
                {
                    this.Sprite
                        .DOColor(SGColors.Alpha0, impact.Duration - impact.FadeDelay)
                        .SetDelay(impact.FadeDelay);
                }
            }
            // Sleep after collision
            DOVirtual.DelayedCall(impact.FadeDelay + impact.Duration, this.Sleep).SetId(TweenFadeThenSleep);

            // Fire events
            if (fireEvents)
            {
                // OnCollide always comes first, followed by exactly one of OnHitTarget or
                // OnHitSmthgElse.
                if ( OnCollide != null ) OnCollide(this);
                if (withTarget)
                {
                    if ( OnHitTarget != null ) OnHitTarget(this);
                }
                else
                {
                    if ( OnHitSmthgElse != null ) OnHitSmthgElse(this);
                }
            }
        }

        /// <summary>
        /// Fire the refilled projectile to target
        /// </summary>
        /// <param name="target">Spatial target</param>
        /// <param name="speed">Movement speed</param>
        /// <param name="trackTargetWithTransform">Specify a transform target. Optional.</param>
        public Projectile Fire(Vector3 target, float speed, Transform trackTargetWithTransform = null)
        {
            // Only changes movement state; the collider and rigidbody stay as setEnable last left
            // them.
            movement = Movement.ToTarget;
            this.target = target;
            prevDistanceTarget = float.MaxValue;
            targetTransform = trackTargetWithTransform;
            Speed = speed;
            enabled = true;
            // The angle is computed from the current position, so Set should place the projectile
            // before this call, and the angle is not updated while a tracked transform moves.
            Angle = new Vector3(0f, 0f, Maths.Angle360(transform.position, this.target));
            return this;
        }

        /// <summary>
        /// Fire the refilled projectile to an angle
        /// </summary>
        /// <param name="angle">Orientation</param>
        /// <param name="speed">Movement speed</param>
        public Projectile Fire(float angle, float speed)
        {
            // Keeps the previous target, and collision checks in Update still measure distance to
            // it.
            this.movement = Movement.Angular;
            prevDistanceTarget = float.MaxValue;
            this.Speed = speed;
            this.enabled = true;
            this.Angle = new Vector3(0f, 0f, angle);
            return this;
        }

        /// <summary>
        /// Fire the refilled projectile to a specified direction using a push force
        /// </summary>
        /// <param name="target">Good direction where to go</param>
        /// <param name="force">Initial push</param>
        /// <param name="forceCounter">Continuous and increasing adversary force (such as gravity)</param>
        public Projectile Fire(Vector3 target, Vector2 force, Vector2 forceCounter)
        {
            // Leaves Speed and Angle as they were, yet Angle is still used for sprite rotation and
            // for the impact direction.
            movement = Movement.Elipse;
            this.target = target;
            prevDistanceTarget = float.MaxValue;
            this.enabled = true;
            this.force = force;
            this.forceCounter = forceCounter;
            return this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Killing these tweens stops any queued callbacks from running on a destroyed object.
            DG.Tweening.DOTween.Kill(this.transform);
            DG.Tweening.DOTween.Kill(this.Sprite);
            DG.Tweening.DOTween.Kill(this.TweenFadeThenSleep);
        }

        /// <summary>
        /// Reset the Projectile in an empty state.
        /// </summary>
        public IPoolable Reset()
        {
            // Movement mode, collision, impact, animation and off-screen settings are kept, so
            // callers must set them again before firing.
            DG.Tweening.DOTween.Kill(this.transform);
            DG.Tweening.DOTween.Kill(this.TweenFadeThenSleep);
            if (Sprite != null)
            {
                // Undoes the alpha fade that Collide may have applied.
                Sprite.color = Color.white;
                DG.Tweening.DOTween.Kill(this.Sprite);
            }
            durationMax = -1f;
            targetTransform = null;
            stopParticles();
            Collider.enabled = true;
            RigidBody.isKinematic = true;
            Display.ResetScale();
            Display.ResetRotation();
            return this;
        }

        /// <summary>
        /// Enable or disable Projectile movement and collider
        /// </summary>
        private void setEnable(bool enable)
        {
            // Moving projectiles are kinematic and move only through their transform; disabling
            // makes the body dynamic for the impact.
            this.enabled = enable;
            Collider.enabled = enable;
            RigidBody.isKinematic = enable;
        }

        /// <summary>
        /// Set Projectile initial spatial position and select projectile stlye
        /// </summary>
        /// <param name="pos">Initial position</param>
        /// <param name="id">Projectiles style to select</param>
        public Projectile Set(Vector3 pos, ProjId id = ProjId.None)
        {
            // With ProjId.None the current Sprite and the child activity stay as they are;
            // otherwise only the child whose name equals Id.Str() stays active, and if none
            // matches, all are hidden and Sprite is unchanged.
            Id = id;
            if (Id != ProjId.None)
            {
                foreach (var s in sprites)
                {
                    s.Value.gameObject.SetActive(s.Key == Id.Str());
                    if (s.Key == Id.Str()) Sprite = s.Value;
                }
            }
            transform.position = pos;
            // Without this, the first deltaPos would be measured from wherever the pooled object
            // was last left.
            posPreviousFrame = pos;

            startParticles();
            return this;
        }

        /// <summary>
        /// Set visual animation effect for projectile
        /// </summary>
        /// <param name="anim">Animation effect style</param>
        public Projectile SetAnimation(Animation anim)
        {
            this.anim = anim;
            // From() makes the scale grow from 0.25 to the current scale over 0.35 seconds.
            if (this.anim.appearFromScale)
                this.transform.DOScale(0.25f, 0.35f).From();
            return this;
        }

        /// <summary>
        /// Set projectile collision style
        /// </summary>
        /// <param name="collision">Collision style</param>
        /// <param name="dontCheckDistanceBefore">Don't check for RisingDistance collision before distance to target value. Useful for projectiles that can cross distance target once.</param>
        public Projectile SetCollision(Collision collision, float dontCheckDistanceBefore = -1f)
        {
            this.collision = collision;
            this.dontCheckDistanceBefore = dontCheckDistanceBefore;
            return this;
        }

        /// <summary>
        /// Set projectile impact after collision
        /// </summary>
        /// <param name="impact">Impact effect style after first collision with something</param>
        public Projectile SetImpact(Impact impact)
        {
            this.impact = impact;
            return this;
        }

        /// <summary>
        /// Set projectile life span, then projectile automatically collides and dissapears
        /// </summary>
        /// <param name="duration">Duration</param>
        public Projectile SetLifeSpan(float duration)
        {
            // Resets the elapsed time so a reused projectile starts its life span again.
            this.durationMax = duration;
            this.duration = 0f;
            return this;
        }

        /// <summary>
        /// Set projectile disappear when outside the screen
        /// </summary>
        /// <param name="activate">Activate or not</param>
        /// <param name="margin">Margin outside camera view before sleeping. Default = 0.</param>
        public Projectile SetOutOfScreen(bool activate, float margin = 0f)
        {
            this.outOfScreenCheck = activate;
            this.outOfScreenMargin = margin;
            return this;
        }

        /// <summary>
        /// Set projectile scale.
        /// </summary>
        /// <param name="scale">New scale.</param>
        public Projectile SetScale(float scale)
        {
            SGExtTransform.SetScale(transform, scale);
            return this;
        }

        /// <summary>
        /// Make the item disappear from the scene (disable gameobject)
        /// </summary>
        public void Sleep()
        {
            // Deactivating the GameObject also stops Update, so an asleep projectile neither moves
            // nor raises events.
            gameObject.SetActive(false);
        }

        #endregion


        #region Particles

        private void startParticles()
        {
            if (this.particles != null)
            {
                foreach (var p in particles)
                {
                    p.Play();
                }
            }
        }

        private void stopParticles()
        {
            if (this.particles != null)
            {
                foreach (var p in particles)
                {
                    p.Stop();
                }
            }
        }

        #endregion



        private void Update()
        {
            // A tracked transform takes priority over the stored point, and this local hides the
            // field for the rest of Update.
            var target = targetTransform != null ? targetTransform.position : this.target;

            // Movement
            if (movement == Movement.ToTarget)
            {
                // MoveTowards never goes past the target, so arrival leaves a distance of exactly
                // 0.
                transform.position = Vector3.MoveTowards
                (
                    transform.position
                    , target
                    , Speed * SGTime.SmoothScaled
                );
            }
            else if (movement == Movement.Angular)
            {
                transform.position += (Vector3)Maths.GetVectorFromAngle(Angle.z) * Speed * SGTime.SmoothScaled;
            }
            else if (movement == Movement.Elipse)
            {
                // For example, with force (2,5) and counter force (0,-10), force.y falls by 10 per
                // unit of SGTime.SmoothScaled, so the rise stops after 0.5 units and the path
                // curves back down.
                transform.AddX(SGTime.SmoothScaled * force.x);
                transform.AddY(SGTime.SmoothScaled * force.y);

                force += forceCounter * SGTime.SmoothScaled;
            }

            // Animation
            if (anim.applyAngleToSprite)
            {
                // Sets an absolute rotation from the fire angle plus angleMod, and rotationSpeed
                // is ignored while this flag is set.
                transform.rotation = Quaternion.Euler(this.Angle + anim.angleMod);
            }
            else if (anim.rotationSpeed != 0f)
            {
                transform.Rotate(new Vector3(0f, 0f, anim.rotationSpeed * SGTime.SmoothScaled));
            }

            // Collisions detection
            var distanceTarget = Vector2.Distance(target, transform.position);

            switch (collision)
            {
                case Collision.Coordinate:
                    // Hits when the distance left is smaller than the distance just travelled, for
                    // example 0.2 left after moving 0.3 in one frame.
                    if (distanceTarget < deltaPos)
                    {
                        Collide(true, true);
                    }
                    break;

                case Collision.RisingDistance:
                    // For example, with a threshold of 2, distances 5, 3, 4 do not collide, but
                    // 1.5, 0.4, 0.6 collide on 0.6 once the projectile has passed its closest
                    // point.
                    if (dontCheckDistanceBefore == -1 || distanceTarget < this.dontCheckDistanceBefore)
                    {
                        if (distanceTarget > prevDistanceTarget)
                        {
                            Collide(true, true);
                        }
                    }
                    break;
            }

            // Out of screen
            if (outOfScreenCheck && !Camera.main.Include(this.transform,marginInPixels: outOfScreenMargin))
            {
                if ( OnOutOfScreen != null ) OnOutOfScreen(this);
                setEnable(false);
                Sleep();
            }

            // Life span
            if (durationMax != -1f)
            {
                // Time is summed from SGTime.SmoothScaled, so a life span is measured in the same
                // scaled time as movement.
                duration += 1f * SGTime.SmoothScaled;
                if (duration >= durationMax) Collide();
            }

            // Saved only at the end, after movement, so the next frame's deltaPos and rising
            // distance test compare against this frame.
            posPreviousFrame = transform.position;
            prevDistanceTarget = distanceTarget;
        }


        #region Public structs

        public enum Movement { Elipse, ToTarget, Angular }
        public enum Collision { Coordinate, RisingDistance }

        /// <summary>
        /// Controls only the visual rotation and appearance, not the path the projectile takes.
        /// </summary>
        public struct Animation
        {
            public bool applyAngleToSprite;

            /// <summary>
            /// Apply angle mod when rotation is applied to sprite
            /// </summary>
            public Vector3 angleMod;
            public float rotationSpeed;
            public bool appearFromScale;

            /// <summary>
            /// The first parameter fills applyAngleToSprite.
            /// </summary>
            public Animation(bool applyFireAngleToSprite, float rotationSpeed = 0f, bool appearFromScale = false, Vector3 angleMod = new Vector3())
            {
                this.applyAngleToSprite = applyFireAngleToSprite;
                this.rotationSpeed = rotationSpeed;
                this.appearFromScale = appearFromScale;
                this.angleMod = angleMod;
            }

            /// <summary>
            /// No sprite rotation, no spin and no scale-in.
            /// </summary>
            public static readonly Animation None = new Animation(false);
        }

        /// <summary>
        /// Power 0 leaves the body kinematic on impact, while Duration and FadeDelay set both the
        /// fade and the Sleep delay.
        /// </summary>
        public struct Impact
        {
            public float Power;
            public Vector2 Bump;
            public float Duration;
            public float FadeDelay;
            public float Rotation;
            public bool FadeByScale;

            public Impact(float power = 1f, Vector2 addBump = new Vector2(), float duration = 0.25f, float fadeDelay = 0.2f, float rotation = 0f, bool fadeByScale = false)
            {
                this.Power = power;
                this.Bump = addBump;
                this.Duration = duration;
                this.FadeDelay = fadeDelay;
                this.Rotation = rotation;
                this.FadeByScale = fadeByScale;
            }

            /// <summary>
            /// With every time at zero, Sleep is scheduled with no delay once Collide runs.
            /// </summary>
            public static readonly Impact None = new Impact(0f, Vector3.zero, 0f, 0f, 0f, false);
            /// <summary>
            /// No push; the sprite fades for 0.8 seconds after a 0.2 second wait, and Sleep comes
            /// at 1.2 seconds.
            /// </summary>
            public static readonly Impact Magic = new Impact(0f, Vector2.zero, 1f);
            /// <summary>
            /// An impulse of 3 and a turn to -150 degrees; the fade waits 0.1 seconds and takes no
            /// time, and Sleep comes at 0.2 seconds.
            /// </summary>
            public static readonly Impact Arrow = new Impact(3f, Vector2.zero, 0.1f, 0.1f, -150);
            /// <summary>
            /// An impulse of 1 and a turn to -150 degrees, and Sleep comes at 0.35 seconds.
            /// </summary>
            public static readonly Impact Throw = new Impact(1f, Vector2.zero, 0.15f, 0.2f, -150);
        }

        #endregion
    }
}
