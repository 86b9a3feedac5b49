/*
 * Holds read-only tables that other code indexes by grade and a localization-key map for each
 * medal. It also converts a mission count to a grade by scanning a threshold list.
 */
using Hero;
using TorsaRen;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Training
{
    /// <summary>
    /// Medal names, gold and achievement tables, and the mission-count grade.
    /// </summary>
    public static partial class TrainingMedalData
    {
        public static readonly Dictionary<MedalId, string[]> EntryLoc = new(){
            { MedalId.Combo, new[]{"ApprenticeAttack", "ProAttack"} },
            { MedalId.Star, new[]{ "CriticalHit", "WorldClassSharpshooter" } },
            { MedalId.ComboStar, new[] { "Addict", "Intoxicated" } },
            { MedalId.NoMistake, new[] { "Smart", "Genius" } },
            { MedalId.Gold, new[]{ "LittleGold", "BarOfGold" } }
        };
        public static readonly int[] RequirementGold = new[] { 2000, 5000, 15000, 50000, 150000, 500000 };
        public static readonly int[] Achievement_Explorer2 = new[] { 500, 1000, 5000, 15000, 50000, 150000 };
        public static readonly int[] Achievement_Explorer3 = new[] { 1, 5, 10, 100, 500, 1000 };
        public static readonly int[] Achievement_Merc = new[] { 1, 4, 6 };

        public static int GetMissionNumGrade(int num)
        {
            // Thresholds are scanned from the highest down, and the first one reached gives the
            // grade. Example: 25 passes 22 at index 2 and returns 3. Below 10 returns 0, and 110
            // or more returns 7.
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
