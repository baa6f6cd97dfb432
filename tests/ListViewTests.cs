/*
 * Drives the What's New and Notifications screens, a players list, a tournament board and a
 * businesses list through PlayerRun. Each test writes the answers the server gives, starts a scene
 * as a logged-in player, and waits on the screen text, the recorded requests or the Player's log.
 * Notifications builds the JSON rows the lists page through, and TenRows is the usual wait for a
 * first page of ten. To prove that something does not happen, a test runs a fixed wait first,
 * which PlayerRun doubles, and then asserts on the requests.
 */
using System.Linq;
using Xunit;

/// <summary>Issue "List views": the What's New and Notifications screens on the list replacements; issue "Lists and scrollers": the paged lists.</summary>
public class ListViewTests
{
    /// <summary>
    /// Prefs as a logged-in player's earlier run leaves them; Start writes them before the Player
    /// is launched.
    /// </summary>
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";

    /// <summary>
    /// Builds a JSON array of count notifications numbered upward from from. For example,
    /// Notifications(2, from: 11) gives UserId 11 and 12 with aliases player11 and player12, both
    /// read and of the given TypeId. TenRows and the paging tests count the "player" alias text, so
    /// the prefix must stay.
    /// </summary>
    static string Notifications(int count, int typeId = 1, int from = 1) => "[" + string.Join(",", Enumerable.Range(from, count).Select(i =>
        $"{{\"UserId\":{i},\"Alias\":\"player{i}\",\"Message\":\"message {i}\",\"DateTime\":\"2020-01-01T00:00:00Z\",\"hasRead\":true,\"TypeId\":{typeId}}}")) + "]";

    /// <summary>
    /// A null body serves nothing at file, so Start(scene, null, null) leaves the screen's request
    /// without an answer to read.
    /// </summary>
    static PlayerRun Start(string scene, string file, string body)
    {
        var run = new PlayerRun();
        if (body != null) run.Serve(file, body);
        return run.Pref(LoggedIn).Start("--scene", scene);
    }

    /// <summary>
    /// True only for exactly ten alias rows. Eleven or twenty rows fail it, so it cannot pass once
    /// a later page has been added.
    /// </summary>
    static bool TenRows(System.Collections.Generic.List<string> shown) => shown.Count(l => l.Contains("/Info/Alias: player")) == 10;

