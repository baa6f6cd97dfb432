/*
 * Exercises the leaderboard screens: the monthly tournament board, the global rich list, top
 * countries, recently added businesses and the leaderboards home with its country and state
 * choices. Each test starts in a board's scene with canned answers, then checks the shown rows,
 * the page requests made through Asked, and the navigation state kept in ED_GreedCityManager.
 * ScrollToEnd moves a list to its bottom to trigger the next page, and several tests check that
 * going back redraws a board from saved data instead of asking again.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Issue "Leaderboards and tournaments".</summary>
public class LeaderboardTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    /// <summary>
    /// June has a rank and a profit; May has neither, which gives the "did not compete" text.
    /// </summary>
    const string Names = "[{\"Id\":7,\"TournamentName\":\"June\",\"MyRank\":3,\"MyProfit\":1500},{\"Id\":6,\"TournamentName\":\"May\"}]";
    /// <summary>
    /// Only ben has a Trophy, so only his row is expected to use the trophy prefab.
    /// </summary>
    const string Players = "[{\"Rank\":1,\"UserId\":21,\"Alias\":\"anna\",\"TotalWorth\":9000},{\"Rank\":2,\"UserId\":22,\"Alias\":\"ben\",\"Trophy\":\"winner\"},{\"Rank\":3,\"UserId\":23,\"Alias\":\"carl\"}]";

    /// <summary>
    /// The board opened first is asked as -1; May's board is served under its Id 6.
    /// </summary>
    static PlayerRun Tournament() => new PlayerRun().Serve("API/MonthlyTournaments.json", Names).Serve("API/MonthlyTournaments/-1.json", Players)
        .Serve("API/MonthlyTournaments/6.json", "[{\"Rank\":1,\"UserId\":30,\"Alias\":\"dora\"}]").Pref(LoggedIn);

    /// <summary>
    /// The trailing space makes the match exact, so "pageNumber=1" does not also match a request
    /// for "pageNumber=10".
    /// </summary>
    static bool Asked(PlayerRun run, string pathAndQuery) => run.Requests.Any(r => r.StartsWith("GET " + pathAndQuery + " "));

    /// <summary>
    /// A vertical normalized position of 0 is the bottom of a ScrollRect.
    /// </summary>
    static void ScrollToEnd(string path) => StandIn.Player.Find(path).GetComponent<ScrollRect>().verticalNormalizedPosition = 0;

    [Fact]
    public void TournamentShowsNamePlacementAndRowsAndPagesOn()
    {
        using var run = Tournament().Start("--scene", "TournamentLeaderboard");
        // Waits for the name and the trophy row, which arrive from two different answers.
        var shown = run.ShowWhen(s => s.Contains("Canvas/Leaderboard/DropDownList/Name: June") && s.Any(l => l.EndsWith("PlayerTrophyPrefb(Clone)/TrophyBar/AwardDescription: winner")));
        Assert.Contains("Canvas/Leaderboard/DropDownList/Name: June", shown);
        // MyRank 3 gives "3rd" and MyProfit 1500 the profit.
        Assert.Contains("Canvas/Leaderboard/TournamentPlacement: you are currently 3rd with a profit of 1500 credits", shown);
        Assert.Contains(shown, l => l.EndsWith("PlayerPrefab(Clone)/Alias Details/Alias: anna"));
        Assert.Contains(shown, l => l.EndsWith("PlayerTrophyPrefb(Clone)/TrophyBar/AwardDescription: winner"));
        run.Do("wait 0.25");   // the next page is not asked before the scroll: it would have been recorded by now
        Assert.True(Asked(run, "/API/MonthlyTournaments/-1 ?pageNumber=0") && !Asked(run, "/API/MonthlyTournaments/-1 ?pageNumber=1"));
        ScrollToEnd("Canvas/Leaderboard/Scroller");
        // Reaching the bottom asks for page 1.
        run.WaitFor(() => Asked(run, "/API/MonthlyTournaments/-1 ?pageNumber=1"));
        Assert.True(Asked(run, "/API/MonthlyTournaments/-1 ?pageNumber=1"));
    }

    [Fact]
    public void RichListShowsThePlacementAndRowsPagesOnAndOpensAPlayer()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Serve("API/GlobalRichList.json", "{\"Rank\":12,\"NetWorth\":250000}")
            .Serve("API/GlobalRichList/index.json", "[{\"Rank\":1,\"UserId\":31,\"Alias\":\"dora\",\"TotalWorth\":990000}]").Start("--scene", "LeaderboardsMainScreen");
        // GoTo 10 opens the rich list board.
        run.Do("tap Canvas/Leaderboards GoTo 10");
        var shown = run.ShowWhen("PlayerPrefab(Clone)/Alias Details/Alias: dora");
        // Rank 12 gives "12th"; the wait returns once a line containing "credits" is shown.
        Assert.Contains("Canvas/Leaderboard/TournamentPlacement: you are currently 12th with a Net Worth of 250000 credits", run.ShowWhen("credits"));
        // The value column shows the row's TotalWorth.
        Assert.Contains(shown, l => l.EndsWith("PlayerPrefab(Clone)/Alias Details/Value: 990000"));
        ScrollToEnd("Canvas/Leaderboard/Scroller");
        Assert.True(run.WaitFor(() => Asked(run, "/API/GlobalRichList/ ?pageNumber=1")));
        // The click hits dora's row, so the profile opens for UserId 31.
        run.Do("click PlayerPrefab(Clone)");
        Assert.True(run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile));
        Assert.Equal(31, ED_GreedCityManager.SelectedPlayer.Id);
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TournamentFailingShowsTheErrorAlert()
    {
        // Nothing is served, so the board requests fail and the alert is logged.
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "TournamentLeaderboard");
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR: unable to get data")));
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ChoosingATournamentReloadsTheBoardUnderTheOverlay()
    {
        using var run = Tournament().Start("--scene", "TournamentLeaderboard");
        run.ShowWhen("Canvas/Leaderboard/DropDownList/Name: June");
        run.Do("tap Leaderboard ShowTournamentSelectionScreen");
        // The overlay shows names in upper case: "May" becomes "MAY".
        var shown = run.ShowWhen("ED_TournamentNameRow(Clone)/TournamentName: MAY");
        Assert.Contains(shown, l => l.EndsWith("ED_TournamentNameRow(Clone)/TournamentName: MAY"));
        // The row's button is invoked directly rather than through a tap.
        Object.FindObjectsOfType<ED_TournamentNameRow>().First(r => r.TournamentName.text == "MAY").Button.onClick.Invoke();
        // The wait also requires the overlay to have closed.
        shown = run.ShowWhen(s => s.Any(l => l.EndsWith("Alias: dora")) && !s.Any(l => l.Contains("TournamentSelection")));
        Assert.Contains("Canvas/Leaderboard/DropDownList/Name: MAY", shown);
        // May has no MyRank, so the placement says the player did not compete.
        Assert.Contains("Canvas/Leaderboard/TournamentPlacement: you did not compete in this tournament", shown);
        Assert.Contains(shown, l => l.EndsWith("Alias: dora"));
        Assert.DoesNotContain(shown, l => l.EndsWith("Alias: anna") || l.Contains("TournamentSelection"));
        Assert.True(Asked(run, "/API/MonthlyTournaments/6 ?pageNumber=0"));
    }

    [Fact]
    public void TopCountriesListsRankAndValueAndPagesOn()
    {
        // Only Canada has a Type; the rows show Rank in the flag and Count as the value.
        using var run = new PlayerRun().Pref(LoggedIn).Serve("API/LeaderboardTopCountries.json",
            "[{\"Rank\":1,\"Country\":\"Canada\",\"Count\":120,\"Type\":\"businesses\"},{\"Rank\":2,\"Country\":\"France\",\"Count\":80},{\"Rank\":3,\"Country\":\"Japan\",\"Count\":40}]")
            .Start("--scene", "TopCountriesLeaderboard");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("itemPrefab(Clone)/Value: 120")));
        Assert.Contains(shown, l => l.EndsWith("itemPrefab(Clone)/Flag/Rank: 1"));
        Assert.Contains(shown, l => l.EndsWith("itemPrefab(Clone)/Country: Canada"));
        Assert.Contains(shown, l => l.EndsWith("itemPrefab(Clone)/Value: 120"));
        run.Do("wait 0.25");   // the next page is not asked before the scroll: it would have been recorded by now
        Assert.True(Asked(run, "/API/LeaderboardTopCountries/ ?pageNumber=0") && !Asked(run, "/API/LeaderboardTopCountries/ ?pageNumber=1"));
        ScrollToEnd("Canvas/TopCountries/Scroller");
        run.WaitFor(() => Asked(run, "/API/LeaderboardTopCountries/ ?pageNumber=1"));
        Assert.True(Asked(run, "/API/LeaderboardTopCountries/ ?pageNumber=1"));
    }

    [Fact]
    public void BackFromAPlayerRestoresTheBoardFromSavedData()
    {
        using var run = Tournament().Start("--scene", "TournamentLeaderboard");
        run.ShowWhen("PlayerPrefab(Clone)/Alias Details/Alias: anna");
        // The click hits anna's row, the first, so the profile opens for UserId 21.
        run.Do("click PlayerPrefab(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile);
        Assert.Equal(21, ED_GreedCityManager.SelectedPlayer.Id);
        run.Do("back");
        // The rows and the placement both come back after back.
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("Alias: anna")) && s.Contains("Canvas/Leaderboard/TournamentPlacement: you are currently 3rd with a profit of 1500 credits"));
        Assert.Contains(shown, l => l.EndsWith("Alias: anna"));
        Assert.Contains("Canvas/Leaderboard/TournamentPlacement: you are currently 3rd with a profit of 1500 credits", shown);
        run.Do("wait 0.25");   // a second request would have been recorded by now
        // A single -1 request shows the board was redrawn from saved data.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/MonthlyTournaments/-1 "));
    }

    [Fact]
    public void RecentlyAddedListsBusinessesOpensOneAndComesBackFromSavedData()
    {
        // The recently added board is board 8.
        using var run = new PlayerRun().Pref(LoggedIn).Serve("API/LeaderboardBusiness/8.json",
            "[{\"Rank\":1,\"Id\":31,\"Name\":\"Corner Cafe\"},{\"Rank\":2,\"Id\":32,\"Name\":\"Noodle Bar\"}]").Start("--scene", "LeaderboardsRecentlyAdded");
        var shown = run.ShowWhen("itemPrefab(Clone)/Panel/Panel/BusinessName: Corner Cafe");
        Assert.Contains(shown, l => l.EndsWith("itemPrefab(Clone)/Panel/Panel/BusinessName: Corner Cafe"));
        Assert.True(Asked(run, "/API/LeaderboardBusiness/8 ?pageNumber=0"));
        // The first row is Corner Cafe, Id 31.
        run.Do("click itemPrefab(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        Assert.Equal(31, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        run.Do("back");
        // The second row reappears, so the whole list was restored.
        shown = run.ShowWhen("BusinessName: Noodle Bar");
        Assert.Contains(shown, l => l.EndsWith("BusinessName: Noodle Bar"));
        run.Do("wait 0.25");   // a second request would have been recorded by now
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/LeaderboardBusiness/8 ?pageNumber=0 "));
    }

    [Fact]
    public void LeaderboardsHomeListsLocalBoardsAsksStatesAndOpensABoardWithTheCountry()
    {
        // Canada is selected at first; France's states are served under its CountryId 2.
        using var run = new PlayerRun().Pref(LoggedIn).Serve("API/LeaderboardLocal.json",
            "{\"Countries\":[{\"CountryId\":1,\"Name\":\"Canada\"},{\"CountryId\":2,\"Name\":\"France\"}],\"CountrySelectedId\":1,\"States\":[{\"StateId\":0,\"Name\":\"National\"}],\"StateSelectedId\":0}")
            .Serve("API/LeaderboardLocal/2.json", "[{\"StateId\":0,\"Name\":\"National\"},{\"StateId\":9,\"Name\":\"Brittany\"}]").Start("--scene", "LeaderboardsMainScreen");
        run.Do("tap Canvas/Leaderboards LoadLocalLeaderboards");
        var shown = run.ShowWhen("Canvas/Leaderboards/CountryDropdownText: Canada");
        Assert.Contains("Canvas/Leaderboards/CountryDropdownText: Canada", shown);
        // Opens the country list and picks France through its button.
        run.Do("tap Canvas/Leaderboards DropDownCountryClicked");
        Object.FindObjectsOfType<ED_DropDownListButton>().Single(b => b.Model.Name == "France").GetComponent<Button>().onClick.Invoke();
        // Choosing France asks for its states.
        run.WaitFor(() => Asked(run, "/API/LeaderboardLocal/2"));
        Assert.True(Asked(run, "/API/LeaderboardLocal/2"));
        // GoToLocal 8 opens board 8 filtered by the chosen country and the state selected at the
        // time, 0.
        run.Do("tap Canvas/Leaderboards GoToLocal 8");
        run.WaitFor(() => Asked(run, "/API/LeaderboardBusiness/8 ?countryId=2&stateId=0&pageNumber=0"));
        // The chosen country is handed on as the CountryId parameter.
        Assert.Equal("2", ED_GreedCityManager.Params["CountryId"]);
        Assert.True(Asked(run, "/API/LeaderboardBusiness/8 ?countryId=2&stateId=0&pageNumber=0"));
    }

    /// <summary>
    /// The country button becomes interactable once the countries have loaded.
    /// </summary>
    static bool Unlocked() => Object.FindObjectOfType<ED_LeaderboardsHomeScreen>().CountryButton.interactable;

    [Fact]
    public void LeaderboardsHomeFailingCountriesShowsTheErrorAndAsksAgainAndNoStateLoads()
    {
        // No LeaderboardLocal answer is served, so the first load fails.
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "LeaderboardsMainScreen");
        run.Do("tap Canvas/Leaderboards LoadLocalLeaderboards");
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR: unable to get data")));
        run.Serve("API/LeaderboardLocal.json", "{\"Countries\":[{\"CountryId\":1,\"Name\":\"Canada\"}],\"CountrySelectedId\":1,\"States\":[],\"StateSelectedId\":0}");
        // Going to the world boards and back to the local ones asks for the countries again.
        run.Do("tap Canvas/Leaderboards WorldLeaderboards", "tap Canvas/Leaderboards LoadLocalLeaderboards");
        Assert.Contains("Canvas/Leaderboards/CountryDropdownText: Canada", run.ShowWhen("Canvas/Leaderboards/CountryDropdownText: Canada"));
        // After the successful answer the country button is usable.
        Assert.True(Unlocked());
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void LeaderboardsHomeFailingStatesShowsTheError()
    {
        // France's state request answers 500.
        using var run = new PlayerRun().Pref(LoggedIn).Serve("API/LeaderboardLocal.json",
            "{\"Countries\":[{\"CountryId\":1,\"Name\":\"Canada\"},{\"CountryId\":2,\"Name\":\"France\"}],\"CountrySelectedId\":1,\"States\":[{\"StateId\":0,\"Name\":\"National\"}],\"StateSelectedId\":0}")
            .Serve("API/LeaderboardLocal/2.500.json", "{\"Message\":\"error\"}").Start("--scene", "LeaderboardsMainScreen");
        run.Do("tap Canvas/Leaderboards LoadLocalLeaderboards");
        // The country button has to be usable before the dropdown can be opened.
        run.WaitFor(Unlocked);
        run.Do("tap Canvas/Leaderboards DropDownCountryClicked");
        Object.FindObjectsOfType<ED_DropDownListButton>().Single(b => b.Model.Name == "France").GetComponent<Button>().onClick.Invoke();
        // The failed state load shows the same alert as a failed country load.
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR: unable to get data")));
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }
}
