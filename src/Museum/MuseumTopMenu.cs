/*
 * Upgrade menu that raises the player's share of museum income by 5 points per purchase and opens
 * the register book when opened. The price comes from MoneySettings at the current share, and the
 * upgrade is marked sold out at 100%.
 */
namespace Museum
{
	using DG.Tweening;
	using resources;
	using UnityEngine;
	using TorsaRen.UI;
	using UnityEngine.UI;
	using Zenject;

	public class MuseumTopMenu : TopMenu
	{
		[SerializeField]
		private MuseumIncome museumIncome;

		[SerializeField]
		private BookOpen bookOpen;

		private MoneySettings prices;

		private MuseumStashState stash;

		[Inject]
		private void Init(MoneySettings prices, MuseumStashState stash)
		{
			this.prices = prices;
			this.stash = stash;
		}

		protected override void Start()
		{
			base.Start();
			upgradingDuration = 0.5f;
			updatePrice();
			updateValue();
		}

		protected override void buy(SGButton b)
		{
			base.buy(b);
			stash.Upgrade();
			// The price is recomputed after stash.Upgrade, so it reflects the new share.
			updatePrice();
			// After the 0.5 s delay, the same length set as upgradingDuration, the player income
			// readout animates and then refreshes both incomes.
			DOVirtual.DelayedCall(0.5f, new TweenCallback(updateOtherValue), false);
		}

		public override void Close()
		{
			base.Close();
		}

		protected override void open(SGButton b)
		{
			base.open(b);
			this.bookOpen.Open(b.transform, "Register");
		}

		private void updatePrice()
		{
			this.ButtonUpgrade.Price = this.prices.MuseumUpgradeShare.Get(this.stash.SharePercent, 100f, 1f);
		}

		protected override void updateValue()
		{
			this.UpgradeValue.text = this.stash.SharePercent + "%";
		}

		private void updateOtherValue()
		{
			UIAnimation.UpgradeValue(museumIncome.PlayerIncome.Text, new TweenCallback(museumIncome.UpdateIncomesInfo));
		}

		protected override void Update()
		{
			base.Update();
			ButtonUpgrade.SoldOut = (this.stash.SharePercent >= 100f);
		}
	}
}
