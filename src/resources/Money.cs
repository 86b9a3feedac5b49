/*
 * Money clamps every gain to at least 1. MoneyHelper converts raw amounts into a currency tier
 * plus an amount in that tier (Relative) by repeated division by Currency.Step. It uses that to
 * format text and pick icons, and loads the icon sprites lazily.
 */
using System;
using DG.Tweening;
using TorsaRen.UI;
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace resources {
    public class Money : Resource {
        public override void Increase(float value) {
            // Any gain below 1, including zero or negative, is credited as 1.
            if (value < 1) value = 1;
            base.Increase(value);
        }
    }

    public static class MoneyHelper {
        static Sprite[] icons; //money icons
        static Sprite[] iconsBig;
        public static void Initialize() {
            // Seven small and seven big icons, one per tier index, named money0..6 and
            // moneyBig0..6.
            icons = new Sprite[7];
            for (int i = 0; i < icons.Length; i++) icons[i] = Resources.Load<Sprite>("Sprites/Resources/money" + i);
            iconsBig = new Sprite[7];
            for (int i = 0; i < iconsBig.Length; i++) iconsBig[i] = Resources.Load<Sprite>("Sprites/Resources/moneyBig" + i);
        }

        /// <summary>
        /// Only the tier amount is printed, rounded to the given decimals. The tier itself is not
        /// part of the text.
        /// </summary>
        public static string FormatString(float pValue, string pPrefix = "", int decimals = 2) {
            return pPrefix + Maths.RoundDecimals(decimals, GetRelative(pValue).Value);
        }


        public static float GetAbsolute(float price, CurrencyId inCurrency) {
            // The inverse of GetRelative: 2.5 in tier 2 becomes 2.5 × Step².
            return price * Mathf.Pow(Currency.Step, (int)inCurrency);
        }

        public static float GetAbsolute(this Relative relative) {
            return GetAbsolute(relative.Value, (CurrencyId)relative.Currency);
        }

        public static int GetCurrency(float value) {
            // Amounts at or above the Ruby threshold always use the last tier.
            if (value < Currency.Values[CurrencyId.Ruby]) return GetRelative(value).Currency;
            else return Currency.Nb - 1;
        }

        public static Sprite GetCurrencyIcon(float value, bool big) {
            // The icons are loaded on first use if Initialize has not run yet.
            if (icons == null || iconsBig == null) Initialize();
            return big ? iconsBig[GetCurrency(value)] : icons[GetCurrency(value)];
        }

        public static Relative GetRelative(this float value) {
            Relative currentValue = new Relative(value, 0);
            // Divides by Step until the amount is below Step or the last tier is reached. For
            // example, 3 × Step² gives (3, tier 2), and larger values pile up in the last tier.
            while (currentValue.Value >= Currency.Step && currentValue.Currency < Currency.Nb - 1) {
                currentValue.Value /= Currency.Step;
                currentValue.Currency++;
            }
            return currentValue;
        }
    }

    [Serializable]
    public struct Relative {
        public float Value;
        public int Currency;

        public Relative(float value, int currency) {
            Value = value;
            Currency = currency;
        }
        public override string ToString() {
            return Value + " " + (CurrencyId)Currency;
        }
    }
}
