/*
 * A navigation button for a museum room: on hover it shows a title popup if one is assigned and
 * animates the outline on, and on exit it hides the popup and animates the outline off, each after
 * the base behavior.
 */
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Town
{
    public class ButtonMuseumRoom : ButtonNavigate
    {
        [SerializeField]
        private Image outline;
        [SerializeField]
        private TitlePopup title;
        
        protected override void Enter()
        {
            base.Enter();

            // The title is optional, and rooms without one only get the outline effect.
            if (title)
            {
                title.Appear();
            }

            UIAnimation.OutlineButtonOn(outline);
        }

        protected override void Exit()
        {
            base.Exit();

            if (title)
            {
                title.Disappear();
            }

            UIAnimation.OutlineButtonOff(outline);
        }
    }
}
