/*
 * Extension helpers that turn a medal id and a hero stat into a grade, a display name, an
 * availability flag, a next target and a current requirement. The Mission medal is graded from the
 * per-stat mission count held in MissionState. Every other medal looks up TrainingMedalData combo
 * tables under a key made by joining the stat and the medal id strings.
 */
using UnityEngine;
using TorsaRen;
using Training;
using Hero;

public static class MedalHelper
{
    public static int Rank(this MedalId id, Hero.MainStats stats)
        => id switch
        {
            MedalId.Mission => TrainingMedalData.GetMedalMissionGrade(MissionState.Instance.GetNum(stats)),
            _ => TrainingMedalData.GetMedalComboGrade(stats + id.Str(), -1),
        };

    /// <summary>
    /// The grade is shifted down by one, so grade 1 reads the Rank0 key.
    /// </summary>
    public static string RankName(MedalId id, Hero.MainStats stats) => Loc.Get("HeroStats/Rank" + (Rank(id, stats) - 1));

    public static bool Available(this MedalId id, Hero.MainStats stats)
    {
        int mRank = StatsRankHelper.Rank(stats);
        if (id == MedalId.Mission)
            return MissionState.Instance.GetNum(stats) <= TrainingMedalData.GetRequirementMission(mRank + 1);
        string type = stats + id.Str();
        // At main rank 4 the requirement is read two grades ahead (rank 6) instead of one.
        int extraRank = mRank == 4 ? 2 : 1;
        return TrainingMedalData.GetNextRequirementCombos(type) <= TrainingMedalData.GetRequirementCombos(type, mRank + extraRank);
    }

    public static int Next(this MedalId id, Hero.MainStats stats)
        => id == MedalId.Mission ? TrainingMedalData.GetRequirementMission(Rank(id, stats) + 1) : TrainingMedalData.GetNextRequirementCombos(stats + id.Str());

    public static int NbMedalOfRank(MedalId id, int rank)
    {
        int n = 0;
        foreach (var item in SGUtils.EnumToArray<MainStats>())
        {
            if (item == MainStats.None) continue;
            if (Rank(id, item) >= rank) n++;
        }
        return n;
    }

    /// <summary>
    /// -1 makes GetRequirementCombos use the current combo grade, the one Rank gives.
    /// </summary>
    public static int Requirement(MedalId id, Hero.MainStats stats) => id == MedalId.Mission ? TrainingMedalData.GetRequirementMission(Rank(id, stats)) : TrainingMedalData.GetRequirementCombos(stats + id.Str(), -1);
}
