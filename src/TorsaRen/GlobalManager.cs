/*
 * Pauses and resumes the game by setting GamePaused and SGTime.Scale to 0 or 1, and pauses or
 * unpauses all MasterAudio sound when an instance exists outside the main title scene.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

namespace TorsaRen {
	public static class GlobalManager {
		public static bool GamePaused { get; private set; }

		public static void Pause() {
			GamePaused = true;
			SGTime.Scale = 0f;
			if (MasterAudio.SafeInstance != null && ScenesManager.ActiveScene != ScenesId.MainTitle) {
				MasterAudio.PauseEverything();
			}
		}
		public static void Resume() {
			GamePaused = false;
			SGTime.Scale = 1f;
			if (MasterAudio.SafeInstance != null && ScenesManager.ActiveScene != ScenesId.MainTitle) {
				MasterAudio.UnpauseEverything();
			}
		}
	}
}
