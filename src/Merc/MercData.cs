/*
 * Fixed numbers for merc contracts, relationship levels and rest, read by MercState and
 * MercHelper.
 */
using UnityEngine;

namespace Merc
{
	public class MercData
	{
		public const int LevelAdvantage = 2;
		public const int RelationLevelMax = 5;
		public const int TotalContractMaxVirtual = 20;
		public const int TotalMercHireDialog = 8;
		public const int RestDuration = 7;
		public const int ContractDuration = 2;
	}
}
