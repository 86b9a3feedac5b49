/// <summary>
/// Gathers shared enums for leaderboards, medals, NPCs, particles, platforms, projectiles,
/// properties, races, scenes, sets, attack sounds, shells, statuses and trophies, plus Spine bone
/// name constants. Except in ScenesId, members are numbered from 0 in declared order, so inserting
/// one shifts every later value. Enums without a leading None default to their first member.
/// </summary>
public enum LeaderboardFilter {
	Top,
	Player,
	Friends,
}
public enum MedalId {
	Combo,
	ComboStar,
	Mission,
	Star,
	NoMistake,
	Gold
}
/// <summary>
/// None is 0, so an unset NpcId reads as None. Names shared with NpcTownId, such as Trainer, belong
/// to a separate enum with unrelated values.
/// </summary>
public enum NpcId {
	None,
	BatBlack,
	CrabRed,
	FoxHill,
	FoxMountain,
	Gnobul,
	Golem,
	MoleBrown,
	MoleDark,
	MoleMama,
	MoskitoBlue,
	MoskitoRed,
	Mushroom,
	Stumpy,
	Turtle,
	GoblinBlunt,
	GoblinDaggers,
	GoblinSpear,
	GoblinStaff,
	GoblinSword,
	GoblinBoss,
	KoboldMiner,
	KoboldSpitter,
	KoboldBoomer,
	KoboldBoss,
	OrcBlunt,
	OrcGreat,
	OrcStaff,
	OrcSword,
	OrcBoss,
	WarthugSpear,
	WarthugSword,
	WarthugGreat,
	SoulAnticBlunt,
	SoulAnticBow,
	SoulAnticStaff,
	SoulAnticGreat,
	SoulBoneSpear,
	SoulBoneGreat,
	SoulBoneStaff,
	SoulBronzeDaggers,
	SoulBronzeStaff,
	SoulBronzeRanger,
	SoulBronzeSpear,
	SoulMageBlueFire,
	SoulMageBlueThunder,
	SoulMageBlueSupport,
	SoulMageDarkDaggers,
	SoulMageDarkGreat,
	SoulMageDarkSpear,
	SoulMageDarkSword,
	SoulOrderBow,
	SoulOrderCleric,
	SoulOrderKnight,
	SoulOrderPriest,
	SoulOrderHighPriest,
	SoulOrderSquire,
	SoulPirateBoss,
	SoulPirateBow,
	SoulPirateBlunt,
	SoulPirateDaggers,
	SoulPirateIntern,
	SoulPirateStaff,
	SoulPirateSpear,
	SoulPirateSword,
	SoulRogueDaggers,
	SoulRogueSword,
	SoulRogueThrow,
	SoulScarletBlunt,
	SoulScarletGreat,
	SoulScarletStaff,
	SoulScarletSword,
	SoulWildlingBow,
	SoulWildlingBlunt,
	SoulWildlingRanger,
	SoulWildlingSpear,
	SoulWildlingSword,
	Pupsy,
	Soph,
	Soph2,
	SoulBiboo,
	SoulDave,
	SoulElyne,
	SoulMerc1,
	SoulMerc2,
	SoulMerc3,
	Trainer,
}
/// <summary>
/// This enum has no None member, so the default value 0 is Blacksmith. SoulMerc2 and Trainer here
/// do not equal the NpcId members of the same name as integers.
/// </summary>
public enum NpcTownId {
	Blacksmith,
	Barman,
	Historian,
	Merchant1,
	Merchant2,
	Sailor,
	Trainer,
	Village,
	Showcase,
	Recruit,
	SoulMerc2,
	Aki,
	Hops,
	Pannini,
	Sophilia,
	Potion,
}
/// <summary>
/// None takes 0 and the other members count up from 1, so inserting a particle changes the value of
/// every later one.
/// </summary>
public enum ParticleId {
	None,
	Angry,
	BiteGreat,
	BiteAwesome,
	BlueFlame,
	Building,
	BurstHay,
	BuyConsumable,
	BuyItemUnique,
	BuyMerc,
	BuyTraining,
	BuyWeapon,
	CloudSmokePuff,
	CollectStar,
	Completion,
	CompletionSmall,
	Counter,
	Cure,
	Dispel,
	EnemyTargetSelect,
	ExplosionBlue,
	ExplosionBlueSmall,
	ExplosionBlueNova,
	ExplosionFireball,
	ExplosionFireballSuper,
	ExplosionFireballMega,
	ExplosionFireSmall,
	ExplosionFireSpiky,
	ExplosionFireNova,
	ExplosionMeteor,
	ExplosionWhite,
	ExplosionWhiteBig,
	EyeCatcher,
	Forge,
	Fountain,
	GroundHitRock,
	GroundHitRockHuge,
	Heal,
	HeartPoof1,
	HeartPoof2,
	HeartPoof3,
	Hit1,
	Hit2,
	Hit3,
	Hit4,
	Hit5Directional,
	HitApple,
	HitAppleGold,
	HitFire,
	HitRock,
	HitSmall,
	HitStar,
	LevelUpPet,
	LoadBlue,
	LoadBurn,
	LoadConfusion,
	LoadFireball,
	LoadMeteor,
	LoadPoison,
	LoadThunder,
	LoadWhite,
	MusicNote,
	MushyEat,
	MushyRewards1,
	MushyRewards2,
	MushyRewards3,
	PickupStar,
	PotionReset,
	RaceBeastParticle,
	RaceGreenskinParticle,
	RaceSoulParticle,
	Scream,
	SkillReady,
	SmokePuffsTiny,
	SparksHit,
	SparksHitFast,
	StatusBurnIcon,
	StatusConfusedIcon,
	StatusPoisonIcon,
	StatusRegenIcon,
	StatusShieldIcon,
	StatusStunIcon,
	StatusStrongIcon,
	StatusWeakIcon,
	Thunder,
	ThunderSuper,
	ThunderMega,
	UpgradeSkillActiveMax,
	UpgradeSkillPassiveMax,
	UpgradeSlot,
	UpgradeTraining,
	UnlockBuilding,
	Victory,
	WaterSkimLoop,
	WaterRipple,
	WaterSplash,
	WaterSplashDrops,
	WaterSplashHuge,
	WaterSplashSmall,
	RibbonHorizontal,
	ShineVertical,
	UnlockSkill,
	UnlockAbility,
}
/// <summary>
/// With no None member, an unassigned PlatformPC is Steam, which is 0.
/// </summary>
public enum PlatformPC {
	Steam,
	Kartridge,
	Gog,
	Standalone,
}
public enum ProjId {
	None,
	Apple,
	AppleGolden,
	AppleMagic,
	AppleHalf,
	Arrow,
	Knife,
	Shuriken,
	Star
}
public enum PropId
{
	Cure,
	Dispel,
	Death,
	Heal,
	Undodgeable,
	Unblockable
}
public enum Race {
	Soul,
	Other,
	GreenSkin,
	Beast,
	Rock,
	Hero,
}
/// <summary>
/// Only None uses implicit numbering and gets 0. Every other member has an explicit value, so
/// reordering the declarations changes nothing. A cast such as (ScenesId)14 gives a value with no
/// name, for which Enum.IsDefined returns false.
/// </summary>
public enum ScenesId {
	None,
	BootAudio = 20,
	Blacksmith = 1,
	Combat = 2,
	Fishing = 12,
	Home = 3,
	HeroCreation = 13,
	HeroMenu = 4,
	MainTitle = 5,
	Map = 6,
	Market = 19,
	Museum = 7,
	MuseumGallery = 15,
	MuseumArmory = 16,
	MuseumAquarium = 17,
	MuseumTrophies = 18,
	PetsGarden = 21,
	Previous = 8,
	Tavern = 9,
	Town = 10,
	Training = 11,
	LogoOnly = 22,
	Credits = 23,
	Leaderboard = 24,
}
public enum SetId {
	Basic,
	Leather,
	Chitin,
	Iron,
	Bronze,
	RedPlate,
	MageBlue,
	Bone,
	Pirate,
	MageDark,
	Antic,
	Black
}
public enum SfxAtk {
	Sword,
	Axe,
	Club,
	Fist,
	Arrow,
	Dagger,
	Great,
	Slap,
	ChainSickle,
}
public enum ShellType
{
	A,
	B
}
/// <summary>
/// Holds bone names as const strings, which are copied into each caller at compile time, so
/// changing one requires rebuilding every caller.
/// </summary>
public static class SpineBones {
	public const string Alert = "Alert";
	public const string BonePoint = "BonePoint";
	public const string PointAbove = "PointAbove";
	public const string PointCore = "PointCore";
}
/// <summary>
/// There is no None member: the default value 0 is Burn, so 0 cannot stand for "no status".
/// </summary>
public enum StatusId
{
	Burn,
	Confused,
	Poison,
	Shield,
	Strong,
	Stun,
	Regen,
	Weak
}
public enum TrophyId {
	Boss1,
	Boss2,
	Boss3,
	Boss4,
	Boss5,
	Boss6,
	Coin1,
	Coin2,
	Coin3,
	Fish1,
	Fish2,
	Fish3,
	Pet1,
	Pet2,
	Pet3,
	LostChild1,
	LostChild2,
	LostChild3,
	LostChild4,
	LostChild5,
	LostChild6,
	LostChild7,
	LostChild8,
	LostChild9,
	LostChild10,
	LostChild11,
	LostChild12,
	LostChild13,
	LostChild14,
	LostChild15,
	LostChild16,
	TrainingMaster,
	Friend1,
	Friend2,
	Friend3
}
