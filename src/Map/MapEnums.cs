/*
 * Identifies map environments, stage kinds as strings, and stage progress. StageState runs Locked,
 * Unlocked and Complete as 0, 1 and 2, so an unset field is Locked.
 */
namespace Map {
	public enum EnvironmentId {
		None,
		// open
		Plain,
		Hill,
		HillTop,
		Forest,
		ForestMagic,
		Swamp,
		Cave,
		Grotto,
		Beach,
		Cliff,
		Ship,
		MountainHigh,
		MountainLow,
		MountainTop,
		PlainMeteor,
		// inside
		Tower,
		Volcano,
	}
	public static class StageId {
		public const string Chapter = "Chapter";
		public const string Town = "Town";
		public const string Fishing = "Fishing";
		public const string Combat = "Combat";
		public const string CombatTest = "CombatTest";
	}
	public enum StageState {
		Locked,
		Unlocked,
		Complete
	}
}
