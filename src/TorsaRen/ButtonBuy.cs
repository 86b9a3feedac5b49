/*
 * Purchase button priced in injected Money, with the price shown in an injected MoneyBox attached
 * to this button. A click spends the price through Money.TryUse when the item is not sold out and
 * its prerequisite holds. Success plays a sound and raises Bought, while failure shows the
 * MoneyBox's fail feedback. updateView recolors the hover effect and the on/off state whenever
 * money, price or the prerequisite changes.
 */
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using resources;
using Zenject;
using DG.Tweening;

namespace TorsaRen
{
	public class ButtonBuy : SGButton
    {
        //Nested Types
        public delegate void BuyHandler(ButtonBuy btn);

        //Members
        [SerializeField] private bool hideWhenSoldOut;
        private float price;
        private bool soldOut;
		private Transform soldOutView;
		protected Money money;
		private bool prerequisit=true;

        //Properties
        public event BuyHandler Bought;
        public bool Prerequisit { get { return prerequisit; } set { prerequisit = value; updateView(); } }
        public bool CanBuy
        {
            get
            {
                // Does not look at SoldOut, whereas updateView does.
                return prerequisit && money.Value >= this.price;
            }
        }
        public float Price
        {
            get
            {
                return this.price;
            }
            set
            {
                this.price = value;
                // Needs Init to have run, since MoneyBox comes from injection.
                this.MoneyBox.SetValue(this.price);
                updateView();
            }
        }
        public bool SoldOut
        {
            get
            {   
                return this.soldOut;
            }
            set
            {
                this.soldOut = value;
                this.MoneyBox.gameObject.SetActive(!this.soldOut);
                if(this.soldOutView != null)
					this.soldOutView.gameObject.SetActive(this.soldOut);
                if (this.soldOut)
                {
                    if (this.hideWhenSoldOut)
                    {
                        // With hideWhenSoldOut set, the whole button is deactivated; setting
                        // SoldOut back to false does not reactivate it.
                        gameObject.SetActive(false);
                    }                   
                }
            }
        }

        public MoneyBox MoneyBox { get; private set; }

        //Methods
        [Inject]
        void Init(Money money, MoneyBox moneyBox)
        {
            this.MoneyBox = moneyBox;
            this.money = money;
			this.MoneyBox.Display.Set(transform);
        }
        protected override void Awake()
        {
            base.Awake();
            this.soldOutView = gameObject.GetComponentNamed<Transform>("SoldOut", true);    
        }

        protected override void Start()
        {
            base.Start();
            // Subscribed here and removed in OnDestroy, so the view tracks changes in the balance.
            money.Changed += updateView;
        }

        protected override void Click()
        {
            base.Click();
            // Affordability is not checked here; TryUse decides it, so an unaffordable click ends
            // in DisplayBuyFail rather than onCantTryBuy.
            if (this.soldOut == false && prerequisit)
            {
                this.TryBuy();
            }
            else
            {
                onCantTryBuy();
            }
        }

        protected override void Enter()
        {
            base.Enter();
        }

        public bool TryBuy()
        {
            // With a price of 50, a balance of 30 fails and returns false, while a balance of 80
            // succeeds and fires Bought.
            if (this.money.TryUse(this.price))
            {
                this.onBuySuccess();
                return true;
            }
            else
            {
                this.MoneyBox.DisplayBuyFail();
                return false;
            }
        }

        /// <summary>
        /// Hook for subclasses, called on sold-out or prerequisite-blocked clicks; it does nothing
        /// here.
        /// </summary>
        protected virtual void onCantTryBuy()
        {

        }

        protected virtual void onBuySuccess()
        {
            Sfx.Play("Buy");
            if (Bought != null)
                Bought(this);
        }
        protected override void OnDestroy()
        {
            money.Changed -= updateView;
        }
        protected void updateView()
        {
            // Example: not sold out, prerequisite met, balance 30 and price 50 gives false, so the
            // hover effect turns transparent and the state is off.
            bool canBuy = !SoldOut && prerequisit && money.Value >= price;

            if (OverEffect != null)
                OverEffect.color = canBuy ? Color.white : SGColors.Alpha0;

            UpdateStateOnOff(canBuy, false);
        }
    }
}
