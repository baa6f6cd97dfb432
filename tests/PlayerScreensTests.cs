/*
 * Covers the players lists, a player's profile with its history and social bar, the businesses and
 * VIP lists, back navigation and the achievement screen. Each test starts a scene through Start
 * with the same served players and history. Tests tap rows by their path under a scroller, wait
 * for the expected lines on screen, then check the recorded requests, ED_GreedCityManager's
 * current screen and which panels exist.
 */
using System.Linq;
using Xunit;

/// <summary>Issue "Player screens": profile history, social bar, businesses, VIP, players lists, achievement, back.</summary>
public class PlayerScreensTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    /// <summary>
    /// One player, alice, UserId 7, served for all three lists, so any list or page of them shows
    /// alice.
    /// </summary>
    const string Players = "[{\"UserId\":7,\"Alias\":\"alice\",\"OrderByDate\":\"2020-05-01T12:00:00Z\"}]";
    /// <summary>
    /// Two history rows; the first, action 3 at Corner Cafe, must show with the status Upgraded.
    /// </summary>
    const string History = "[{\"ActionId\":3,\"DateTime\":\"2020-05-01T12:00:00\",\"Credits\":250,\"BusinessName\":\"Corner Cafe\",\"Id\":11},"
        + "{\"ActionId\":5,\"DateTime\":\"2020-05-02T12:00:00\",\"Credits\":1,\"BusinessName\":\"Book Nook\",\"Id\":12}]";
    /// <summary>
    /// Path of a list row, joined to a scroller's name in clicks.
    /// </summary>
    const string Row = "content/itemPrefab(Clone)";

    /// <summary>
    /// parameters is passed after --params; tests that set no screen parameter use the default.
    /// </summary>
    static PlayerRun Start(string scene, string parameters = "x=") =>
        new PlayerRun().Serve("API/Following.json", Players).Serve("API/Followers.json", Players).Serve("API/Friends.json", Players)
            .Serve("API/PlayerHistory.json", History).Pref(LoggedIn).Start("--scene", scene, "--params", parameters);

    [Fact]
    public void ProfileOfTappedPlayerListsHistoryPagesOnAndOpensBusiness()
    {
        using var run = Start("FollowingFollowersFriends", "PlayersType=0");
        run.ShowWhen("Player Details/Alias: alice");
        // Tapping alice opens her profile, which asks for history of user 7 from page 0.
        run.Do("click Scroller/" + Row);
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("RightPanel/Who: Corner Cafe")) && s.Any(l => l.EndsWith("LeftPanel/status: Upgraded")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerHistory/7 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("RightPanel/Who: Corner Cafe"));
        Assert.Contains(shown, l => l.EndsWith("LeftPanel/status: Upgraded"));
        // Scrolling the history to 0 asks for its next page, 1.
        run.Do("scroll HistoryScroller 0");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/PlayerHistory/7 ?pageNumber=1")));
        run.Do("click HistoryScroller/" + Row + "/ViewHistoryButton");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
    }

    /// <summary>One of the bar's three lists (the following list: HandedOnTests; the friends list: the back test below).</summary>
    [Fact]
    public void SocialBarOpensPlayersListsOfThatPlayer()
    {
        // The followers button on alice's profile must ask for user 7's followers, whichever list
        // she was tapped in.
        using var run = Start("FollowingFollowersFriends", "PlayersType=2");
        run.ShowWhen("Player Details/Alias: alice");
        run.Do("click Scroller/" + Row);
        run.ShowWhen("RightPanel/Who: Corner Cafe");
        run.Do("click SocialBar/FollowersButton");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("Description: is followed by")) && s.Any(l => l.EndsWith("Player Details/Alias: alice")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Followers/7 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Description: is followed by"));
        Assert.Contains(shown, l => l.EndsWith("Player Details/Alias: alice"));
    }

    [Fact]
    public void SocialBarVIPAndBusinessesListAndOpenBusinesses()
    {
        // These answers are written after the Player starts; they are still read when the
        // businesses and VIP lists ask.
        using var run = Start("PlayerProfile").Serve("API/PlayerVIP.json", "[{\"Id\":21,\"Rank\":1,\"Name\":\"Bakery\"}]")
            .Serve("API/PlayerBusinesses.json", "[{\"Id\":31,\"Name\":\"Garage\",\"Level\":4}]");
        run.ShowWhen("RightPanel/Who: Corner Cafe");
        run.Do("tap Canvas/PlayerProfile ViewBusinesses");
        var shown = run.ShowWhen("MainPanel/BusinessName: Garage");
        // With no player tapped, the businesses are asked for user 0.
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerBusinesses/0 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("MainPanel/BusinessName: Garage"));
        // Viewing businesses replaces the history list.
        Assert.DoesNotContain(shown, l => l.Contains("HistoryScroller/"));
        run.Do("click Businesses/" + Row + "/Button");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        run.Do("back");
        // After back from a business, the businesses list is shown again before VIP is opened.
        run.ShowWhen("MainPanel/BusinessName: Garage");
        run.Do("click SocialBar/VIPButton");
        shown = run.ShowWhen("Panel/Panel/BusinessName: Bakery");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerVIP/") && r.Contains("?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Panel/Panel/BusinessName: Bakery"));
        run.Do("click Scroller/" + Row + "/Button");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        // VIP row Id 21 becomes the selected business.
        Assert.Equal(21, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
    }

    [Fact]
    public void BackFromARowRestoresTheListWithoutARequest()
    {
        using var run = Start("FollowingFollowersFriends", "PlayersType=1");
        // The list asks for its next page after the first: both answered (a row each) before the screen is left.
        static bool BothPages(System.Collections.Generic.List<string> s) => s.Count(l => l.EndsWith("Player Details/Alias: alice")) == 2;
        run.ShowWhen(BothPages);
        run.Do("click Scroller/" + Row);
        run.ShowWhen("RightPanel/Who: Corner Cafe");
        run.Do("back");
        var shown = run.ShowWhen("Player Details/Alias: alice");
        run.Do("wait 0.25");   // a second request would have been recorded by now
        // One request for the first page: back restored the list, both rows included, without
        // asking.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Followers/3 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Player Details/Alias: alice"));
        // Switches straight to the profile scene in the same run.
        run.Do("scene PlayerProfile");
        run.ShowWhen("RightPanel/Who: Corner Cafe");
        run.Do("tap Canvas/PlayerProfile ViewBusinesses", "click SocialBar/FriendsButton");
        // The friends list opens from the bar while the businesses tab is showing.
        run.ShowWhen(s => s.Contains("Canvas/Players/Description: is friends with") && BothPages(s));
        run.Do("back");
        shown = run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/PlayerProfile/")));
        // Back on the profile with the tab it left: its businesses (none answered), not its history.
        Assert.Contains(shown, l => l.StartsWith("Canvas/PlayerProfile/"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ED_PlayerBusinessesScroller>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<ED_PlayerProfileHistoryPanel>());
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void OwnNewAchievementShowsMarksSeenAndShares()
    {
        // Serves achievement 5 and starts the screen for it.
        using var run = new PlayerRun().Serve("API/ViewAchievement.json",
            "{\"Id\":5,\"Name\":\"Ten check-ins\",\"Description\":\"Check in ten times\",\"DateAchieved\":\"2020-05-01T12:00:00Z\",\"ColorTint\":{\"Red\":1}}")
            .Pref(LoggedIn).Start("--scene", "Achievement", "--params", "AchievementId=5");
        // The achievement's image is shown by its name, <Checkins10>.
        run.ShowWhen(s => s.Any(l => l.EndsWith("Header: Ten check-ins")) && s.Any(l => l.EndsWith("Achievement/Achievement: <Checkins10>")));
        var shown = run.Do("tap Canvas/Achievement ShareOnTwitter", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/ViewAchievement/5 ?userId=0"));
        // Showing the achievement marks it seen with a PUT carrying its id.
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/ViewAchievement/5") && r.Contains("\"AchievementId\":5")));
        Assert.Contains(shown, l => l.EndsWith("Header: Ten check-ins"));
        Assert.Contains(shown, l => l.EndsWith("Achievement/Achievement: <Checkins10>"));
        Assert.Contains(shown, l => l.EndsWith("DateUnlocked: ACHIEVEMENT UNLOCKED"));
        // Sharing logs the URL it opens, with the achievement name escaped in the share text.
        Assert.Contains(run.Player.Log, l => l.StartsWith("OpenURL: http://twitter.com/intent/tweet?text=I%20just%20unlocked%20the%20%27Ten%20check-ins"));
    }
}
