/*
 * Holds static tables: for each listed town NPC, the stage numbers at which it has a chat, and for
 * each combat tutorial stat, a stage number. Both tables are built once in the static constructor.
 */
using System.Collections.Generic;

public static class DialogData
{
    private static Dictionary<NpcTownId, List<int>> stageChat;
    
    public static readonly Dictionary<GameStatsId, int> StageTutoCombat;
    
    public static List<int> GetStagesChat(NpcTownId npc)
    {
        // A missing NPC gets a new empty list; a listed one returns the stored list itself, so
        // changes to it alter the table.
        return stageChat.ContainsKey(npc) ? stageChat[npc] : new List<int>();
    }

    static DialogData()
    {
        stageChat = new Dictionary<NpcTownId, List<int>>()
        {
            {NpcTownId.Village, new List<int>(){2, 20, 30, 40, 50, 70}},
            {NpcTownId.Showcase, new List<int>(){museumUnlock, 23, 28, 35, 55, 75, 82}},
            {NpcTownId.Recruit, new List<int>(){marketUnlock, 22}},
            {NpcTownId.Trainer, new List<int>(){marketUnlock, 45}},
            {NpcTownId.SoulMerc2, new List<int>(){20, 26}}
        };
        StageTutoCombat = new Dictionary<GameStatsId, int>()
        {
            {GameStatsId.TutoCounter, 2},
            {GameStatsId.TutoSuperCritic, 4},
            {GameStatsId.TutoTargeting, 9},
            {GameStatsId.TutoTurn, 18},
        };
    }

    /// <summary>
    /// Read while the static constructor builds stageChat, so only the unlock step at that moment
    /// is stored.
    /// </summary>
    private static int marketUnlock { get { return TownData.BuildingUnlockStep[ScenesId.Market]; } }
    private static int museumUnlock { get { return TownData.BuildingUnlockStep[ScenesId.Museum]; } }
}
