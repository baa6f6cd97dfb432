/*
 * Drives the nearby-businesses screen and the check-in results screen through a PlayerRun built
 * from served JSON files and saved prefs, then reads the shown UI lines and the recorded requests.
 * Most tests start from the Nearby helper, which serves one Business answer and starts the scene
 * at a fixed device location. Tests that need a changing answer rewrite or delete the served file
 * under run.Data in the middle of a run. Two tests instead start their own HttpListener and pass
 * its URL with --server, so they can control the status code or the timing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using StandIn;
using Xunit;

/// <summary>Issue "Check-in": the nearby businesses screen and the check-in results.</summary>
public class CheckinTests
{
    /// <summary>
    /// Left without its closing brace, so each caller appends either more pref fields or just "}"
    /// to finish the JSON object.
    /// </summary>
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1";
    /// <summary>
    /// Two rows: the first has a reward and lies 120 away, the second carries a LastCheckin, which
    /// is what later makes its status read as checked in.
    /// </summary>
    const string Rows = "\"NearbyBusinesses\":[{\"Id\":101,\"Name\":\"Corner Cafe\",\"Group\":\"Food\",\"CheckinReward\":25,\"distance\":120,\"isInRange\":true,\"Stock\":5},"
        + "{\"Id\":102,\"Name\":\"City Books\",\"Group\":\"Shops\",\"distance\":480,\"isInRange\":true,\"Stock\":5,\"LastCheckin\":\"2020-01-01T00:00:00Z\"}]";
    /// <summary>
    /// The check-in answer that feeds the results screen: CreditsReceived becomes the +25 line,
    /// each ResultItem becomes a row, and each Recent entry becomes a clickable player row whose Id
    /// is checked after the click.
    /// </summary>
    const string Checkin = "{\"CreditsReceived\":25,\"ResultItems\":[{\"Message\":\"Check-in reward\",\"BonusCredits\":25}],"
        + "\"Recent\":[{\"Id\":7,\"Alias\":\"sam\",\"TotalCheckins\":12,\"DateTime\":\"2026-01-01T10:00:00Z\"}]}";

    /// <summary>
    /// Wraps the answer in braces and closes the LoggedIn prefs with the default "}". The location
    /// is given as latitude,longitude, so 51.5,-0.12 is expected to reach the server as
    /// Longitude=-0.12&amp;Latitude=51.5.
    /// </summary>
    static PlayerRun Nearby(string answer, string prefs = "}") =>
        new PlayerRun().Serve("API/Business.json", "{" + answer + "}").Pref(LoggedIn + prefs)
            .Start("--scene", "NearbyBusinesses", "--location", "51.5,-0.12");

    /// <summary>
    /// Gives the first shown line ending with the suffix, or null when none does.
    /// </summary>
    static string Shown(System.Collections.Generic.List<string> lines, string end) => lines.FirstOrDefault(l => l.EndsWith(end));

    [Fact]
    public void NearbyListsTheBusinessesAtTheDeviceLocation()
    {
        // isMetricEnable set to 1 gives metres. The feet test leaves it out and expects 393 ft for
        // the same 120, which is 393.7 ft with the fraction dropped.
        using var run = Nearby("\"NumCheckins\":3," + Rows, ",\"isMetricEnable\":1}");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("ED_NearbyBusinessCell(Clone)/Distance: 120 m")) && s.Contains("Canvas/NearbyBusinesses/CheckinsRemaining: 3"));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Business ?Longitude=-0.12&Latitude=51.5 ") && r.EndsWith("=> 200"));
        Assert.Contains(shown, l => l.EndsWith("ED_NearbyBusinessCell(Clone)/BusinessName: Corner Cafe"));
        Assert.Contains(shown, l => l.EndsWith("ED_NearbyBusinessCell(Clone)/Distance: 120 m"));
        // The header takes its Description from a row's Group, so the second row's group gets a
        // header of its own.
        Assert.Contains(shown, l => l.EndsWith("ED_CheckinResultsHeaderView(Clone)/Description: Shops"));
        // Contains rather than EndsWith, because the status line may carry more text after this
        // phrase.
        Assert.Contains(shown, l => l.Contains("ED_NearbyBusinessCell(Clone)/Status: You checked in here"));
        // Shows NumCheckins from the answer unchanged.
        Assert.Contains("Canvas/NearbyBusinesses/CheckinsRemaining: 3", shown);
        // The QuickNews file is served before the tap, so the info request finds an answer and
        // ends with 200.
        run.Serve("API/QuickNews.json", "{\"Cards\":\"2\",\"Diamonds\":\"5\"}").Do("tap Cards GetCheckInInfo");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/QuickNews ") && r.EndsWith("=> 200")));
        run.WaitFor(() => UnityEngine.Object.FindObjectOfType<ED_CheckinAvailableCard>() != null);
        Assert.NotNull(Player.Find("ED_CheckinAvailableCard(Clone)"));
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void NearbyNamesThePlaceFromTheReverseLookUpAtTheDeviceLocation()
    {
        // Starts the scene by hand because the reverse look-up file must be served next to the
        // business answer.
        using var run = new PlayerRun().Serve("API/Business.json", "{" + Rows + "}").Pref(LoggedIn + "}")
            .Serve("reverse.json", "{\"address\":{\"road\":\"Baker Street\",\"suburb\":\"Marylebone\",\"city\":\"London\"}}")
            .Start("--scene", "NearbyBusinesses", "--location", "51.5,-0.12");
        // The expected name joins the road and the suburb with a comma and leaves out the city.
        Assert.Contains("Canvas/NearbyBusinesses/CurrentLocation: Baker Street, Marylebone", run.ShowWhen("CurrentLocation: Baker Street, Marylebone"));
        // The same location is sent to the reverse look-up as lat then lon.
        Assert.Contains(run.Requests, r => r.StartsWith("GET /reverse ?") && r.Contains("&lat=51.5&lon=-0.12&"));
    }

    [Fact]
    public void RowsOutOfRangeOrOutOfStockSayWhy()
    {
        // Each row fails in a different way, out of range while in stock and in range with no
        // stock, so each gets its own status.
        using var run = Nearby("\"NearbyBusinesses\":[{\"Id\":101,\"Name\":\"Corner Cafe\",\"Group\":\"Food\",\"isInRange\":false,\"Stock\":5},"
            + "{\"Id\":102,\"Name\":\"City Books\",\"Group\":\"Food\",\"isInRange\":true,\"Stock\":0}]");
        // Waits on the second name so that both rows are built before the statuses are checked.
        var shown = run.ShowWhen("ED_NearbyBusinessCell(Clone)/BusinessName: City Books");
        Assert.Contains(shown, l => l.EndsWith("ED_NearbyBusinessCell(Clone)/Status: Out of range"));
        Assert.Contains(shown, l => l.EndsWith("ED_NearbyBusinessCell(Clone)/Status: out of stock"));
    }

    [Fact]
    public void DistanceInFeetAndTheNextCheckinCountsDown()
    {
        // Two and a half minutes ahead, so the shown minutes are 2 and the seconds part keeps
        // changing while the test runs.
        var next = DateTime.UtcNow.AddMinutes(2).AddSeconds(30).ToString("o");
        using var run = Nearby("\"UTCDateTimeOfNextCheckin\":\"" + next + "\",\"NumCheckins\":0," + Rows);
        var first = run.ShowWhen(s => s.Any(l => l.EndsWith("Distance: 393 ft")) && s.Any(l => l.EndsWith("sec</size>")));
        Assert.Contains(first, l => l.EndsWith("Distance: 393 ft"));
        var before = Shown(first, "sec</size>");
        Assert.StartsWith("Canvas/NearbyBusinesses/TimeRemaining: 2<size=40>m</size>", before);
        Assert.NotEqual(before, Shown(run.Do("wait 0.6", "show"), "sec</size>"));   // time is the subject: over a second later
    }

    [Fact]
    public void WithoutLocationTheRetryWindowShowsAndNothingIsAsked()
    {
        // Without --location the scene has no position to send and no API/Business file is served.
        using var run = new PlayerRun().Pref(LoggedIn + "}").Start("--scene", "NearbyBusinesses");
        run.WaitFor(() => Player.Find("RetryWindow") != null);
        Assert.NotNull(Player.Find("RetryWindow"));
        run.Do("wait 0.25");   // a request would have been recorded by now
        Assert.DoesNotContain(run.Requests, r => r.Contains("/API/Business"));
    }

    [Fact]
    public void CollectTheDiamondAndPickTheCard()
    {
        // The tile's Diamonds and Header fields only serve the display; the collect request is
        // checked for Id and TypeId alone.
        using var run = Nearby("\"DiamondTile\":{\"Id\":9,\"TypeId\":4,\"Diamonds\":2,\"Header\":\"A DIAMOND\"}," + Rows);
        var shown = run.ShowWhen("Canvas/NearbyBusinesses/DiamondTile/Header: A DIAMOND");
        Assert.Contains("Canvas/NearbyBusinesses/DiamondTile/Header: A DIAMOND", shown);
        run.Do("tap DiamondTile Collect");
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/Profile/ ") && r.Contains("Body={\"Id\":9,\"TypeId\":4}")));

        // Rewriting the served file changes the next answer without restarting the run, so the
        // reload below returns a CardTile.
        File.WriteAllText(Path.Combine(run.Data, "API/Business.json"), "{\"CardTile\":{\"Id\":5,\"Description\":\"Pick one\"}," + Rows + "}");
        run.Do("tap NearbyBusinesses GetNearbyBusinesses false");
        shown = run.ShowWhen("Canvas/NearbyBusinesses/CardTile/Description: Pick one");
        Assert.Contains("Canvas/NearbyBusinesses/CardTile/Description: Pick one", shown);
        run.Do("click CardTile/DefenseButton");
        // The card tile's Id 5 goes into the path, and typeId is sent as 2.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/CardPickRandom/5 ?typeId=2 ")));
    }

    [Fact]
    public void InstantCheckinsUnlockAndThePopups()
    {
        // The card popup text comes from NumChackingUntilCard (2), and the available popup text
        // comes from NumCheckins (1).
        using var run = Nearby("\"isInstantCheckinsAvailable\":true,\"NumCheckins\":1,\"NumChackingUntilCard\":2," + Rows);
        run.ShowWhen("ED_NearbyBusinessCell(Clone)/BusinessName: Corner Cafe");
        var shown = run.Do("tap NearbyBusinesses TapOnRemainingCheckinsForCard", "show");
        Assert.Contains("Canvas/NearbyBusinesses/CardButton/Description: perform 2 more check-ins to unlock a card", shown);
        shown = run.Do("tap NearbyBusinesses ClickOnAvailableCheckins", "show");
        // Opening the available-check-ins popup removes the card popup that was shown just before.
        Assert.DoesNotContain(shown, l => l.StartsWith("Canvas/NearbyBusinesses/CardButton/"));
        Assert.Contains("Canvas/NearbyBusinesses/RemainingCheckinButton/Description: you have 1 check-in available", shown);
        run.Do("tap NearbyBusinesses ClickOnInstantCheckins");
        Assert.NotNull(Player.Find("UnlockButton"));

        // No UnlockCheckins file is served yet, so this first unlock gets a 404 and raises the
        // failure alert.
        run.Do("tap NearbyBusinesses UnlockInstantCheckins");
        Assert.True(run.Logged(l => l.StartsWith("[alert] UNLOCK FAILED: Failed code on GC: 404")));
        run.Serve("API/UnlockCheckins.json", "\"ok\"").Do("tap NearbyBusinesses UnlockInstantCheckins");
        Assert.True(run.Asked(r => r.StartsWith("POST /API/UnlockCheckins/ ") && r.Contains("Body={\"Id\":") && r.EndsWith("=> 200")));
        // One Business request comes from the scene start and the second from the reload after a
        // successful unlock.
        run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/Business ")) == 2);   // the list asks again
        Assert.Equal(2, run.Requests.Count(r => r.StartsWith("GET /API/Business ")));
    }

    [Fact]
    public void CheckInShowsTheResultsThenTheListMarksTheBusiness()
    {
        // No NumCheckins and no DiamondTile, so only the two rows drive the screen.
        using var run = Nearby(Rows);
        run.Serve("API/Checkin.json", Checkin);
        run.ShowWhen("ED_NearbyBusinessCell(Clone)/BusinessName: Corner Cafe");
        // Taps the first cell, so the check-in is expected to send that row's Id, 101, as PlaceId.
        run.Do("tap ED_NearbyBusinessCell(Clone) CheckinPressed");
        var shown = run.ShowWhen(s => s.Contains("Canvas/CheckInResults/PointsReceived: +25") && s.Any(l => l.EndsWith("ED_CheckinResultsPlayerRowView(Clone)/Alias: sam")));
        Assert.Contains(run.Requests, r => r.StartsWith("POST /API/Checkin/ ") && r.Contains("\"PlaceId\":101"));
        Assert.Contains("Canvas/CheckInResults/BusinessName: Corner Cafe", shown);
        Assert.Contains("Canvas/CheckInResults/PointsReceived: +25", shown);
        Assert.Contains(shown, l => l.EndsWith("ED_CheckinResultsRowView(Clone)/Description: Check-in reward"));
        Assert.Contains(shown, l => l.EndsWith("ED_CheckinResultsPlayerRowView(Clone)/Alias: sam"));

        run.Do("click ED_CheckinResultsPlayerRowView(Clone)");
        // The player row click opens the profile of the Recent entry, so SelectedPlayer.Id is 7.
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile);
        Assert.Equal(7, ED_GreedCityManager.SelectedPlayer.Id);
        Assert.Equal(ScreenName.PlayerProfile, ED_GreedCityManager.CurrentScreen);

        // With the served file deleted, the list reload after going back ends with 404, which the
        // assertions below expect.
        File.Delete(Path.Combine(run.Data, "API/Business.json"));
        // The first back returns from the profile to the results, and the second returns from the
        // results to the list.
        run.Do("back");
        run.ShowWhen("Canvas/CheckInResults/BusinessName: Corner Cafe");
        run.Do("back");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Business ") && r.EndsWith("=> 404")));
        // Even after the failed reload, both cells read as checked in: one from its LastCheckin
        // and the other from the check-in just made.
        shown = run.ShowWhen(s => s.Count(l => l.Contains("ED_NearbyBusinessCell(Clone)/Status: You checked in here")) == 2);
        Assert.Contains(shown, l => l.EndsWith("ED_NearbyBusinessCell(Clone)/BusinessName: Corner Cafe"));
        Assert.Equal(2, shown.Count(l => l.Contains("ED_NearbyBusinessCell(Clone)/Status: You checked in here")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Business ") && r.EndsWith("=> 404"));
        // Going back through the results screen must not send the check-in a second time.
        Assert.Single(run.Requests, r => r.StartsWith("POST /API/Checkin/"));
    }

    [Fact]
    public void RefusedCheckInShowsTheServersMessage()
    {
        using var server = new HttpListener();
        var url = PlayerRun.FreeUrl();
        server.Prefixes.Add(url);
        server.Start();
        // Answers the first request it receives with 406 and a plain-text body. The alert is
        // expected to repeat that body after its prefix.
        Task.Run(async () => { var c = await server.GetContextAsync(); c.Response.StatusCode = 406; await c.Response.OutputStream.WriteAsync("Too far away"u8.ToArray()); c.Response.Close(); });
        // Starts straight on the results scene with no nearby list, so the check-in request is the
        // one the listener answers.
        using var run = new PlayerRun().Pref(LoggedIn + "}").Start("--scene", "CheckInResults", "--server", url);
        Assert.True(run.Logged(l => l.StartsWith("[alert] unable to check-in: Too far away")));
    }
}
