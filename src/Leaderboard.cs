/*
 * Drives the leaderboard panel as a singleton that survives scene loads. Three tab systems
 * (mission, stat, sort order) are read by button name to build a leaderboard key, which is handed
 * to ScoreEntryList. Open fades the panel and blur in and refreshes the view; Close fades both out
 * and deactivates the object once the fade ends. Tab buttons are interactable only while the entry
 * list reports that it can switch.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using I2.Loc;
using TorsaRen.UI;
using TorsaRen;
using Hero;

using LapinerTools.Steam.Data; 
using LapinerTools.Steam;

public partial class Leaderboard : MainBase
{
    [SerializeField]
    private TabSystem mainTab, statsTab, sortTab;
    [SerializeField]
    private ScoreEntryList scoreEntryList;
    [SerializeField]
    private Localize title;
    [SerializeField]
    private Image outlinePlayer;
    [SerializeField]
    private SGButton buttonBack, buttonOut;
    [SerializeField]
    private SGBlur blur;

    private CanvasGroup canvasGroup;

    public static bool IsOpen { get; private set; }
    public static Leaderboard Instance { get; private set; }

    public TabSystem MainTab
    {
        get { return this.mainTab; }
    }

    [Inject]
    private void Init()
    {
        if (Leaderboard.Instance == null)
        {
            Leaderboard.Instance = this;
            GameObject.DontDestroyOnLoad(this);
        }
        else
            Debug.Log("Already one instance of hero menu");
    }

    protected override void Awake()
    {
        base.Awake();

        this.canvasGroup = this.GetComponent<CanvasGroup>();

        // canInteract is passed as a delegate, so each button asks ScoreEntryList.CanSwitch again
        // each time rather than keeping a value taken now.
        foreach (ButtonTabStru tab in this.mainTab.Tabs)
            tab.btn.Interactable = this.canInteract;

        foreach (ButtonTabStru tab in this.statsTab.Tabs)
            tab.btn.Interactable = this.canInteract;

        foreach (ButtonTabStru tab in this.sortTab.Tabs)
            tab.btn.Interactable = this.canInteract;

        this.mainTab.ClickedTab += this.onClickMainTab;
        this.statsTab.ClickedTab += this.onClickStats;
        this.sortTab.ClickedTab += this.onClickSort;

        this.buttonBack.Clicked += this.Close;
        this.buttonOut.Clicked += this.Close;
    }

    private bool canInteract()
    {
        return this.scoreEntryList.CanSwitch;
    }

    protected override void Start()
    {
        base.Start();
        
        this.blur.SetEnabled(false);
        this.buttonOut.ActiveSfx = false;
        // The panel starts hidden; only Open activates it.
        this.gameObject.SetActive(false);

        this.checkBoot();    
    }

    public void Close(SGButton b)
    {
        IsOpen = false;

        // IsOpen is cleared at once, while deactivation waits for the 0.25 s fade's OnComplete.
        this.canvasGroup
            .DOFade(0, .25f)
            .OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        
        this.blur.FadeOut();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.mainTab.ClickedTab -= this.onClickMainTab;
        this.statsTab.ClickedTab -= this.onClickStats;
        this.sortTab.ClickedTab -= this.onClickSort;

        this.buttonBack.Clicked -= this.Close;
        this.buttonOut.Clicked -= this.Close;
    }

    public void Open(SGButton b)
    {
        IsOpen = true;

        this.scoreEntryList.CanSwitch = true;
        this.gameObject.SetActive(true);
        this.canvasGroup.DOFade(1, .25f);
        this.blur.FadeIn();
        // Refreshes the title, the stat tab's visibility and the list for whichever main tab is
        // current.
        this.onClickMainTab();

        // Sort button index 1 is hidden on GOG builds, and the sort buttons are then laid out
        // again along X.
        this.sortTab.Buttons[1].gameObject.SetActive(BuildSettings.PlatformPC != PlatformPC.Gog);
        UIHelper.DistributeX(this.sortTab.Buttons, 150f, Vector2.zero);
    }

    private void onClickMainTab()
    {
        // Button names start with a six-character prefix before the mission id; for example,
        // "ButtonEndless" yields "Endless".
        string mission = this.mainTab.CurrTab.btn.name.Substring(6);
        bool isEndless = mission == "Endless";

        this.title.SetTerm(isEndless ? "Interface/PopUp/Endless/Title" : "HeroStats/Name/" + mission);
        this.statsTab.gameObject.SetActive(!isEndless);
        this.updatestatsEntryList();
    }

    private void onClickStats()
    {
        this.updatestatsEntryList();
    }

    private void onClickSort()
    {
        this.updatestatsEntryList();
    }

    private void updatestatsEntryList()
    {
        string mission = this.mainTab.CurrTab.btn.name.Substring(6);
        string statsId = this.statsTab.CurrTab.btn.name.Substring(6);
        LeaderboardFilter sortBy = this.sortTab.CurrTab.btn.name.Substring(6).ToEnum<LeaderboardFilter>();

        // For example, mission "X" with stat "Y" gives "BestXY". Endless ignores the stat tab,
        // which onClickMainTab hides for it.
        string leaderboard = (mission == "Endless") ? "EndlessStage" : "Best" + mission + statsId;

        this.scoreEntryList.UpdateView(leaderboard, sortBy);
    }
}
