/*
 * Configures a hero SGAnimation. SetAnimCut registers restrictions on when named animations and
 * groups may be cut, and SetAnimMix registers blend durations between animations and groups. Base
 * names passed through each are turned into arrays by AnimId.WithAllMelee, so one call covers
 * every name that helper builds from the base. Within SetAnimMix, broad all-to calls for an
 * animation come first and narrower pair calls for the same animations follow.
 */
using TorsaRen;
using UnityEngine;

namespace Hero
{
	public static class HeroHelper
	{
		/// <summary>
		/// Pairs each animation with a float. The block and dodge groups get one value for the
		/// whole array through AddMultipleCutRestriction, while the hit reactions all share 1.
		/// </summary>
		public static void SetAnimCut(SGAnimation anim)
		{
			// against multiclick
			anim.AddMultipleCutRestriction(0.7f, each("block"));
			anim.AddCutRestriction ("blockDeflect", 1f);
			anim.AddMultipleCutRestriction(0.65f, AnimId.AllDodge);
			
			// unremovable animations
			anim.AddCutRestriction("getBlock", 1f);
			anim.AddCutRestriction("getHit", 1f);
			anim.AddCutRestriction("attackSelf", 1f);
			anim.AddCutRestriction("getHitWeak", 1f);

			// cast
			anim.AddCutRestriction("trainCastDown", 0.5f);
			anim.AddCutRestriction("trainCastDown", 0.5f);
			
			anim.AddMultipleCutRestriction(0.2f, AnimId.AllTrainAtkMelee);
		}
		
		/// <summary>
		/// Sets blend durations, from broad AllTo and AllToMany calls down to OneToMany, ManyToMany
		/// and SetMix for specific pairs. Several calls pass a second float after the names, such
		/// as 0.1f for every dodge target.
		/// </summary>
		public static void SetAnimMix(SGAnimation anim)
		{
			// generic to non generic animations
			anim.SetMixAllToMany(0.09f, each("idleFight"));
			anim.SetMixAllToMany(0f, each("block"));
			anim.SetMixAllTo(0f, "blockDeflect", 0f);
			anim.SetMixAllToMany(0.07f, each("blockIdle"));
			anim.SetMixManyToMany(0f, each("blockIdle"), AnimId.AllDodge, 0.1f);
			anim.SetMixManyToMany(0f, each("idleFight"), AnimId.AllDodge, 0.1f);
			anim.SetMixOneToMany(0f, "idle", AnimId.AllTrainAtkMelee);
			anim.SetMixOneToMany(0.5f, "idle", each("idleFight"), 0.5f);
			anim.SetMixAllTo (0.02f, "getBlock");
			anim.SetMixAllTo (0.03f, "getHit");
			anim.SetMixAllTo (0.03f, "getHitWeak");
			// These zero-time mixes from the hit reactions into block360 come after the getHit and
			// getHitWeak all-to settings above.
			anim.SetMix(0, "getHit", "block360", 0f);
			anim.SetMix(0, "getHitWeak", "block360", 0f);
			
			// unique mix
			anim.SetMixGroup(0.05f, AnimId.AllTrainAtkMelee);
			anim.SetMixManyToMany(0, each("idleFight"), AnimId.AllTrainAtkMelee);
			anim.SetMixOneToMany(0, "getHit", AnimId.AllTrainAtkMelee);
			anim.SetMixOneToMany(0, "getHitWeak", AnimId.AllTrainAtkMelee);
			
			// dodge stuff
			anim.SetMixGroup(0.08f, AnimId.AllDodge);
			anim.SetMixOneToMany(0.05f, "getHit", AnimId.AllDodge, 0.1f);
			anim.SetMixOneToMany(0.05f, "getHitWeak", AnimId.AllDodge, 0.1f);
			
			// cast stuff 
			anim.SetMixAllToMany(0f, AnimId.AllTrainAtkCast);
			anim.SetMixGroup(0.35f, "trainCastDown", "trainCastUp", "trainCastIdle");
			anim.SetMixAllToMany(0, AnimId.AllAtkCast);
			
			// attack stuff
			anim.SetMixAllToMany(0f, each("attackMelee"));
			anim.SetMixAllToMany(0f, each("attackMeleeAlt"));
			anim.SetMixAllToMany(0f, each("attackMeleeCritic"));
			anim.SetMixAllToMany(0f, AnimId.AllAtkOmni);
			anim.SetMixOneToMany(0.05f, "attackThrowShowcase", each("idleFight"), 0.05f);
			anim.SetMix(0.05f, "attackThrowShowcase", "attackBow", 0.05f);
			
			anim.SetMixManyToMany(0.1f, each("block"), each("attackMeleeAlt"));
			anim.SetMixManyToMany(0.1f, each("blockIdle"), each("attackMeleeAlt"));
			
			anim.SetMix(0.15f, "walk", "fishingIdleOff");
			anim.SetMix(0f, "fishingIdleOff", "fishingLoad");
			anim.SetMixOneToMany(0f, "fishingIdleOn", AnimId.AllFishingThrow, 0f);
			
			// fishing
			anim.SetMix(0.2f, "fishingReel", "fishingIdleOn", 0.2f);
			anim.SetMix(0.25f, "fishingStruggle", "fishingReelStruggle", 0.25f);
			
			// misc
			
			anim.SetMixAllTo (0.05f, "playFlute");
		}
		
		/// <summary>
		/// Turns one base animation name into the array AnimId.WithAllMelee returns, so
		/// each("block") stands for every name it builds from block.
		/// </summary>
		private static string[] each(string i) { return AnimId.WithAllMelee(i); }
	}
}