    /// <summary>
    /// Only log lines starting with Exception fail here; lines starting with Error are checked
    /// separately where they matter.
    /// </summary>
    static void NoException(PlayerRun run) => Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));

    [Fact]
    public void WhatsNewShowsEachEntryUnderItsGroup()
    {
        using var run = Start("WhatsNew", "API/WhatsNew.json", "[{\"Group\":\"v68\",\"Item\":\"Faster lists\"},{\"Group\":\"v68\",\"Item\":\"New alerts\"}]");
        // Both descriptions must be on screen before the asserts, since the answer is shown in a
        // later frame.
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("/Description: Faster lists")) && s.Any(l => l.EndsWith("/Description: New alerts")));
        // Exactly one request: a second would mean the screen asked again.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/WhatsNew/68 "));
        // The two entries share group v68, so a single header must cover both.
        Assert.Single(shown, l => l.EndsWith("/Header: v68"));
        Assert.Contains(shown, l => l.EndsWith("/Description: Faster lists"));
        Assert.Contains(shown, l => l.EndsWith("/Description: New alerts"));
        NoException(run);
    }

    [Fact]
    public void WhatsNewWithAnEmptyLogShowsNoRows()
    {
        using var run = Start("WhatsNew", "API/WhatsNew.json", "[]");
        // Waiting for the request first means the fixed wait below starts after the empty answer
        // could have been handled.
        run.Asked(r => r.StartsWith("GET /API/WhatsNew/"));
        var shown = run.Do("wait 0.25", "show");   // the empty answer shows nothing: nothing to wait for
        // No line at all under the WhatsNew canvas, so neither headers nor rows are shown.
        Assert.DoesNotContain(shown, l => l.StartsWith("Canvas/WhatsNew/"));
        NoException(run);
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Error"));
    }

    [Fact]
    public void NotificationsShowAliasMessageAndTime()
    {
        using var run = Start("Notifications", "API/Notifications.json", Notifications(10));
        var shown = run.ShowWhen(TenRows);
        // The first page is asked with pageNumber=0, once.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Notifications/ ?pageNumber=0"));
        Assert.Equal(10, shown.Count(l => l.Contains("/Info/Alias: player")));
        Assert.Contains(shown, l => l.EndsWith("Item(Clone)/Info/Message: message 3"));
        // The expected Since text comes from the game's own converter for the row's UTC time, so
        // the check follows the local time zone and clock rather than a fixed string.
        Assert.Contains(shown, l => l.EndsWith("Item(Clone)/Info/Since: " + ED_RelativeTimeConverter.GetLocalRelativeTime(new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc))));
        NoException(run);
    }

    [Fact]
    public void NotificationsAskForTheNextPageNearTheEndUntilAnEmptyPage()
    {
        // Three pages are served: ten rows, ten more numbered from 11, then an empty page that
        // ends the paging.
        using var run = new PlayerRun().Serve("API/Notifications.json", Notifications(10)).Serve("API/Notifications.page1.json", Notifications(10, from: 11))
            .Serve("API/Notifications.page2.json", "[]").Pref(LoggedIn).Start("--scene", "Notifications");
        run.ShowWhen(TenRows);
        run.Do("wait 0.25");   // the next page is not asked before the scroll: it would have been recorded by now
        Assert.DoesNotContain(run.Requests, r => r.Contains("pageNumber=1"));
        // Scrolling the scroller to position 0 brings the end of the list into view, which is what
        // asks for the next page.
        run.Do("scroll Canvas/Notifications/Scroller 0");
        // Twenty rows show that page 1 was answered and appended.
        run.ShowWhen(s => s.Count(l => l.Contains("/Info/Alias: player")) == 20);
        run.Do("scroll Canvas/Notifications/Scroller 0");
        // A second scroll to the end, now past twenty rows, asks for page 2, which is empty.
        Assert.True(run.Asked(r => r.Contains("pageNumber=2")));
        // The empty page ends the list: a request for the page after it would have been recorded by now.
        var shown = run.Do("wait 0.25", "scroll Canvas/Notifications/Scroller 0", "wait 0.25", "show");
        Assert.DoesNotContain(run.Requests, r => r.Contains("pageNumber=3"));
        // The aliases in screen order must be player1 to player20, with none repeated or dropped;
        // the text after each line's last space is the alias.
        Assert.Equal(Enumerable.Range(1, 20).Select(i => "player" + i), shown.Where(l => l.Contains("/Info/Alias: ")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
    }

    [Fact]
    public void NotificationsEmptyShowNoResultsAndStopPaging()
    {
        using var run = Start("Notifications", "API/Notifications.json", "[]");
        // An empty first page shows the NoResults text instead of rows.
        run.ShowWhen("Canvas/Notifications/NoResults: No notifications yet");
        var shown = run.Do("scroll Canvas/Notifications/Scroller 0", "wait 0.25", "show");   // the scroll asks nothing: a request would have been recorded by now
        Assert.Contains("Canvas/Notifications/NoResults: No notifications yet", shown);
        // Still one Notifications request, so the empty first page also stopped paging.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Notifications/"));
        NoException(run);
    }

    [Fact]
    public void NotificationsFailedRequestShowsTheErrorAlert()
    {
        // Nothing is served, so the notifications request gets no data and the alert is logged.
        using var run = Start("Notifications", null, null);
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR: unable to get data")));
        NoException(run);
    }

    [Fact]
    public void NotificationsAskAgainForAFailedPageOnceTheListIsScrolled()
    {
        using var run = new PlayerRun().Serve("API/Notifications.json", Notifications(10)).Serve("API/Notifications.page1.json", Notifications(10, from: 11))
            .Serve("API/Notifications.page2.json", "[]").Pref(LoggedIn).Start("--scene", "Notifications");
        run.ShowWhen(TenRows);
        // With the base Notifications file moved aside, the request for page 1 fails, even though
        // its page file is still there.
        System.IO.File.Move(System.IO.Path.Combine(run.Data, "API/Notifications.json"), System.IO.Path.Combine(run.Data, "API/Notifications.saved"));
        run.Do("scroll Canvas/Notifications/Scroller 0");
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR: unable to get data")));
        // Putting the file back does not by itself cause a retry; the wait and assert below check
        // this.
        System.IO.File.Move(System.IO.Path.Combine(run.Data, "API/Notifications.saved"), System.IO.Path.Combine(run.Data, "API/Notifications.json"));
        run.Do("wait 0.25");   // without a scroll the failed page is not asked again: a request would have been recorded by now
        // So far, only the failed request for page 1 has been made.
        Assert.Single(run.Requests, r => r.Contains("pageNumber=1"));
        // Scrolling away to 0.5 and back to the end makes the list ask for page 1 again.
        run.Do("scroll Canvas/Notifications/Scroller 0.5", "scroll Canvas/Notifications/Scroller 0");
        run.ShowWhen(s => s.Count(l => l.Contains("/Info/Alias: player")) == 20);
        // Two requests for page 1: the failed one and the retry.
        Assert.Equal(2, run.Requests.Count(r => r.Contains("pageNumber=1")));
        NoException(run);
    }

    [Fact]
    public void PlayersFailedRequestShowsTheErrorAlertAndEndsLoading()
    {
        // No players answer is served, so the list's request fails.
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "FollowingFollowersFriends", "--params", "PlayersType=0");
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR: unable to get data")));
        Assert.True(run.WaitFor(() => UnityEngine.Object.FindObjectOfType<ED_LoadingAnim>() == null));   // the menu bar's spinner is hidden
        NoException(run);
    }

    [Fact]
    public void TournamentChosenWhileAPageIsAskedShowsOnlyItsOwnRows()
    {
        using var run = new PlayerRun().Serve("API/MonthlyTournaments.json", "[{\"Id\":7,\"TournamentName\":\"June\"},{\"Id\":6,\"TournamentName\":\"May\"}]")
            .Serve("API/MonthlyTournaments/-1.json", "[{\"Rank\":1,\"UserId\":21,\"Alias\":\"anna\"}]")
            .Serve("API/MonthlyTournaments/6.json", "[{\"Rank\":1,\"UserId\":30,\"Alias\":\"dora\"}]").Pref(LoggedIn).Start("--scene", "TournamentLeaderboard");
        // The first board's page is asked; its answer is handled in a later frame.
        UnityEngine.Object.FindObjectOfType<ED_TournamentLeaderboardV2>().RefreshTournament(6, "May", "");
        // Board 6 is chosen before the first board's answer is handled. Only dora may show; anna
        // appearing later would mean the earlier answer was still applied.
        run.ShowWhen(s => s.Any(l => l.EndsWith("Alias: dora")));
        // Confirms that the -1 board was asked, so its answer was in flight when board 6 was
        // chosen.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/MonthlyTournaments/-1 ?pageNumber=0")));
        var shown = run.Do("wait 0.25", "show");   // the first board's answer would have been shown by now
        Assert.DoesNotContain(shown, l => l.EndsWith("Alias: anna"));
        NoException(run);
    }

    [Fact]
    public void PlayerBusinessesShownAgainKeepTheirCountdownDeadlines()
    {
        // The one business has an upgrade time of one hour, from which its button holds a
        // deadline.
        using var run = new PlayerRun().Serve("API/PlayerHistory.json", "[]").Serve("API/PlayerBusinesses.json", "[{\"Id\":31,\"Name\":\"Garage\",\"UpgradeTime\":\"01:00:00\"}]")
            .Serve("API/PlayerBusinesses.page1.json", "[]").Pref(LoggedIn).Start("--scene", "PlayerProfile");
        run.Do("tap Canvas/PlayerProfile ViewBusinesses");
        run.ShowWhen("MainPanel/BusinessName: Garage");
        // Single throws unless exactly one button has a deadline, so a duplicated or missing
        // countdown fails here.
        System.DateTime Deadline() => UnityEngine.Object.FindObjectsOfType<ED_PlayerBusinessesButton>().Single(b => b.RemainingUpgradeTime.HasValue).RemainingUpgradeTime.Value;
        var deadline = Deadline();
        run.Do("wait 1", "click Businesses/content/itemPrefab(Clone)/Button");   // time passes before the list is saved
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        run.Do("back");
        run.ShowWhen("MainPanel/BusinessName: Garage");
        // The deadline after back must be within a second of the first. Rebuilding it from the
        // one-hour time after the doubled one-second wait would move it by at least two seconds
        // and fail.
        Assert.InRange((Deadline() - deadline).TotalSeconds, -1, 1);
    }

    [Fact]
    public void MessageNotificationOpensTheChatWithThatPlayer()
    {
        // TypeId 9 rows; clicking one opens the chat instead of the profile.
        using var run = Start("Notifications", "API/Notifications.json", Notifications(10, typeId: 9));
        run.ShowWhen(s => s.Count(l => l.Contains("Item(Clone)/Info/Alias: ")) == 10);
        // The first item is UserId 1, so its chat is asked from page 0 and player 1 becomes the
        // selected player.
        run.Do("click Item(Clone)");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Chat/ ?userId=1&pageNumber=0")));
        Assert.Equal(1, ED_GreedCityManager.SelectedPlayer.Id);
    }

    [Fact]
    public void OtherNotificationOpensTheProfileAndBackShowsTheSavedList()
    {
        using var run = Start("Notifications", "API/Notifications.json", Notifications(10));
        run.ShowWhen(TenRows);
        run.Do("click Item(Clone)");
        // A type 1 notification opens the profile, which asks for that player's history.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/PlayerHistory/")));
        run.Do("back");
        // After back, the same ten rows must come back.
        var shown = run.ShowWhen(TenRows);
        Assert.Equal(10, shown.Count(l => l.Contains("/Info/Alias: player")));
        run.Do("wait 0.25");   // a second request would have been recorded by now
        // Still one Notifications request: back shows the saved list rather than asking again.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Notifications/"));
        NoException(run);
    }
}
