/*
 * Drives the hero in the blocking drill. Mouse motion moves a pointer that is kept inside a circle
 * around Center, and the pointer's angle scrubs the block360 animation to a matching time. Start
 * loads the pointer prefab as a child and records the offhand bone's resting X, and Update then
 * works on that state every frame. When a projectile is blocked, Block plays the hit effects and
 * kicks the offhand back. A bone delegate writes the tweened X into the skeleton until the tween
 * finishes.
 */
using DG.Tweening;
using TorsaRen;
using Spine;
using Spine.Unity;
using Training;
using UnityEngine;
using DOGetterFloat = DG.Tweening.Core.DOGetter<float>;
using DOSetterFloat = DG.Tweening.Core.DOSetter<float>;

namespace Hero
{
    public class HeroDefense : HeroTraining
    {
        // Attributes
        private DefensePointer pointer;

        // Logic
        private const float PointerSpeed = 0.35f;
        /// <summary>
        /// The pointer is clamped to this radius around Center, in world units.
        /// </summary>
        private const float DistanceMax = 3.5f;
        private float angle;
        private Vector2 mousePos;

        // Tweens
        private BoneToTween offhand;

        // Unity API
        protected override void Start()
        {
            base.Start();

            hero.Anim.SetFromComponent(name, "fighters", gameObject, transform);

            idle();

            // Pointer
            pointer = Instantiate(Resources.Load<DefensePointer>("Training/Elements/DefensePointer"));
            pointer.transform.position = Vector3.zero;
            // The pointer is placed at the world origin before parenting, so it keeps that world
            // position rather than an offset from the hero.
            pointer.transform.SetParent(transform);

            // Tween
            offhand = new BoneToTween(hero.Anim, "Hand2Content");
            // Resting X of the offhand bone; Block always tweens back to this value.
            offhand.XOrigin = offhand.bone.X;
        }

        public void Block(Projectile p)
        {
            Sfx.Play("Block");

            // Apples get no projectile-specific sound.
            if (p.Id != ProjId.Apple)
                ProjectileData.PlaySounds(p.Id);

            // Effect specific to projectile
            if (p.Id != ProjId.Star)
            {
                // Turns the directional hit burst by the projectile's angle plus 179 degrees on Z,
                // so it points almost opposite that angle.
                Particles.Play(ParticleId.Hit5Directional, p.transform.position, 0f, string.Empty, false)
                    .transform.rotation = Quaternion.Euler(p.Angle + new Vector3(0f, 0f, 179f));
            }
            else
            {
                Sfx.Play("ImpactGlass");
                Particles.Play(ParticleId.HitStar, p.transform.position, 0f, string.Empty, false);
            }

            // Tween
            DOTween.Kill(offhand.X);
            // The remove-then-add pair stops a rapid second block from registering the delegate
            // twice while an earlier kick is still tweening.
            hero.Anim.RemoveBoneDelegate(updateOffhand2Pos);
            // Example: with XOrigin 1.0 the bone jumps to 0.77 and eases back to 1.0 over 0.2
            // seconds.
            offhand.X = offhand.XOrigin - 0.23f;
            DOTween.To(() => offhand.X, x => offhand.X = x, offhand.XOrigin, 0.2f)
                .SetEase(Ease.InQuad).OnComplete(() =>
                {
                    // Once the bone is back at its origin the delegate is dropped, so the
                    // animation alone drives the bone again.
                    hero.Anim.RemoveBoneDelegate(updateOffhand2Pos);
                });
            hero.Anim.AddBoneDelegate(updateOffhand2Pos);
        }

        protected override void idle()
        {
            hero.Anim.Play("block360", false, null, 1f, true);
            hero.Anim.FlipX = false;
        }

        protected override void setSkin()
        {
            hero.Skin.HideMeleeWeapon(hero.Anim);
            hero.Skin.Hide("Shield");
            hero.Skin.SetOverShow("ShieldFront", true);
            hero.Skin.SetAttachment("Shield", SetId.Leather.Str());
            hero.Skin.ApplyRaw(hero.Anim, false);
        }

        protected override void setSkinBackToNormal()
        {
            hero.Skin.Show("Shield");
            hero.Skin.SetOverShow("ShieldFront", false);
            hero.Skin.RevertAttachment("Shield");
            hero.Skin.ShowMainWeapons(hero.Anim);
        }

        private void Update()
        {
            // Behaviour
            Cursor.visible = GlobalManager.GamePaused || Vector2.Distance(SGExtCameraOrtho.MousePos2D(Camera.main), MainTraining.UI.ButtonBack.transform.position) < 3f;

            // Pointer Position
            pointer.transform.Translate(PointerSpeed * new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")));
            Vector2 p = pointer.transform.position;
            // dist and ang are measured before clamping, and p keeps the unclamped position, which
            // the block step below also uses.
            float dist = Vector2.Distance(Center, p);
            float ang = Maths.Angle360(Center, p);
            pointer.Sprite.transform.SetAngleZ(ang);

            // Prevent out of range
            if (dist > DistanceMax)
                pointer.transform.position = Maths.PointOnCircle(Center, DistanceMax, ang);

            // Block
            if (!GlobalManager.GamePaused && hero.Anim.IsPlaying("block360"))
            {
                // The skeleton flips when the pointer is left of Center.
                hero.Anim.FlipX = p.x < Center.x;
                ang = Maths.Angle360(Center, p);
                ang = Maths.PreventValue(ang, 90f, 2f);
                ang = Maths.PreventValue(ang, 270f, 4f);

                float dur = hero.Anim.CurrDuration;
                // Maps the angle onto the clip in reverse, offset by 90 degrees: goTo is (450 -
                // ang) / 360 of the duration. With dur 1, ang 180 gives 0.75 and ang 90 gives
                // exactly 1.0, while ang 0 gives 1.25, which the wrap below turns into 0.25.
                float goTo = ((360f - ang + 90f) * dur) / 360f;
                if (goTo > dur)
                    goTo -= dur;

                hero.Anim.GoToTime(goTo, false);
            }
        }

        /// <summary>
        /// Registered as a bone delegate in Block so that the tweened offhand X overrides the
        /// animated bone position.
        /// </summary>
        private void updateOffhand2Pos(ISkeletonAnimation pSkeleton) => offhand.bone.X = offhand.X;
    }
}
