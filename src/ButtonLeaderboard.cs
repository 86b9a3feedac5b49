/*
 * Shows this button only on Steam or GOG builds once the player has a platinum rank or has killed
 * NpcId.Soph; a click opens the shared Leaderboard singleton.
 */
using UnityEngine;
using TorsaRen.UI;
using Hero;

public class ButtonLeaderboard : MonoBehaviour 
{
    [SerializeField]
    private SGButton button;

    private void Awake()
    {
        bool isDRM = BuildSettings.PlatformPC == PlatformPC.Steam 
            || BuildSettings.PlatformPC == PlatformPC.Gog;

        this.gameObject.SetActive(isDRM && ( 
            StatsRankHelper.HasOnePlatinum ||
            GameStatsHelper.HasKilled(NpcId.Soph)));
			
        this.button.Clicked += this.onClickButton;
    }

    private void onClickButton(SGButton b)
    {
        if (UISettings.UIClearAndUnpaused() || Popup.Running)
        {
            // In town the main tab jumps to index 5; elsewhere, if the endless tab is still
            // selected, it is reset to index 0 before the panel opens.
            if (ScenesManager.ActiveScene == ScenesId.Town)
                Leaderboard.Instance.MainTab.Switch(5);
            else if (Leaderboard.Instance.MainTab.CurrTab.btn.name == "ButtonEndless")
                Leaderboard.Instance.MainTab.Switch(0);
            
            Leaderboard.Instance.Open(b);
        }
    }

    private void OnDestroy()
    {
        this.button.Clicked -= this.onClickButton;
    }
}
