using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Issue "Business screens": the business page, stock, upgrade, cards, card view, history, customers, leaderboard, report.</summary>
public class BusinessTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    const string Business = "{\"Owner\":{\"UserId\":11,\"Alias\":\"anna\",\"ImageURL\":\"IMG\",\"isOwner\":true,\"OwnedSince\":\"2024-03-05T10:00:00Z\"},"
        + "\"BusinessName\":\"Corner Cafe\",\"CategoryId\":1,\"SubCategoryId\":2,\"BusinessType\":\"Cafe\",\"BusinessValueCredits\":52000,\"Level\":2,"
        + "\"RemainingStock\":10,\"NumFollowers\":5,\"NumCheckIns\":230,\"CanUpgrade\":true,\"isFollowing\":false}";
    const string Stock = "{\"StockCost\":20,\"StockQuantity\":50,\"RemainingStock\":#,\"PurchaseStockQuantity\":40,\"isOwner\":true}";
    const string Upgrade = "{\"isOwner\":true,\"CurrentLevel\":2,\"CostCredits\":300,\"CostDiamonds\":2,\"isUpgrading\":#,\"MinutesPerDiamond\":30,\"UpgradeTime\":\"02:30:00\","
        + "\"CurrentLevelDetails\":{\"BusinessValue\":1000,\"MaxStock\":50},\"NextLevelDetails\":{\"BusinessValue\":1500,\"RemainingTime\":\"1.02:00:00\",\"MaxStock\":75}}";

    /// <summary>Starts on About. The business page's cards are answered as the sample data answers them, unless the test gives its own.</summary>
    static void Begin(PlayerRun run)
    {
        if (!File.Exists(Path.Combine(run.Data, "API/CardsBusiness.json")))
            run.Serve("API/CardsBusiness.json", File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "GameServerData/API/CardsBusiness.json")));
        run.Pref(LoggedIn).Start("--scene", "About");
    }

    /// <summary>Starts on About, selects business 42 (and the local player), then opens SCENE.</summary>
    static PlayerRun Open(PlayerRun run, string scene, int playerId = 3)
    {
        Begin(run);
        ED_GreedCityManager.SelectedBusiness.Id = 42;
        ED_GreedCityManager.Player.Id = playerId;
        run.Do("scene " + scene);
        return run;
    }

    static void TapRow(string name) =>
        Object.FindObjectsOfType<ED_BusinessButtonRow>().First(r => r.ButtonName.text == name).Button.onClick.Invoke();

    [Fact]
    public void BusinessPageShowsDetailsLoadsOwnerPictureAndFollows()
    {
        using var run = new PlayerRun().Serve("PUT/API/FollowBusiness.json", "{\"isFollowing\":true,\"FollowingCount\":6}");
        Begin(run);
        File.WriteAllBytes(Path.Combine(run.Data, "anna.png"), new Texture2D(3, 2).EncodeToPNG());
        run.Serve("API/Business.json", Business.Replace("IMG", run.Player.Server.Url + "anna.png"));
        ED_GreedCityManager.SelectedBusiness.Id = 42;
        var lines = new[] { "BusinessName: Corner Cafe", "Alias: anna", "Value: 52000", "Value: 2", "10 items of stock remaining", "230 check-ins in total" };
        run.Do("scene BusinessMain");
        var shown = run.ShowWhen(shown => lines.All(s => shown.Any(l => l.EndsWith(s))));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Business/42 ?longitude="));
        Assert.True(run.Asked(r => r.StartsWith("GET /anna.png") && r.EndsWith("200")));
        foreach (var s in lines)
            Assert.Contains(shown, l => l.EndsWith(s));
        run.Do("click ED_StatsRow(Clone)/InfoButton");
        shown = run.ShowWhen(s => s.Any(l => l.EndsWith("ED_StatsRow(Clone)/ButtonName: Unfollow")) && s.Any(l => l.EndsWith("6 followers")));
        Assert.Contains(run.Requests, r => r.StartsWith("PUT /API/FollowBusiness/42 ") && r.Contains("Body=42"));
        Assert.Contains(shown, l => l.EndsWith("ED_StatsRow(Clone)/ButtonName: Unfollow"));
        Assert.Contains(shown, l => l.EndsWith("6 followers"));
    }

    [Fact]
    public void StockOverlayBuysSendsTheQuoteAndBackLeavesThePage()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null")).Serve("API/Stock.json", Stock.Replace("#", "10"))
            .Serve("POST/API/Stock.json", "\"ok\"");
        Open(run, "BusinessMain", 11).ShowWhen("BusinessName: Corner Cafe");
        TapRow("Stock");
        var shown = run.ShowWhen("Stock/RemainingStockItems: 10");
        Assert.Contains(shown, l => l.EndsWith("Stock/RemainingStockItems: 10"));
        run.Serve("API/Stock.json", Stock.Replace("#", "50"));
        run.Do("tap StockCanvas/Stock PurchaseStock");
        shown = run.ShowWhen("Stock/RemainingStockItems: 50");
        Assert.Contains(run.Requests, r => r.StartsWith("POST /API/Stock/") && r.Contains("\"PurchaseCreditsQuote\":20,\"PurchaseStockQuote\":50,\"AmountStockPurchasing\":40"));
        Assert.Contains(shown, l => l.EndsWith("Stock/RemainingStockItems: 50"));
        run.Do("tap StockCanvas/Stock OnBackPressed");
        run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/Business/42")) == 2);   // the page asks again
        shown = run.ShowWhen(s => !s.Any(l => l.StartsWith("StockCanvas")) && s.Any(l => l.EndsWith("BusinessName: Corner Cafe")));
        Assert.DoesNotContain(shown, l => l.StartsWith("StockCanvas"));
        Assert.Contains(shown, l => l.EndsWith("BusinessName: Corner Cafe"));
        Assert.Equal(2, run.Requests.Count(r => r.StartsWith("GET /API/Business/42")));
    }

    [Fact]
    public void UpgradeOverlayUpgradesThenQuickUpgradeRefusalShowsTheAnswer()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null")).Serve("API/Upgrade.json", Upgrade.Replace("#", "false"))
            .Serve("PUT/API/Upgrade.json", "\"ok\"");
        Open(run, "BusinessMain", 11).ShowWhen("BusinessName: Corner Cafe");
        TapRow("Level");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("Upgrade/Header: UPGRADE TO LEVEL 3")) && s.Any(l => l.EndsWith("Upgrade/NextMaxStock: 75 items")));
        Assert.Contains(shown, l => l.EndsWith("Upgrade/Header: UPGRADE TO LEVEL 3"));
        Assert.Contains(shown, l => l.EndsWith("Upgrade/NextMaxStock: 75 items"));
        run.Serve("API/Upgrade.json", Upgrade.Replace("#", "true"));
        run.Do("tap UpgradeCanvas/Upgrade LeftButtonPressed");
        shown = run.ShowWhen("Upgrade/Header: UPGRADING");
        Assert.Contains(run.Requests, r => r.StartsWith("PUT /API/Upgrade/") && r.Contains("\"QuotedCostCredits\":300"));
        Assert.Contains(shown, l => l.EndsWith("Upgrade/Header: UPGRADING"));
        run.Do("tap UpgradeCanvas/Upgrade LeftButtonPressed");
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/Quick/") && r.Contains("\"QuotedCostDiamonds\":5") && r.EndsWith("404")));
        Assert.True(run.Logged(l => l.StartsWith("[alert] Not Found")));
    }

    [Fact]
    public void WithNoBusinessSelectedTheCardsKeepThePlayersOwnId()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null"));
        Begin(run);
        ED_GreedCityManager.Player.Id = 7;
        run.Do("scene BusinessMain");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/CardsBusiness/")));
        Assert.Equal(7, ED_GreedCityManager.Player.Id);
    }

    [Fact]
    public void UpgradeOverlayShowsANextLevelWithNoShieldAndReportsAFailedFetch()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null"))
            .Serve("API/Upgrade.json", Upgrade.Replace("#", "false").Replace("\"RemainingTime\":\"1.02:00:00\",", ""));
        Open(run, "BusinessMain", 11).ShowWhen("BusinessName: Corner Cafe");
        TapRow("Level");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("Upgrade/NextMaxStock: 75 items")));
        Assert.Contains(shown, l => l.EndsWith("Upgrade/NextMaxStock: 75 items"));
        Assert.Contains(shown, l => l.EndsWith("Upgrade/NextPurchaseShield: none"));
        File.Delete(Path.Combine(run.Data, "API/Upgrade.json"));
        run.Serve("API/Upgrade.503.json", "\"busy\"").Do("tap UpgradeCanvas/Upgrade GetData");
        Assert.True(run.Logged(l => l.StartsWith("[alert] Service Unavailable: \"busy\"")));
    }

    [Fact]
    public void PlayedByKeepsThePictureOfTheCardShownWhenAnEarlierOneArrivesLate()
    {
        var url = PlayerRun.FreeUrl();
        string card(int id, string name, string pic) => $"{{\"CardId\":{id},\"PlayerCardId\":{id},\"Name\":\"{name}\",\"PlayerThumbnail\":\"{url}{pic}\",\"CardImage\":\"{url}x.png\"}}";
        var cards = System.Text.Encoding.UTF8.GetBytes($"{{\"BusinessCards\":{{\"AttackCard\":{card(5, "Price War", "a.png")},\"DefenceCard\":{card(6, "Shield", "b.png")}}}}}");
        bool lateSent = false;
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var c = await server.GetContextAsync();
                _ = Task.Run(async () =>
                {
                    var path = c.Request.Url.AbsolutePath;
                    if (path == "/a.png") await Task.Delay(1500);   // the first player's picture comes late
                    var body = path == "/API/CardsBusiness/42" ? cards : path == "/a.png" ? new Texture2D(3, 2).EncodeToPNG() : path == "/b.png" ? new Texture2D(5, 4).EncodeToPNG() : null;
                    c.Response.StatusCode = body == null ? 404 : 200;
                    if (path.EndsWith(".png")) c.Response.ContentType = "image/png";
                    if (body != null) c.Response.OutputStream.Write(body);
                    c.Response.Close();
                    lateSent |= path == "/a.png";
                });
            }
        });
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "About", "--server", url);
        ED_GreedCityManager.SelectedBusiness.Id = 42;
        run.Do("scene BusinessMain");
        run.ShowWhen("MainHeader: PRICE WAR");
        run.Do("tap Canvas/Business SelectDefenseCard");
        var pic = Object.FindObjectOfType<ED_CardPlayedBy>().ProfilePic;
        run.WaitFor(() => pic.sprite?.texture?.width == 5);
        run.WaitFor(() => lateSent);
        run.Do("wait 0.25");   // the late picture would have been set by now
        Assert.Equal(5, pic.sprite.texture.width);
    }

    [Fact]
    public void CardsShowSlotsListAvailableCardsAndPlayOne()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null"))
            .Serve("API/CardsBusiness.json", "{\"isBusinessOwner\":false,\"BusinessCards\":{\"RewardCard\":{\"CardId\":7,\"PlayerCardId\":31,\"Name\":\"Happy Hour\",\"Rank\":3,\"CardImage\":\"http://localhost:1/x.png\"}}}")
            .Serve("API/CardsMyAvailable.json", "{\"CardDetails\":[{\"CardId\":9,\"Name\":\"Price War\",\"Rank\":2,\"HoursInPlay\":24}]}")
            .Serve("POST/API/CardsBusiness.json", "{\"isBusinessOwner\":false,\"PopMessage\":\"Card played\",\"BusinessCards\":{\"AttackCard\":{\"CardId\":9,\"PlayerCardId\":32,\"Name\":\"Price War\",\"CardImage\":\"http://localhost:1/x.png\"}}}");
        var shown = Open(run, "BusinessMain").ShowWhen(s => s.Any(l => l.EndsWith("RewardCard/Stars: <Star3>"))
            && s.Any(l => l.EndsWith("PlayCardPanel/Description: you have <b>1 card</b> available to attack this business")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/CardsBusiness/42 "));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/CardsMyAvailable/1 ?businessId=42"));
        Assert.Contains(shown, l => l.EndsWith("RewardCard/Stars: <Star3>"));
        Assert.Contains(shown, l => l.EndsWith("PlayCardPanel/Description: you have <b>1 card</b> available to attack this business"));
        Assert.DoesNotContain(shown, l => l.EndsWith("CardName: Price War"));
        shown = run.Do("tap Canvas/Business SelectCard");
        Assert.Contains(shown, l => l.EndsWith("SelectCardPanel/SelectCardList/Scroller/content/AvailableCardPrefab(Clone)/CardName: Price War"));
        run.Do("click PlayCardButtonPrefab(Clone)");
        shown = run.ShowWhen("MainHeader: PRICE WAR");
        Assert.Contains(run.Requests, r => r.StartsWith("POST /API/CardsBusiness/") && r.Contains("{\"BusinessId\":42,\"CardId\":9}"));
        Assert.True(run.Logged(l => l.StartsWith("[alert] Price War: Card played")));
        Assert.Contains(shown, l => l.EndsWith("MainHeader: PRICE WAR"));
    }

    [Fact]
    public void UpgradeThenBackRefreshesTheOneBusinessPage()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null")).Serve("API/Upgrade.json", Upgrade.Replace("#", "false"))
            .Serve("PUT/API/Upgrade.json", "\"ok\"");
        Open(run, "BusinessMain", 11).ShowWhen("BusinessName: Corner Cafe");
        TapRow("Level");
        run.ShowWhen("Upgrade/Header: UPGRADE TO LEVEL 3");
        run.Serve("API/Business.json", Business.Replace("\"IMG\"", "null").Replace("\"Level\":2", "\"Level\":3"));
        run.Do("tap UpgradeCanvas/Upgrade LeftButtonPressed", "tap UpgradeCanvas/Upgrade RightButtonPressed");
        const string level3 = "Canvas/Business/Scroller/content/ED_BusinessButtonRow(Clone)/Value: 3";
        Assert.Contains(level3, run.ShowWhen(s => s.Contains(level3)));
        Assert.Equal(2, run.Requests.Count(r => r.StartsWith("GET /API/Business/42")));
        Assert.Single(Object.FindObjectsOfType<ED_BusinessScreen>());
    }

    [Fact]
    public void VisitorPageKeepsItsRowsShowsCardBonusesAndDrawsItsHistory()
    {
        using var run = new PlayerRun()
            .Serve("API/Business.json", Business.Replace("\"IMG\"", "null").TrimEnd('}') + ",\"RewardOwnerAmount\":5,\"RewardOwnerList\":[{\"CardName\":\"Happy Hour\",\"Value\":2}]}")
            .Serve("API/CardsBusiness.json", "{\"isBusinessOwner\":false,\"BusinessCards\":{}}")
            .Serve("API/CardsMyAvailable.json", "{\"CardDetails\":[{\"CardId\":9,\"Name\":\"Price War\",\"Rank\":2,\"HoursInPlay\":24}]}")
            .Serve("API/BusinessHistory.json", "[{\"UserId\":11,\"Alias\":\"anna\",\"Description\":\"bought it\",\"Credits\":5000,\"ActionId\":2,\"DateTime\":\"2024-03-05T10:00:00Z\"}]");
        Open(run, "BusinessMain");
        var shown = run.ShowWhen(s => Object.FindObjectOfType<ED_BusinessCardScreen>().SelectCardList.Data.Count == 1);
        Assert.Contains(shown, l => l.EndsWith("ED_BusinessButtonRow(Clone)/ButtonName: Purchase"));
        Assert.Contains(shown, l => l.EndsWith("ED_RewardsCardRow(Clone)/Card: HAPPY HOUR"));
        Assert.Contains(shown, l => l.EndsWith("ED_RewardsCardRow(Clone)/ValueDescription: +2 card bonus"));
        run.Do("tap Canvas/Business HistoryTabSelected");
        Assert.Contains(run.ShowWhen("ED_HistoryRow(Clone)/Who: anna"), l => l.EndsWith("ED_HistoryRow(Clone)/Who: anna"));
    }

    [Fact]
    public void ViewCardShowsTheCardOrAPickedRewardCard()
    {
        const string card = "{\"CardId\":7,\"Name\":\"Happy Hour\",\"CardTypeId\":3,\"Rank\":3,\"HoursInPlay\":50,\"CardImage\":\"http://localhost:1/x.png\",\"CardItems\":[{\"Prefix\":\"customers get\",\"BoldValue\":\"+2\",\"Suffix\":\"credits\"}]}";
        using var run = new PlayerRun().Serve("API/Cards.json", card).Serve("API/CardPickRandom.json", card.Replace("Happy Hour", "Lucky Draw"));
        Begin(run);
        ED_GreedCityManager.SelectedCardId = 7;
        run.Do("scene ViewCard");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("ViewCard/Header: HAPPY HOUR")) && s.Any(l => l.EndsWith("ViewCard/TimeInPlayFor: <size=60><b>2</b></size> days")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Cards/7 ?isCard=1"));
        Assert.Contains(shown, l => l.EndsWith("ViewCard/Header: HAPPY HOUR"));
        Assert.Contains(shown, l => l.EndsWith("ViewCard/TimeInPlayFor: <size=60><b>2</b></size> days"));
        ED_GreedCityManager.Params["CardClaimId"] = "5";
        ED_GreedCityManager.Params["CardTypeId"] = "3";
        run.Do("scene ViewCard");
        shown = run.ShowWhen("ViewCard/Header: LUCKY DRAW");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/CardPickRandom/5 ?typeId=3"));
        Assert.Contains(shown, l => l.EndsWith("ViewCard/Header: LUCKY DRAW"));
    }

    [Fact]
    public void HistoryListsEventsAndPagesOn()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null"))
            .Serve("API/BusinessHistory.json", "[{\"UserId\":11,\"Alias\":\"anna\",\"Description\":\"bought it\",\"Credits\":5000,\"ActionId\":2,\"DateTime\":\"2024-03-05T10:00:00Z\"}]")
            .Serve("API/BusinessHistory.page1.json", "[]");
        Open(run, "BusinessMain").ShowWhen("BusinessName: Corner Cafe");
        run.Do("tap Canvas/Business HistoryTabSelected");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/BusinessHistory/42 ?pageNumber=1")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/BusinessHistory/42 ?pageNumber=0"));
        var row = (ED_HistoryRowItem)Object.FindObjectOfType<ED_BusinessHistoryScreen>().HistoryScroller.List[0];
        Assert.Equal(("anna", "Purchased", "bought it"), (row.Alias, row.Status, row.Message));
        run.Do("wait 0.5");   // the empty page ends the paging: a request for the page after it would have been recorded by now
        Assert.DoesNotContain(run.Requests, r => r.Contains("BusinessHistory/42 ?pageNumber=2"));
    }

    [Fact]
    public void HistoryAsksAgainForAPageThatFailed()
    {
        using var run = new PlayerRun().Serve("API/Business.json", Business.Replace("\"IMG\"", "null"))
            .Serve("API/BusinessHistory.json", "[{\"UserId\":11,\"Alias\":\"anna\",\"ActionId\":2,\"DateTime\":\"2024-03-05T10:00:00Z\"}]")
            .Serve("API/BusinessHistory.page1.500.json", "\"busy\"");
        Open(run, "BusinessMain").ShowWhen("BusinessName: Corner Cafe");
        run.Do("tap Canvas/Business HistoryTabSelected");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/BusinessHistory/42 ?pageNumber=1") && r.EndsWith("500")));
        run.Serve("API/BusinessHistory.page1.json", "[{\"UserId\":12,\"Alias\":\"ben\",\"ActionId\":2,\"DateTime\":\"2024-03-06T10:00:00Z\"}]").Serve("API/BusinessHistory.page2.json", "[]");
        Assert.Contains(run.ShowWhen("ED_HistoryRow(Clone)/Who: ben"), l => l.EndsWith("ED_HistoryRow(Clone)/Who: ben"));
    }

    [Fact]
    public void CheckInResultsFromTheBackStackEndTheirLoading()
    {
        using var run = new PlayerRun();
        Begin(run);
        ED_GreedCityManager.ScreenData = "{\"CreditsReceived\":25,\"ResultItems\":[],\"Recent\":[]}";
        SceneManager.LoadScene("CheckInResults");
        run.ShowWhen("CheckInResults/PointsReceived: +25");
        Assert.False(Object.FindObjectOfType<ED_CheckInToBusinessScreen>().TopMenuBar.isLoading);
        Assert.DoesNotContain(run.Requests, r => r.StartsWith("POST /API/Checkin/"));
    }

    [Fact]
    public void CustomersListsPlayersAndATapOpensOne()
    {
        using var run = new PlayerRun().Serve("API/BusinessCustomers.json", "[{\"UserId\":12,\"Alias\":\"ben\",\"OrderByDate\":\"2024-05-01T09:00:00Z\"}]");
        var shown = Open(run, "Customers").ShowWhen("Player Details/Alias: ben");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/BusinessCustomers/42 ?pageNumber=0&typeId=1"));
        Assert.Contains(shown, l => l.EndsWith("Player Details/Alias: ben"));
        run.Do("click itemPrefab(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile);
        Assert.Equal(12, ED_GreedCityManager.SelectedPlayer.Id);
        Assert.Equal(ScreenName.PlayerProfile, ED_GreedCityManager.CurrentScreen);
    }

    [Fact]
    public void BusinessLeaderboardListsAndOpensABusiness()
    {
        using var run = new PlayerRun().Serve("API/LeaderboardBusiness.json", "[{\"Rank\":1,\"Id\":101,\"Name\":\"City Gym\",\"Value\":48000,\"ValueType\":\"credits\"}]");
        Begin(run);
        ED_GreedCityManager.Params["LeaderboardType"] = "6";
        run.Do("scene BusinessLeaderboard");
        var shown = run.ShowWhen(s => s.Any(l => l.EndsWith("Panel/Panel/BusinessName: City Gym")) && s.Any(l => l.EndsWith("Panel/Panel/Value: 48000")));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/LeaderboardBusiness/6 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("Header: TOP BUSINESSES"));
        Assert.Contains(shown, l => l.EndsWith("Panel/Panel/BusinessName: City Gym"));
        Assert.Contains(shown, l => l.EndsWith("Panel/PlayerProfile/Rank: 1"));
        Assert.Contains(shown, l => l.EndsWith("Panel/Panel/Value: 48000"));
        run.Do("click itemPrefab(Clone)");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Business/101 ")));
    }

    [Fact]
    public void MarketBoardRowOpensABusinessAndBackReturnsToTheBoardThenTheMarket()
    {
        using var run = new PlayerRun().Serve("API/LeaderboardBusiness.json", "[{\"Rank\":1,\"Id\":101,\"Name\":\"City Gym\",\"Value\":48000,\"ValueType\":\"credits\"}]")
            .Serve("API/Business.json", Business.Replace("\"IMG\"", "null")).Pref(LoggedIn).Start("--scene", "HomeBusinesses");
        run.Do("tap Canvas/HomeBusinesses GoTo 5");
        run.ShowWhen("Panel/Panel/BusinessName: City Gym");
        const string page = "Canvas/Business/BusinessName: Corner Cafe", board = "Canvas/BusinessLeaderboard/Header: BARGAIN BIN";
        run.Do("click itemPrefab(Clone)");
        Assert.Contains(page, run.ShowWhen(s => s.Contains(page)));
        run.Do("back");
        var shown = run.ShowWhen(s => s.Contains(board) && !s.Contains(page));
        Assert.Contains(board, shown);
        Assert.DoesNotContain(page, shown);
        run.Do("back");
        shown = run.ShowWhen(s => s.Contains("Canvas/HomeBusinesses/Header: BUSINESSES"));
        Assert.Contains("Canvas/HomeBusinesses/Header: BUSINESSES", shown);
        Assert.DoesNotContain(board, shown);
    }

    [Fact]
    public void ReportSendsTheReasonAndShowsTheAnswer()
    {
        using var run = new PlayerRun().Serve("PUT/API/ReportBusiness.json", "\"ok\"");
        Open(run, "ReportBusiness").Do("tap Canvas/ReportBusiness ReportAsClosed");
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/ReportBusiness ") && r.Contains("Body={\"BusinessId\":42,\"ReportTypeId\":3}")));
        Assert.True(run.Logged(l => l.StartsWith("[alert] SUCCESS: Details have been submitted")));
    }
}
