using UnityEngine;

/// <summary>
/// Profile of the selected player: its history (shown by ViewHistory), its businesses (shown by
/// ViewBusinesses) and the social bar that opens its VIP, following, followers and friends lists.
/// </summary>
public class ED_PlayerProfileScreen : ED_Screen
{
    public ED_PlayerProfileHistoryPanel HistoryPanel;
    public ED_PlayerBusinessesScroller Businesses;
    public ED_SocialBarRow SocialBar;

    protected override void Awake()
    {
        base.Awake();
        Businesses.Screen = this;
        // The businesses list loads when it is first shown.
        Businesses.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.PlayerProfile;
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;

        SocialBar.SetData(new ED_SocialBarRowItem { Screen = this });

        // Coming back, the saved data belongs to the list that was left; the history loads when it
        // is first shown.
        if (ED_GreedCityManager.GetScreenSettings("Tab") == "Businesses")
            ViewBusinesses();
        else
            HistoryPanel.ScreenData = ED_GreedCityManager.ScreenData;
        HistoryPanel.HistoryScroller.LoadFromServer();
    }

    public void ViewBusinesses()
    {
        ED_GreedCityManager.AddScreenSetting("Tab", "Businesses");
        HistoryPanel.gameObject.SetActive(false);
        Businesses.gameObject.SetActive(true);
    }

    public void ViewHistory()
    {
        ED_GreedCityManager.AddScreenSetting("Tab", "History");
        Businesses.gameObject.SetActive(false);
        HistoryPanel.gameObject.SetActive(true);
    }

    public void GoToVIP()
    {
        GoToScreen(ScreenName.PlayerProfileVIP, true);
    }

    public void GoToFollowing()
    {
        GoToPlayers(ED_PlayerScreenType.Following);
    }

    public void GoToFollowers()
    {
        GoToPlayers(ED_PlayerScreenType.Followers);
    }

    public void GoToFriends()
    {
        GoToPlayers(ED_PlayerScreenType.Friends);
    }

    void GoToPlayers(ED_PlayerScreenType type)
    {
        ScreenData.Params["PlayersType"] = ((int)type).ToString();
        GoToScreen(ScreenName.PlayerProfilePlayers, true);
    }

    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        // The shown list is saved so that coming back restores it.
        if (keepStack)
        {
            if (Businesses.gameObject.activeSelf)
                Businesses.SaveData();
            else
                HistoryPanel.HistoryScroller.SaveData();
        }
        base.GoToScreen(screen, keepStack);
    }
}
