/*
 * Shows the recently added businesses leaderboard and gives the scroller its scope and a snapshot.
 * Start records a snapshot for this screen that shares the manager's Params, switches the scroller
 * to a local country and state list when those params are present, sets the texts, reports the
 * screen to Firebase Analytics and loads the scroller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class ED_LeaderboardRecentlyAddedScreen : ED_ScreenV2 {
    public ED_LeaderboardRecentlyAddedScroller Scroller;
    public Text Header;
    public Text Description;

    /// <summary>
    /// Links the scroller back to this screen before any Start runs.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        Scroller.Screen = this;
    }

    protected override void Start()
    {
        base.Start();
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.LeaderboardRecentBusinessesAdded;
        ScreenData.Params = ED_GreedCityManager.Params;
        // StateId must be present whenever CountryId is; both go through Convert.ToInt16, which
        // throws for non-numeric text or values outside -32768 to 32767.
        if (ED_GreedCityManager.Params.ContainsKey("CountryId"))
        {
            var countryId = ED_GreedCityManager.Params["CountryId"];
            var stateId = ED_GreedCityManager.Params["StateId"];
            Scroller.isLocal = true;
            Scroller.CountryId = Convert.ToInt16(countryId);
            Scroller.StateId = Convert.ToInt16(stateId);            
        }
        UpdateScreen("RECENTLY ADDED BUSINESSES", "the latest businesses added to Greed City, ranked by most recently added");
        FirebaseAnalytics.SetCurrentScreen("Leaderboards", "Recently Added");
        Scroller.Load();
    }

    private void UpdateScreen(string header, string description)
    {
        Header.text = header;
        Description.text = description;
    }

    /// <summary>
    /// Scroller state is saved before leaving only when the back stack is kept.
    /// </summary>
    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        if (keepStack) Scroller.SaveData();
        base.GoToScreen(screen, keepStack);
    }

}
