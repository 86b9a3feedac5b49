/*
 * Formats numbers for English text: ordinal suffixes for day numbers, and whole numbers with digit
 * grouping.
 */
using UnityEngine;

namespace TorsaRen
{
    public static class TextFormat
    {
        public static string USDayDate(int day)
        {
            // Days 10 to 20 always take th, which covers 11th, 12th and 13th. Outside that range,
            // the last digit picks st, nd or rd, so 22 gives 22nd.
            if (day < 10 || day > 20)
            {
                if (day.Str().EndsWith("1"))
                    return day + "st";

                if (day.Str().EndsWith("2"))
                    return day + "nd";

                if (day.Str().EndsWith("3"))
                    return day + "rd";
            }

            return day + "th";
        }

        public static string USNumber(this float value)
        {
            // n0 rounds to a whole number with the current culture's group separators, giving
            // 1,235 for 1234.6 under comma grouping.
            var usStr = value.ToString("n0");
            return usStr;
        }
    }
}
