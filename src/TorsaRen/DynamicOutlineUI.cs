/*
 * Drives the thickness and opacity of the UI shadow and outline effects on the same GameObject.
 * Awake caches the Shadow, NicerOutline and BestFitOutline components and the starting distances
 * of the first two. SetOutline recomputes those two distances from a ratio, and Fade tweens the
 * effect color alpha of whichever of the three components exist.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace TorsaRen
{
    [System.Serializable]
    public class DynamicOutlineUI : SGBehaviour
    {
        [SerializeField]
        private Couple outlineLimit;
        [SerializeField]
        private Couple shadowLimit;
        [SerializeField]
        private bool affectDistanceX;
        [SerializeField]
        private bool affectDistanceY;
        private Shadow shadow;
        private NicerOutline outline;
        private BestFitOutline outlineBestFit;

        private Vector2 shadowSizeBase;
        private Vector2 outlineSizeBase;


        /// <summary>
        /// Unique per instance through GetInstanceID, so every tween started by Fade shares one id
        /// that can be killed as a group without touching other instances.
        /// </summary>
        private string TweenFadeId
        {
            get
            {
                return "DynamicOutlineUI" + GetInstanceID();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.shadow = GetComponent<Shadow>();
            this.outline = GetComponent<NicerOutline>();
            this.outlineBestFit = GetComponent<BestFitOutline>();

            // Unity's object bool test is false for a missing or destroyed component, so absent
            // effects are skipped here and in the other methods.
            if (shadow)
            {
                this.shadowSizeBase = this.shadow.effectDistance;
            }

            if (outline)
            {
                this.outlineSizeBase = this.outline.effectDistance;
            }
        }
        public void SetOutline(float ratio)
        {
            // Only axes whose affect flag is set take the limit's ByRatio value; the other axis
            // keeps the base distance captured in Awake. The BestFitOutline is not resized here.
            if (this.shadow)
            {
                this.shadow.effectDistance = new Vector2(this.affectDistanceX ? shadowLimit.ByRatio(ratio) : this.shadowSizeBase.x, this.affectDistanceY ? shadowLimit.ByRatio(ratio) : this.shadowSizeBase.y);
            }

            if (this.outline)
            {
                this.outline.effectDistance = new Vector2(this.affectDistanceX ? outlineLimit.ByRatio(ratio) : this.outlineSizeBase.x, this.affectDistanceY ? outlineLimit.ByRatio(ratio) : this.outlineSizeBase.y);
            }

        }


        public void Fade(float to = 0, float duration = 1)
        {
            if (this.shadow)
            {
                DOTween.To(() => shadow.effectColor, x => shadow.effectColor = x, this.shadow.effectColor.SetAlpha(to), duration).SetId(TweenFadeId);
            }

            if (this.outline)
            {
                DOTween.To(() => outline.effectColor, x => outline.effectColor = x, this.outline.effectColor.SetAlpha(to), duration).SetId(TweenFadeId);
            }

            if (this.outlineBestFit)
            {
                DOTween.To(() => outlineBestFit.effectColor, x => outlineBestFit.effectColor = x, this.outlineBestFit.effectColor.SetAlpha(to), duration).SetId(TweenFadeId);
            }
        }
    }
}
