/*
 * Names the dialog ids that form the last part of localisation terms, and builds hire dialog ids
 * from a step number.
 */
using TorsaRen;

public static class DialogId
{
    public const string Chapter = "Chapter";
    public const string ChapterReminder = "ChapterReminder";
    public const string Chat = "Chat";
    public const string Complete = "Complete";
    public const string EncounterBegin = "EncounterBegin";
    public const string EncounterEnd = "EncounterEnd";
    public const string Intro = "Intro";
    public const string HunterTrioKilled = "HunterTrioKilled";
    public const string RankSoulMaster = "RankSoulMaster";
    public const string RankSoulMasterAll = "RankSoulMasterAll";
    public const string RankUpFirst = "RankUpFirst";
    public const string TrainingLock = "TrainingLock";
    public const string Trio = "Trio";
    public const string Tutorial = "Tutorial";
    public const string TutorialHeroDeath = "TutorialHeroDeath";
    public const string TutoTrainingAgilityCounter = "TutoTrainingAgilityCounter";
    public const string Unlock = "Unlock";
    
    public static string HireBegin(int step)
    {
        return "Hire" + midTerm(step) + "Begin";
    }

    public static string HireEnd(int step)
    {
        return "Hire" + midTerm(step) + "End";
    }

    private static string midTerm(int step)
    {
        // Steps of 8 or less put step.Str() in the middle; step 9 and above all share Loop, so
        // HireBegin(12) returns HireLoopBegin.
        return step <= 8 ? step.Str() :  "Loop";
    }
}
