/*
 * Starts one-time side tutorial dialogs tied to combats and training features. Check gates each
 * dialog through GameStats.TryFlag and reports whether it began. The instance registers itself as
 * Instance when injected, which CheckNewTrainingFeature relies on.
 */
using Galaxy;
using Hero;
using TorsaRen;
using Training;
using Zenject;

public class TutorialExtra
{
    public static TutorialExtra Instance { get; private set; }

    Dialog dialog;
    TrainingState trainingState;

    [Inject]
    void Init(Dialog dialog, TrainingState trainingState)
    {
        this.dialog = dialog;
        this.trainingState  = trainingState;

        Instance = this;
    }

    /// <summary>
    /// Starts every dialog mapped to this combat number. It then checks the dodge and range ability
    /// dialogs once those trainings are unlocked.
    /// </summary>
    public void CheckCombat(int combatNum)
    {
        foreach(var pair in DialogData.StageTutoCombat)
        {
            if(pair.Value == combatNum)
            {
                Check(pair.Key);
            }
        }

        if(trainingState.Unlocked[MainStats.Agility.Str()])
            Check(GameStatsId.TutoAbilityDodge);
        if(trainingState.Unlocked[MainStats.Range.Str()])
            Check(GameStatsId.TutoAbilityRange);
    }

    public bool CheckNewTrainingFeature(MainStats stats)
    {
        return stats == MainStats.Agility && StatsRankHelper.LastRankComputed >= 2 && Instance.Check(GameStatsId.TutoTrainingAgilityCounter);
    }

    public bool Check(GameStatsId id, float delay = 0, NpcId npc = NpcId.Trainer)
    {
        if(GameStats.TryFlag(id))
        {
            // The delay is dropped when another dialog is already running.
            dialog.Begin(npc.Str(), id.Str(), Dialog.Running ? 0 : delay, npcAvatarConnected: true);
            return true;
        }

        return false;
    }
}
