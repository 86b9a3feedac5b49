/*
 * Holds game statistics in a static string-to-float table shared by all callers, with helpers to
 * read, set, increment and keep records. Generic overloads turn their key into a string with Str()
 * and go through the same table.
 */
using System.Collections.Generic;

namespace TorsaRen
{
    public class GameStats
    {
        public static Dictionary<string, float> State { get; set; } = GameStatsDefault.Default; // a fresh profile's until a save loads (the title screen counts play time)

        /// <summary>
        /// Here and in Has, Increase, StoreMax, StoreMin and TryFlag, State is indexed directly, so
        /// a missing key throws KeyNotFoundException; only Set can add one.
        /// </summary>
        public static float Get(string key)
        {
            return State[key];
        }

        public static float Get<T>(T key)
        {
            return Get(key.Str());
        }

        public static bool Has(string key)
        {
            // Any value of 1 or more counts as present, so 0.5 reads false.
            return State[key] >= 1;
        }

        public static bool Has<T>(T key)
        {
            return State[key.Str()] >= 1;
        }

        public static void Increase(string key, float value = 1)
        {
            State[key] += value;
        }

        public static void Increase<T>(T key, float value = 1)
        {
            Increase(key.Str(), value);
        }

        public static void Log()
        {
            State.Log("==== GAME STATS ====");
        }

        public static void Set(string key, float value)
        {
            State[key] = value;
        }

        public static void Set<T>(T key, float value)
        {
            Set(key.Str(), value);
        }

        public static bool StoreMax(string id, float value)
        {
            if (value > State[id])
            {
                State[id] = value;
                return true;
            }
            return false;
        }

        public static bool StoreMax<T>(T id, float value)
        {
            return StoreMax(id.Str(), value);
        }

        public static bool StoreMin(string id, float value)
        {
            // -1 marks no value yet: with -1 stored, 42 is kept and true is returned.
            if (value < State[id] || State[id] == -1)
            {
                State[id] = value;
                return true;
            }
            return false;
        }

        public static bool StoreMin<T>(T id, float value)
        {
            return StoreMin(id.Str(), value);
        }

        public static bool TryFlag(string key)
        {
            // Only an exact 0 counts as unset: 0 becomes 1 and returns true, while 2 returns false
            // and stays unchanged.
            if (Get(key) == 0f)
            {
                Set(key, 1f);
                return true;
            }
            return false;
        }

        public static bool TryFlag<T>(T key)
        {
            return TryFlag(key.Str());
        }
    }
}
