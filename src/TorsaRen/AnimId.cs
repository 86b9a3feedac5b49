using System.Collections.Generic;
using System.Linq;
using Hero;

namespace TorsaRen
{
	/// <summary>
	/// Groups of animation names for cut restrictions and mixes. Names a skeleton lacks are
	/// skipped by SGAnimation, so a group may list variants some skeletons do not have.
	/// </summary>
	public static class AnimId
	{
		public static readonly string[] AllDodge = With("dodge", "", "Front", "Down", "Up", "Back");
		public static readonly string[] AllAtkAgility = With("attackAgility", "Front", "Down", "Up");
		public static readonly string[] AllLoadAgility = With("attackLoad", "Front", "Down", "Up");
		public static readonly string[] AllTrainAtkMelee = With("trainAttackMelee", "1", "2", "3", "4");
		public static readonly string[] AllTrainAtkCast = { "trainCastDown", "trainCastUp", "trainCastIdle" };
		public static readonly string[] AllAtkCast = With("attackCast", "", "Up", "Down");
		public static readonly string[] AllAtkOmni = With("attackOmnisoul", "Melee", "Bow", "Magic");
		public static readonly string[] AllFishingThrow = With("fishingThrow", "", "1", "2", "3");

		/// <summary>The chain of Omnisoul attacks per evolution; each "chainOmni" event plays the next.</summary>
		public static readonly Dictionary<SkillEvolution, string[]> OmnisoulAnimOrder = new Dictionary<SkillEvolution, string[]>
		{
			{ SkillEvolution.Normal, With("attackOmnisoul", "Melee", "Bow", "Magic") },
			{ SkillEvolution.Super, With("attackOmnisoul", "Melee", "Melee", "Bow", "Magic") },
			{ SkillEvolution.Mega, With("attackOmnisoul", "Melee", "Bow", "Melee", "Bow", "Magic") },
		};

		/// <summary>Multiplier of the bow and magic hits of the Omnisoul chain per evolution.</summary>
		public static readonly Dictionary<SkillEvolution, float> OmnisoulDmgMod = new Dictionary<SkillEvolution, float>
		{
			{ SkillEvolution.Normal, 1f }, { SkillEvolution.Super, 1.5f }, { SkillEvolution.Mega, 2f },
		};

		/// <summary>id alone, then id followed by each melee weapon part: idleFight, idleFightSword, ...</summary>
		public static string[] WithAllMelee(string id) => With(id, new[] { "" }.Concat(SetPart.MeleeParts).ToArray());

		/// <summary>id alone and for each combat phase: getHit, getHitPhase1, getHitPhase2.</summary>
		public static string[] WithAllPhase(string id) => With(id, "", "Phase1", "Phase2");

		private static string[] With(string id, params string[] suffixes) => suffixes.Select(s => id + s).ToArray();
	}

	public static class AnimHelper
	{
		/// <summary>id + suffix when the skeleton has that animation, else id.</summary>
		public static string TrySuffix(this SGAnimation anim, string id, string suffix) => anim.TryId(id + suffix, id);
	}

	public static class SpineSlots
	{
		/// <summary>Tint of the drop-shadow slots; only its alpha is applied.</summary>
		public static readonly UnityEngine.Color ShadowColor = new UnityEngine.Color(0f, 0f, 0f, 0.35f);
	}
}
