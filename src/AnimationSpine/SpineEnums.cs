/*
 * Enumerates selectable character look options: accessories, beards, eyes, hair, mouths and
 * tattoos. Every enum except Eyes starts with None, which takes value 0 and is the default of an
 * unset field.
 */
namespace AnimationSpine {
	public enum Accesory {
		None,
		HeadBand,
		HeadRope,
		HeadChain,
		HeadPearl,
		Tiara,
		EyePatch,
		Glasses,
		Monocle,
	}
	public enum Beard {
		None,
		Goatee,
		Side,
		Full,
		Mustach,
		Chinese,
	}
	/// <summary>
	/// Eyes has no None member, so an unassigned Eyes value is Normal, which is 0.
	/// </summary>
	public enum Eyes {
		Normal,
		Sad,
		Small,
		Weary,
		Bad,
		Big,
		Blind,
		GirlSimple,
		GirlNormal,
		GirlBig,
		GirlSad,
	}
	public enum Hair {
		None,
		Messy,
		Tied,
		PonyBald1,
		PonyBald2,
		Punk1,
		Punk2,
		Punk3,
		Bowl,
		Dbz,
		Old,
		Half,
		LongPony1,
		LongPony2,
		Long,
		LongBraded,
		Long2,
		Emo,
		Fringe,
		Parting,
	}
	public enum Mouth {
		None,
		Happy,
		Grumpy,
		Full,
		Light,
	}
	public enum Tattoo {
		None,
		Scar ,
		ScarMulti,
		ScarClaw,
		ScarMetal,
		TattooStripes,
		TattooDots,
		TattooClown,
		TattooEgypt,
		TattooMask,
	}
}
