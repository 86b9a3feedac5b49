using System;
using TorsaRen;

/// <summary>
/// The in-game day counter, kept in the Days game stat. Days pass by fractions (a combat won is
/// one day, a filled training bar a tenth); OnIncrease gives the days added, which merc rest and
/// museum income count down or accrue.
/// </summary>
public class Days {
	public event Action<float> OnIncrease;

	public void Increase(float nbDays) {
		GameStats.Increase(GameStatsId.Days, nbDays);
		OnIncrease?.Invoke(nbDays);
	}
}
