/*
 * Makes a town NPC clickable. Hovering outlines it when it has something to say, clicking starts
 * its next dialog line, and an alert icon shows while lines are waiting. Awake gathers components,
 * creates the icon, and subscribes to DialogState and button events. Start refreshes the icon,
 * sets up the animation, and starts the idle loop. Idle picks animations from NpcTownData's static
 * per-NPC table and passes itself as the completion callback while no dialog runs. The Barman has
 * a passed-out variant that stays on one animation and starts dialogs with the NPC avatar
 * disconnected.
 */
using TorsaRen;
using TorsaRen.UI;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using I2.Loc;

namespace Town
{
    [RequireComponent(typeof(SGButtonLite), typeof(SGAnimation), typeof(Collider2D))]
    public class NpcTown : SGBehaviour
    {
        // ------------------------------------------------------------------- //
        //                                                                     //
        //                         Public Properties                           //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region Properties
        public SGAnimation Anim { get; private set; }
        public SGButtonLite Button { get; private set; }
        public AlertIcon Alert { get; private set; }
        #endregion


        // ------------------------------------------------------------------- //
        //                                                                     //
        //                            Private Fields                           //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region fields

        [SerializeField] private NpcTownId id;
        /// <summary>
        /// Passed unchanged to OutlineNpcOn and OutlineNpcOff.
        /// </summary>
        [SerializeField] private string[] slotsNotToFills;
        /// <summary>
        /// Computed once in Awake, so kills recorded later in the scene do not change it.
        /// </summary>
        private bool isHopsPassedOut;

        #endregion


        // ------------------------------------------------------------------- //
        //                                                                     //
        //                             Initialization                          //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region Init

        private Dialog dialog;

        [Inject]
        private void Init(Dialog dialog)
        {
            this.dialog = dialog;
        }

        protected override void Awake()
        {
            base.Awake();
            Anim = GetComponent<SGAnimation>();
            Button = GetComponent<SGButtonLite>();
            // Taken from UISettings at wake time.
            Button.Interactable = UISettings.UIClearAndUnpaused;

            // Each NPC instantiates its own icon from Resources; only the Barman uses the
            // BarmanDialog icon.
            Alert = Instantiate(Resources.Load<AlertIcon>("UI/AlertIconNpc"));
            Alert.SetIcon(id == NpcTownId.Barman ? AlertId.BarmanDialog : AlertId.NpcDialog);

            // Lines added to DialogState refresh the icon through this handler; OnDestroy removes
            // it.
            DialogState.Instance.LineAdded += UpdateAlert;
            Button.Enter += onEnter;
            Button.Exit += onExit;
            Button.Click += onClick;

            // True only for the Barman, only after SoulElyne has been killed and only while Soph
            // has not.
            isHopsPassedOut = id == NpcTownId.Barman 
                && GameStatsHelper.HasKilled(NpcId.SoulElyne)
                && !GameStatsHelper.HasKilled(NpcId.Soph);
        }

        protected override void Start()
        {
            base.Start();
            // Sets the icon for the lines already available, before any LineAdded event arrives.
            UpdateAlert();
            Anim.SetFromComponent(string.Empty, string.Empty);
            Anim.AddCutRestriction("forge", 1f);
            Alert.Anim = Anim;
            // Starts the idle cycle, which then keeps itself going through its callback.
            Idle();
        }

        #endregion


        // ------------------------------------------------------------------- //
        //                                                                     //
        //                               Anim                                  //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region anim

        public void Idle()
        {
            // No callback is passed here, so the random idle cycle never starts while the Barman
            // is passed out.
            if(isHopsPassedOut)
            {
                Anim.Play("idleStun");
                return;
            }

            // While a dialog runs, the table's first key plays with no callback, so the cycle
            // pauses until something calls Idle again. Otherwise RandWeighted picks from this
            // NPC's table and Idle is passed as the callback to pick again afterward.
            if (Dialog.Running) Anim.Play(NpcTownData.GetDefault(id), true);
            else Anim.Play(NpcTownData.AnimChances[id].RandWeighted(), false, Idle, 1f, true);
            
        }

		#endregion

		// ------------------------------------------------------------------- //
		//                                                                     //
		//                               Events                                //
		//                                                                     //
		// ------------------------------------------------------------------- //
		#region events

