/*
 * Holds the static tuning tables for fishing: rod stats by level, catch stats by id, the catches
 * each spot offers, depth positions and scene constants. Lookups use dictionary indexers, so an
 * unknown rod level, spot id or catch id throws KeyNotFoundException.
 */
using System.Collections.Generic;
using TorsaRen;
using UnityEngine;

namespace Fishing
{
    #region FishingData

    public static class FishingData
    {
        /// <summary>
        /// Keys are rod levels 1 to 3; each level reaches deeper and has more reel power and a
        /// higher tension limit.
        /// </summary>
        private static readonly Dictionary<int, RodDataStru> RodData = new Dictionary<int, RodDataStru> {
            {1, new RodDataStru(Depth.Close, 2.5f, 1.5f, 10)},
            {2, new RodDataStru(Depth.Medium, 4, 1.5f, 20)},
            {3, new RodDataStru(Depth.Far, 6, 1.5f, 30)},
        };

        public const float BitePromptDuration = 1f;

        public static readonly float[] BiteReactionStep = {1, 0.5f, 0.3f};

        public static readonly float[] FishSpeedMalus = {1, 0.88f, 0.75f};

        //local coordinate from hero
        public static Vector2 HookDefaultPos = new Vector2(-6.59f, 0);
        /// <summary>
        /// Built from a Vector3 whose implicit conversion keeps only x and y.
        /// </summary>
        public static Vector2 HeroPos = new Vector3(-5.28f, -2);

        /// <summary>
        /// Catch.CheckHasForced compares the hook position against the Close entry.
        /// </summary>
        public static readonly Dictionary<Depth, float> DepthPos = new Dictionary<Depth, float> {
            {Depth.Close, 1.8f},
            {Depth.Medium, 3.5f},
            {Depth.Far, 5.75f}
        };

        public static int NbTotalFish {
            // Counts every CatchId value, so adding a value to the enum changes the total even
            // without a table entry.
            get { return SGUtils.EnumToArray<CatchId>().Length; }
        }

        public const float LoseX = 10.5f, CatchX = -2.4f;
        public const float GroundY = -2.28f;
        public const float RatioLoadMin = 0.25f;
        public const float TensionIncreaseCoef = 6;
        public const float TensionDecreaseRatio = 0.5f;

        public static CatchId[] GetAvailableCatches (string id) {
            return catchLocalization[id];
        }

        public static CatchDataStru GetCatch (CatchId id) {
            return catchData[id];
        }

        public static RodDataStru GetRodData (int rodLevel) {
            return RodData[rodLevel];
        }

        /// <summary>
        /// Keys are the spot ids Fishing0 to Fishing5; one catch can appear at several spots.
        /// </summary>
        private static Dictionary<string, CatchId[]> catchLocalization = new Dictionary<string, CatchId[]> {
            {"Fishing" + 0, new[] {CatchId.Red, CatchId.Cyan, CatchId.Fire}},
            {"Fishing" + 1, new[] {CatchId.Cyan, CatchId.Blue, CatchId.Ball}},
            {"Fishing" + 2, new[] {CatchId.Blue, CatchId.Green, CatchId.Golden, CatchId.Fire}},
            {"Fishing" + 3, new[] {CatchId.Yellow, CatchId.Ball, CatchId.Dolphin}},
            {"Fishing" + 4, new[] {CatchId.Purple, CatchId.Brown, CatchId.Green, CatchId.Fire}},
            {"Fishing" + 5, new[] {CatchId.Red, CatchId.Brown, CatchId.Dolphin, CatchId.Fire}},
        };

        /// <summary>
        /// Fire is the only catch with rarity 10, the top of the range CatchDataStru accepts.
        /// </summary>
        private static Dictionary<CatchId, CatchDataStru> catchData = new Dictionary<CatchId, CatchDataStru> {
            {CatchId.Red, new CatchDataStru(1, 1.2f, 7)},
            {CatchId.Blue, new CatchDataStru(2, 1.6f, 5)},
            {CatchId.Yellow, new CatchDataStru(2, 1.4f, 5)},
            {CatchId.Purple, new CatchDataStru(3, 2.5f, 3)},
            {CatchId.Ball, new CatchDataStru(3, 2, 4)},
            {CatchId.Cyan, new CatchDataStru(2, 1.8f, 4)},
            {CatchId.Green, new CatchDataStru(3, 3, 2)},
            {CatchId.Golden, new CatchDataStru(4, 3, 3)},
            {CatchId.Brown, new CatchDataStru(4, 3, 2)},
            {CatchId.Fire, new CatchDataStru(10, 2, 3)},
            {CatchId.Dolphin, new CatchDataStru(5, 4, 2)}
        };
    }

    #endregion FishingData
}
