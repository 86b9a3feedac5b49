// Stand-in for LapinerTools' Steam leaderboards (LapinerTools.Steam): no Steam here; a board answers with the scores uploaded in this run.
using System;
using System.Collections.Generic;
using LapinerTools.Steam.Data;
using UnityEngine;

namespace LapinerTools.Steam.Data {
	public class EventArgsBase : EventArgs {
		public bool IsError;
		public string ErrorMessage;
	}

	public class LeaderboardsScoreEntry {
		public string LeaderboardName;
		public string UserName;
		public int GlobalRank;
		public int Score;
		public string ScoreString;
		public bool IsCurrentUserScore;
	}

	public class LeaderboardsDownloadedScoresEventArgs : EventArgsBase {
		public string LeaderboardName;
		public List<LeaderboardsScoreEntry> Scores;
		public LeaderboardsDownloadedScoresEventArgs(string leaderboardName, List<LeaderboardsScoreEntry> scores) { LeaderboardName = leaderboardName; Scores = scores; }
	}
}

namespace LapinerTools.Steam {
	/// <summary>One instance per type, on its own persistent GameObject, created on first use.</summary>
	public abstract class SteamMainBase<T> : MonoBehaviour where T : SteamMainBase<T> {
		static T instance;
		public static T Instance {
			get {
				if (instance == null) instance = FindObjectOfType<T>();
				if (instance == null) {
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}
	}

	/// <summary>
	/// Keeps this run's best score per board for the one local user; a download answers on the next
	/// frame, as Steam's callbacks would.
	/// </summary>
	public class SteamLeaderboardsMain : SteamMainBase<SteamLeaderboardsMain> {
		public const string LocalUserName = "Player";
		readonly Dictionary<string, int> best = new Dictionary<string, int>();
		readonly List<Action> pending = new List<Action>();

		public void UploadScore(string leaderboardName, int score) {
			int b;
			if (!best.TryGetValue(leaderboardName, out b) || score > b) best[leaderboardName] = score;
		}

		public void DownloadScores(string leaderboardName, Action<LeaderboardsDownloadedScoresEventArgs> onDownloadedScores) {
			List<LeaderboardsScoreEntry> scores = new List<LeaderboardsScoreEntry>();
			int b;
			if (best.TryGetValue(leaderboardName, out b))
				scores.Add(new LeaderboardsScoreEntry { LeaderboardName = leaderboardName, UserName = LocalUserName, GlobalRank = 1, Score = b, ScoreString = b.ToString(), IsCurrentUserScore = true });
			pending.Add(() => { if (onDownloadedScores != null) onDownloadedScores(new LeaderboardsDownloadedScoresEventArgs(leaderboardName, scores)); });
		}

		/// <summary>No avatars: nothing is ever loading.</summary>
		public bool IsAvatarTextureSet(LeaderboardsScoreEntry entry) { return false; }
		public Texture2D GetAvatarTexture(LeaderboardsScoreEntry entry) { return null; }

		void Update() {
			if (pending.Count == 0) return;
			Action[] due = pending.ToArray();
			pending.Clear();
			foreach (Action a in due) a();
		}
	}
}
