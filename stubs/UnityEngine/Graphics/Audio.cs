// Stand-in for the engine's audio (AudioSource, AudioClip, reverb filter) and video (VideoPlayer, VideoClip): values and play state only, no sound or picture.
namespace UnityEngine
{
	public enum AudioReverbPreset
	{
		Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar, CarpetedHallway,
		Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe, Underwater, Drugged, Dizzy, Psychotic, User
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>A playing source counts as playing for its clip's length (scaled by pitch), or for ever when looping.</summary>
	public sealed class AudioSource : Behaviour
	{
		private bool playing, paused;
		private float startTime;
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time
		{
			get { return playing ? (Time.unscaledTime - startTime) * Mathf.Abs(pitch) : 0f; }
			set { startTime = Time.unscaledTime - value / Mathf.Max(Mathf.Abs(pitch), 0.0001f); }
		}
		public bool isPlaying { get { return playing && !paused && clip != null && (loop || time < clip.length); } }
		public void Play() { if (clip == null) return; playing = true; paused = false; startTime = Time.unscaledTime; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { playing = paused = false; }
		public void Pause() { paused = playing; }
		public void UnPause() { paused = false; }
	}

	public sealed class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset = AudioReverbPreset.User;
	}
}

namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
		public double length { get; set; }
	}

	/// <summary>Holds its clip and play state; no frames are decoded, so only started and prepareCompleted are raised, by Play and Prepare.</summary>
	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public event EventHandler prepareCompleted, started, loopPointReached;
		public VideoClip clip;
		public string url;
		public bool playOnAwake = true;
		public bool isLooping;
		public double time;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public bool isPrepared { get; private set; }
		public double length { get { return clip != null ? clip.length : 0; } }
		public void Prepare() { isPrepared = true; prepareCompleted?.Invoke(this); }
		public void Play()
		{
			if (!isPrepared) Prepare();
			isPaused = false;
			if (isPlaying) return;
			isPlaying = true;
			started?.Invoke(this);
		}
		public void Pause() { isPaused = isPlaying; }
		public void Stop() { isPlaying = isPaused = isPrepared = false; time = 0; }
	}
}
