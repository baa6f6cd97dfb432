using System.Linq;
using Xunit;

/// <summary>Issue "Player screens": profile history, social bar, businesses, VIP, players lists, achievement, back.</summary>
public class PlayerScreensTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    const string Players = "[{\"UserId\":7,\"Alias\":\"alice\",\"OrderByDate\":\"2020-05-01T12:00:00Z\"}]";
    const string History = "[{\"ActionId\":3,\"DateTime\":\"2020-05-01T12:00:00\",\"Credits\":250,\"BusinessName\":\"Corner Cafe\",\"Id\":11},"
        + "{\"ActionId\":5,\"DateTime\":\"2020-05-02T12:00:00\",\"Credits\":1,\"BusinessName\":\"Book Nook\",\"Id\":12}]";
    const string Row = "content/itemPrefab(Clone)";

    static PlayerRun Start(string scene, string parameters = "x=") =>
        new PlayerRun().Serve("API/Following.json", Players).Serve("API/Followers.json", Players).Serve("API/Friends.json", Players)
            .Serve("API/PlayerHistory.json", History).Pref(LoggedIn).Start("--scene", scene, "--params", parameters);

    [Fact]
    public void ProfileOfTappedPlayerListsHistoryPagesOnAndOpensBusiness()
    {
        using var run = Start("FollowingFollowersFriends", "PlayersType=0");
        var shown = run.Do("wait 1.5", "click Scroller/" + Row, "wait 1.5", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerHistory/7 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("RightPanel/Who: Corner Cafe"));
        Assert.Contains(shown, l => l.EndsWith("LeftPanel/status: Upgraded"));
        run.Do("scroll HistoryScroller 0", "wait 1.5");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerHistory/7 ?pageNumber=1"));
        run.Do("click HistoryScroller/" + Row + "/ViewHistoryButton", "wait 1.5");
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
    }

    [Theory]
    [InlineData("FollowingButton", "Following", "is following")]
    [InlineData("FollowersButton", "Followers", "is followed by")]
    [InlineData("FriendsButton", "Friends", "is friends with")]
    public void SocialBarOpensPlayersListsOfThatPlayer(string button, string api, string description)
    {
        using var run = Start("FollowingFollowersFriends", "PlayersType=2");
        var shown = run.Do("wait 1.5", "click Scroller/" + Row, "wait 1.5", "click SocialBar/" + button, "wait 1.5", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/" + api + "/7 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Description: " + description));
        Assert.Contains(shown, l => l.EndsWith("Player Details/Alias: alice"));
    }

    [Fact]
    public void SocialBarVIPAndBusinessesListAndOpenBusinesses()
    {
        using var run = Start("PlayerProfile").Serve("API/PlayerVIP.json", "[{\"Id\":21,\"Rank\":1,\"Name\":\"Bakery\"}]")
            .Serve("API/PlayerBusinesses.json", "[{\"Id\":31,\"Name\":\"Garage\",\"Level\":4}]");
        var shown = run.Do("wait 1.5", "tap Canvas/PlayerProfile ViewBusinesses", "wait 1.5", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerBusinesses/0 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("MainPanel/BusinessName: Garage"));
        Assert.DoesNotContain(shown, l => l.Contains("HistoryScroller/"));
        run.Do("click Businesses/" + Row + "/Button", "wait 1.5");
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        shown = run.Do("back", "wait 1.5", "click SocialBar/VIPButton", "wait 1.5", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/PlayerVIP/") && r.Contains("?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Panel/Panel/BusinessName: Bakery"));
        run.Do("click Scroller/" + Row + "/Button", "wait 1.5");
        Assert.Equal(21, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
    }

    [Fact]
    public void BackFromARowRestoresTheListWithoutARequest()
    {
        using var run = Start("FollowingFollowersFriends", "PlayersType=1");
        var shown = run.Do("wait 1.5", "click Scroller/" + Row, "wait 1.5", "back", "wait 2", "show");
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Followers/3 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Player Details/Alias: alice"));
        shown = run.Do("scene PlayerProfile", "wait 1.5", "tap Canvas/PlayerProfile ViewBusinesses", "click SocialBar/FriendsButton", "wait 1.5", "back", "wait 2", "show");
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void OwnNewAchievementShowsMarksSeenAndShares()
    {
        using var run = new PlayerRun().Serve("API/ViewAchievement.json",
            "{\"Id\":5,\"Name\":\"Ten check-ins\",\"Description\":\"Check in ten times\",\"DateAchieved\":\"2020-05-01T12:00:00Z\",\"ColorTint\":{\"Red\":1}}")
            .Pref(LoggedIn).Start("--scene", "Achievement", "--params", "AchievementId=5");
        var shown = run.Do("wait 2", "tap Canvas/Achievement ShareOnTwitter", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/ViewAchievement/5 ?userId=0"));
        Assert.Contains(run.Requests, r => r.StartsWith("PUT /API/ViewAchievement/5") && r.Contains("\"AchievementId\":5"));
        Assert.Contains(shown, l => l.EndsWith("Header: Ten check-ins"));
        Assert.Contains(shown, l => l.EndsWith("Achievement/Achievement: <Checkins10>"));
        Assert.Contains(shown, l => l.EndsWith("DateUnlocked: ACHIEVEMENT UNLOCKED"));
        Assert.Contains(run.Player.Log, l => l.StartsWith("OpenURL: http://twitter.com/intent/tweet?text=I%20just%20unlocked%20the%20%27Ten%20check-ins"));
    }
}
