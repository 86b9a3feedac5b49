/*
 * Each frame adds unscaled delta time to the total game-time stat.
 */
using UnityEngine;


using TorsaRen;

public class TimeSpentCounter : SGBehaviour
{
    private void Update()
    {
        GameStats.Increase(GameStatsId.TotalGameTime, Time.unscaledDeltaTime);
    }
}
