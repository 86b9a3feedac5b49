/*
 * A ground target that rolls across the full widened X band at its depth. setPosition picks a
 * random side, starts the target at that edge, and moves it linearly to the opposite edge over 2.5
 * s plus the Roll type's duration, while both wheels spin for the same time. killMoveTween stops
 * only the position tween; the wheel tweens are not stored.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace Training
{
    public class TargetRoll : TargetGround, IPoolable
    {
        [SerializeField] private Transform wheel1, wheel2;

        private int direction;

        private Tweener tweenMove;

        public class Factory : Factory<TargetRoll> { }

        protected override void displaySpawn()
        {
            transform.DOScale(scale / 4, 0.4f).From().SetEase(Ease.OutBack);
        }

        protected override void killMoveTween()
        {
            if (tweenMove != null) tweenMove.Kill();
        }

        protected override void setPosition()
        {
            base.setPosition();

            direction = Maths.RandSign;
            // Direction 1 starts at the band's minimum and travels to its maximum; direction -1
            // does the reverse.
            transform.position = new Vector3(direction == 1 ? xSpawnArea.Min : xSpawnArea.Max, ySpawnArea.ByRatio(Depth.Ratio));

            float duration = 2.5f + TargetData.Get(Type.Roll).Duration;

            tweenMove = transform
                .DOMoveX(direction == 1 ? xSpawnArea.Max : xSpawnArea.Min, duration)
                .SetEase(Ease.Linear);

            // Each wheel adds 1200° over the trip, with the sign opposite to travel: a negative Z
            // turn while moving in the positive direction.
            Vector3 rotation = new Vector3(0, 0, 1200 * -direction);
            wheel1.DORotate(rotation, duration, RotateMode.WorldAxisAdd).SetEase(Ease.Linear);
            wheel2.DORotate(rotation, duration, RotateMode.WorldAxisAdd).SetEase(Ease.Linear);
        }
    }
}
