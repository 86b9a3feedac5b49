/*
 * Holds hero progression constants, namely the level cap and the base and maximum experience
 * needed for heroes and pets, and exposes two curves read-only.
 */
using UnityEngine;
using TorsaRen;

namespace Hero
{
	public class HeroSettings : SGBehaviour
	{
#region const
		public const int LevelMax = 300;
		public const int XpNeededMax = 10 * 100000;
		public const int XpNeededBase = 100;
		
		public const int XpPetNeededMax = 10 * 10000;
		public const int XpPetNeededBase = 10;
#endregion 

		/// <summary>
		/// Assigned in the Unity inspector; the properties below only return them.
		/// </summary>
		[SerializeField] private AnimationCurve statsEvolution;
		[SerializeField] private AnimationCurve magicCoefStatsEvolutionCurve;

		public AnimationCurve StatsEvolutionCurve
		{
			get
			{ return statsEvolution; }

		}

		public AnimationCurve MagicCoefStatsEvolutionCurve
		{
			get
			{ return magicCoefStatsEvolutionCurve; }

		}
		
	}
	
}
