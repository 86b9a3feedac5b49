// Stand-in for Master Audio (DarkTonic.MasterAudio): holds volumes and playlist state, plays nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio {
	public class PlaySoundResult {
		public bool SoundPlayed;
		public bool SoundScheduled;
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation : MonoBehaviour {
		public float VolumePercentage = 1;
		public AudioSource VarAudio {
			get {
				AudioSource s = GetComponent<AudioSource>();
				return s != null ? s : gameObject.AddComponent<AudioSource>();
			}
		}
		public void Stop(bool stopEndDetection = false, bool skipLinked = false) { }
		public void AdjustVolume(float volumePercentage) { VolumePercentage = volumePercentage; }
	}

	/// <summary>
	/// The scene object (the BootAudio scene's) is what SafeInstance finds; it persists across
	/// scene loads. Every sound group is taken to exist, none ever plays.
	/// </summary>
	public class MasterAudio : MonoBehaviour {
		static MasterAudio instance;
		static readonly Dictionary<string, float> groupVolumes = new Dictionary<string, float>();
		static readonly Dictionary<string, SoundGroupVariation> variations = new Dictionary<string, SoundGroupVariation>();
		public bool persistBetweenScenes = true;

		public static MasterAudio Instance { get { return SafeInstance; } }
		public static MasterAudio SafeInstance {
			get {
				if (instance == null) instance = FindObjectOfType<MasterAudio>();
				return instance;
			}
		}
		public static float MasterVolumeLevel { get; set; } = 1;
		public static float PlaylistMasterVolume { get; set; } = 1;

		void Awake() {
			instance = this;
			if (persistBetweenScenes) DontDestroyOnLoad(gameObject);
		}

		/// <summary>Answers as played, with the group's one (silent) variation, kept under the MasterAudio object.</summary>
		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false) {
			SoundGroupVariation v;
			if (!variations.TryGetValue(sType ?? string.Empty, out v) || v == null) {
				GameObject go = new GameObject(sType);
				if (SafeInstance != null) go.transform.SetParent(SafeInstance.transform);
				variations[sType ?? string.Empty] = v = go.AddComponent<SoundGroupVariation>();
			}
			v.VolumePercentage = volumePercentage;
			if (pitch.HasValue) v.VarAudio.pitch = pitch.Value;
			return new PlaySoundResult { SoundPlayed = true, ActingVariation = v };
		}
		/// <summary>
		/// Any non-empty name counts as a group here, while Master Audio answers true only for a
		/// group set up in its scene.
		/// </summary>
		public static bool SoundGroupExists(string soundGroupName) { return !string.IsNullOrEmpty(soundGroupName); }
		/// <summary>
		/// This is always false here since nothing plays, while Master Audio reports whether a
		/// variation of the group is playing.
		/// </summary>
		public static bool IsSoundGroupPlaying(string sType) { return false; }
		/// <summary>
		/// Stopping, pausing and unpausing do nothing in this stub, while Master Audio stops or
		/// pauses the sounds that are playing.
		/// </summary>
		public static void StopAllOfSound(string sType) { }
		public static void PauseEverything() { }
		public static void UnpauseEverything() { }
		public static void SetGroupVolume(string sType, float volumeLevel) { groupVolumes[sType] = volumeLevel; }
		public static float GetGroupVolume(string sType) { float v; return groupVolumes.TryGetValue(sType, out v) ? v : 1; }
		/// <summary>The volume is set at once; the callback runs at once.</summary>
		public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null, bool willStopAfterFade = false, bool willResetVolumeAfterFade = false) {
			SetGroupVolume(sType, newVolume);
			if (completionCallback != null) completionCallback();
		}

		public static void StartPlaylist(string playlistControllerName, string playlistName) {
			PlaylistController pc = PlaylistController.InstanceByName(playlistControllerName);
			if (pc != null) pc.StartPlaylist(playlistName);
		}
		public static void TriggerPlaylistClip(string playlistControllerName, string clipName) {
			PlaylistController pc = PlaylistController.InstanceByName(playlistControllerName);
			if (pc != null) pc.TriggerPlaylistClip(clipName);
		}
		public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime) {
			PlaylistController pc = PlaylistController.InstanceByName(playlistControllerName);
			// The volume is set at once and fadeTime is ignored, while Master Audio fades the
			// playlist over fadeTime.
			if (pc != null) pc.PlaylistVolume = targetVolume;
		}
	}

	/// <summary>
	/// A playlist controller is a scene object named as the game names it; the scenes are not here,
	/// so one asked for by name is created (under MasterAudio once it exists; kept across scene loads).
	/// </summary>
	public class PlaylistController : MonoBehaviour {
		public string PlaylistName;
		public float PlaylistVolume = 1;
		public AudioClip CurrentPlaylistClip;

		public string ControllerName { get { return name; } }
		public bool HasPlaylist { get { return PlaylistName != null; } }
		public AudioSource CurrentPlaylistSource {
			get {
				AudioSource s = GetComponent<AudioSource>();
				return s != null ? s : gameObject.AddComponent<AudioSource>();
			}
		}

		/// <summary>
		/// errorIfNotFound is ignored. Master Audio gives null for a missing controller instead of
		/// creating one.
		/// </summary>
		public static PlaylistController InstanceByName(string playlistControllerName, bool errorIfNotFound = true) {
			foreach (PlaylistController pc in FindObjectsOfType<PlaylistController>())
				if (pc.name == playlistControllerName) return pc;
			MasterAudio ma = MasterAudio.SafeInstance;
			GameObject go = new GameObject(playlistControllerName);
			if (ma != null) go.transform.SetParent(ma.transform); else DontDestroyOnLoad(go);
			return go.AddComponent<PlaylistController>();
		}

		public void StartPlaylist(string playlistName) { PlaylistName = playlistName; }
		public void TriggerPlaylistClip(string clipName) {
			CurrentPlaylistClip = AudioClip.Create(clipName, 0, 2, 44100, false);
			CurrentPlaylistSource.clip = CurrentPlaylistClip;
		}
		public void StopPlaylist(bool onlyFadeOut = false) {
			CurrentPlaylistClip = null;
			CurrentPlaylistSource.Stop();
		}
	}
}
