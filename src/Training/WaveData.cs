/*
 * Describes one projectile wave. The constructor resolves projectile ids to their data and sets
 * zero ranges, and the Set methods each assign a group of settings and return this, so calls can
 * be chained. getRandProj picks one of the resolved projectiles at random.
 */
using System;
using TorsaRen;
using UnityEngine;

namespace Training
{
  public class WaveData : IWaveData
  {
    public WaveData(int rankRequired, Action spawnMethod, params ProjId[] projIds)
    {
      RankRequired = rankRequired;
      // Projectile ids are resolved once, here, in the order given; calling with no ids yields an
      // empty array.
      Projs = new ProjDataStru[projIds.Length];
      for (int i = 0; i < projIds.Length; i++)
      {
        Projs[i] = ProjectileData.Get(projIds[i]);
      }
      SpawnMethod = spawnMethod;
      // These ranges default to (0, 0); delays, intervals and sounds keep their default zero,
      // false or null until set, so IntervalCoef stays 0 unless SetInterval is called.
      Length = new Rand(0, 0);
      Loop = new Rand(0, 0);
      Angle = new Rand(0, 0);
    }

    public int RankRequired { get; private set; }
    public bool AngleInitRand { get; private set; }
    public int AngleDirection { get; private set; }

    public float DelayEnd { get; private set; }
    public float DelayStart { get; private set; }
    public float DelayOnLoop { get; private set; }

    public float IntervalCoef { get; private set; }
    public float IntervalMin { get; private set; }
    public float IntervalMax { get; private set; }
    public float IntervalRandRatio { get; private set; }

    public ProjDataStru[] Projs { get; private set; }
    public Action SpawnMethod { get; private set; }

    public string SfxNewWaveCreated { get; private set; }
    public string SfxWaveCreated { get; private set; }
    public string SfxSpawn { get; private set; }

    public Rand Length { get; private set; }
    public Rand Loop { get; private set; }
    public Rand Angle { get; private set; }

    public ProjDataStru getRandProj()
    {
      if (Projs == null || Projs.Length == 0)
      {
        return null;
      }

      // The integer overload of Random.Range excludes its max, so with 3 projectiles the index is
      // 0, 1 or 2.
      return Projs[UnityEngine.Random.Range(0, Projs.Length)];
    }

    public WaveData SetAngle(bool angleInitRand, int angleDirection, Rand angle)
    {
      AngleInitRand = angleInitRand;
      AngleDirection = angleDirection;
      Angle = angle;
      return this;
    }

    public WaveData SetDelay(float delayOnLoop = 0, float delayStart = 0, float delayEnd = 0)
    {
      DelayOnLoop = delayOnLoop;
      DelayStart = delayStart;
      DelayEnd = delayEnd;
      return this;
    }

    /// <summary>
    /// Calling this with no arguments sets the coefficient to 1, min and max to -1, and the ratio
    /// to 0, unlike the constructor's zero coefficient.
    /// </summary>
    public WaveData SetInterval(float intervalCoef = 1f, float min = -1, float max = -1, float randomRatio = 0f)
    {
      IntervalCoef = intervalCoef;
      IntervalRandRatio = randomRatio;
      IntervalMin = min;
      IntervalMax = max;
      return this;
    }

    public WaveData SetLength(Rand length)
    {
      Length = length;
      return this;
    }

    public WaveData SetLoop(Rand loop)
    {
      Loop = loop;
      return this;
    }

    /// <summary>
    /// The argument order differs from the property order: the second argument is the spawn sound,
    /// the third the wave-created sound.
    /// </summary>
    public WaveData SetSound(string sfxNewWaveCreated = null, string sfxSpawn = null, string sfxWaveCreated = null)
    {
      SfxNewWaveCreated = sfxNewWaveCreated;
      SfxWaveCreated = sfxWaveCreated;
      SfxSpawn = sfxSpawn;
      return this;
    }
  }
}
