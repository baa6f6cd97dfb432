/*
 * Home-screen card that shows the top three players of a tournament leaderboard, with a drop-down
 * for choosing which leaderboard appears. Player and view-all buttons are wired once in Start and
 * hand off to HomeScreen. View-all first writes the card's description, type and region ids into
 * HomeScreen.ScreenData.Params. The drop-down fades each frame toward isDropDownVisible, while its
 * interactivity switches at once. TournamentContextType only holds a byte id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.UICoreKit;

public class TournamentContextType
{
    public byte TournmanetContextTypeId { get; set; }
}

public class ED_HomeTournamentCard : ED_HomeCardBase {

    /// <summary>
    /// Start wires indexes 0 to 2, so all three entries must be assigned.
    /// </summary>
    public ED_HomeTournamentCardPlayer[] Players = new ED_HomeTournamentCardPlayer[3];
    public Text Header;
    public Text Line2;
    public Text Type;
    [HideInInspector] public string Description;
    /// <summary>
    /// The default -1 is what ViewFullLeaderboard sends for country and state types when no region
    /// was set.
    /// </summary>
    [HideInInspector] public int CountryId = -1;
    [HideInInspector] public int StateId = -1;
    [HideInInspector] public byte TypeId = 0;
    public Button ViewAllButton;
    public Button ViewAllButtonBig;
    public Button DropDownButton;
    public CanvasGroup OverlayBackground;
    public CanvasGroup DropDownMenu;
    private bool isDropDownVisible = false;
    private FadeTimer showHideMenuTimer = new FadeTimer();
    /// <summary>
    /// SwitchLeaderboardType compares against this to skip reloading the current leaderboard; this
    /// class never assigns it.
    /// </summary>
    public int lastUsedId = 0;

    protected override void Awake()
    {
        base.Awake();
        // The menu starts hidden, so nothing shows before Update begins fading from zero.
        DropDownMenu.alpha = 0f;
        OverlayBackground.alpha = 0f;
    }

    void Start()
    {
        // The lambdas read UserId at click time, so rows can be refilled without rewiring.
        this.Players[0].Button.onClick.AddListener(() => { this.HomeScreen.GoToPlayerScreen(this.Players[0].UserId); });
        this.Players[1].Button.onClick.AddListener(() => { this.HomeScreen.GoToPlayerScreen(this.Players[1].UserId); });
        this.Players[2].Button.onClick.AddListener(() => { this.HomeScreen.GoToPlayerScreen(this.Players[2].UserId); });
        this.ViewAllButton.onClick.AddListener(() => { this.ViewFullLeaderboard(); });
        this.ViewAllButtonBig.onClick.AddListener(() => { this.ViewFullLeaderboard(); });
        this.DropDownButton.onClick.AddListener(() => { this.ShowHideMenu(); });
    }

    void Update()
    {
        // Moves the timer toward shown or hidden over 0.15 s; both groups share the one resulting
        // alpha.
        showHideMenuTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.15d), isDropDownVisible);
        OverlayBackground.alpha = Mathf.Lerp(0f, 1f, showHideMenuTimer.TransitionPosition);
        DropDownMenu.alpha = Mathf.Lerp(0f, 1f, showHideMenuTimer.TransitionPosition);
    }

    void ShowHideMenu()
    {
        isDropDownVisible = !isDropDownVisible;
        // Interactivity and raycast blocking switch immediately, so a menu being hidden stops
        // taking clicks while it is still fading out.
        OverlayBackground.interactable = isDropDownVisible;
        OverlayBackground.blocksRaycasts = isDropDownVisible;
        DropDownMenu.interactable = isDropDownVisible;
        DropDownMenu.blocksRaycasts = isDropDownVisible;
    }

    private void ViewFullLeaderboard()
    {
        this.HomeScreen.ScreenData.Params.AddOrUpdate("Description", this.Description);
        this.HomeScreen.ScreenData.Params.AddOrUpdate("TournamentTileTypeId", this.TypeId.ToString());

        // Type 2 skips the view-all screen entirely, 3 and 4 add no region, 5 sets StateId to "-1"
        // so any earlier state value is overwritten, and 6 sends both ids.
        switch (TypeId)
        {
            //Local
            case 2:
                this.HomeScreen.GoToTournamentRank();
                return;
            //International
            case 3:
                break;
            //Company
            case 4:
                break;
            //Country
            case 5:
                this.HomeScreen.ScreenData.Params.AddOrUpdate("CountryId", this.CountryId.ToString());
                this.HomeScreen.ScreenData.Params.AddOrUpdate("StateId", "-1");
                break;
            //State
            case 6:
                this.HomeScreen.ScreenData.Params.AddOrUpdate("CountryId", this.CountryId.ToString());
                this.HomeScreen.ScreenData.Params.AddOrUpdate("StateId", this.StateId.ToString());
                break;
        }

        this.HomeScreen.GoToLeaderboardViewAllScreen();
    }

    public void SwitchLeaderboardType(int Id)
    {
        // The menu is toggled before the duplicate check, so picking the id already shown still
        // changes menu visibility and then returns.
        ShowHideMenu();
        if (Id == lastUsedId) return;
        HomeScreen.SwitchTournamentLeaderboard(Id, this);
    }
}
