using UnityEngine;

/// <summary>
/// The debug cheat panel prefab, created by the global installer and kept alive by MainBase.
/// </summary>
public class DebugCheat : MonoBehaviour {
}
