/*
 * Shows a row of wave slots joined by a link bar, with a crown above the last slot. Set must run
 * first: it builds the slots, sizes the link and slides the view in. SetCurrWave then fills the
 * slots up to the current wave, and Complete fills them all, pops the crown off and finally moves
 * the whole view up.
 */
using TorsaRen;
using TorsaRen.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
    public class WaveView : SGUIElement
    {
        [SerializeField]
        private float interval;
        [SerializeField]
        private WaveSlot slotPrefab;

        private Image link;
        private Image crown;
        private WaveSlot[] slots;

        protected override void Awake()
        {
            base.Awake();
            crown = gameObject.GetComponentNamed<Image>("Crown", true);
            link = gameObject.GetComponentNamed<Image>("Link", true);
            Disable();
        }

        public void Complete()
        {
            // At 0.3 seconds every slot fills and the current marker moves to the last one; at 0.5
            // seconds the crown pops.
            DOVirtual.DelayedCall(0.3f, () => SetCurrWave(slots.Length));
            DOVirtual.DelayedCall(0.5f, popCrown);
        }

        private void popCrown()
        {
            float duration = 1.25f;
            Vector3 pos = crown.transform.localPosition;

            crown.transform.DOScale(1.2f, 1f).SetEase(Ease.OutBack);
            crown.transform.DOLocalMoveX(pos.x + 50f, duration).SetEase(Ease.OutSine);
            // Rises 30 units over half the duration and falls back, making an arc together with
            // the 50-unit move to the right.
            crown.transform.DOLocalMoveY(pos.y + 30f, duration / 2f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo);
            crown.transform.DORotate(new Vector3(0f, 0f, 270f), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
            // Fades out over the second half; once it is gone, the whole view moves up 300 units
            // over 0.5 seconds.
            crown.DOColor(SGColors.Alpha0, duration / 2f).SetDelay(duration / 2f)
                .OnComplete(() => transform.DOLocalMoveY(transform.localPosition.y + 300f, 0.5f).SetEase(Ease.InOutCirc));

            Sfx.Play("CrownFall");
        }

        public void Set(int nbWave)
        {
            Enable();
            // Each call builds a new slot array, and every slot starts empty.
            slots = new WaveSlot[nbWave];
            for (int i = 0; i < nbWave; i++)
            {
                slots[i] = Instantiate(slotPrefab);
                slots[i].Display.Set(transform, Vector2.zero, Vector2.one, -999.9f, true);
                slots[i].Full.SetActive(false);
            }
            UIHelper.DistributeX(slots, interval);

            WaveSlot lastSlot = slots[nbWave - 1];
            float dist = Vector2.Distance(slots[0].transform.localPosition, lastSlot.transform.localPosition);
            // The link's width becomes the distance between the first and last slot centres, so it
            // spans the whole row.
            link.rectTransform.sizeDelta = new Vector2(dist, link.rectTransform.sizeDelta.y);

            // Uses the last slot's world x, not its local x.
            crown.transform.SetX(lastSlot.transform.position.x);

            // Drops in from 100 units above the display's origin to the origin over 0.5 seconds.
            Slide(Display.AnchoredPosOrigin + Vector2.up * 100f, Display.AnchoredPosOrigin, 0.5f,0f, Ease.InOutQuad);
        }

        public void SetCurrWave(int num)
        {
            // Example: num 3 fills slots 0 to 2 and shows the current marker only on slot 2. Slots
            // that are already full are skipped, so repeated calls animate only newly reached
            // waves.
            for (int i = 0; i < num; i++)
            {
                slots[i].Curr.enabled = i == num - 1;
                if (!slots[i].Full.activeSelf)
                {
                    slots[i].Full.SetActive(true);
                    slots[i].Full.transform.DOScale(0.4f, 0.5f).From().SetEase(Ease.OutElastic);
                    Particles.Play(ParticleId.CollectStar, slots[i].transform.position);
                }
            }
        }
    }
}
