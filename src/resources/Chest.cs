/*
 * Controls a loot chest's look and click state. It is hidden on wake, falls in via FallAndPop, and
 * becomes clickable once the fall animation ends. Open plays the opening with sound and particles
 * and turns clicking off again. OpenDebug and PoseOpen only drive the animation.
 */
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;

namespace resources
{
    [RequireComponent(typeof(SGAnimation), typeof(SGButtonLite))]
    public class Chest : SGBehaviour
    {


        #region Properties
        /// <summary>
        /// Fetched lazily, so it works even when read before Awake.
        /// </summary>
        public SGButtonLite Button { get { if (btn == null) btn = GetComponent <SGButtonLite>(); return btn; } }
        #endregion


        // ------------------------------------------------------------------- //
        //                                                                     //
        //                            Private Fields                           //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region fields 

        private SGAnimation anim;
        private SGButtonLite btn;
		#endregion


		// ------------------------------------------------------------------- //
		//                                                                     //
		//                           Initialisation                            //
		//                                                                     //
		// ------------------------------------------------------------------- //
		#region Init
		protected override void Awake()
        {
            base.Awake();
            btn = GetComponent<SGButtonLite>();
            btn.Interactable = UISettings.UIClearAndUnpaused;

            // The button stays off and the chest stays hidden until FallAndPop.
            btn.enabled = false;
            gameObject.SetActive(false);
            // The true argument is needed because the object was just deactivated; without it, an
            // inactive hierarchy yields no component.
            anim = gameObject.GetComponentInChildren<SGAnimation>(true);
            anim.SetFromComponent(string.Empty, string.Empty);
        }

        #endregion

        private void enableBtn()
        {
           btn.enabled = true;
        }

        public void FallAndPop()
        {
            gameObject.SetActive(true);

            // The button is off during the fall. enableBtn, passed as the completion callback,
            // turns it on when the fall ends, so the chest cannot be clicked mid-fall.
            btn.enabled = false;
            anim.Play("fall", false, enableBtn, 1f, true);
            Sfx.Play("ChestFall");
        }

        public void Open()
        {
            anim.Play("open");
            anim.PulseAllSlot(Color.white, 0.8f, 0.3f, DG.Tweening.Ease.Unset);
            anim.SortOrder = 1000;
            // Opening turns clicking off, so the chest cannot be opened twice.
            btn.enabled = false;
            Sfx.Play("ChestOpen");
            Vector3 pos = transform.position;
            // The effects spawn 0.35 units left of and 1 unit above the chest's position.
            pos += new Vector3(-0.35f, 1f);
            Particles.Play(ParticleId.CompletionSmall, pos);
            Particles.Play(ParticleId.SmokePuffsTiny, pos);
        }

        public void OpenDebug()
        {
            // Unlike Open, this plays no sound and spawns no particles, and it changes neither the
            // sort order nor the button.
            anim.Play("open");
            anim.PulseAllSlot(Color.white, 0.8f, 0.3f, DG.Tweening.Ease.Unset);
        }

        public void PoseOpen()
        {
            anim.Play("open", false, null, 1f, true, 1f);
        }

    }
}
