/*
 * Checks values that one screen hands to the next, and the loading indicators that show while an
 * answer is awaited. A player picked from any of three list scenes must reach the VIP and Players
 * screens with its id in the request and its alias in the header. A business page must ask with
 * the device location, and a change of country must reset the state before the board is requested.
 * The profile must swap cleanly between history and businesses. A slow local server is used to
 * show spinners that appear before an answer and go away when it arrives.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Issue "Mends in src/: values handed on, and the loading indicators".</summary>
public class HandedOnTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    /// <summary>
    /// The player is 4242 in every case, so the VIP and Following requests later in the theory can
    /// be checked by that id.
    /// </summary>
    const string Following = "[{\"UserId\":4242,\"Alias\":\"mogul\",\"OrderByDate\":\"2020-05-01T12:00:00Z\"}]";

    /// <summary>
    /// Each case gives a scene, the file it reads, one row for the same player, any commands needed
    /// to fill the list (separated by ';'), and the path of the row to click.
    /// </summary>
    [Theory]
    [InlineData("Notifications", "API/Notifications.json", "[{\"UserId\":4242,\"Alias\":\"mogul\",\"Message\":\"hi\",\"DateTime\":\"2020-01-01T00:00:00Z\",\"hasRead\":true,\"TypeId\":1}]", "", "Item(Clone)")]
    [InlineData("FollowingFollowersFriends", "API/Following.json", Following, "", "itemPrefab(Clone)")]
    [InlineData("Search", "API/Search.json", "{\"TotalResults\":1,\"SearchResults\":[{\"Id\":4242,\"Alias\":\"mogul\",\"Location\":\"Lisbon\"}]}",
        "type Canvas/Search/Input mogul;tap Canvas/Search SearchButton", "PlayerScroller/content/Item(Clone)")]
    public void PickedPlayerReachesVIPAndPlayersScreensWithItsAlias(string scene, string file, string rows, string find, string row)
    {
        // Following and PlayerVIP are served in every case because the test always goes on to the
        // VIP and Players screens after the profile.
        using var run = new PlayerRun().Serve("API/Following.json", Following).Serve("API/PlayerVIP.json", "[]").Serve(file, rows).Pref(LoggedIn)
            .Start("--scene", scene, "--params", "PlayersType=0");
        // An empty find splits into no commands, so only the Search case types a name and presses
        // the button.
        run.Do(find.Split(';', StringSplitOptions.RemoveEmptyEntries));
        // Waits for a text line under the row whose value ends with the player's alias.
        run.ShowWhen(s => s.Any(l => l.Contains(row + "/") && l.EndsWith("mogul")));
        run.Do("click " + row);
        run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/PlayerProfile/")));
        run.Do("click SocialBar/VIPButton");
        Assert.Contains("Canvas/VIP/Header: mogul", run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/VIP/Header: "))));
        Assert.True(run.Asked(r => r.StartsWith("GET /API/PlayerVIP/4242 ")));
        run.Do("back");
        run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/PlayerProfile/")));
        run.Do("click SocialBar/FollowingButton");
        Assert.Contains("Canvas/Players/Header: mogul", run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/Players/Scroller/") && l.EndsWith("mogul"))));
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Following/4242 ")));
    }

    [Fact]
    public void BusinessPageAsksWithTheDeviceLocation()
    {
        // The list row's Id 101 selects the detail file, and the request is expected to carry
        // lowercase longitude and latitude.
        using var run = new PlayerRun().Serve("API/Business.json", "{\"NumCheckins\":3,\"NearbyBusinesses\":[{\"Id\":101,\"Name\":\"Corner Cafe\",\"isInRange\":true}]}")
            .Serve("API/Business/101.json", "{\"BusinessName\":\"Cafe Page\"}").Pref(LoggedIn).Start("--scene", "NearbyBusinesses", "--location", "51.5,-0.12");
        run.ShowWhen(s => s.Any(l => l.EndsWith("BusinessName: Corner Cafe")));
        run.Do("click ED_NearbyBusinessCell(Clone)/BusinessButton");
        Assert.Contains("Canvas/Business/BusinessName: Cafe Page", run.ShowWhen(s => s.Contains("Canvas/Business/BusinessName: Cafe Page")));
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Business/101 ?longitude=-0.12&latitude=51.5 ")));
    }

    [Fact]
    public void AnotherCountryOpensItsNationalBoard()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Serve("API/LeaderboardLocal.json",
            "{\"Countries\":[{\"CountryId\":1,\"Name\":\"Canada\"},{\"CountryId\":2,\"Name\":\"France\"}],\"CountrySelectedId\":1,\"States\":[{\"StateId\":0,\"Name\":\"National\"},{\"StateId\":5,\"Name\":\"Ontario\"}],\"StateSelectedId\":0}")
            .Serve("API/LeaderboardLocal/2.json", "[{\"StateId\":0,\"Name\":\"National\"},{\"StateId\":9,\"Name\":\"Brittany\"}]").Start("--scene", "LeaderboardsMainScreen");
        run.Do("tap Canvas/Leaderboards LoadLocalLeaderboards");
        run.ShowWhen(s => s.Contains("Canvas/Leaderboards/CountryDropdownText: Canada"));
        // Ontario is chosen first, so the next step can show that switching country drops this
        // state choice.
        Pick(run, "DropDownStateClicked", "Ontario");
        Pick(run, "DropDownCountryClicked", "France");
        run.ShowWhen(s => s.Contains("Canvas/Leaderboards/StateDropdownText: National"));
        run.Do("tap Canvas/Leaderboards GoToLocal 8");
        // After the country switch the request carries France (2) with state 0, not Ontario's 5.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/LeaderboardBusiness/8 ?countryId=2&stateId=0&pageNumber=0 ")));
    }

    /// <summary>
    /// Opens the named dropdown, then presses the list button whose model has the given name. First
    /// throws when no such button exists.
    /// </summary>
    static void Pick(PlayerRun run, string dropDown, string name)
    {
        run.Do("tap Canvas/Leaderboards " + dropDown);
        Object.FindObjectsOfType<ED_DropDownListButton>().First(b => b.Model.Name == name).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void ProfileShowsItsHistoryAgainAfterItsBusinesses()
    {
        using var run = new PlayerRun().Pref(LoggedIn)
            .Serve("API/PlayerHistory.json", "[{\"ActionId\":3,\"DateTime\":\"2020-05-01T12:00:00\",\"Credits\":250,\"BusinessName\":\"Corner Cafe\",\"Id\":11}]")
            .Serve("API/PlayerBusinesses.json", "[{\"Id\":31,\"Name\":\"Garage\",\"Level\":4}]").Start("--scene", "PlayerProfile");
        // Suffixes that stand for one history row and one business row.
        const string history = "RightPanel/Who: Corner Cafe", business = "MainPanel/BusinessName: Garage";
        run.ShowWhen(s => s.Any(l => l.EndsWith(history)));
        run.Do("tap Canvas/PlayerProfile ViewBusinesses");
        // Once the business row is shown, no history row may remain beside it.
        Assert.DoesNotContain(run.ShowWhen(s => s.Any(l => l.EndsWith(business))), l => l.EndsWith(history));
        run.Do("tap Canvas/PlayerProfile ViewHistory");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith(history)));
        Assert.Contains(shown, l => l.EndsWith(history));
        Assert.DoesNotContain(shown, l => l.EndsWith(business));
    }

    [Fact]
    public void SpinnersShowWhileTheServerIsSlowAndGoWithItsAnswer()
    {
        // A server that answers every request after 2 s: the balance, or the rules.
        var url = PlayerRun.FreeUrl();
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // Accepts requests in a loop and answers each after a 2000 ms delay in its own
        // continuation, so a slow answer does not hold up the next accept.
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var c = await server.GetContextAsync();
                _ = Task.Delay(2000).ContinueWith(_ =>
                {
                    // A path containing RefreshBalance gets a balance of 1500; any other path gets
                    // the rules text.
                    var body = Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath.Contains("RefreshBalance") ? "{\"Credits\":1500}" : "\"Play fair.\"");
                    c.Response.OutputStream.Write(body);
                    c.Response.Close();
                });
            }
        });
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Rules", "--server", url);
        // A Do with no commands returns the lines shown right after the start, while the rules
        // answer is still 2 s away.
        Assert.Contains("Canvas/Loading: Loading...", run.Do());
        var shown = run.ShowWhen(s => s.Contains("Canvas/Rules/Rules: Play fair."));
        Assert.Contains("Canvas/Rules/Rules: Play fair.", shown);
        Assert.DoesNotContain("Canvas/Loading: Loading...", shown);
        // Opening the menu asks for the balance, so the menu bar's own indicator shows until that
        // answer comes.
        Assert.Contains("Canvas/MainMenuBar/Loading: Loading...", run.Do("tap MainMenuBar OpenMenu"));
        shown = run.ShowWhen(s => s.Contains("Canvas/MainMenuBar/Menu/PlayerProfile/Credits/Number: 1500"));
        Assert.Contains("Canvas/MainMenuBar/Menu/PlayerProfile/Credits/Number: 1500", shown);
        Assert.DoesNotContain("Canvas/MainMenuBar/Loading: Loading...", shown);
    }
}
