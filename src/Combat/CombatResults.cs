namespace Combat
{
	/// <summary>
	/// What a fighter's turn did: CountAsTurn advances the turn order and status counters;
	/// SkippedTurn means no action ran, so no end-of-action event will come.
	/// </summary>
	public class TurnInfo
	{
		public TurnInfo(bool countAsTurn, bool skippedTurn)
		{
			CountAsTurn = countAsTurn;
			SkippedTurn = skippedTurn;
		}

		public bool CountAsTurn { get; set; }
		public bool SkippedTurn { get; private set; }
	}

	/// <summary>
	/// Result of a dodge or block attempt; default means it failed.
	/// </summary>
	public struct EvadeResult
	{
		public bool success;
		public bool counter;

		public EvadeResult(bool success, bool counter)
		{
			this.success = success;
			this.counter = counter;
		}
	}

	/// <summary>
	/// How the main target of a hit evaded it.
	/// </summary>
	public struct HitResult
	{
		public bool dodged;
		public bool blocked;

		public HitResult(bool dodged, bool blocked)
		{
			this.dodged = dodged;
			this.blocked = blocked;
		}
	}
}
