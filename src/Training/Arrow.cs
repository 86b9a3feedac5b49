/*
 * Flies a pooled arrow from just off the mouse cursor to the crosshair while its depth level
 * rises, then scores what it hit and plays a stick or bounce effect. Reset must run before each
 * shot, since it clears hit state, sets depth to its minimum and fixes the crosshair.
 * OnTriggerStay2D records targets within depth range and arms tryPierce. FixedUpdate then waits
 * three physics ticks before hitCommon scores every recorded target and disables the component.
 */
using DG.Tweening;
using TorsaRen;
using System.Collections.Generic;
using UnityEngine;

namespace Training
{
    public class Arrow : SGBehaviour, IPoolable
    {
        // Sprites
        [SerializeField]
        AnimationCurve  scaleByDepth;
        [SerializeField]
        Sprite  spriteShot;
        [SerializeField]
        Sprite  spriteStick;

        // Movement speed
        [SerializeField]
        float       speed = 85.0f;

        // Memorise valid target touched
        List<TargetBase>    targetsHit;
        /// <summary>
        /// Set once the shot resolves, and cleared only by Reset. It blocks further hits and the
        /// wall fallback in Update.
        /// </summary>
        bool                collided;

        SpriteRenderer  sprite;
        Vector3         crosshairPosition;
        Depth           depth = null;
        int             cntTickBeforeCollision;
        /// <summary>
        /// True from the first hit until the shot resolves. It drives the tick wait in FixedUpdate
        /// and keeps Update from treating maximum depth as a wall.
        /// </summary>
        bool            tryPierce;
        /// <summary>
        /// Overwritten by each new hit, so the last target hit decides bounce or stick for the
        /// whole shot.
        /// </summary>
        CollisionMode   collMode;

        /// <summary>
        /// What happen on collision bounce?
        /// </summary>
        /// <param name="hitWall"></param>
        void hitAndBounce(bool hitWall = false)
        {
            hitCommon(hitWall);
            // Integer Random.Range excludes its upper bound, so 0 gives +1 and 1 gives -1, an even
            // chance of spinning and drifting left or right.
            int coef = Random.Range(0, 2) < 1 ? 1 : -1;
            float time = 1.2f;
            transform.DORotate(new Vector3(0, 0, 200 * coef), time).SetEase(Ease.OutCubic);
            transform.DOMoveX(transform.position.x + Random.Range(1.0f, 2.0f) * coef, time).SetEase(Ease.OutCubic);
            // Two yoyo loops of 0.6 s each make an up-and-back hop across the 1.2 s spin.
            transform.DOMoveY(transform.position.y + Random.Range(1.5f, 2.0f), time / 2).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCubic);
            sprite.DOColor(Color.clear, time / 2).SetDelay(time / 2).OnComplete(Sleep);
        }

        /// <summary>
        /// What happen on collision stick?
        /// </summary>
        /// <param name="hitWall"></param>
        void hitAndStick(bool hitWall = false)
        {
            hitCommon(hitWall);
            sprite.sprite = spriteStick;
            transform.DOShakeRotation(0.35f, 50f, 80, 90f);
            // The fade runs from 0.22 s to 0.34 s, ending about when the 0.35 s shake does.
            sprite.DOColor(Color.clear, 0.12f).SetDelay(0.22f).OnComplete(Sleep);
        }

        /// <summary>
        /// What happen on any collision?
        /// </summary>
        /// <param name="hitWall"></param>
        void hitCommon(bool hitWall)
        {
            if (!hitWall)
            {
                if (targetsHit.Count > 0)
                {
                    // With more than one target recorded, each one is scored as pierced.
                    bool isPierce = targetsHit.Count > 1;
                    foreach (TargetBase it in targetsHit)
                        it.GetScored(isPierce);
                    // Moves depth to one below the last target's level, so the rescale that
                    // follows sizes the arrow for that target rather than for how far it flew.
                    depth.Level = targetsHit[targetsHit.Count - 1].Depth.Level - 1.0f;
                }
                setScaleByDepth();
            }
            collided = true;
            // Disabling stops Update and FixedUpdate, which ends both the flight and the tick
            // count.
            enabled = false;
            tryPierce = false;
        }

