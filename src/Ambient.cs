/*
 * Plays and stops ambient MasterAudio sound groups named Ambient plus an ambient or environment
 * id; Play ignores ids with no group and fades a started group in from silence, while StopAll
 * fades playing AmbientId groups out over two seconds.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using TorsaRen;

public class Ambient {
	public const string Prefix = "Ambient";


	public static void Play(AmbientId ambientId) {
		play(ambientId.Str());
	}

	public static void Play(Map.EnvironmentId environment) {
		play(environment.Str());
	}

	static void play(string id) {
		id = Prefix + id;
		if(! MasterAudio.SoundGroupExists(id)) {
			return;
		}

		MasterAudio.PlaySound(id);
		MasterAudio.SetGroupVolume(id, 0);
		MasterAudio.FadeSoundGroupToVolume(id, 1, 2);
	}

	public static void StopAll() {
		if(MasterAudio.SafeInstance == null) {
			return;
		}

		foreach(var ambientId in SGUtils.EnumToArray<AmbientId>()) {
			string group = Prefix + ambientId;
			if(MasterAudio.IsSoundGroupPlaying(group)) {
				MasterAudio.FadeSoundGroupToVolume(group, 0, 2);
			}
		}
	}
}
