/*
 * Fades a CanvasGroup and tints the skeleton graphic to show or hide a hero menu tab. PopIn fades
 * to full opacity and only then sets IsOpen and raises Open; PopOut clears IsOpen at once and
 * deactivates the GameObject when its fade ends.
 */
using DG.Tweening;
using heroMenu;
using UnityEngine;
using resources;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;

namespace heroMenu
{
    public class TabAnimation: SGBehaviour
    {
        /// <summary>
        /// Raised by open() once the fade-in tween completes, not when PopIn is called.
        /// </summary>
        public System.Action Open;

        public bool IsOpen { get; set; }

        [SerializeField] private SGUIElement header;
        [SerializeField] private SGUIElement content;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private SGUIElement statsMain;
        [SerializeField] private SGUIElement statsDerived;
        [SerializeField] private SGUIElement[] statsCards;
        [SerializeField] private SGUIElement inventoryItems;
        [SerializeField] private SGUIElement inventoryInfo;
        [SerializeField] private SGAnimation anim;
        [SerializeField] private SGUIElement skills;
        [SerializeField] private SGUIElement info;
        

        private void open()
        {
            IsOpen = true;
            if (Open != null) Open();
        }


        /// <summary>
        /// Pops in only when the tab's main element (statsMain, inventoryItems or skills) is not
        /// visible; other tab values do nothing.
        /// </summary>
        public void CheckPopedOut(Tabs tab)
        {
            switch(tab)
            {
            case Tabs.STATS:
                if(!statsMain.Visible) PopIn(tab);
                break;

            case Tabs.INVENTORY:
                if(!inventoryItems.Visible)PopIn(tab);
                break;

            case Tabs.SKILLS:
                if(!skills.Visible)
                    PopIn(tab);
                break;
            }
        }

        public void PopIn(Tabs tab)
        {
            // Fade and tint run in parallel; the tint finishes 0.05 s before the 0.25 s fade that
            // triggers open.
            canvasGroup.DOFade(1, .25f).OnComplete(open);
            anim.SkelGraph.DOColor(Color.white, .2f);
        }

        public void PopOut(Tabs tab)
        {
            // Cleared before the fade starts, so IsOpen is false during the fade-out.
            IsOpen = false;
            canvasGroup.DOFade(0, .25f).OnComplete(() => gameObject.SetActive(false));
            anim.SkelGraph.DOColor(SGColors.Alpha0, .2f);
        }
    }


}