        // Awake is called before Start
        protected override void Awake()
        {
            base.Awake();
            targetsHit = new List<TargetBase>();
            sprite = gameObject.GetComponentNamed<SpriteRenderer>("Sprite");
            depth = new Depth(new Couple(-8.0f, 30.0f), sprite);
        }

        // Test if arrow is touching a target
        void OnTriggerStay2D(Collider2D coll)
        {
            TargetBase target = coll.gameObject.GetComponentInParent<TargetBase>();
            if (target != null)
            {
                // Reset pierce counter
                if (target.Depth.Level >= depth.Level)
                    cntTickBeforeCollision = 0;

                // Prevent multiple hit and check pierce distance
                if (!collided && !targetsHit.Contains(target))
                {
                    // A target counts only if the arrow has reached its level but is less than 5
                    // past it. With the target at 10, an arrow at 12 hits and an arrow at 16
                    // misses.
                    var dif = Mathf.Abs(target.Depth.Level - depth.Level);
                    var range = 5.0f;
                    if (depth.Level >= target.Depth.Level && dif < range)
                    {
                        // Snaps to the crosshair, so GetHit receives the aimed point.
                        transform.position = crosshairPosition;
                        Sfx.Play("ArrowHit");
                        targetsHit.Add(target);
                        target.GetHit(transform.position, coll);
                        cntTickBeforeCollision = 0;
                        tryPierce = true;
                        collMode = target.CollisionMode;
                    }
                }
            }
        }

        public IPoolable Reset()
        {
            // Reset object
            enabled = true;
            collided = false;
            tryPierce = false;
            targetsHit.Clear();
            cntTickBeforeCollision = 0;
            sprite.color = Color.white;
            sprite.sprite = spriteShot;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, -15));
            depth.Level = depth.Min;

            // Get mouse coordinates in world space
            crosshairPosition = new Vector3(SGExtCameraOrtho.MousePos(Camera.main).x, SGExtCameraOrtho.MousePos(Camera.main).y, 0);
            // Starts half a unit down and left of the cursor, and Update then eases it onto the
            // crosshair.
            transform.position = crosshairPosition + new Vector3(-0.5f, -0.5f);

            return this;
        }

        void setScaleByDepth()
        {
            // X is 0.92 of the curve value, so a curve value of 1.0 gives a scale of 0.92 by 1.0.
            transform.SetScaleX(scaleByDepth.Evaluate(depth.Ratio) * 0.92f);
            transform.SetScaleY(scaleByDepth.Evaluate(depth.Ratio));
        }

        public void Sleep()
        {
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            setScaleByDepth();
            
            // Apply depth until lowest
            if (depth.Level < depth.Max)
            {
                depth.Level += speed * TorsaRen.SGTime.SmoothScaled;
                // Each step is ten times the remaining distance times SmoothScaled. At 0.02 it
                // closes 20% of the gap per frame, so the approach eases in.
                transform.position = Vector3.MoveTowards(transform.position, crosshairPosition, 10.0f * Vector3.Distance(transform.position, crosshairPosition) * TorsaRen.SGTime.SmoothScaled);
            }
            else if (!collided && !tryPierce)
            {
                Sfx.Play("ArrowBounce");
                // Reaching maximum depth with no target recorded counts as a wall hit, with no
                // scoring or rescale.
                hitAndStick(true);
            }
        }

        void FixedUpdate()
        {
            // We need to wait for some frame to test if arrow will pierce into target completly
            if (tryPierce)
            {
                // OnTriggerStay2D zeroes this while the arrow overlaps any target whose level is
                // at or above the arrow's. Resolution therefore waits until the arrow clears every
                // such target.
                cntTickBeforeCollision++;

                // An arrow is being considered being part of target after 3 Tick
                if (cntTickBeforeCollision >= 3)
                {
                    if (collMode == CollisionMode.Bounce)
                    {
                        hitAndBounce();
                    }
                    else
                        hitAndStick();
                }
            }
        }

        public class Factory : Zenject.Factory<Arrow>
        {
        }

        Transform IPoolable.transform
        {
            get { return transform; }
        }

        GameObject IPoolable.gameObject
        {
            get { return gameObject; }
        }
    }
}
