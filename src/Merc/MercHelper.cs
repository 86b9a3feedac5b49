/*
 * Maps finished contracts to a relationship level and starts the end-of-contract dialog.
 */
namespace Merc
{
	public static class MercHelper
	{
		public static int RelationLevel(int nbContractDone)
		{
			// With ContractDuration 2: 0-1 contracts give level 1, 2-3 level 2, 4-6 level 3, 7-8
			// level 4, 9 or more level 5.
			if (nbContractDone < MercData.ContractDuration)
			{
				return 1;
			}
			else if(nbContractDone < 2 * MercData.ContractDuration)
			{
				return 2;
			}
			else if (nbContractDone < 7)
			{
				return 3;
			}
			else if (nbContractDone < 9)
			{
				return 4;
			}

			return 5;
		}

		public static void CheckMercEnd(MercState mercState, Dialog dialog)
		{
			NpcId mercEnding = mercState.CheckContractEnding();
			if (mercEnding != NpcId.None)
			{
				int totalContract = mercState.Get(mercEnding).NbContractDone;
				if (totalContract <= MercData.TotalMercHireDialog)
				{
					dialog.Begin(mercEnding.Str(), DialogId.HireEnd(totalContract), 0.5f, null, 0.5f, true, true, null);
				}
			}
		}
	}

}
