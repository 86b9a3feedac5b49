/*
 * Holds a fixed lookup table of per-target-type tuning, plus shared constants for fades, warnings,
 * pulses, perspective and center radii. Get indexes the table by TargetBase.Type.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using TorsaRen;
using UnityEngine;

namespace Training
{
  public static class TargetData
  {
    public static TargetDataStru Get(TargetBase.Type id)
    {
      // A type with no entry in the table throws KeyNotFoundException.
      return data[id];
    }

    #region TargetData
    public const float ForcedFadeDuration = 0.25f;
    public const float MissFadeDuration = 1.5f;
    public const float WarningDuration = 2.5f;
    public const float Perspective = 5.3f;
    public const float PulseDuration = 0.65f;
    public const float StillTargetCenterRadius = 0.57f;
    public const float MovingTargetCenterRadius = 0.75f;

    public static readonly Couple PulseIntensity = new Couple(0.5f, 1f);
    public static readonly Color WarningColor = new Color(1.0f, 0f, 0, 1f);
    public static readonly Color MissColor = new Color(1f, 0.15f, 0.15f, 0.6f);

    /// <summary>
    /// Static field initializers run in declaration order, so these shared Couples must stay above
    /// data; if data came first it would read them before they are assigned.
    /// </summary>
    private static Couple NoDepth = new Couple(0,0);
    private static Couple DepthLimit = new Couple(0, 25);
    private static Couple ScaleLimit = new Couple(0.3f, 1f);
    private static Couple FullScale = new Couple(1f, 1f);
    #endregion

    /// <summary>
    /// Rows that share DepthLimit also share ScaleLimit, except Dummy, which has its own (0.2, 1)
    /// scale range. Only Dummy passes a non-empty fourth argument, and only Coin uses
    /// CollisionMode.Bounce together with a fixed (10, 10) range. Every NoDepth row passes 0 and 1
    /// as its first two arguments and FullScale as its last.
    /// </summary>
    static readonly Dictionary<TargetBase.Type, TargetDataStru> data = new Dictionary<TargetBase.Type, TargetDataStru>()
    {
      {TargetBase.Type.Ground, new TargetDataStru(2, 0.9f, CollisionMode.Stick, string.Empty, "PopTarget", DepthLimit, ScaleLimit)},
      {TargetBase.Type.Extent, new TargetDataStru(3, 1.0f, CollisionMode.Stick, string.Empty, "PopTarget", DepthLimit, ScaleLimit)},
      {TargetBase.Type.Roll, new TargetDataStru(3, 0.9f, CollisionMode.Stick, string.Empty, "PopTarget", DepthLimit, ScaleLimit)},
      {TargetBase.Type.Oscilate, new TargetDataStru(3, 1.3f, CollisionMode.Stick, string.Empty, "PopTarget", DepthLimit, ScaleLimit)},
      {TargetBase.Type.Rotate, new TargetDataStru(4, 1.8f, CollisionMode.Stick, string.Empty, "PopTarget", DepthLimit, ScaleLimit)},
      {TargetBase.Type.RotateOscilate, new TargetDataStru(4, 1.8f, CollisionMode.Stick, string.Empty, "PopTarget", DepthLimit, ScaleLimit)},
      {TargetBase.Type.Dummy, new TargetDataStru(4, 0, CollisionMode.Stick, "HitDummy", "PopDummy", DepthLimit, new Couple(0.2f, 1f))},
      {TargetBase.Type.Coin, new TargetDataStru(0, 0, CollisionMode.Bounce, string.Empty, "PopCoin", new Couple(10f, 10f), new Couple(1f, 1f))},
      {TargetBase.Type.Gravity, new TargetDataStru(0, 1, CollisionMode.Stick, string.Empty, "PopTarget", NoDepth, FullScale)},
      {TargetBase.Type.Still, new TargetDataStru(0, 1, CollisionMode.Stick, string.Empty, "PopTarget", NoDepth, FullScale)},
      {TargetBase.Type.Fill, new TargetDataStru(0, 1, CollisionMode.Stick, string.Empty, "PopTarget", NoDepth, FullScale)},
      {TargetBase.Type.Star, new TargetDataStru(0, 1, CollisionMode.Stick, string.Empty, "PopStar", NoDepth, FullScale)},
      {TargetBase.Type.Ring, new TargetDataStru(0, 1, CollisionMode.Stick, string.Empty, "PopTarget", NoDepth, FullScale)},
      {TargetBase.Type.Chaser, new TargetDataStru(0, 1, CollisionMode.Stick, string.Empty, "PopTarget", NoDepth, FullScale)}
    };
  }
}
