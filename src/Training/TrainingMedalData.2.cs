using Hero;
using TorsaRen;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Training
{
    /// <summary>
    /// Medal tables and grade lookups. The combo tables are keyed by a number prefix plus the medal
    /// name.
    /// </summary>
    public class TrainingMedalData
    {
        public static readonly Dictionary<MedalId, string[]> EntryLoc = new(){
            { MedalId.Combo, new[]{"ApprenticeAttack", "ProAttack"} },
            { MedalId.Star, new[]{ "CriticalHit", "WorldClassSharpshooter" } },
            { MedalId.ComboStar, new[] { "Addict", "Intoxicated" } },
            { MedalId.NoMistake, new[] { "Smart", "Genius" } },
            { MedalId.Gold, new[]{ "LittleGold", "BarOfGold" } }
        };
        /// <summary>
        /// Each array is in ascending order. A grade is the count of thresholds that have been
        /// reached.
        /// </summary>
        public static readonly Dictionary<string, int[]> RequirementCombo = new(){
            {0+SGExtObject.Str(MedalId.Combo), new[]{ 5857,6173,6489,6806,7122,7438,7754,8071 } },
            {0+SGExtObject.Str(MedalId.Star), new[]{ 1422,1579,1737,1895,2053,2218,2384,2549 } },
            {0+SGExtObject.Str(MedalId.ComboStar), new[]{ 3,5,7,10,15,25,50 } },
            {0+SGExtObject.Str(MedalId.NoMistake), new[]{ 35,40,45,50,55,60 } },

            {1+SGExtObject.Str(MedalId.Combo), new[]{ 4980,5236,5449,5709,5961,6455 } },
            {1+SGExtObject.Str(MedalId.Star), new[]{ 1289, 1446, 1604, 1762, 1920, 2084, 2253 } },
            {1+SGExtObject.Str(MedalId.ComboStar), new[]{ 3 ,5 ,7 ,10 ,15 ,25 ,50 } },
            {1+SGExtObject.Str(MedalId.NoMistake), new[]{ 35, 40, 45, 50, 55, 60 } },

            {2+SGExtObject.Str(MedalId.Combo), new[]{ 4843, 5058, 5272, 5488, 5703, 5920, 6136, 6353 } },
            {2+SGExtObject.Str(MedalId.Star), new[]{ 1263, 1408, 1553, 1711, 1866, 2036, 2203, 2373 } },
            {2+SGExtObject.Str(MedalId.ComboStar), new[]{ 3 ,5 ,7 ,10 ,15 ,25 ,50 } },
            {2+SGExtObject.Str(MedalId.NoMistake), new[]{ 35, 40, 45, 50, 55, 60 } },

            {3+SGExtObject.Str(MedalId.Combo), new[]{ 5764, 6088, 6412, 6737, 7061, 7385, 7710, 8034 } },
            {3+SGExtObject.Str(MedalId.Star), new[]{ 1392, 1511, 1629, 1748, 1867, 1989, 2110, 2232 } },
            {3+SGExtObject.Str(MedalId.ComboStar), new[]{ 3 ,5 ,7 ,10 ,15 ,25 ,50 } },
            {3+SGExtObject.Str(MedalId.NoMistake), new[]{ 35, 40, 45, 50, 55, 60 } },

            {4+SGExtObject.Str(MedalId.Combo), new[]{ 2480, 2635, 2790, 2946, 3102, 3259, 3415, 3572 } },
            {4+SGExtObject.Str(MedalId.Star), new[]{ 592, 647, 704, 762, 822, 885, 949, 1014 } },
            {4+SGExtObject.Str(MedalId.ComboStar), new[]{ 2 ,3 ,4 ,5 ,7 ,10 ,25 } },
            {4+SGExtObject.Str(MedalId.NoMistake), new[]{ 35, 40, 45, 50, 55, 60 } }
        };
        public static readonly int[] RequirementGold = new[] { 2000, 5000, 15000, 50000, 150000, 500000 };
        public static readonly int[] Achievement_Explorer2 = new[] { 500, 1000, 5000, 15000, 50000, 150000 };
        public static readonly int[] Achievement_Explorer3 = new[] { 1, 5, 10, 100, 500, 1000 };
        public static readonly int[] Achievement_Merc = new[] { 1, 4, 6 };

        public static int GetMedalMissionGrade(int num)
        {
            // Thresholds roughly multiply by 1.5 each time. For example, num 30 passes 22 but not
            // 33, which gives grade 3.
            List<int> sequence = new() { 10, 15, 22, 33, 49, 73, 110 };

            for (int i = sequence.Count - 1; i >= 0; i--)
            {
                int item = sequence[i];
                if (num >= item)
                    return i + 1;
            }
            return 0;
        }

        /// <summary>
        /// Pass max -1 to check the whole table. The type string minus its first character must
        /// name a GameStatsId.
        /// </summary>
        public static int GetMedalComboGrade(string type, int max)
        {
            for (int i = max >= 0 ? max : RequirementCombo[type].Length - 1; i >= 0; i--)
            {
                int item = RequirementCombo[type][i];
                // Remove(0, 1) drops only one prefix character, so this holds only for
                // single-digit prefixes.
                if (GameStats.Get(Enum.Parse(typeof(GameStatsId), type.Remove(0, 1))) >= item)
                    return i + 1;
            }
            return 0;
        }

        public static int GetNextRequirementCombos(string type)
        {
            int p = GetMedalComboGrade(type, -1);
            // Returns -1 once every threshold is met. Otherwise the next threshold is the one at
            // index grade.
            return p == RequirementCombo[type].Length ? -1 : RequirementCombo[type][p];
        }

        public static int GetRequirementCombos(string type, int grade)
        {
            return RequirementCombo[type][grade];
        }

        public static int GetRequirementMission(int grade)
        {
            List<int> sequence = new() { 10, 15, 22, 33, 49, 73, 110 };

            // Grades at or past the end are capped at 110.
            if (grade >= sequence.Count) return sequence[^1];

            // The Clamp only changes the index when grade is negative, mapping it to 10.
            return sequence[Mathf.Clamp(grade, 0, sequence.Count - 1)];
        }

        public static int GetMissionNumGrade(int num)
        {
            List<int> sequence = new() { 10, 15, 22, 33, 49, 73, 110 };
            for (int i = sequence.Count - 1; i >= 0; i--)
            {
                int item = sequence[i];
                if (num >= item)
                    return i + 1;
            }
            return 0;
        }


    }
}
