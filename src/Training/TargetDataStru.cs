/*
 * Immutable per-target settings: lifetime, initial spawn delay, collision mode, hit and pop sound
 * ids, and depth and scale limits.
 */
using TorsaRen;


namespace Training
{
	public struct TargetDataStru
	{
		public readonly float Duration;
		public readonly float DelaySpawnInit;
		

		public readonly CollisionMode CollisionMode;

		public readonly Couple DepthLimits;
		public readonly Couple ScaleLimits;

		public readonly string SfxHit;
		public readonly string SfxPop;

		/// <summary>
		/// The depth and size limits are optional and fall back to default(Couple); sizeLimit is
		/// stored in ScaleLimits.
		/// </summary>
		public TargetDataStru(float duration, float delaySpawnInit, CollisionMode collisionMode, string sfxHit, string sfxPop , Couple depthLimit = default(Couple), Couple sizeLimit = default(Couple))

		{
			Duration = duration;
			DelaySpawnInit = delaySpawnInit;
			DepthLimits = depthLimit;
			ScaleLimits = sizeLimit;
			SfxHit = sfxHit;
			SfxPop = sfxPop;
			CollisionMode = collisionMode;
		}
	}
}
