/*
 * Provides training enums for collision modes, mission kinds and scenery parts, plus IWaveData,
 * which pairs a required rank with a spawn action.
 */
using System;

using TorsaRen;

namespace Training
{
    public enum CollisionMode {
		Stick,
		Bounce,
	}

	/// <summary>
	/// SpawnMethod is a parameterless System.Action, so any data a wave needs must be captured by
	/// the delegate itself.
	/// </summary>
	public interface IWaveData
	{
		int RankRequired { get; }
		Action SpawnMethod { get; }
	}
	public enum MissionType {
		Combo,
		ComboStar,
		Star,
		NoMistake,
		StatsUp,
	}
	public enum PartsId {
		DirtGround1,
		DirtGround2,
		DirtGround3,
		DirtGround4,
		DirtGround5,
		DirtGround,
		Beam1,
		Beam2,
		Beam3,
		Roof,
		FenceBroken1,
		FenceBroken2,
		Alley,
		Door,
		FenceBroken3,
		FenceBroken4,
		DirtWall1,
		DirtWall2,
		DirtWall3,
		Lantern1,
		Lantern2,
		Ivy1,
		Ivy2,
		Ivy3,
		Ivy4,
		PoleBack,
		PoleRight,
		FlagBack,
		FlagRight,
		Banner1,
		Banner2,
		Banner3,
		Banner4,
		Banner5,
		Gong,
	}

}
