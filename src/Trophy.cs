/*
 * Builds localization terms for trophies and unlocks trophies from game progress. The Submit
 * methods compare a count or kill record with each tier's threshold and call Unlock for every tier
 * reached. Unlock marks the trophy in GameStats under the Trophy stat name plus the id, and pops a
 * museum notification on the first unlock only. It also calls SteamAPI.UnlockAchievement for any
 * achievement with the same name.
 */
using System;


using TorsaRen;

public static class Trophy
{
	public const string LostChildBoy = "LostChildBoy";
	
	public const string LostChildGirl = "LostChildGirl";

	public static string GetDescTerm(TrophyId id)
	{
		// All lost-child trophies share one LostChildren term.
		return "Trophy/Description/" + (IsLostChild(id) ? "LostChildren" : id.Str());
	}

	public static string GetNameTerm(this TrophyId id)
	{
		return "Trophy/Name/" + (IsLostChild(id) ? "LostChildren" : id.Str());
	}

	public static bool IsLostChild(TrophyId id)
	{
		return id.Str().StartsWith("LostChild");
	}

	public static bool IsUnlocked(TrophyId id)
	{
		// A trophy counts as unlocked when its stat is non-zero.
		return GameStats.Get(GameStatsId.Trophy.Str() + id) != 0f;
	}
	
	public static void SubmitBoss()
	{
		if (GameStatsHelper.HasKilled(NpcId.GoblinBoss))
		{
			Unlock(TrophyId.Boss1);
		}
		if (GameStatsHelper.HasKilled(NpcId.Pupsy))
		{
			Unlock(TrophyId.Boss2);
		}
		if (GameStatsHelper.HasKilled(NpcId.OrcBoss))
		{
			Unlock(TrophyId.Boss3);
		}
		if (GameStatsHelper.HasKilled(NpcId.SoulPirateBoss))
		{
			Unlock(TrophyId.Boss4);
		}
		if (GameStatsHelper.HasKilled(NpcId.SoulElyne))
		{
			Unlock(TrophyId.Boss5);
		}
		if (GameStatsHelper.HasKilled(NpcId.Soph))
		{
			Unlock(TrophyId.Boss6);
		}
	}
	
	/// <summary>
	/// Tiers are tested separately, so 25 coins unlocks Coin2 and Coin1 but not Coin3.
	/// </summary>
	public static void SubmitCoin(int nb)
	{
		if (nb >= 30)
		{
			Unlock(TrophyId.Coin3);
		}
		if (nb >= 20)
		{
			Unlock(TrophyId.Coin2);
		}
		if (nb >= 10)
		{
			Unlock(TrophyId.Coin1);
		}
	}
	
	public static void SubmitFish()
	{
		var caught = 0;
		foreach (var id in SGUtils.EnumToArray<Fishing.CatchId>())
		{
			if (GameStats.Get(id.Str() + GameStatsId.Caught) > 0)
			{
				caught += 1;
			}
		}
		if (caught >= Fishing.FishingData.NbTotalFish)
		{
			Unlock(TrophyId.Fish3);
		}
		if (caught >= 8)
		{
			Unlock(TrophyId.Fish2);
		}
		if (caught >= 3)
		{
			Unlock(TrophyId.Fish1);
		}
	}
	
	public static void SubmitFriend(int nbFriend)
	{
		if (nbFriend >= 3)
		{
			Unlock(TrophyId.Friend3);
		}
		if (nbFriend >= 2)
		{
			Unlock(TrophyId.Friend2);
		}
		if (nbFriend >= 1)
		{
			Unlock(TrophyId.Friend1);
		}
	}
	
	public static void SubmitPet(int nbOwned)
	{
		if (nbOwned >= Pet.PetData.NbTotalPet)
		{
			Unlock(TrophyId.Pet3);
		}
		if (nbOwned >= 8)
		{
			Unlock(TrophyId.Pet2);
		}
		if (nbOwned >= 3)
		{
			Unlock(TrophyId.Pet1);
		}
	}
	
	public static string ToChildGender(this TrophyId id)
	{
		if (IsLostChild(id))
		{
			// Drops the 9-character LostChild prefix and parses the rest: for LostChild4, 4 is
			// even, which gives LostChildBoy. int.Parse throws on a non-numeric suffix.
			return Maths.IsEven(int.Parse(id.Str().Substring(9, id.Str().Length-9))) ? LostChildBoy : LostChildGirl;
		}
		return id.Str();
	}

	public static void Unlock(TrophyId id)
	{
		var key = GameStatsId.Trophy.Str() +  id;

		if (GameStats.Get(key) == 0)
		{
			GameStats.Set(key, 1);
			MuseumNotif.Instance.Pop(id);
		}
		// Runs on every call, including repeat unlocks.
		foreach (var achievementId in SGUtils.EnumToArray<AchievementId>())
		{
			if (achievementId.Str() == id.Str())
			{
				SteamAPI.UnlockAchievement(achievementId);
			}
		}
	}
}
