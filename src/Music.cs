/*
 * Wraps a MasterAudio playlist controller to switch, fade and stop background music by clip name.
 * Play starts the playlist when it is empty, triggers the clip only when it differs from the
 * current one and fades back to full volume when needed; PlayBattle picks the battle track and
 * PlayBattleEnd plays a jingle as a sound effect. A static counter alternates regular battle
 * tracks between calls.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using TorsaRen;

public static class Music {
	public const string PlaylistId 			= "playlist";
	public const string PlaylistControler 	= "PlaylistController1";
	
	public const string Adventure 				= "Adventure";
	public const string Battle 					= "Battle";
	public const string BattleFinal1				= "BattleFinal1";
	public const string BattleFinal2				= "BattleFinal2";
	public const string BattleStory				= "BattleStory";
	public const string JingleChapter				= "JingleChapter";
	public const string JingleDefeat				= "JingleDefeat";
	public const string JingleVictory				= "JingleVictory";
	public const string JingleVictorySoft 		= "JingleVictorySoft";
	public const string Map						= "Map";
	public const string Lullaby 					= "Lullaby";
	public const string Revelation 				= "Revelation";
	public const string Town						= "Town";
	public const string Training					= "Training";
	
	public static readonly string[] Trainings = new string[]{"TrainingA", "TrainingB"};

	static int battleTrackNum = 0;

	public static void Fade(float toVolume, float duration=1.0f) {
		PlaylistController pc = PlaylistController.InstanceByName(PlaylistControler, true);
		if(pc != null && pc.HasPlaylist) {
			MasterAudio.FadePlaylistToVolume(PlaylistControler, toVolume, duration);
		}
	}
	
	/// <summary>
	/// Play may start a 0.4 second fade to full volume; the 2 second fade to toVolume is issued
	/// after it.
	/// </summary>
	public static void FadeInside(float toVolume = 0.4f) {
		Music.Play(Music.Town, false);
		PlaylistController pc = PlaylistController.InstanceByName(PlaylistControler, true);
		if(pc != null && pc.HasPlaylist) {
			MasterAudio.FadePlaylistToVolume(PlaylistControler, toVolume, 2.0f);
		}
	}
	
	public static void Play(string id, bool restart=false) {
		PlaylistController pc = PlaylistController.InstanceByName(PlaylistControler, true);
		if(! pc.HasPlaylist) {
			MasterAudio.StartPlaylist(PlaylistControler, PlaylistId);
		}
		// Calling with the clip already playing does nothing, so repeated Play calls do not
		// restart the music.
		if(pc.CurrentPlaylistClip == null || id != pc.CurrentPlaylistClip.name) {
			MasterAudio.TriggerPlaylistClip(PlaylistControler, id);
			
			if(restart) {
				pc.CurrentPlaylistSource.time = 0;
			}
			if(pc.PlaylistVolume != 1) {
				MasterAudio.FadePlaylistToVolume(PlaylistControler, 1, 0.4f);
			}
		}
	}

	public static void PlayBattle(bool storyBoss, NpcId boss) {
		if(boss == NpcId.Soph) {
			Play(BattleFinal1, true);
		} else if(storyBoss || boss == NpcId.Trainer) {
			Play(BattleStory, true);
		} else {
			// Counter 0 plays Battle0 and 1 plays Battle1, then it wraps to 0, so ordinary fights
			// alternate.
			Play(Battle + battleTrackNum, true);
			battleTrackNum++;
			if(battleTrackNum >= 2) {
				battleTrackNum = 0;
			}
		}
	}

	public static void PlayBattleEnd(bool victory, Map.StageState stageStateInit) {
		if(victory) {
			MasterAudio.FadePlaylistToVolume(PlaylistControler, 0, 0.5f);
			// The soft jingle is used when the stage was already Complete before this battle; the
			// jingle is a sound group played at the music volume setting.
			Sfx.Play(stageStateInit == global::Map.StageState.Complete ? JingleVictorySoft : JingleVictory, UserSettings.MusicVolume);
		} else {
			Music.Stop();
			Sfx.Play(JingleDefeat, UserSettings.MusicVolume);
		}
	}

	public static void Stop() {
		PlaylistController pc = PlaylistController.InstanceByName(PlaylistControler, true);
		pc.StopPlaylist(false);
	}
}
