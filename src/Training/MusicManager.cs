/*
 * Plays a training track as six simultaneous layers and unmutes them one at a time. Every
 * LayerInterval seconds of unpaused time, one more layer gets the music volume and the rest stay
 * silent. Play starts all layers and enables Update. Stop disables it and stops the layers.
 */
using DarkTonic.MasterAudio;
using TorsaRen;
using System.Collections.Generic;
using UnityEngine;

namespace Training
{
	public class MusicManager : TorsaRen.SGBehaviour
	{
		private const int NbLayersMax = 6;

		private readonly Dictionary<string, float> LayerInterval = new Dictionary<string, float>
		{
 			{ "TrainingA", 9.1f },
 			{ "TrainingB", 8.34f },
 			{ "TrainingC", 8f },
		};

		private string track;
		private float time;
		private int nbLayer;

		private SoundGroupVariation[] layers = new SoundGroupVariation[NbLayersMax];

		protected override void Awake()
		{
			base.Awake();
			// Update reads LayerInterval[track], so it stays off until Play has set a track.
			enabled = false;
		}

		public void Play()
		{
			Music.Stop();

			track = TrainingState.GetNextMusic();

			for (int i = 0; i < NbLayersMax; i++)
			{
				layers[i] = MasterAudio.PlaySound(track + (i + 1), 0).ActingVariation;
			}

			ResetLayers();

			enabled = true;
			time = 0f;
		}

		public void Stop()
		{
			enabled = false;

			foreach (SoundGroupVariation layer in layers)
			{
				if (layer != null)
				{
					layer.Stop();
				}
			}
		}

		public void ResetLayers()
		{
			nbLayer = 0;

			// Past 40% of an interval, time is moved back by one interval. For TrainingC (8 s),
			// time 4 becomes -4, so the next layer waits 12 s.
			if (time / LayerInterval[track] > 0.4f)
			{
				time -= LayerInterval[track];
			}
		}

		private void Update()
		{
			if (!GlobalManager.GamePaused)
			{
				time += Time.unscaledDeltaTime;
			}

			if (time >= LayerInterval[track])
			{
				time = 0f;

				if (nbLayer < NbLayersMax)
				{
					nbLayer++;
				}
			}

			for (int i = 0; i < NbLayersMax; i++)
			{
				if (layers[i] != null)
				{
					float volume = UserSettings.MasterVolume * UserSettings.MusicVolume;
					// Layer 0 is always audible, and all six play once nbLayer reaches 5.
					layers[i].AdjustVolume(i <= nbLayer ? volume : 0f);
				}
			}
		}
	}
}
