/*
 * Serializable stash of museum money with the days it has accrued and the player's share percent.
 * On each day increase it adds PlayerIncome per day, but only while the share is above zero, and
 * raises Changed. Withdraw empties the stash. Income comes from MoneySettings applied to
 * MuseumCompletion's average, doubled.
 */
namespace Museum
{
	using System;
	using resources;
	using TorsaRen;
	using UnityEngine;
	using Zenject;

	[Serializable]
	public class MuseumStashState
	{
		public const int PercentPerUpgrade = 5;

		[SerializeField]
		[HideInInspector]
		private float value;

		[SerializeField]
		[HideInInspector]
		private float dayStocked;

		[SerializeField]
		[HideInInspector]
		private float sharePercent;

		private MoneySettings moneySettings;

		private MuseumCompletion completion;

		public event Action Changed;

		public float Value
		{
			get
			{
				return this.value;
			}
		}

		public float DayStocked
		{
			get
			{
				return this.dayStocked;
			}
		}

		public float SharePercent
		{
			get
			{
				return this.sharePercent;
			}
		}

		/// <summary>
		/// Resets this same instance and returns it; no new object is created.
		/// </summary>
		public MuseumStashState Default
		{
			get
			{
				this.value = 0f;
				this.dayStocked = 0f;
				this.sharePercent = 0f;
				return this;
			}
		}

		public float MuseumIncome
		{
			get
			{
				return this.moneySettings.MuseumIncome.Get(this.completion.OveralAverage, 1f, 1f) * 2f;
			}
		}

		public float PlayerIncome
		{
			get
			{
				// For example, a 20% share of a museum income of 50 gives 10 per day.
				return this.MuseumIncome * (this.sharePercent / 100f);
			}
		}

		[Inject]
		private void Init(MoneySettings moneySettings, MuseumCompletion completion, Days days)
		{
			this.moneySettings = moneySettings;
			this.completion = completion;
			// Removing the handler first means a repeated Init does not subscribe increase twice.
			days.OnIncrease -= this.increase;
			days.OnIncrease += this.increase;
		}

		/// <summary>
		/// Only the three serialized fields are copied; injected references and Changed subscribers
		/// stay as they are.
		/// </summary>
		public void Copy(MuseumStashState source)
		{
			this.value = source.Value;
			this.dayStocked = source.DayStocked;
			this.sharePercent = source.SharePercent;
		}

		private void increase(float nbDays)
		{
			// With a zero share, nothing accrues and dayStocked does not advance.
			if (this.sharePercent > 0f)
			{
				this.dayStocked += nbDays;
				this.value += this.PlayerIncome * nbDays;
				if (this.Changed != null)
				{
					this.Changed();
				}
			}
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"Stash: ",
				this.value,
				"(days tocked: ",
				this.dayStocked,
				")"
			});
		}

		public void Upgrade()
		{
			// There is no cap here; MuseumTopMenu marks the upgrade sold out once the share
			// reaches 100.
			this.sharePercent += 5f;
		}

		public float Withdraw()
		{
			float result = this.value;
			this.value = 0f;
			this.dayStocked = 0f;
			if (this.Changed != null)
			{
				this.Changed();
			}
			return result;
		}
	}
}
