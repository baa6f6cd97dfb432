/*
 * Shows the businesses where the selected player is VIP. On start it records this screen and the
 * player in a new ScreenStack entry, sets the header to the player's alias, loads the VIP scroller
 * and reports the screen to Firebase Analytics.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class ED_PlayerVIPScreen : ED_ScreenV2
{
    public ED_VIPScroller Scroller;
    public Text Header;
    public Text Description;

    protected override void Awake()
    {
        base.Awake();

        // Gives the scroller its back-reference to this screen in Awake, before any Start runs.
        Scroller.Screen = this;
    }

    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.PlayerProfileVIP;
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;

        #region DEBUG
        if (string.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias))
        {
            ED_GreedCityManager.SelectedPlayer.Alias = "TestPlayer01";
            ED_GreedCityManager.SelectedPlayer.Id = 3;
        }
        #endregion

        UpdateScreen(ED_GreedCityManager.SelectedPlayer.Alias, "is the VIP at these businesses");
        Scroller.Load();

        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("Player", "VIP Screen");
    }

    void UpdateScreen(string header, string description)
    {
        Header.text = header;
        Description.text = description;
    }

    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        // Scroller state is saved only when the navigation keeps the stack.
        if (keepStack)
            Scroller.SaveData();
        base.GoToScreen(screen, keepStack);
    }
}
