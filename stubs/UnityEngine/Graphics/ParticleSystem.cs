// Stand-in for the engine's ParticleSystem: it holds its settings and play state and emits nothing; a non-looping system counts as alive until its duration plus start delay and lifetime have passed.
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	[Serializable]
	public struct MinMaxCurve
	{
		public float constantMin, constantMax;
		public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
		public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
		public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
		public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
	}

	[Serializable]
	public struct MinMaxGradient
	{
		public Color colorMin, colorMax;
		public MinMaxGradient(Color color) { colorMin = colorMax = color; }
		public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
		public Color color { get { return colorMax; } set { colorMin = colorMax = value; } }
		public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		/// <summary>The engine's module is a struct pointing back at its system; here it is the system's own object.</summary>
		public sealed class MainModule
		{
			public float duration = 5f;
			public bool loop = true;
			public MinMaxCurve startDelay;
			public MinMaxCurve startLifetime = 5f;
			public MinMaxCurve startSpeed = 5f;
			public MinMaxCurve startSize = 1f;
			public MinMaxGradient startColor = Color.white;
			public float simulationSpeed = 1f;
			public bool useUnscaledTime;
			public bool playOnAwake = true;
		}

		public sealed class EmissionModule
		{
			public bool enabled = true;
			public MinMaxCurve rateOverTime = 10f;
		}

		private bool playing, paused;
		private float startTime;

		public MainModule main { get; } = new MainModule();
		public EmissionModule emission { get; } = new EmissionModule();
		private float Now { get { return main.useUnscaledTime ? Time.unscaledTime : Time.time; } }
		private float Elapsed { get { return (Now - startTime) * main.simulationSpeed; } }
		private bool Running { get { return main.loop || Elapsed < main.startDelay.constantMax + main.duration + main.startLifetime.constantMax; } }
		/// <summary>
		/// For a looping system this stays at duration once reached, while Unity's playback time
		/// wraps back to zero each loop.
		/// </summary>
		public float time { get { return playing ? Mathf.Min(Elapsed, main.duration) : 0f; } }
		public bool isPlaying { get { return playing && !paused && Running; } }
		public bool isEmitting { get { return isPlaying && (main.loop || Elapsed < main.startDelay.constantMax + main.duration); } }
		public bool isStopped { get { return !playing || !Running; } }
		public bool isPaused { get { return paused; } }

		private ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.paused) ps.paused = false;
				else if (!ps.isPlaying) { ps.playing = true; ps.startTime = ps.Now; }
			}
		}
		public void Stop() { Stop(true); }
		/// <summary>With no particles to live out, stopping ends the system at once.</summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.playing = ps.paused = false;
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.paused = ps.playing; }
		/// <summary>
		/// Clear and Emit do nothing here, while Unity removes or creates particles.
		/// </summary>
		public void Clear() { }
		public void Emit(int count) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) if (ps.playing && (ps.paused || ps.Running)) return true;
			return false;
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }
}
