/*
 * Screen that points its scroller back at itself in Awake, then in Start builds its screen-stack
 * entry from the manager's shared params and reports the screen to Firebase Analytics.
 */
using Firebase.Analytics;

using UnityEngine.UI;

public class ED_LeaderboardTopCountriesV2 : ED_ScreenV2
{
    public ED_LeaderboardTopCountriesScroller Scroller;

    protected override void Awake()
    {
        base.Awake();

        Scroller.Screen = this;
    }

    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.LeaderboardTopCountries;
        ScreenData.Params = ED_GreedCityManager.Params;

        FirebaseAnalytics.SetCurrentScreen("Leaderboards", "Top Countries");
    }
}
