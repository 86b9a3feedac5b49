/*
 * Computes a price between a minimum and a maximum for a given step of a progression. Each bound
 * is stored as an amount plus a currency and converted through MoneyHelper.GetAbsolute before use.
 */
using TorsaRen;
using UnityEngine;

namespace resources
{
	[System.Serializable]
	public class PriceDataStru
	{
		#region fields

		[SerializeField] private float priceMin;
		[SerializeField] private CurrencyId priceMinCurrency;

		[SerializeField] private float priceMax;
		[SerializeField] private CurrencyId priceMaxCurrency;
		#endregion

		public PriceDataStru() { }

		public PriceDataStru(float min, CurrencyId minCurrency, float max, CurrencyId maxCurrency)
		{
			priceMin = min; priceMinCurrency = minCurrency; priceMax = max; priceMaxCurrency = maxCurrency;
		}

		public float Get (float step, float stepTotal, float coef = 1f)
		{
			float min = MoneyHelper.GetAbsolute(priceMin, priceMinCurrency);
			float max = MoneyHelper.GetAbsolute(priceMax, priceMaxCurrency);

			// Step 0 returns min times coef directly, skipping the rounding and clamp below.
			if (step == 0)
				return min = min * coef;

			// With min 10, max 1000 and stepTotal 3, k is 10. Step 2 gives 10 + 100 = 110, which
			// the clamp keeps. Step 3 gives 10 + 1000, which the clamp cuts to 1000.
			float k = Mathf.Pow(max, 1f / stepTotal);

			float currVal = min + Mathf.Pow(k, step);
			currVal *= coef;

			Relative r = currVal.GetRelative();
			r.Value = Mathf.Round(r.Value);
			currVal = r.GetAbsolute();

			// Amounts below one Silver (1000) are also rounded to whole units.
			if (currVal < Currency.Values[CurrencyId.Silver])
			{
				currVal = Mathf.Round(currVal);
			}


			return Mathf.Clamp(currVal, min, max);
		}

		public float Get (Completion completion)
		{
			return Get(completion.Current, completion.Total, 1f);
		}
	}
}
