/*
 * Top menu of the home scene that prices the home upgrade by current completion and shows the
 * global XP multiplier. Opening and closing refresh every home part through MainHome and move the
 * camera between a closer view and the default one. The price is recomputed on Start and after
 * each buy so it follows the new completion. Each frame the upgrade button is disabled, marked
 * sold out once completion is full, and the alert object follows AlertTownState.
 */
using DG.Tweening;
using I2.Loc;
using resources;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;
using Town;

namespace Home
{
    public class HomeTopMenu : TopMenu
    {
		[SerializeField]
        MainHome mainHome;

		[SerializeField]
		GameObject alert;

        HomeState state;
        MoneySettings prices;
        XpCoef xpCoef;
        AlertTownState alertState;

        [Inject]
        private void Init(HomeState state, MoneySettings prices, XpCoef xpCoef, AlertTownState alertState)
        {
            this.state = state;
            this.prices = prices;
            this.xpCoef = xpCoef;
            this.alertState = alertState;
        }

        protected override void Start()
        {
            base.Start();
            updatePrice();
            updateValue();
        }

        protected override void buy(SGButton b = null)
        {
            base.buy(b);
            updatePrice();
        }

        public override void Close()
        {
            base.Close();
            mainHome.UpdateHome();
            Camera.main.Focus(CameraSetup.Default, 6f, 0.3f, -1f, Ease.OutCirc);
        }

        protected override void open(SGButton b)
        {
            base.open(b);
            mainHome.UpdateHome();
            Camera.main.Focus(new Vector3(0f, -0.4f, -10f), 5.25f, 0.6f, -1f, Ease.OutCirc);
        }

        private void updatePrice()
        {
            // The price depends only on completion, so it must be refreshed whenever a part gets
            // built.
            ButtonUpgrade.Price = prices.HomeUpgrade.Get(state.Completion);
        }

        protected override void updateValue()
        {
            base.updateValue();
            // The shown value is one plus GlobalCoef, passed through Maths.RoundDecimals; a
            // coefficient of 0.5 gives 1.5.
            UpgradeValue.text = "x" + Maths.RoundDecimals(1, 1f + xpCoef.GlobalCoef);
        }

        protected override void Update()
        {
            // The button itself never buys here; MainHome calls its TryBuy when a HomePart is
            // clicked.
            ButtonUpgrade.enabled = false;
            ButtonUpgrade.SoldOut = state.Completion.Ratio >= 1f;

            alert.SetActive(alertState.HomeSoulon());
        }
	}
}
