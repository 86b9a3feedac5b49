/*
 * Maps each currency tier to its value in copper. Each tier is worth Step, which is 1000, times
 * the tier below: Silver is 1000, Gold is 1,000,000, and so on up to Ruby at 10^18. Nb gives the
 * number of tiers, seven.
 */
using System.Collections.Generic;
using UnityEngine;

namespace resources
{
    public static class Currency
    {
        //Value
        public static readonly Dictionary<CurrencyId, float> Values;
        public static int Nb { get { return Values.Count; } }
        public const float Step = 1000f;

        static Currency()
        {
            Values = new Dictionary<CurrencyId, float>
        {
            { CurrencyId.Copper, 1 },
            { CurrencyId.Silver, Step },
            { CurrencyId.Gold, Step * Step },
            { CurrencyId.Platinum, Step * Step * Step },
            { CurrencyId.Sapphir, Step * Step * Step * Step },
            { CurrencyId.Emerald, Step * Step * Step * Step * Step },
            { CurrencyId.Ruby, Step * Step * Step * Step * Step * Step }
        };
        }
    }
}
