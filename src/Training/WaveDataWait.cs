/*
 * Describes a wave that carries only a rank requirement and a spawn callback, with no projectiles,
 * timing or sounds.
 */
using System;
using TorsaRen;
using UnityEngine;

namespace Training
{
  public class WaveDataWait : IWaveData
  {
    public WaveDataWait(int rankRequired, Action spawnMethod)
    {
      RankRequired = rankRequired;
      SpawnMethod = spawnMethod;
    }

    public int RankRequired { get; private set; }
    public Action SpawnMethod { get; private set; }
  }
}
