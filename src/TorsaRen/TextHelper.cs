/*
 * String helpers for capitalizing, checking vowels and stretching vowels, where vowelList counts y
 * as a vowel.
 */
using UnityEngine;

namespace TorsaRen
{
    public static class TextHelper
    {
        static char[] vowelList = new char[] {'a', 'e', 'i', 'o', 'u', 'y'};

        #region Field

        public static string FirstToUpper (this string str)
        {
            if (str == null)
                return null;

            // Null gives null; a one-character or empty string is simply upper-cased.
            return str.Length > 1 ? char.ToUpper (str [0]) + str.Substring (1) : str.ToUpper ();
        }
        
        /// <summary>
        /// An empty string throws, since Substring(0, 1) needs a character; StartWithVowel inherits
        /// this.
        /// </summary>
        public static char GetHead (string str)
        {
            return str.Substring (0, 1).ToCharArray () [0];
        }

        public static bool IsVowel (char c)
        {
            char l = char.ToLower (c);
            foreach (char v in vowelList)
                if (v == l)
                    return true;
            return false;
        }

        /// <summary>
        /// Each vowel is kept and then repeated extra times, so cat may become caaat. The int
        /// version of Random.Range(min, max) excludes max, and it is redrawn at each loop check.
        /// With randomizeCase, each extra copy gets a random case while the original letter keeps
        /// its own.
        /// </summary>
        public static string StretchVowels (this string word, int min = 1, int max = 4, bool randomizeCase = false)
        {
            string finalStr = string.Empty;

            char c;
            foreach (char aChar in word)
            {
                c = aChar;
                finalStr += c;
                if (IsVowel (c))
                    for (int i = 0; i < Random.Range (min, max); i++)
                        finalStr += randomizeCase ? (Maths.FlipCoin ? c.Str ().ToUpper () : c.Str ().ToLower ()) : c.Str ();
            }

            return finalStr;
        }

        public static bool StartWithVowel (string word)
        {
            return IsVowel (GetHead (word));
        }
        #endregion
    }
}
