/*
 * Holds one combat wave's enemies as serialized names. The first read of Enemies parses them into
 * NpcId values and caches the array, and assigning Enemies replaces that cache. ToString lists
 * each enemy followed by ", ".
 */
using UnityEngine;
using TorsaRen;

namespace Map {
  [System.Serializable]
  public struct CombatWave {
    public string[] EnemiesString;
    NpcId[] enemies;
    public NpcId[] Enemies {
      get {
        if (enemies == null) {
          enemies = new NpcId[EnemiesString.Length];
          for (int i = 0; i < enemies.Length; i++) {
            enemies[i] = EnemiesString[i].ToEnum<NpcId>();
          }
        }
        return enemies;
      }
      set {
        enemies = value;  
      }
    }

    public override string ToString () {
      string r = string.Empty;
      foreach (NpcId id in Enemies) {
        r += id + ", ";
      }
      return r;
    }
  }
}
