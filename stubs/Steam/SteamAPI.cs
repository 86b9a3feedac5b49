// Stand-in for the game's Steam wrappers SteamAPI and SteamManager: each call is logged; leaderboards go to the LapinerTools stand-in.
using System;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;
using UnityEngine;

public static class SteamAPI {
	/// <summary>The board the endless mode's best stage goes to (the one Leaderboard shows for Endless).</summary>
	public const string EndlessBoard = "EndlessStage";

	static void log(string call) { Debug.Log("SteamAPI." + call); }

	public static void DownloadScore(string leaderboardId, Enum filter, Action<LeaderboardsDownloadedScoresEventArgs> onDownloaded) {
		log("DownloadScore(" + leaderboardId + ", " + filter + ")");
		SteamMainBase<SteamLeaderboardsMain>.Instance.DownloadScores(leaderboardId, onDownloaded);
	}
	public static void UploadEndless(int stage) {
		log("UploadEndless(" + stage + ")");
		SteamMainBase<SteamLeaderboardsMain>.Instance.UploadScore(EndlessBoard, stage);
	}
	/// <summary>The scores come from the game's state, which this stand-in cannot read: logged only.</summary>
	public static void UploadTrainingScore(Enum stats) { log("UploadTrainingScore(" + stats + ")"); }
	public static void UnlockAchievement(Enum id) { log("UnlockAchievement(" + id + ")"); }
	public static void SubmitAllAchievements() { log("SubmitAllAchievements()"); }
	public static void SubmitChildren() { log("SubmitChildren()"); }
	public static void SubmitEndless() { log("SubmitEndless()"); }
	public static void SubmitMedal() { log("SubmitMedal()"); }
	public static void SubmitMisc() { log("SubmitMisc()"); }
}

public class SteamManager : MonoBehaviour {
	public static SteamManager Instance { get; private set; }

	/// <summary>Creates the persistent manager once; later calls do nothing.</summary>
	public static void CreateInstance() {
		if (Instance != null) return;
		Debug.Log("SteamManager.CreateInstance()");
		Instance = new GameObject("SteamManager").AddComponent<SteamManager>();
		DontDestroyOnLoad(Instance.gameObject);
	}
}
