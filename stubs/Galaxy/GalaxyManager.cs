// Stand-in for the game's GOG Galaxy wrappers GalaxyAPI and GalaxyManager: each call is logged; a board download lists this run's uploads.
using System;
using System.Collections.Generic;
using Galaxy.Api;
using UnityEngine;

public static class GalaxyAPI {
	static readonly Dictionary<string, int> best = new Dictionary<string, int>();

	static void log(string call) { Debug.Log("GalaxyAPI." + call); }

	/// <summary>Fills GalaxyManager's LeaderboardEntries with this run's best for the board; no callback is made.</summary>
	public static void DownloadScore(string leaderboardId, Enum filter) {
		log("DownloadScore(" + leaderboardId + ", " + filter + ")");
		int b;
		if (GalaxyManager.Instance == null) return;
		List<object[]> entries = GalaxyManager.Instance.Leaderboards.LeaderboardEntries;
		entries.Clear();
		if (best.TryGetValue(leaderboardId, out b)) entries.Add(new object[] { 1, b, GalaxyManager.LocalUser });
	}
	public static void UploadEndless(int stage) {
		log("UploadEndless(" + stage + ")");
		int b;
		if (!best.TryGetValue("EndlessStage", out b) || stage > b) best["EndlessStage"] = stage;
	}
	/// <summary>The scores come from the game's state, which this stand-in cannot read: logged only.</summary>
	public static void UploadTrainingScore(Enum stats) { log("UploadTrainingScore(" + stats + ")"); }
}

public class GalaxyManager : MonoBehaviour {
	public class GalaxyLeaderboards {
		/// <summary>Each entry is { rank, score, GalaxyID }.</summary>
		public List<object[]> LeaderboardEntries = new List<object[]>();
	}

	public class GalaxyFriends {
		public string GetFriendPersonaName(GalaxyID userID) { return userID == LocalUser ? "Player" : userID.ToString(); }
	}

	public static readonly GalaxyID LocalUser = new GalaxyID(1);
	public static GalaxyManager Instance { get; private set; }
	public GalaxyLeaderboards Leaderboards = new GalaxyLeaderboards();
	public GalaxyFriends Friends = new GalaxyFriends();

	void Awake() { Instance = this; }
}
