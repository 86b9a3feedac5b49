/*
 * Base for targets standing on the ground. A star hit is an arrow landing within a radius of the
 * sprite's center: 0.57×scale for eggs and 0.75×scale otherwise. A hit pops the sprite back from
 * an enlarged size, then shrinks the whole target away. Spawn drops the sprite onto its origin
 * position with a bounce.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
    public class TargetGround : TargetRange, IPoolable
    {
        Vector3 Center { get { return targetSprite.transform.position; } }

        public class Factory : Factory<TargetGround> { }

        protected override void displayHitFx(Vector3 pos)
        {
            base.displayHitFx(pos);

            // The pop runs first (0.4 s) and the shrink follows (0.19 s), so the target is gone
            // about 0.59 s after the hit.
            DOTween.Sequence()
                .Append(targetSprite.transform.DOScale(Vector3.one * (starHit ? 1.2f : 1.1f), 0.4f).SetEase(Ease.OutBounce).From())
                .Append(transform.DOScale(Vector3.one * 0.005f, 0.19f).SetEase(Ease.InQuad));
        }

        protected override void displaySpawn()
        {
            // The sprite is restored to its origin before the drop, because From() animates from
            // 0.85 above wherever it currently sits.
            targetSprite.transform.localPosition = targetSpriteOrigin;
            transform.DOScale(scale / 4, 0.4f).From().SetEase(Ease.OutBack);
            targetSprite.transform.DOLocalMoveY(targetSprite.transform.localPosition.y + 0.85f, 0.75f).From().SetEase(Ease.OutBounce);
        }

        protected override bool getStarHit(Vector3 arrowPos, Collider2D coll)
        {
            float innerScaleLimit = type == Type.Egg ? 0.57f : 0.75f;
            return Vector3.Distance(arrowPos, Center) < innerScaleLimit * scale;
        }

        public override Vector3 GetStarPos()
        {
            return Center;
        }
    }
}
