/*
 * Holds training constants and a per-stat placement table. HeroScale, HeroPos and CamSetup all
 * read from that table, keyed by Hero.MainStats.
 */
using System.Collections.Generic;
using Hero;
using TorsaRen;
using UnityEngine;

namespace Training
{
  public class TrainingData
  {
    public TrainingData() { }

    /// <summary>
    /// Equals the number of PartsId enum values, and is recomputed on each access.
    /// </summary>
    public static int CampLevelMax { get { return SGUtils.EnumToArray<PartsId>().Length; } }
    public const int HardestPeak = 400;
    public const int HighscoreFromRank = 4;
    public static Couple WaveResetDelay = new Couple(0.6f, 2f);

    public static float HeroScale(Hero.MainStats type) { return positions[type].HeroScale; }
    public static Vector2 HeroPos(Hero.MainStats type) { return positions[type].HeroPos; }
    public static CameraSetup CamSetup(Hero.MainStats type) { return positions[type].CameraSetup; }

    #region TrainingData
    public const float DayPerStatsUp = 0.1f;
    /// <summary>
    /// All six stats have an entry, including None, so the accessors above resolve for each of
    /// them; any other key throws KeyNotFoundException. Each entry carries a 2D position, a scale
    /// and a camera setup built from a position (or CameraSetup.Default) and a size.
    /// </summary>
    private static Dictionary<Hero.MainStats, PositionDataStru> positions = new Dictionary<Hero.MainStats, PositionDataStru>
    {
      {Hero.MainStats.Melee, new PositionDataStru(new Vector2(0, -6f), 0.56f,
        new CameraSetup(new Vector3(0f, 1f, -10f), 8.32f))},
      {Hero.MainStats.Range, new PositionDataStru(new Vector2(0, -2.5f), 1f,
         new CameraSetup(CameraSetup.Default, 8.4f))},
      {Hero.MainStats.Magic, new PositionDataStru(new Vector2(-9.3f, -4.0f), 0.55f,
        new CameraSetup(CameraSetup.Default, 6.5f))},
       {Hero.MainStats.Defense, new PositionDataStru(new Vector2(0, 0), 0.4f,
         new CameraSetup(new Vector3(0, 1, -10), 7f))},
      {Hero.MainStats.Agility, new PositionDataStru(new Vector2(0, -4.0f), 0.52f,
        new CameraSetup(new Vector3(0, -2, -10), 6.75f))},
      {Hero.MainStats.None, new PositionDataStru(new Vector2(0, -3.2f), 0.35f,
        new CameraSetup(CameraSetup.Default, 8.6f))},
    };
    #endregion
  }
}
