/*
 * Turns trigger hits on the shield into blocks: a projectile touching this collider is collided
 * and passed to the HeroDefense on a parent object.
 */
using Hero;
using TorsaRen;
using UnityEngine;

namespace Hero
{
    public class ShieldDefense : SGBehaviour
    {
        private Spine.Unity.BoundingBoxFollower follower;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            Projectile p = collider.gameObject.GetComponent<Projectile>();
            if (p)
            {
                p.Collide(false, true);
                GetComponentInParent<HeroDefense>().Block(p);
            }
        }
    }
}
