/*
 * A clickable piece of the home scene that shows its sprite only once built and, on hover,
 * previews a buildable piece at half alpha. Awake finds the child sprite and build button and
 * subscribes to the button's click, enter and exit events; OnDestroy removes those handlers. Both
 * flags start false, so UpdateView must run before hovering shows anything. A click only raises
 * OnTryBuild; the listener decides whether the purchase goes through and then calls Build.
 */
using TorsaRen.UI;
using TorsaRen;
using UnityEngine;

namespace Home
{
    public class HomePart : SGBehaviour
    {

        public enum PartType { Building, Objects }
        public delegate void OnTryBuyHandler(HomePart part);

        [SerializeField]
        PartType type;

        /// <summary>
        /// Exposed through RequiredParts so the owner can require all of these parts to be built
        /// before this one is offered.
        /// </summary>
        [SerializeField]
        PartsId[] requiredParts;

        SpriteRenderer sprite;
        Town.ButtonBuild btnBuild;

        bool canBeBuilt, built;

        public event OnTryBuyHandler OnTryBuild;

        public PartsId[] RequiredParts { get { return requiredParts; } }

        protected override void Awake()
        {
            base.Awake();
            // The true argument searches inactive children too, needed because the sprite and
            // button are hidden whenever the part is not built or not buildable.
            sprite = GetComponentInChildren<SpriteRenderer>(true);
            btnBuild = GetComponentInChildren<Town.ButtonBuild>(true);
            btnBuild.Clicked += onClick;
            btnBuild.Entered += onEnterBuild;
            btnBuild.Exited += onExitBuild;
        }

        public void Build()
        {
            sprite.gameObject.SetActive(true);
            UIAnimation.Build(sprite, () => UIAnimation.BuildPop(sprite));
        }

        private void onClick(SGButton pBtn)
        {
            if (OnTryBuild != null)
                OnTryBuild(this);
        }

        private void onEnterBuild(SGButton b)
        {
            // Preview only for a part that is buildable and not yet built; otherwise entering
            // changes nothing.
            if (!built && canBeBuilt)
            {
                sprite.gameObject.SetActive(true);
                sprite.color = SGColors.Alpha50;
            }
        }

        private void onExitBuild(SGButton b)
        {
            // Restores full color and puts visibility back to the built flag, undoing any preview.
            sprite.color = Color.white;
            sprite.gameObject.SetActive(built);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unity's bool conversion skips unsubscribing when the button object is already
            // destroyed.
            if (btnBuild)
            {
                btnBuild.Clicked -= onClick;
                btnBuild.Entered -= onEnterBuild;
                btnBuild.Exited -= onExitBuild;
            }
        }

        public void UpdateView(bool built, bool canBeBuilt)
        {
            this.built = built;
            this.canBeBuilt = canBeBuilt;
            sprite.gameObject.SetActive(built);
            btnBuild.gameObject.SetActive(!built && canBeBuilt);        
        }
    }
}
