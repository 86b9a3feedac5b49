/*
 * Exposes Inspector-tuned combo and progress values read-only to training code.
 * getSpecificProgressCoef multiplies a per-stat progress multiplier by the global coefficient.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

public class TrainingSettings : SGBehaviour
{
  [Header("Combo"), SerializeField, Tooltip("The increase of combo")]
  int comboIncBase = 1;
  [SerializeField, Tooltip("The increase of combo upon Star")]
  int comboIncStar = 1;
  [SerializeField, Tooltip("Beyond this value combo's influence stop increasing")]
  int comboLimit = 100;

  [Header("Progress"), SerializeField, Tooltip("The combo influence over progress bar increase")]
  float comboProgressCoef = 0.1f;
  [SerializeField, Tooltip("Flat progress bar increase")]
  float progressIncBase = 5f;
  [SerializeField, Tooltip("Flat progress bar increase upon Star")]
  float progressIncStar = 10f;

  /// <summary>
  /// These five per-stat multipliers are read only through getSpecificProgressCoef, each scaled by
  /// progressGlobalCoef.
  /// </summary>
  [SerializeField]
  float progressMelee = 1f, progressRange = 1f, progressDefense = 1f, progressAgility = 1f, progressMagic = 1f;

  [Header("Progress Coef"), SerializeField, Tooltip("Affect all training progress speed")]
  float progressGlobalCoef = 1f;


  public const bool DebugAllRank = false;

  public int ComboIncBase { get { return comboIncBase; } }
  public int ComboIncStar { get { return comboIncStar; } }
  public int ComboLimit { get { return comboLimit; } }
  public float ComboProgressCoef { get { return comboProgressCoef; } }
  public float ProgressIncBase { get { return progressIncBase; } }
  public float ProgressIncStar { get { return progressIncStar; } }

  public float getSpecificProgressCoef(Hero.MainStats type)
  {
    // For example, progressAgility 1.5 with global coefficient 2 returns 3.
    switch (type)
    {
      case Hero.MainStats.Melee: return progressMelee * progressGlobalCoef;
      case Hero.MainStats.Range: return progressRange * progressGlobalCoef;
      case Hero.MainStats.Defense: return progressDefense * progressGlobalCoef;
      case Hero.MainStats.Agility: return progressAgility * progressGlobalCoef;
      case Hero.MainStats.Magic: return progressMagic * progressGlobalCoef;
    }
    // MainStats.None, or any value without a case, falls through to 0.
    return 0f;
  }
}
