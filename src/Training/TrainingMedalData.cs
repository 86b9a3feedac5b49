/*
 * Maps a player's combo counts and mission count to medal grades through ascending threshold
 * arrays. getGrade turns a value into the highest index it reaches, and the GetRequirement methods
 * go the other way, from a grade back to its threshold.
 */
using System.Collections.Generic;
using TorsaRen;
using Hero;

namespace Training
{
  public static partial class TrainingMedalData
  {
    /// <summary>
    /// Keys join the stat name with the combo stat's string, so lookups must build them the same
    /// way. Each array holds seven ascending thresholds, grades 0 to NbMedalRank, and starts at 0,
    /// so any non-negative value reaches at least grade 0.
    /// </summary>
    static public readonly Dictionary<string, int[]> RequirementCombo = new Dictionary<string, int[]>()
    {
      {Hero.MainStats.Melee + GameStatsId.Combo.Str(), new int[]{0, 50, 100, 150, 250, 400, 600}},
      {Hero.MainStats.Range + GameStatsId.Combo.Str(), new int[]{0, 50, 100, 150, 250, 400, 600}},
      {Hero.MainStats.Magic + GameStatsId.Combo.Str(), new int[]{0, 50, 100, 150, 200, 300, 400}},
      {Hero.MainStats.Defense + GameStatsId.Combo.Str(), new int[]{0, 50, 100, 150, 250, 400, 600}},
      {Hero.MainStats.Agility + GameStatsId.Combo.Str(), new int[]{0, 20, 40, 60, 120, 200, 300}},

      {Hero.MainStats.Melee + GameStatsId.ComboStar.Str(), new int[]{0, 8, 15, 20, 30, 40, 50}},
      {Hero.MainStats.Range + GameStatsId.ComboStar.Str(), new int[]{0, 8, 15, 25, 40, 50, 70}},
      {Hero.MainStats.Magic + GameStatsId.ComboStar.Str(), new int[]{0, 5, 10, 20, 30, 40, 50}},
      {Hero.MainStats.Defense + GameStatsId.ComboStar.Str(), new int[]{0, 8, 15, 30, 50, 60, 70}},
      {Hero.MainStats.Agility + GameStatsId.ComboStar.Str(), new int[]{0, 8, 15, 20, 30, 40, 50}},
    };

    static int[] requirementMission = new int[] { 0, 10, 25, 40, 60, 80, 125 };

    public const int NbMedalRank = 6;

    /// <summary>
    /// Scans from the top threshold down and returns the first index met. For example, Agility
    /// combo 130 against {0, 20, 40, 60, 120, 200, 300} fails 300 and 200, then meets 120 and
    /// returns 3. A value below every threshold returns 0.
    /// </summary>
    private static int getGrade(int[] array, int curr)
    {
      for (int i = array.Length - 1; i >= 0; i--)
      {
        if (curr >= array[i])
          return i;
      }
      return 0;
    }

    public static int GetMedalComboGrade(string id, int forComboValue = -1)
    {
      // -1 is a sentinel for "read the current stat", so a literal value of -1 cannot be graded
      // this way.
      forComboValue = forComboValue != -1 ? forComboValue : (int)GameStats.Get(id);
      return getGrade(RequirementCombo[id], forComboValue);
    }

    public static int GetMedalMissionGrade(int missionNum)
    {
      return getGrade(requirementMission, missionNum);
    }

    public static int GetRequirementCombos(string id, int grade = -1)
    {
      grade = grade != -1 ? grade : GetMedalComboGrade(id);
      // A grade past the last index returns 0 instead of throwing.
      return grade >= RequirementCombo[id].Length ? 0 : RequirementCombo[id][grade];
    }

    public static int GetNextRequirementCombos(string id)
    {
      // At the top grade, 6, the next grade is 7, which is past the array, so 0 is returned to
      // mean no further threshold.
      int grade = GetMedalComboGrade(id) + 1;
      return grade >= RequirementCombo[id].Length ? 0 : RequirementCombo[id][grade];
    }

    public static int GetRequirementMission(int grade)
    {
      return grade >= requirementMission.Length ? 0 : requirementMission[grade];
    }
  }
}
