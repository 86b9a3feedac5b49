/*
 * Holds the string ids that key the id-specific bindings in GlobalInstaller.
 */
using UnityEngine;

public class InjectId {
	public const string HeroSkin = "SkinHero";
	public const string ClickIndicator = "ClickIndicator";
}