        private void onClick(GameObject go)
        {
            // Starts at most one dialog at a time, and only when this NPC has a line to say.
            if (DialogState.Instance.HasAnyLineToSay(id) && !Dialog.Running)
            {
                // SayLine supplies the line. The avatar is disconnected while the Barman is passed
                // out.
                dialog.Begin(id.Str(), DialogState.Instance.SayLine(id), 0f, Anim, useNpcInId: true, npcAvatarConnected: !isHopsPassedOut);

                UpdateAlert();
                Sfx.Play("DialogNpcStart");
                // Clears the hover outline, since the pointer may still be over the NPC when the
                // dialog opens.
                onExit(null);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Skips unsubscribing when DialogState.Instance is already null at destruction.
            if(DialogState.Instance != null)
                DialogState.Instance.LineAdded -= UpdateAlert;

            // Button is set in Awake; this check skips unsubscribing if it was never set.
            if (Button != null)
            {
                Button.Enter -= onEnter;
                Button.Exit -= onExit;
                Button.Click -= onClick;
            }
        }
        #endregion


        // ------------------------------------------------------------------- //
        //                                                                     //
        //                              Callback                               //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region callback

        void onEnter(GameObject go)
        {
            // Outlines the NPC only when it has a line to say, matching the icon; onExit removes
            // the outline unconditionally.
            if(DialogState.Instance.HasAnyLineToSay(id)) UIAnimation.OutlineNpcOn(Anim, slotsNotToFills);
        }
        void onExit(GameObject go)
        {
            UIAnimation.OutlineNpcOff(Anim, slotsNotToFills);
        }
        #endregion

        public void UpdateAlert()
        {
            // While training results are running, the icon and button sound keep their current
            // state.
            if (Training.TrainingResult.Running)
                return;

            // A running tutorial hides the icon even when lines are waiting, and the button sound
            // follows the same flag.
            bool show = !Tutorial.Running && DialogState.Instance.HasAnyLineToSay(id);

            Alert.gameObject.SetActive(show);
            Button.ActiveSfx = show;
        }
    }


    public static class NpcTownData
    {
        // ------------------------------------------------------------------- //
        //                                                                     //
        //                                Data                                 //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region Data

        private const string idle = "idle";
        private const string special = "special";
        /// <summary>
        /// For each NPC, animation names mapped to the ints Idle passes to RandWeighted; GetDefault
        /// takes the first name as the default.
        /// </summary>
        public static Dictionary<NpcTownId, Dictionary<string, int>> AnimChances;


		#endregion


		// ------------------------------------------------------------------- //
		//                                                                     //
		//                                Data                                 //
		//                                                                     //
		// ------------------------------------------------------------------- //
		#region Data


        public static string GetDefault(NpcTownId id)
        {
            // Returns the first key the enumeration yields, or an empty string for an empty table.
            // Throws KeyNotFoundException for an id with no table.
            foreach (string key in AnimChances[id].Keys)
                return key;
            return string.Empty;
        }

        #endregion


        // ------------------------------------------------------------------- //
        //                                                                     //
        //                        Static Initialization                        //
        //                                                                     //
        // ------------------------------------------------------------------- //
        #region Str
        static NpcTownData()
        {
            // Names are built by concatenation, so idle+1 is "idle1"; only Potion uses plain
            // "idle". Any NpcTownId missing here makes Idle and GetDefault throw.
            AnimChances = new Dictionary<NpcTownId, Dictionary<string, int>>
            {
                { NpcTownId.Aki,       new Dictionary<string, int> { {idle+1, 4}, {idle+2, 4}, {idle+3, 2}, {idle+4, 2}, {special+1, 1}, { special + 2, 1 }, { special + 3, 0 } } },
                { NpcTownId.Barman,   new Dictionary<string, int> { {idle+1, 3}, {idle+2, 0} } },
                { NpcTownId.Hops,     new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Pannini,  new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Sophilia, new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Potion,   new Dictionary<string, int> { {idle, 1} } },
                { NpcTownId.Blacksmith, new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Historian, new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Merchant1, new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Merchant2, new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Sailor,   new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Trainer,  new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Village,  new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Showcase, new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.Recruit,  new Dictionary<string, int> { {idle+1, 1} } },
                { NpcTownId.SoulMerc2, new Dictionary<string, int> { {idle+1, 1} } }
            };
        }

        #endregion
    }
}
