/*
 * Pooled bumper that grows in at a given position with an overshooting tween and shrinks away with
 * a back ease before deactivating itself. Reset returns the same instance unchanged, and the
 * nested Zenject factory creates instances.
 */
using TorsaRen;
using Assets.SGBasicIAPSystem;
using UnityEngine;
using DG.Tweening;
using Zenject;

namespace Training
{
    public class Bumper : SGBehaviour, IPoolable
    {
        public void Disappear()
        {
            // An inactive bumper gets no shrink tween, so Sleep is reached only through that
            // tween's completion.
            if (gameObject.activeSelf)
                transform.DOScale(0.01f, 0.4f).SetEase(Ease.InBack).OnComplete(Sleep);
        }

        public IPoolable Reset() { return this; }

        public void Sleep()
        {
            gameObject.SetActive(false);
        }

        public void Spawn(Vector2 pos)
        {
            transform.SetScale(0.01f);

            transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            transform.position = pos;
        }

        Transform IPoolable.transform { get { return transform; } }
        GameObject IPoolable.gameObject { get { return gameObject; } }

        public class Factory : Factory<Bumper> { }

    }
}
