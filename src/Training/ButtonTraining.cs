/*
 * A training card button that represents one hero stat. Awake finds the card's medal and stats
 * child views and reads the stat from the GameObject's name. It passes that stat to both views and
 * sets up the child unlock button in a locked state. Whether the card is unlocked is stored only
 * as the active flag of that button. Start hooks hover events on every medal so a tooltip shows
 * the next objective, and OnDestroy removes the same handlers. Appear plays the entry animation
 * and refreshes the stats view on every call, but refreshes the medal view only on the first call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TorsaRen.UI;
using TorsaRen;

namespace Training
{
    public class ButtonTraining : SGButton
    {
        /// <summary>
        /// Tooltip popup that onEnteredMedal shows under a hovered medal and onExitedMedal hides.
        /// </summary>
        [SerializeField]private TitlePopup medalInfo = default;
        
        public HideShowPanel OnOverMedals;
        public System.Action OnExitMedals;
        
        /// <summary>
        /// Set by the first Appear call, so MedalStateView.UpdateView runs once per card and not on
        /// every later appearance.
        /// </summary>
        private bool initialMedalStateUpdated = false;
        
        
        
        public Hero.MainStats Stats { get; private set; }
        
        public ButtonBuy ButtonBuy { get; private set; }

        /// <summary>
        /// Reads true whenever the buy button is not active in the hierarchy, which also happens
        /// while any parent of the card is inactive; setting true hides the button and setting
        /// false shows it.
        /// </summary>
        public bool Unlocked { get { return ! ButtonBuy.gameObject.activeInHierarchy; } set{ ButtonBuy.gameObject.SetActive(! value); } }

        
        public StatsMainView StatsMainView  { get; private set; }
        
        public MedalStateView MedalStateView  { get; private set; }
        
        
        
        /// <summary>
        /// base.Awake runs first, then the child lookups pass true so views on inactive children
        /// are found as well.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            MedalStateView = gameObject.GetComponentInChildren<MedalStateView>(true);
            StatsMainView  = gameObject.GetComponentInChildren<StatsMainView>(true);
            
            ButtonBuy = gameObject.GetComponentNamed<ButtonBuy>("ButtonUnlock");
            
            
            
            MedalStateView.Card = this;
            
            // The GameObject name is converted to a Hero.MainStats value, so renaming the object
            // in the scene changes which stat the card and both views use.
            var name = SGExtString.ToEnum<Hero.MainStats>(gameObject.name);
            MedalStateView.Stats = name;
            StatsMainView.Stats = name;
            Stats = name;
            
            
            
            // The buy button starts active, so every card starts locked until Unlocked is set to
            // true.
            ButtonBuy.gameObject.SetActive(true);
            ButtonBuy.ActiveSfx = false;
            ButtonBuy.MoneyBox.transform.SetAngleZ(0);
            ButtonBuy.MoneyBox.Display.Set(null, new Vector3(0,-250f,0), default(Vector3), -999.9f);
            
            // canInteract is passed as a delegate, not as a bool, so the tutorial check is done
            // when the button reads it rather than once here.
            ButtonBuy.Interactable = canInteract;
            
            Interactable = canInteract;
        }
        
        /// <summary>
        /// Subscriptions happen in Start because MedalStateView is only assigned in Awake.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            
            foreach(var m in MedalStateView.Medals)
            {
                m.Button.Entered += onEnteredMedal;
                m.Button.Exited  += onExitedMedal;
            }
        }
        
        /// <summary>
        /// Interactable when no tutorial is running, or when the tutorial is in the pause-training
        /// step.
        /// </summary>
        private bool canInteract()
        {
            return !Tutorial.Running || Tutorial.IsInSteps(Tutorial.StepPauseTraining, false);
        }
        
        public void Appear(int i, bool duringResult)
        {
            // The card index i and the negation of duringResult are forwarded to
            // UIAnimation.CardIn.
            UIAnimation.CardIn(i, this, 1f, true, !duringResult);
            
            StatsMainView.UpdateValue();
            StatsMainView.UpdateStatsNameIcon();
            StatsMainView.UpdateRank(false);
            if(!initialMedalStateUpdated)
            {
                MedalStateView.UpdateView();
                initialMedalStateUpdated = true;
            } 
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Guards against a missing medal view or medal list, so teardown does not throw.
            if(MedalStateView != null && MedalStateView.Medals != null){
            foreach(var m in MedalStateView.Medals)
            {
                m.Button.Entered -= onEnteredMedal;
                m.Button.Exited  -= onExitedMedal;
            }}
        }
        
        
        private void onEnteredMedal(SGButton b)
        {
            
            var medal = b.GetComponent<MedalView>();
            // The medal's rank for this card's stat decides whether a tooltip is shown at all; at
            // rank 6 or higher nothing appears.
            int rank = medal.Id.Rank(Stats);
            
            if(rank < 6)
            {
                // If the medal is still available, the text is the localized "next" label followed
                // by its next objective; otherwise it is the completed label.
                string msg = (medal.Id.Available(Stats)) ? Loc.Get("Training/Objective/Next") + " " + medal.Id.Next(Stats) : Loc.Get("Training/Objective/Completed");
                // Placed 1.1 world units below the hovered medal.
                medalInfo.Appear(msg, b.transform.position + Vector3.down * 1.1f, true);
            }
            
        }
        
        private void onExitedMedal(SGButton b)
        {
            medalInfo.Disappear();
        }
        
        
        
        
        public void UnlockAnimation()
        {
            Sfx.Play("UnlockMajor");
            
            var pos = transform.position;
            
            // Particles are placed at the card's x and y but at z 50.
            Particles.Play(ParticleId.BuyTraining, new Vector3(pos.x, pos.y, 50));
            
            // From() makes the card start at scale 1.1 and settle back to its current scale with
            // an elastic ease over one second.
            Rect.DOScale(1.1f, 1f).From().SetEase(Ease.OutElastic);
        }
        
        
        
        public delegate void HideShowPanel(Hero.MainStats stats);
        
    }    
}
