/*
 * Drives the running player through the home screen, the main menu bar and the screen back stack,
 * each test starting a PlayerRun inside a using so it is disposed when the test ends. Home_
 * prepares a run that serves the Home body for MainHome and starts from logged-in preferences.
 * Tests read the screen as "path: value" lines and wait on them with ShowWhen or WaitFor, and they
 * check navigation through the static ED_GreedCityManager fields. Requests come back as text such
 * as "GET /API/MainHome/..." so a test can check what was sent and how often, and Clean ends most
 * tests by scanning the log for exceptions.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

/// <summary>Issue "Home screen, the menus and the back stack".</summary>
public class HomeTests
{
    /// <summary>
    /// LoggedIn is left without its closing brace so that a test can append more preference fields
    /// and close it itself, e.g. LoggedIn + ",\"Diamonds\":3}". Its Credits of 100 is the cached
    /// total the home screen shows before the answer arrives.
    /// </summary>
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1,\"UserId\":5,\"Credits\":100";
    /// <summary>
    /// Home holds one deck card, one tournament card, one claimable card and two mission tiles,
    /// five items in all, which is why the home test expects five ToggleGroup entries. The card's
    /// Credits 100 and Diamonds 5 are what the claim test adds to the answer's 1500 and 1.
    /// </summary>
    const string Home = "{\"Alias\":\"boss\",\"Credits\":1500,\"Diamonds\":1,\"TournamentRank\":2,\"TournamentName\":\"City cup\",\"isRegistered\":true,"
        + "\"Notificatinos\":4,\"DeckCards\":[{\"Id\":11,\"Description\":\"Pick a card\"}],"
        + "\"TournamentCard\":[{\"Header\":\"LOCAL\",\"TypeId\":2,\"Players\":[{\"UserId\":8,\"Alias\":\"leader\",\"Credits\":900,\"Rank\":1}]}],"
        + "\"Cards\":[{\"Id\":7,\"TypeId\":3,\"Header\":\"FREE DIAMONDS\",\"IconName\":\"DiamondHiRes\",\"Diamonds\":5,\"Credits\":100,\"Priority\":1}],"
        + "\"MissionCompleteTiles\":[" + Mission + "," + Daily + "]}";
    /// <summary>
    /// Mission is kept separate so that a test can cut it out of Home with Replace, together with
    /// its trailing comma, and serve a reloaded answer without that tile.
    /// </summary>
    const string Mission = "{\"Id\":21,\"TypeId\":1,\"Mission\":\"Check in 3 times\",\"Priority\":2}";
    /// <summary>
    /// Daily's TypeId 2 is the case whose claim is expected to go to /API/DailyReward/ rather than
    /// /API/Mission/, with its Id 22 sent as MissionRewardId.
    /// </summary>
    const string Daily = "{\"Id\":22,\"TypeId\":2,\"Mission\":\"Daily reward\",\"Priority\":3}";

    /// <summary>
    /// The default prefs close LoggedIn with "}"; a caller passing its own prefs must supply a
    /// complete JSON object.
    /// </summary>
    static PlayerRun Home_(string prefs = LoggedIn + "}") => new PlayerRun().Serve("API/MainHome.json", Home).Pref(prefs);

    /// <summary>
    /// Any log line starting with "Exception" fails the test, even if the asserted screen still
    /// looked right.
    /// </summary>
    static bool Clean(PlayerRun run) => !run.Player.Log.Any(l => l.StartsWith("Exception"));

    [Fact]
    public void SignedOutAsksForTheWelcomeScreen()
    {
        // With isLoggedIn 0 the player is expected to load WelcomeScreen; the load is seen only as
        // its failure message in the log.
        using var run = Home_("{\"isLoggedIn\":0}").Start();
        Assert.True(run.Logged(l => l.Contains("Scene 'WelcomeScreen' couldn't be loaded")));
        run.Do("wait 0.25");   // a request would have been recorded by now
        // A signed-out start must not fetch the home data at all.
        Assert.DoesNotContain(run.Requests, r => r.Contains("/API/MainHome/"));
        Assert.True(Clean(run));
    }

    [Fact]
    public void HomeShowsTheAnswerAndOneCardPerItem()
    {
        using var run = Home_().Start();
        // Do with no commands returns the current screen lines; the 100 comes from the LoggedIn
        // preferences, not from the answer.
        Assert.Contains(run.Do(), l => l == "Canvas/Home/Credits: 100");   // the cached total, before the answer
        // "1 diamond" is singular for a count of 1, and RankOrdinal "nd" follows from
        // TournamentRank 2.
        var lines = new[] { "Alias: boss", "Credits: 1500", "Diamonds: 1 diamond", "Rank: 2", "RankOrdinal: nd", "TournamentName: City cup", "Notifications/Text: 4" }
            .Select(l => "Canvas/Home/" + l).ToArray();
        // The wait ends only when every asynchronous part has arrived; the asserts below repeat
        // the same checks one by one so that a failure names the missing line.
        var shown = run.ShowWhen(s => lines.All(s.Contains) && s.Count(l => l.EndsWith("MissionCompletePrefab(Clone): [ ]")) == 2
            && s.Count(l => l.StartsWith("Canvas/Home/ToggleGroup/")) == 5 && s.Any(l => l.EndsWith("HomeCardPrefab(Clone)/Header: FREE DIAMONDS")));
        foreach (var line in lines)
            Assert.Contains(line, shown);
        // Days depends on the run, so only its label is checked.
        Assert.Contains(shown, l => l.StartsWith("Canvas/Home/Days: "));
        Assert.Contains(shown, l => l.EndsWith("HomeDeckCardPrefab(Clone)/Description: Pick a card"));
        Assert.Contains(shown, l => l.EndsWith("HomeTournamentCardPrefab(Clone)/Players0/Alias: leader"));
        Assert.Contains(shown, l => l.EndsWith("HomeCardPrefab(Clone)/Header: FREE DIAMONDS"));
        Assert.Equal(2, shown.Count(l => l.EndsWith("MissionCompletePrefab(Clone): [ ]")));
        Assert.Equal(5, shown.Count(l => l.StartsWith("Canvas/Home/ToggleGroup/")));
        // isRegistered is true in Home, so no sign-up tile is expected.
        Assert.DoesNotContain(shown, l => l.Contains("SignupTile"));
        Assert.True(Clean(run));
    }

    [Fact]
    public void SteppingTheCarouselReachesTheThirdCard()
    {
        // One deck card plus two mission tiles give the carousel exactly three entries.
        using var run = new PlayerRun().Serve("API/MainHome.json", "{\"isRegistered\":true,\"DeckCards\":[{\"Id\":11,\"Description\":\"Pick a card\"}],"
            + "\"MissionCompleteTiles\":[" + Mission + "," + Daily + "]}").Pref(LoggedIn + "}").Start();
        // Each carousel line ends in "[x]" or "[ ]"; keeping its last three characters gives the
        // selection state of every card in screen order.
        string[] Cards() => StandIn.Player.Show().Where(l => l.StartsWith("Canvas/Home/ScrollerContainer/") && l.EndsWith("]")).Select(l => l[^3..]).ToArray();
        Assert.True(run.WaitFor(() => Cards().Length == 3));
        // Two taps move the selection from the first card to the second and then to the third.
        run.Do("tap Carousel NextToggle", "tap Carousel NextToggle");
        Assert.Equal(new[] { "[ ]", "[ ]", "[x]" }, Cards());
        Assert.True(Clean(run));
    }

    [Fact]
    public void GuestGetsTheSignUpTile()
    {
        // With isRegistered false the sign-up tile is expected to be shown and selected.
        using var run = new PlayerRun().Serve("API/MainHome.json", "{\"Alias\":\"guest\",\"isRegistered\":false}").Pref(LoggedIn + "}").Start();
        Assert.Contains(run.ShowWhen("Canvas/Home/ScrollerContainer/SignupTile(Clone): [x]"), l => l == "Canvas/Home/ScrollerContainer/SignupTile(Clone): [x]");
    }

    [Fact]
    public void ServerDownKeepsTheCachedValues()
    {
        // Port 1 on the loopback address refuses the connection; Alias and Diamonds come from the
        // preferences and Credits 100 from LoggedIn.
        using var run = new PlayerRun().Pref(LoggedIn + ",\"Alias\":\"cached\",\"Diamonds\":3}").Start("--server", "http://127.0.0.1:1/");
        var shown = run.Do("wait 0.5");   // the refused request changes nothing: no answer to wait for
        Assert.Contains("Canvas/Home/Alias: cached", shown);
        Assert.Contains("Canvas/Home/Credits: 100", shown);
        // A count of 3 gives the plural "diamonds".
        Assert.Contains("Canvas/Home/Diamonds: 3 diamonds", shown);
        Assert.True(Clean(run));
    }

    [Fact]
    public void UnauthorizedAsksForCreateAlias()
    {
        // The listener takes the place of the server for this one test, on a URL from FreeUrl.
        var url = PlayerRun.FreeUrl();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // The loop answers every request with 401 until the listener is disposed at the end of the
        // test, when GetContextAsync throws one of the two caught exceptions and the task ends
        // quietly.
        _ = Task.Run(async () => { try { while (true) { var c = await listener.GetContextAsync(); c.Response.StatusCode = 401; c.Response.Close(); } } catch (HttpListenerException) { } catch (System.ObjectDisposedException) { } });
        using var run = new PlayerRun().Pref(LoggedIn + "}").Start("--server", url);
        // A 401 on the home request is expected to send the player to CreateAlias, seen as its
        // failure-to-load message.
        Assert.True(run.Logged(l => l.Contains("Scene 'CreateAlias' couldn't be loaded")));
    }

    [Fact]
    public void ClaimsUpdateTotalsRemoveTilesAndTellTheServer()
    {
        using var run = Home_().Start();
        // A claim adds to the totals shown: let them reach the answer first.
        run.ShowWhen(s => s.Contains("Canvas/Home/Credits: 1500") && s.Contains("Canvas/Home/Diamonds: 1 diamond"));
        // Tapping the card claims its reward.
        run.Do("tap HomeCardPrefab(Clone) OnClick");
        // 1500 + 100 = 1600 credits and 1 + 5 = 6 diamonds; the claimed card leaves the carousel,
        // so the toggles drop from 5 to 4.
        var shown = run.ShowWhen(s => s.Contains("Canvas/Home/Credits: 1600") && s.Contains("Canvas/Home/Diamonds: 6 diamonds")
            && !s.Any(l => l.Contains("HomeCardPrefab(Clone)")) && s.Count(l => l.StartsWith("Canvas/Home/ToggleGroup/")) == 4);
        Assert.Contains("Canvas/Home/Credits: 1600", shown);
        Assert.Contains("Canvas/Home/Diamonds: 6 diamonds", shown);
        Assert.DoesNotContain(shown, l => l.Contains("HomeCardPrefab(Clone)"));
        Assert.Equal(4, shown.Count(l => l.StartsWith("Canvas/Home/ToggleGroup/")));
        // The profile PUT identifies the claimed card by its Id 7 and TypeId 3.
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/Profile/") && r.Contains("Body={\"Id\":7,\"TypeId\":3}")));

        run.Serve("API/MainHome.json", Home.Replace(Mission + ",", ""));   // the server drops the claimed mission
        // The tap hits the first remaining tile, Mission, which must vanish from the returned
        // lines at once.
        Assert.DoesNotContain(run.Do("tap MissionCompletePrefab(Clone) OnClick"), l => l.Contains("Check in 3 times"));
        // Mission's TypeId 1 sends the claim to /API/Mission/ with its Id 21.
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/Mission/") && r.Contains("Body={\"MissionRewardId\":21}")));
        run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/MainHome/")) == 2);   // the claim reloads the home data
        // After the reload the tile stays gone, because the newly served answer no longer contains
        // it.
        Assert.DoesNotContain(run.Do("wait 0.25"), l => l.Contains("Check in 3 times"));
        // Only Daily is left, so this tap claims it.
        Assert.DoesNotContain(run.Do("tap MissionCompletePrefab(Clone) OnClick"), l => l.Contains("Daily reward"));
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/DailyReward/") && r.Contains("Body={\"MissionRewardId\":22}")));
        Assert.True(Clean(run));
    }

    [Fact]
    public void ChangedLanguageIsSentOnce()
    {
        // The stored language is FR; the player is expected to send EN to the server.
        using var run = Home_(LoggedIn + ",\"CurrentLanguage\":\"FR\"}").Start();
        run.ShowWhen("Canvas/Home/Alias: boss");
        // Regaining focus is expected to reload the home data, giving the second MainHome GET
        // waited for below.
        run.Do("focus");
        run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/MainHome/")) == 2);
        run.Do("wait 0.25");   // a second language request would have been recorded by now
        // Exactly one language PUT, even across the focus reload; the body's field name is what
        // the player sends.
        Assert.Single(run.Requests, r => r.StartsWith("PUT /API/Language/") && r.Contains("Body={\"LanugageCode\":\"EN\"}"));
        Assert.Equal(2, run.Requests.Count(r => r.StartsWith("GET /API/MainHome/")));
    }

    [Fact]
    public void NewVersionGoesToWhatsNewOnce()
    {
        // With a stored LastVersion of 60 the player is expected to open WhatsNew instead of the
        // home screen.
        using var run = Home_(LoggedIn + ",\"RateUsCount\":2,\"LastVersion\":60}").Start();
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.WhatsNew);
        Assert.Equal(ScreenName.WhatsNew, ED_GreedCityManager.CurrentScreen);
        // Home is pushed onto the stack before WhatsNew opens, so back can return to it.
        Assert.Equal(ScreenName.Home, Assert.Single(ED_GreedCityManager.ScreenStack).Screen);
        run.Do("wait 0.25");   // a request would have been recorded by now
        // Leaving for WhatsNew means the home data is not fetched.
        Assert.DoesNotContain(run.Requests, r => r.Contains("/API/MainHome/"));
        // Loading HomePage directly fetches and shows the home answer.
        run.Do("scene HomePage");
        Assert.Contains("Canvas/Home/Alias: boss", run.ShowWhen("Canvas/Home/Alias: boss"));
    }

    [Fact]
    public void MainMenuLoadsTheScreensInTheTable()
    {
        // The Rules answer is a plain JSON string.
        using var run = Home_().Serve("API/Rules.json", "\"Rule one\"").Start();
        run.ShowWhen("Canvas/Home/Alias: boss");
        run.Do("tap MainMenuBar GoToRules");
        Assert.Contains(run.ShowWhen("Rules: Rule one"), l => l.EndsWith("Rules: Rule one"));
        run.Do("tap MainMenuBar GoToAbout");
        // About is checked by the engine's active scene name.
        run.WaitFor(() => StandIn.Engine.ActiveScene == "About");
        Assert.Equal("About", StandIn.Engine.ActiveScene);
        run.Do("tap MainMenuBar GoToHome");
        Assert.Contains("Canvas/Home/Alias: boss", run.ShowWhen("Canvas/Home/Alias: boss"));
        run.Do("tap MainMenuBar GoToSettings");
        // Settings is reached through the menu bar like the screens above.
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.Settings);
        Assert.Equal(ScreenName.Settings, ED_GreedCityManager.CurrentScreen);
        Assert.Empty(ED_GreedCityManager.ScreenStack);   // the menu bar does not push
    }

    [Fact]
    public void BackPopsTheScreenAndRestoresItsData()
    {
        using var run = Home_().Serve("API/Rules.json", "\"Rule one\"").Start();
        run.WaitFor(() => ED_GreedCityManager.ScreenData != null);   // the home screen keeps its answer
        // A setting stored on the current screen is expected to travel with its stack entry and
        // come back on back.
        ED_GreedCityManager.AddScreenSetting("Sort", "2");
        run.Do("tap Canvas/Home GoToRulesScreen");
        Assert.Contains(run.ShowWhen("Rules: Rule one"), l => l.EndsWith("Rules: Rule one"));
        Assert.Equal(ScreenName.Home, Assert.Single(ED_GreedCityManager.ScreenStack).Screen);
        // The pushed Rules screen starts without the home screen's setting.
        Assert.Null(ED_GreedCityManager.GetScreenSettings("Sort"));
        run.Do("back");
        Assert.Contains("Canvas/Home/Alias: boss", run.ShowWhen("Canvas/Home/Alias: boss"));
        // Back restored the setting together with the screen.
        Assert.Equal("2", ED_GreedCityManager.GetScreenSettings("Sort"));
        run.Do("wait 0.25");   // a second request would have been recorded by now
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/MainHome/"));   // shown again from the saved answer
    }

    [Fact]
    public void BackWithAnEmptyStackGoesHome()
    {
        // Starting straight in Rules leaves the back stack empty.
        using var run = Home_().Start("--scene", "Rules");
        run.Asked(r => r.StartsWith("GET /API/Rules/"));   // the screen has started
        // With nothing to pop, back falls through to the home screen.
        run.Do("back");
        Assert.Contains("Canvas/Home/Alias: boss", run.ShowWhen("Canvas/Home/Alias: boss"));
    }

    [Fact]
    public void ReturnToBookmarkedScreenDropsWhatCameAfter()
    {
        using var run = Home_().Start("--scene", "Rules");
        run.Asked(r => r.StartsWith("GET /API/Rules/"));   // the screen has started
        // The bookmark carries data and a selected player so that the test can check both are
        // restored.
        var bookmark = new ScreenStack { Screen = ScreenName.About, Data = "saved" };
        bookmark.SelectedPlayer.Id = 9;
        // Home, the bookmark and GameRules are stacked; returning is expected to keep only the
        // entries before the bookmark.
        ED_GreedCityManager.ScreenStack.AddRange(new[] { new ScreenStack { Screen = ScreenName.Home }, bookmark, new ScreenStack { Screen = ScreenName.GameRules } });
        ED_GreedCityManager.BookmarkScreen = bookmark;
        ED_GreedCityManager.ReturnToBookmarkedScreen();
        run.WaitFor(() => StandIn.Engine.ActiveScene == "About");
        Assert.Equal("About", StandIn.Engine.ActiveScene);
        // Only Home is left: the bookmark and GameRules were both dropped.
        Assert.Equal(ScreenName.Home, Assert.Single(ED_GreedCityManager.ScreenStack).Screen);
        // The bookmark's Data and SelectedPlayer became the manager's current values.
        Assert.Equal("saved", ED_GreedCityManager.ScreenData);
        Assert.Equal(9, ED_GreedCityManager.SelectedPlayer.Id);
    }

    [Fact]
    public void MenuKeepsTheBalanceWhenItsRefreshFails()
    {
        // The ".500" name makes the refresh answer status 500, as the request record checked below
        // shows.
        using var run = Home_().Serve("API/RefreshBalance.500.json", "{\"Message\":\"down\"}").Start();
        run.ShowWhen("Canvas/Home/Credits: 1500");
        run.Do("tap MainMenuBar OpenMenu");
        // The request record ends with the status received.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/RefreshBalance/") && r.EndsWith("=> 500")));
        Assert.True(run.WaitFor(() => UnityEngine.Object.FindObjectOfType<ED_LoadingAnim>() == null));   // the spinner ends
        // The menu keeps the 1500 from the home answer despite the failed refresh.
        Assert.Contains("Canvas/MainMenuBar/Menu/PlayerProfile/Credits/Number: 1500", run.Do());
    }

    [Fact]
    public void ViewAllOnTheLocalTournamentCardOpensTheBoardOnce()
    {
        using var run = Home_().Start();
        run.ShowWhen("HomeTournamentCardPrefab(Clone)/Players0/Alias: leader");
        // The view-all button is on the card whose header is LOCAL.
        run.Do("click HomeTournamentCardPrefab(Clone)/ViewAllButton");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.Leaderboard);
        run.Do("wait 0.25");   // a second navigation would have pushed the home screen again by now
        // A single Home entry on the stack shows that the button navigated once.
        Assert.Equal(ScreenName.Home, Assert.Single(ED_GreedCityManager.ScreenStack).Screen);
    }

    [Fact]
    public void GoingOnWithoutAStackEntryLoadsTheScreenAndPushesNothing()
    {
        using var run = Home_().Start("--scene", "Rules");
        run.Asked(r => r.StartsWith("GET /API/Rules/"));   // the screen has started
        // Passing null as the stack entry is expected to load About without pushing Rules.
        ED_GreedCityManager.GoToScreen(ScreenName.About, null);
        run.WaitFor(() => StandIn.Engine.ActiveScene == "About");
        Assert.Equal("About", StandIn.Engine.ActiveScene);
        // Rules was not pushed, so the stack stays empty.
        Assert.Empty(ED_GreedCityManager.ScreenStack);
    }
}
