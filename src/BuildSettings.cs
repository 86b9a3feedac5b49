using UnityEngine;

/// <summary>
/// What this build is: its save version and the PC store it is made for. A build sets these on
/// the BuildSettings prefab; here the start sets the platform (Standalone unless it names another).
/// </summary>
public class BuildSettings : MonoBehaviour {
	/// <summary>
	/// Written into every save.
	/// </summary>
	public static float Version { get; } = 1f;
	/// <summary>
	/// Saves of an older version are wiped on the title screen.
	/// </summary>
	public static float OldestCompatibleVersion { get; } = 1f;
	public static PlatformPC PlatformPC { get; set; } = PlatformPC.Standalone;
}
