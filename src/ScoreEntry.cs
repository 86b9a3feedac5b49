/*
 * Displays one leaderboard row. Awake finds the named child widgets and hides the avatar on GOG
 * builds. SetData fills the row from a Steam entry and starts polling for its avatar; SetDataGog
 * fills it from a raw rank, score and user id; SetEmpty hides and clears it. The current user's
 * row gets a yellow score background with white text, and other rows get brown with yellow text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TorsaRen.UI;
using TorsaRen;

using LapinerTools.Steam.Data;
using LapinerTools.Steam;

public class ScoreEntry : SGUIElement
{
    private Text rankText, userNameText, scoreText;
    private Texture avatarTexture;
    private Image scoreBg, playerBg;
    private RawImage avatar;
    private Image avatarFrame;

    protected override void Awake()
    {
        base.Awake();

        this.rankText = this.gameObject.GetComponentNamed<Text>("RankValue", true);
        this.userNameText = this.gameObject.GetComponentNamed<Text>("Name", true);
        this.avatar = this.gameObject.GetComponentNamed<RawImage>("Avatar", true);
        this.avatarFrame = this.gameObject.GetComponentNamed<Image>("AvatarFrame", true);
        this.playerBg = this.gameObject.GetComponentNamed<Image>("PlayerBg", true);
        this.scoreText = this.gameObject.GetComponentNamed<Text>("Score", true);
        this.scoreBg = this.gameObject.GetComponentNamed<Image>("ScoreBg", true);
		
        bool shouldShowAvatar = BuildSettings.PlatformPC != PlatformPC.Gog;
        this.avatar.gameObject.SetActive(shouldShowAvatar);
        this.avatarFrame.gameObject.SetActive(shouldShowAvatar);
    }

    public void SetData(LeaderboardsScoreEntry entry)
    {
        this.gameObject.SetActive(true);

        this.rankText.text = SGExtObject.Str(entry.GlobalRank);
        this.userNameText.text = SGExtObject.Str(entry.UserName);
        this.scoreText.text = entry.ScoreString;
        // The avatar stays transparent until the coroutine finds a texture.
        this.avatar.color = Color.clear;
		
        this.StartCoroutine(this.LoadSteamAvatarTexture(entry));

        bool isYourScore = entry.IsCurrentUserScore;
        this.scoreBg.color = isYourScore ? UIAnimation.ColorYellow : UIAnimation.ColorBrown;

        Color color = isYourScore ? Color.white : UIAnimation.ColorYellow;

        this.scoreText.color = this.userNameText.color = this.rankText.color = color;
        this.playerBg.gameObject.SetActive(isYourScore);
    }
	
    // Set Data for GOG release with posible lightweight user names only (no avatar in GOG)
    public void SetDataGog(object rank, object score, string userId)
    {
        this.gameObject.SetActive(true);

        // Rank and score arrive as objects and go through Str, while the user id is shown as
        // given.
        this.rankText.text = SGExtObject.Str(rank);
        this.userNameText.text = userId;
        this.scoreText.text = SGExtObject.Str(score);
        this.avatar.color = Color.clear;

        bool isYourScore = false;
        this.scoreBg.color = isYourScore ? UIAnimation.ColorYellow : UIAnimation.ColorBrown;

        Color color = isYourScore ? Color.white : UIAnimation.ColorYellow;

        this.scoreText.color = this.userNameText.color = this.rankText.color = color;
        this.playerBg.gameObject.SetActive(isYourScore);
    }

    public void SetEmpty()
    {
        this.gameObject.SetActive(false);
        // Clearing the texture and colour means a reused row shows no stale avatar.
        this.avatar.texture = null;
        this.avatar.color = Color.clear;
        this.rankText.text = this.scoreText.text = this.userNameText.text = string.Empty;
    }

    /// <summary>
    /// Asks the Steam leaderboards singleton for the entry's avatar every 0.35 s until a texture
    /// comes back, then shows it at full colour if the RawImage still exists.
    /// </summary>
    private IEnumerator LoadSteamAvatarTexture(LeaderboardsScoreEntry entry)
    {
        var steamLeaderboards = SteamMainBase<SteamLeaderboardsMain>.Instance;
        // Polls until an avatar texture is available for this entry.
        var isAvatarLoaded = false;
        while (!isAvatarLoaded)
        {
            // Any texture kept from an earlier attempt or row is destroyed before asking again, so
            // only the latest one is held.
            if (this.avatarTexture != null)
                Destroy(this.avatarTexture);
            
            this.avatarTexture = steamLeaderboards.GetAvatarTexture(entry);
            if (this.avatarTexture != null)
            {
                isAvatarLoaded = true;
                if (this.avatar != null)
                {
                    this.avatar.texture = this.avatarTexture;
                    this.avatar.color = Color.white;
                }
            }

            // The wait also runs once after success, so the coroutine ends 0.35 s after the avatar
            // appears.
            yield return new WaitForSeconds(0.35f);
        }
    }
}
