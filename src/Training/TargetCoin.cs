/*
 * A coin target that appears at the bottom edge of the camera view and is launched upward by a
 * physics impulse. The player can juggle it with repeated arrow hits until it falls back below the
 * screen. Each hit raises nbHit and the pitch of the hit sound, kicks the coin away from the side
 * the arrow struck, and reports the running count to trophies and the longest-juggle stat. Update
 * decays the spin and squash that bounce sets. Once the coin falls below the view, Update makes
 * the body kinematic, disables itself and sleeps, and Reset restores the count, sprite scale and
 * physics for reuse from the pool.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
    public class TargetCoin : TargetRange, IPoolable
    {
        const float Height = 0.45f;
        const float BounceXCoef = 6f;

        int nbHit;

        float rotateSpeed, scalingSpeed;

        /// <summary>
        /// Captured in Awake so that the squash effect and Reset both scale relative to the
        /// sprite's own starting X scale.
        /// </summary>
        float scaleOrigin;

        public class Factory : Factory<TargetCoin> { }

        protected override void Awake()
        {
            base.Awake();

            scaleOrigin = targetSprite.transform.localScale.x;
        }

        void bounce(float forceX, float forceCoefY, int rotateDirection, bool withScale)
        {
            // Velocity is zeroed first so each bounce gets the same impulse range whatever the
            // coin was doing. Integer Random.Range excludes its maximum, so the vertical base is
            // 10 or 11, multiplied by forceCoefY.
            rigid.velocity = Vector2.zero;
            rigid.AddForce(new Vector2(forceX, Random.Range(10, 12) * forceCoefY), ForceMode2D.Impulse);

            rotateSpeed = rotateDirection * Random.Range(3, 8);

            scalingSpeed = withScale ? Random.Range(20, 30) : 0;
        }

        protected override void displayHitFx(Vector3 pos)
        {
            base.displayHitFx(pos);

            // Pitch climbs by 1/8 per hit: the first hit plays at 0.985 and the eighth at 1.86.
            Sfx.Play("HitCoin", 1f, 0.86f + (float)nbHit / 8);
        }

        protected override void displaySpawn()
        {
        }

        protected override void displayWarning()
        {
        }

        public override void GetHit(Vector3 arrowPos, Collider2D coll)
        {
            nbHit++;
            starHit = true;

            displayHitFx(arrowPos);

            int direction = arrowPos.x < transform.position.x ? 1 : -1;
            // The sideways kick is the arrow's offset from the coin center, negated and multiplied
            // by 6. For example, an arrow 0.5 left of center gives +3 and pushes the coin right,
            // and the spin sign is set opposite to direction.
            bounce(-(arrowPos.x - transform.position.x) * BounceXCoef, 1.15f, -direction, true);

            Trophy.SubmitCoin(nbHit);

            GameStats.StoreMax(GameStatsId.LongestJuggle, nbHit);
        }

        public override Vector3 GetStarPos()
        {
            return targetSprite.transform.position;
        }

        public override IPoolable Reset()
        {
            base.Reset();

            nbHit = 0;

            targetSprite.transform.localScale = Vector3.one * scaleOrigin;
            rigid.isKinematic = false;

            return this;
        }

        protected override void spawn()
        {
            base.spawn();

            // Spawns at a random X within the camera's horizontal extent, exactly on the bottom
            // edge.
            transform.position = new Vector2(Maths.RandSplit(Camera.main.Extents().x), -Camera.main.Extents().y);

            targetSprite.sortingOrder = 2000;

            int direction = transform.position.x < 0 ? 1 : -1;
            // Sends the coin toward the screen center: a coin on the left (x < 0) gets a positive
            // push of 1 or 2.
            bounce(direction * Random.Range(1, 3), 1.56f, -direction, false);
        }

        void Update()
        {
            if (GlobalManager.GamePaused) return;

            rotateSpeed -= rotateSpeed * SGTime.SmoothScaled * 5;
            transform.Rotate(new Vector3(0, 0, rotateSpeed));

            if (scalingSpeed != 0)
            {
                Transform ms = targetSprite.transform;
                scalingSpeed -= scalingSpeed * SGTime.SmoothScaled * 5;

                // This expression equals cos(scalingSpeed·90°). While scalingSpeed decays from
                // 20–30 toward 0, the X scale swings between -1 and 1, which makes the coin look
                // like it is flipping, and it settles back at 1.
                float scale = Mathf.Sin(90 * Mathf.Deg2Rad - scalingSpeed * 90 * Mathf.Deg2Rad);
                ms.localScale = new Vector3(scale, 1, 1) * scaleOrigin;
            }

            // The check runs only while the coin is falling, so the coin is not retired during its
            // launch from the bottom edge. It must then drop Height below that edge before it
            // sleeps.
            if (rigid.velocity.y < 0)
            {
                if (transform.position.y < -Camera.main.Extents().y - Height)
                {
                    rigid.isKinematic = true;
                    enabled = false;

                    Sleep();
                }
            }
        }
    }
}
