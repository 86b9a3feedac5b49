/// <summary>
/// Names game statistics: counts such as catches and kills, records such as the fastest bite
/// reaction, running totals, and tutorial steps.
/// </summary>
public enum GameStatsId
{
	Caught,
	Combo,
	ComboStar,
	Killed,
	InstructionDone,
	SkillUsed,
	Visited,
	TraveledChapter,
	Trophy,
	BeatSophNaked,
	Days,
	FastestFishingBiteReaction,
	FishingPerfectChain,
	LongestJuggle,
	StrongestEnemyKilled,
	TotalApple,
	TotalCloverGiven,
	TotalCritic,
	TotalDefeat,
	TotalEnemyKilled,
	TotalFishCaught,
	TotalGameTime,
	TotalSuperCritic,
	TrainerParryChain,
	UsedOofRing,
	TutorialDone,
	TutoAbilityDodge,
	TutoAbilityRange,
	TutoCounter,
	TutoHire,
	TutoQuitTraining,
	TutoSuperCritic,
	TutoTargeting,
	TutoTrainingAgilityCounter,
	TutoTurn

}
