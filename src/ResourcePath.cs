/*
 * Holds Resources path prefixes and builds Spine skeleton data paths, for characters and NPCs,
 * from a name.
 */
using TorsaRen;

public static class ResourcePath {
	
	//Combat
	public const string CombatActions = "Combat/Actions/";
	
	//Training
	public const string Training = "Training/";
	public const string TrainingElements = Training + "Elements/";
	
	public const string SpritesBooks = "Sprites/Books/";
	public const string SpritesPurse = "Sprites/Purse/";
	public const string SpritesResources = "Sprites/Resources/";
	public const string SpriteStats = "Sprites/StatsIcons/";
	public const string SpriteCards = "Sprites/Cards/";
	
	public const string Bow = "Animation/Bow/Bow_SkeletonData";
	
	public const string Fish = "Animation/Fish/";

	public const string Items = "Animation/Character/Soul/Skin/Items/";
	public const string Character = "Animation/Character/";
	
	public const string SoulAnim = "Animation/Character/Soul/Soul_SkeletonData";
	public const string SoulSkin = "Animation/Character/Soul/Skin/";
	
	/// <summary>
	/// Resolves to "Animation/Character/Soul/Skin/Sets/".
	/// </summary>
	public const string Sets = SoulSkin + "Sets/";
	
	
	public static string GetSkeleton(NpcId id) {
		
		string name = id.str();
		
		// Skinnable NPCs and soul NPCs use the skeleton named by GetRadical instead of their own
		// id. Other NPCs use their id string.
		if (NpcSkinData.IsSkinnable(id) || NpcHelper.IsSoul(id))
			name = NpcHelper.GetRadical(id);
		
		return GetSkeleton(name);
	}
	
	public static string GetSkeleton(string id) {
		// For "Soul" this gives "Animation/Character/Soul/Soul_SkeletonData", matching SoulAnim.
		return Character + id + "/" + id + "_SkeletonData";
	}
}
