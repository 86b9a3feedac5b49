/*
 * Names MasterAudio sound groups and wraps the calls that play, loop, fade and stop them. The
 * static Play, PlayLoop and StopLoop helpers take group names either from the nested constant
 * classes or from strings built on the fly, as PlayItem, PlayEquip and PlayLoot do from loot and
 * equipment data. The status and property tables in Combat start empty and only hold names after
 * Initialize has run. Group names must exist in the MasterAudio setup; Play only logs when one
 * does not.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TorsaRen;
using Zenject;

using Loot = resources.Loot;


/// <summary>
/// Zenject calls Initialize, which fills the status and property name tables (again for each project
/// context in one session: a test's, the start's).
/// </summary>
public class Sfx : IInitializable {
	/// <summary>
	/// Empty group name; Play skips its missing-group log for it, and the weapon critic table uses
	/// the same empty string for weapons with no extra sound.
	/// </summary>
	public const string None = "";

	/// <summary>
	/// Indexer assignment overwrites existing keys, so running Initialize again refills the tables
	/// without a duplicate-key exception.
	/// </summary>
	public void Initialize() {
		foreach(var id in SGUtils.EnumToArray<StatusId>()) {
			// Each status id yields Status plus the id, and that same name with Load or Start
			// appended; each property id yields Property plus the id.
			Combat.Status[id] = "Status" + id;
			Combat.StatusLoad[id] = "Status" + id + "Load";
			Combat.StatusStart[id] = "Status" + id + "Start";
		}

		foreach(var id in SGUtils.EnumToArray<PropId>()) {
			Combat.Property[id] = "Property" + id;
		}
	}

	/// <summary>
	/// andStop is forwarded so the group can be stopped when the fade completes.
	/// </summary>
	public static void Fade(string id, float to, float duration, bool andStop = false) {
		MasterAudio.FadeSoundGroupToVolume(id, to, duration, null, andStop);
	}
	
	public static PlaySoundResult Play(
		string id, float volumePercent = 1, float? pitch = null, float delay = 0, string variationId = null) 
	{
		// A missing group is only logged: PlaySound is still called, and its PlaySoundResult is
		// returned to the caller.
		if(id != string.Empty && ! MasterAudio.SoundGroupExists(id)) {
			UnityEngine.Debug.Log(id + " sound group doesn't exists");
		}

		return MasterAudio.PlaySound(id, volumePercent, pitch, delay, variationId);
	}

	/// <summary>
	/// Starting only when the group is silent means repeated calls while it plays do not stack
	/// instances; the group is zeroed right after starting so the fade rises from silence to full
	/// volume.
	/// </summary>
	public static void PlayLoop(string id, float fadeInDuration = 0.3f) {
		if(! MasterAudio.IsSoundGroupPlaying(id)) {
			MasterAudio.PlaySound(id);
			MasterAudio.SetGroupVolume(id, 0);
			MasterAudio.FadeSoundGroupToVolume(id, 1, fadeInDuration);
		}
	}
	
	public static void Stop(string id) {
		MasterAudio.StopAllOfSound(id);
	}

	/// <summary>
	/// Fades to zero and passes the stop flag, so the loop ends after the fade; the default
	/// duration of 0 ends it at once.
	/// </summary>
	public static void StopLoop(string id, float fadeOffDuration = 0) {
		if(MasterAudio.IsSoundGroupPlaying(id)) {
			MasterAudio.FadeSoundGroupToVolume(id, 0, fadeOffDuration, null, true);
		}
	}

	/// <summary>
	/// Rings reuse the equip sound for the Ring category, giving EquipRing; any item that is not a
	/// ring, potion or book falls to the consumable sound.
	/// </summary>
	public static void PlayItem(Hero.ItemId itemId) {
		if(Hero.ItemHelper.IsRing(itemId)) {
			Play("Equip"+ EquipmentCategory.Ring);
		} else if(Hero.ItemHelper.IsPotion(itemId)) {
			Play("ObtainPotion");
		} else if(Hero.ItemHelper.IsBook(itemId)) {
			Play("ObtainBook");
		} else {
			Play("ObtainConsumable");
		}
	}
	
	public static void PlayEquip(EquipmentIds ids) {
		EquipmentCategory category = Hero.EquipmentHelper.GetCategory(ids.Attachment);
		// Every category except Range plays Equip plus the category name; Range items use the Part
		// string instead, so the group becomes Equip followed by that part.
		string growl = category != EquipmentCategory.Range ? category.Str() : ids.Part;
		Play("Equip" + growl);
	}

	public static void PlayLoot(Loot loot) {
		// Loot types not listed fall through the switch and play nothing.
		switch(loot.Type) {
		case resources.LootType.Money:
			Play("ObtainMoney");
			break;
		case resources.LootType.Xp:
			Play("ObtainXp");
			break;
		case resources.LootType.Equipment:
			PlayEquip(loot.EquipId);
			break;
		case resources.LootType.Item:
			PlayItem(loot.ItemId);
			break;
		}
	}

	/// <summary>
	/// Combat sound group names; some fields alias another group, as SoulMissileInit and
	/// SoulMissileHit point at the fireball groups and SoulMissileShoot at SpellShoot.
	/// </summary>
	public static class Combat {
		public const string AbilityTrigger  = "AbilityTrigger";
		public const string ArrowBounce  = "ArrowBounce";
		public const string ArrowDraw  	= "ArrowDraw";
		public const string ArrowHit 	 = "ArrowHit";
		public const string ArrowHitCritic  = "ArrowHitCritic";
		public const string BowDraw 	  = "BowDraw";
		public const string BowShoot 	= "BowShoot";
		public const string BowShootCritic = "BowShootCritic";
		public const string Block1   	  = "Block1";
		public const string Block2   	  = "Block2";
		public const string BlockIn 	  = "BlockIn";
		public const string BlockOut 	  = "BlockOut";
		public const string Counter   	  = "Counter";
		public const string CrownFall   	  = "CrownFall";
		public const string CriticAlert   	  = "CriticAlert";
		public const string CriticLoad   = "CriticLoad";
		public const string CriticMiss   = "CriticMiss";
		public const string CriticValid   = "CriticValid";
		public const string Dodge   		  = "Dodge";
		public const string Flute  		  = "Flute";
		public const string FireballInit	  = "FireballInit";
		public const string FireballHit   = "FireballHit";
		public const string FireballHitSuper   = "FireballHitSuper";
		public const string FireballHitMega   = "FireballHitMega";
		public const string Melee   	  = "Melee";
		public const string MeleeFist   	  = "MeleeFist";
		public const string PotionOpen = "PotionOpen";
		public const string Potion1 	  = "Potion1";
		public const string Potion2 	  = "Potion2";
		public const string Potion3 	  = "Potion3";
		public const string SlamSmall  = "SlamSmall";
		public const string SlamBig    = "SlamBig";
		public const string SlamShatter   	  = "SlamShatter";
		public const string SoulMissileInit  = "FireballInit";
		public const string SoulMissileShoot    = "SpellShoot";
		public const string SoulMissileHit   = "FireballHit";
		public const string SpellHit   	  = "SpellHit";
		public const string SpellInit  	  = "SpellInit";
		public const string SpellShoot = "SpellShoot";
		public const string SpellShootSuper = "SpellShootSuper";
		public const string SpellShootMega = "SpellShootMega";
		public const string Spin   		  = "Spin";
		public const string Skill 			  = "Skill";
		public const string SkillTrigger 		  = "SkillTrigger";
		public const string SwingLarge  = "SwingLarge";
		public const string SwingShort  = "SwingShort";
		public const string SwingTiny    = "SwingTiny";
		public const string TargetSwitch  = "TargetSwitch";
		public const string ThrowingHit 	  = "ThrowingHit";
		public const string ThunderInit	  = "ThunderInit";
		public const string ThunderHit   = "ThunderHit";
		public const string ThunderHitSuper   = "ThunderHitSuper";
		public const string ThunderHitMega   = "ThunderHitMega";
		public const string WitchSpell     = "WitchSpell";

		/// <summary>
		/// Per-NPC start and death sounds; only BatBlack has entries, so lookups for other NPCs
		/// must check the key first.
		/// </summary>
		public static readonly Dictionary<NpcId, string> NpcInit = new Dictionary<NpcId, string>() 
		{
			{ NpcId.BatBlack, "BatScream"},
		};

		public static readonly Dictionary<NpcId, string> NpcDie = new Dictionary<NpcId, string>()  
		{
			{NpcId.BatBlack, "BatDie"},
		};

		/// <summary>
		/// Maps a weapon kind string to its swing group: daggers use the tiny swing, great weapons
		/// the large one, and the rest the short one.
		/// </summary>
		public static readonly Dictionary<string, string> WeaponInit = new Dictionary<string, string>() {
			{"Sword", SwingShort},
			{"Blunt", SwingShort},
			{"Spear", SwingShort},
			{"Daggers", SwingTiny},
			{"Great", SwingLarge},
			{"Staff", SwingShort},
		};

		/// <summary>
		/// Critic counterpart with the same keys; spears and daggers spin, the others map to an
		/// empty name.
		/// </summary>
		public static readonly Dictionary<string, string> WeaponInitCritic = new Dictionary<string, string>() {
			{"Sword", string.Empty},
			{"Blunt", string.Empty},
			{"Spear", Spin},
			{"Daggers", Spin},
			{"Great", string.Empty},
			{"Staff", string.Empty},
		};

		/// <summary>
		/// Empty until Initialize fills them; reading a status or property name earlier throws
		/// KeyNotFoundException through the indexer.
		/// </summary>
		public static Dictionary<PropId, string> Property = new Dictionary<PropId, string>() {};
		public static Dictionary<StatusId, string> Status = new Dictionary<StatusId, string>() ;
		public static Dictionary<StatusId, string> StatusStart = new Dictionary<StatusId, string>() ;
		public static Dictionary<StatusId, string> StatusLoad = new Dictionary<StatusId, string>() ;
	}

	/// <summary>
	/// Dialog group names, referenced by EmotionData for start and typing sounds; each value
	/// carries a Dialog prefix.
	/// </summary>
	public static class Dialog {
		public const string NpcStart		= "DialogNpcStart";
		public const string Shout				= "DialogShout";
		public const string TypeNeutral			= "DialogTypeNeutral";
		public const string TypeMute		= "DialogTypeMute";
		public const string TypeLoud			= "DialogTypeLoud";
		public const string TypeStrong		= "DialogTypeStrong";
		public const string TypeDeclaim		= "DialogTypeDeclaim";
	}

	/// <summary>
	/// Fishing group names; unlike Dialog and Impact, these values carry no prefix.
	/// </summary>
	public static class Fishing {
		public const string BiteFail			= "BiteFail";
		public const string BitePrompt		= "BitePrompt";
		public const string BiteReflex		= "BiteReflex";
		public const string BiteSuccess		= "BiteSuccess";
		public const string CatchForcing 	= "CatchForcing";
		public const string CatchOut			= "CatchOut";
		public const string CatchSuccess		= "CatchSuccess";
		public const string HookIn			= "HookIn";
		public const string HookOut			= "HookOut";
		public const string Load				= "Load";
		public const string Reel				= "Reel";
		public const string ReelCast			= "ReelCast";
		public const string ReelContinuous 	= "ReelContinuous";
		public const string RodCreak			= "RodCreak";
		public const string RodWhip			= "RodWhip";
		public const string RopeBreak		= "RopeBreak";
		public const string RopeWarning		= "RopeWarning";
	}

	/// <summary>
	/// Values carry an Impact prefix, except ShipWreck, whose value has none.
	/// </summary>
	public static class Impact {
		public const string Debris		 = "ImpactDebris";
		public const string Deep 	 = "ImpactDeep";
		public const string Forge = "ImpactForge";
		public const string Glass = "ImpactGlass";
		public const string Neat 	= "ImpactNeat";
		public const string Small	 = "ImpactSmall";
		public const string ShipWreck	 = "ShipWreck";
		public const string WoodChain   	= "ImpactWoodChain";
	}

	/// <summary>
	/// Jingle group names; each value equals its constant's name.
	/// </summary>
	public static class Jingle {
		public const string Fail				= "Fail";
		public const string LevelUp			= "LevelUp";
		public const string Notification		= "Notification";
		public const string MedalWon		= "MedalWon";
		public const string MissionComplete 	= "MissionComplete";
		public const string MuseumNotif		= "MuseumNotif";
		public const string MuseumTrophy		= "MuseumTrophy";
		public const string RankUp 			= "RankUp";
		public const string RankBarFull 		= "RankBarFull";
		public const string RankUpLoad 		= "RankUpLoad";
		public const string Rewards			= "Rewards";
		public const string Shell			= "Shell";
		public const string StatsUp				= "StatsUp";
		public const string UnlockMajor		= "UnlockMajor";
		public const string Upgrade			= "Upgrade";
		public const string UpgradeAbility	= "UpgradeAbility";
		public const string UpgradeLoad		= "UpgradeLoad";
		public const string UpgradeSkill		= "UpgradeSkill";
		public const string UpgradeValueUp		= "UpgradeValueUp";

	}

	/// <summary>
	/// The same Obtain strings appear as literals in PlayItem and PlayLoot, so a renamed group must
	/// change in both places.
	/// </summary>
	public static class Resources {
		public const string Buy				= "Buy";
		public const string ChestFall			= "ChestFall";
		public const string ChestOpen			= "ChestOpen";
		public const string Denied			= "Denied";
		public const string ObtainBook			= "ObtainBook";
		public const string ObtainConsumable	= "ObtainConsumable";
		public const string ObtainMoney		= "ObtainMoney";
		public const string ObtainPotion		= "ObtainPotion";
		public const string ObtainXp			= "ObtainXp";
		public const string XpCount			= "xpCount";
	}

	public static class Town {
		public const string Build		= "Build";
		public const string BookClose	= "BookClose";
		public const string BookOpen	= "BookOpen";
		public const string Gong		= "Gong";
		public const string MushyEat	= "MushyEat";
		public const string MushyHide	= "MushyHide";
		public const string MushyRise	= "MushyRise";
	}

	/// <summary>
	/// Training sound groups, distinct from Music.Training, which names a playlist clip.
	/// </summary>
	public static class Training {
		public const string Block = "Block";
		public const string HitApple = "HitApple";
		public const string HitCoin 	= "HitCoin";
		public const string HitDummy 	= "HitDummy";
		public const string HitMetal 	= "HitMetal";
		public const string HitSoul 	= "HitSoul";
		public const string HitTarget 	= "HitTarget";
		public const string PopCoin		= "PopCoin";
		public const string PopDummy	= "PopDummy";
		public const string PopStar		= "PopStar";
		public const string PopTarget	= "PopTarget";
		public const string ScoreOK		= "ScoreOK";
		public const string ScoreStar	= "ScoreStar";
		public const string ScoreMiss	= "ScoreMiss";
		public const string SoulceryBallRenew	= "SoulceryBallRenew";
		public const string Spinning	= "Spinning";
		public const string WavePupset	= "WavePupset";
		public const string WaveShuriken	= "WaveShuriken";
	}

	/// <summary>
	/// Interface group names; Equip here is the same prefix PlayEquip and PlayItem join to a
	/// category.
	/// </summary>
	public static class UI {
		public const string ButtonDown 	= "ButtonDown";
		public const string ButtonEnter 	= "ButtonEnter";
		public const string ButtonSmallDown 	= "ButtonSmallDown";
		public const string ButtonSmallUp 	= "ButtonSmallUp";
		public const string ButtonSpecial   	= "ButtonSpecial";
		public const string LostChildBoy    	= "LostChildBoy";
		public const string LostChildGirl	  	= "LostChildGirl";
		public const string Equip	  			= "Equip";
		public const string Swing		 		= "Swing";
		public const string StatsCount			= "StatsCount";
	}
}
