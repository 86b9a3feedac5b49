/*
 * Shows a leaderboard page filled by Steam and GOG Galaxy downloads. UpdateView blanks every
 * entry, starts both downloads, shows the loading marker and sets CanSwitch false. Each result
 * handler first sets CanSwitch true and hides loading, then returns early if Leaderboard is no
 * longer open; otherwise it fills entries or shows the error text. The GOG handlers take no
 * arguments and read rows from GalaxyManager.Instance.
 */
using UnityEngine;
using Galaxy.Api;
using UnityEngine.UI;
using LapinerTools.Steam.Data;
using TorsaRen;
using TorsaRen.UI;
using Galaxy.Api.Errors;

public class ScoreEntryList : SGUIElement
{
	[SerializeField]
	private GameObject loading;

	[SerializeField]
	private Text errorMsg;

	[SerializeField]
	private ScoreEntry[] scoreEntries;

	public bool CanSwitch = true;

	public static ScoreEntryList Instance
	{
		get; private set;
	}

	public ScoreEntry[] ScoreEntries
	{
		get { return scoreEntries; }
	}

	protected override void Awake()
	{
		base.Awake();

		Instance = this;

		loading.SetActive(false);
		errorMsg.gameObject.SetActive(false);
	}

	public void UpdateView(string leaderboardId, LeaderboardFilter filter)
    {
        foreach (var entry in scoreEntries)
        {
            entry.SetEmpty();
        }

        SteamAPI.DownloadScore(leaderboardId, filter, onSteamDownloadedScores);
        GalaxyAPI.DownloadScore(leaderboardId, filter);


        // Stays false only until the first download answers; either handler resets it, even while
        // the other request is still pending.
        CanSwitch = false;
		loading.SetActive(true);
		errorMsg.gameObject.SetActive(false);
	}

    public void OnGogDownloadScore()
    {
        CanSwitch = true;
        loading.SetActive(false);

        if (!Leaderboard.IsOpen)
        {
            return;
        }

        for (int i = 0; i < GalaxyManager.Instance.Leaderboards.LeaderboardEntries.Count; i++)
        {
            // Row layout: items 0 and 1 go straight to SetDataGog, and item 2 is cast to GalaxyID
            // to look up the player name. Row i fills scoreEntries[i], so the row count must not
            // exceed scoreEntries.Length.
            object[] entry = GalaxyManager.Instance.Leaderboards.LeaderboardEntries[i];
            string userName = GalaxyManager.Instance.Friends.GetFriendPersonaName((GalaxyID)entry[2]);
            scoreEntries[i].SetDataGog(entry[0], entry[1], userName);
        }

        // Rows are written first, so the error text appears only when the list came back empty.
        if (GalaxyManager.Instance.Leaderboards.LeaderboardEntries.Count == 0)
        {
            errorMsg.gameObject.SetActive(true);
        }
    }

    public void OnGogFailDownloadScore()
    {
        CanSwitch = true;
        loading.SetActive(false);

        if (!Leaderboard.IsOpen)
        {
            return;
        }

        errorMsg.gameObject.SetActive(true);
    }

    private void onSteamDownloadedScores(LeaderboardsDownloadedScoresEventArgs e)
    {
		CanSwitch = true;
		loading.SetActive(false);

        if (!Leaderboard.IsOpen)
        {
            return;
        }

        // Not an early return: the error text and the IsError branch are checked separately, so an
        // empty result with no error still reaches the loop, which then fills nothing.
        if (e.Scores == null || e.Scores.Count == 0)
        {
            errorMsg.gameObject.SetActive(true);
        }

        if (e.IsError)
        {
            Debug.Log(e.ErrorMessage);
        }
        else
        {
            for (int i = 0; i < e.Scores.Count; i++)
            {
                scoreEntries[i].SetData(e.Scores[i]);
            }
        }
    }

}
