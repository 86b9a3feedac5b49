/*
 * Shows the equipped pet as a Spine UI avatar and keeps it in step with PetState. Start reads the
 * child components, draws the current pet, shows the object only when a pet is equipped, and then
 * subscribes to PetSwitch. On each later switch, onPetSwitch either pops the avatar in, reskins it
 * and refreshes the XP view, or pops it out. UpdateSkin loads the skeleton from Resources, applies
 * any NPC skin, and places the skeleton at the pet's AvatarPos from PetData.
 */
using UnityEngine;
using TorsaRen;
using Zenject;
using Spine.Unity;

namespace Pet
{
    public class PetAvatar : AllyAvatar
    {
        // ------------------------------------------------------------------- //
        //                                                                     //
        //                            private Fields                           //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region fields

        private SGAnimation anim;
        private SkeletonGraphic skeletonGraphic;

        private resources.XpPetView xpPetView;

        private PetData petData;
        private PetState petState;

		#endregion


		// ------------------------------------------------------------------- //
		//                                                                     //
		//                         dependency Injection                        //
		//                                                                     //
		// ------------------------------------------------------------------- //
		#region Dependencies

        [Inject]
        void Init(PetData petData, PetState petState)
        {
            // Start and UpdateSkin both read these fields, so injection must have set them before
            // Start runs.
            this.petData = petData;
            this.petState = petState;
        }

        #endregion

        // ------------------------------------------------------------------- //
        //                                                                     //
        //                            Initialization                           //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region Init

        protected override void Start()
        {
            base.Start();
            // Read once here because onPetSwitch calls UpdateView after every switch to a real
            // pet.
            xpPetView = GetComponent<resources.XpPetView>();

            // The true argument includes inactive children, so the skeleton is found even while
            // its object is switched off; UpdateSkin turns it back on.
            anim = GetComponentInChildren<SGAnimation>(true);
            skeletonGraphic = GetComponentInChildren<SkeletonGraphic>(true);

            UpdateSkin(petState.Equipped);

            // NpcId.None means no pet is equipped. The subscription below still happens, so
            // equipping a pet later brings the avatar back through onPetSwitch.
            gameObject.SetActive(petState.Equipped != NpcId.None);

            petState.PetSwitch += onPetSwitch;
        }

        protected override void OnDestroy()
        {
            // Removes the handler added in Start, so later switches no longer call into this
            // destroyed avatar.
            petState.PetSwitch -= onPetSwitch;
        }
        #endregion

        // ------------------------------------------------------------------- //
        //                                                                     //
        //                               Event                                 //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region events

        // ----------------------------Pet Switch----------------------------- //
        private void onPetSwitch()
        {
            // The Equipped setter has already turned any non-pet id into None, so this test covers
            // both unequipping and invalid ids.
            if (petState.Equipped != NpcId.None)
            {
                popIn();
                UpdateSkin(petState.Equipped);
                xpPetView.UpdateView();
            }
            else
            {
                popOut();
            }
        }
        #endregion

		// ------------------------------------------------------------------- //
		//                                                                     //
		//                               Methods                               //
		//                                                                     //
		// ------------------------------------------------------------------- //
		#region methods
        public void UpdateSkin(NpcId id)
        {
            // Passing None changes nothing, so the previous skeleton and position stay as they
            // were.
            if (id != NpcId.None)
            {
                skeletonGraphic.gameObject.SetActive(true);
                // The id is turned into a resource path, and the loaded asset replaces the
                // skeleton data before Initialize(true) rebuilds the graphic from it.
                skeletonGraphic.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(ResourcePath.GetSkeleton(id.Str().ToEnum<NpcId>()));
                skeletonGraphic.Initialize(true);

                anim.SetFromComponent("PetAvatar", "UI top", skeletonGraphic.gameObject, skeletonGraphic.transform);
                // Only NPCs with skin data get a skin applied; others keep the skeleton's default
                // look.
                if(NpcSkinData.IsSkinnable(id))
                    NpcSkinData.Get(id).Apply(anim, false);
                // petData.Get throws for ids with no entry, so only ids listed in PetData may
                // reach this line.
                skeletonGraphic.transform.localPosition = petData.Get(id).AvatarPos;
            }
        }
        #endregion

    }
}
