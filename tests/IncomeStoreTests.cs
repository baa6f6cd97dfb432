/*
 * Covers the income screen, the my empire list, the businesses market and the store, each test
 * starting in its scene through Start with one canned answer and chaining further Serve calls when
 * it needs them. Store tests list the packs first with Listed, then either click a pack or
 * complete a purchase through Billing.CompletePurchaseForTest, and wait with Usable until the
 * store accepts input again. Player.Find reaches live scene objects when a test needs a component
 * rather than the shown text.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Issue "Income, my empire, the market screen and the store".</summary>
public class IncomeStoreTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    /// <summary>
    /// The first pack gives 1000 credits plus 250 special and 5 diamonds; the second has no
    /// ProductItems and no ProductId and is expected to stay out of the list.
    /// </summary>
    const string Packs = "{\"Message\":\"Packs\",\"Items\":[{\"Id\":1,\"Name\":\"Micro pack\",\"ProductId\":\"micro\",\"StoreImageId\":1,"
        + "\"ProductItems\":[{\"ItemTypeId\":1,\"Value\":1000,\"SpecialValue\":250},{\"ItemTypeId\":2,\"Value\":5}]},{\"Id\":2,\"Name\":\"Not sold\",\"ProductItems\":[]}]}";

    /// <summary>
    /// Returns the run so that a test can chain more Serve calls before or after the start.
    /// </summary>
    static PlayerRun Start(string scene, string file, string body) => new PlayerRun().Serve(file, body).Pref(LoggedIn).Start("--scene", scene);

    static void NoException(PlayerRun run) => Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));

    [Fact]
    public void IncomeShowsRowsAndBarsAndClaimAddsToBalance()
    {
        // One row to collect, Cafe, whose RowId 70 differs from its Id 7; per-day income 50 and
        // 200 sets the bar heights.
        using var run = Start("Income", "API/Income.json", "{\"Credits\":1000,\"Diamonds\":5,\"IncomePerDay\":[50,200],"
            + "\"CollectList\":[{\"RowId\":70,\"Id\":7,\"TypeId\":2,\"Name\":\"Cafe\",\"Credits\":500,\"Diamonds\":1}],\"CheckingCollectList\":[]}");
        // Waits for both the totals and the row, since they can arrive in separate frames.
        var shown = run.ShowWhen(s => s.Contains("Canvas/Income/Credits: 1000") && s.Any(l => l.EndsWith("ED_IncomeRow(Clone)/Diamonds: 1 diamond")));
        Assert.Contains("Canvas/Income/Credits: 1000", shown);
        Assert.Contains(shown, l => l.EndsWith("ED_IncomeRow(Clone)/BusinessName: Cafe"));
        Assert.Contains(shown, l => l.EndsWith("ED_IncomeRow(Clone)/Credits: +500"));
        Assert.Contains(shown, l => l.EndsWith("ED_IncomeRow(Clone)/Diamonds: 1 diamond"));
        // The last day is the first bar, scaled to the 140 high graph (the bars grow to their height).
        static float Bar(string day) => Player.Find(day).GetComponent<RectTransform>().sizeDelta.y;
        // The bars animate, so the test waits for the heights: 200 is the largest value and gets
        // the full 140, while 50 gets 50 × 140 / 200 = 35, within 0.05.
        run.WaitFor(() => System.Math.Abs(Bar("Day1") - 140f) < 0.05f && System.Math.Abs(Bar("Day2") - 35f) < 0.05f);
        // Compared to one decimal place.
        Assert.Equal(140f, Player.Find("Day1").GetComponent<RectTransform>().sizeDelta.y, 1);
        Assert.Equal(35f, Player.Find("Day2").GetComponent<RectTransform>().sizeDelta.y, 1);

        run.Do("click ED_IncomeRow(Clone)/ClaimIncomeButton");
        // 1000 + 500 = 1500 credits and 5 + 1 = 6 diamonds, and the claimed row is gone.
        shown = run.ShowWhen(s => s.Contains("Canvas/Income/Credits: 1500") && s.Contains("Canvas/Income/Diamonds: 6 diamonds") && !s.Any(l => l.Contains("ED_IncomeRow(Clone)")));
        Assert.Contains("Canvas/Income/Credits: 1500", shown);
        Assert.Contains("Canvas/Income/Diamonds: 6 diamonds", shown);
        Assert.DoesNotContain(shown, l => l.Contains("ED_IncomeRow(Clone)"));
        // Asked waits for the PUT; the next line requires exactly one, sent with the RowId 70
        // rather than the Id 7.
        run.Asked(r => r.StartsWith("PUT /API/Profile "));
        Assert.Single(run.Requests, r => r.StartsWith("PUT /API/Profile ") && r.Contains("Body={\"Id\":70,\"TypeId\":2}"));
        NoException(run);
    }

    [Fact]
    public void IncomeWithNothingToClaimShowsNoResults()
    {
        // Both lists are empty, so only the no-income text is expected.
        using var run = Start("Income", "API/Income.json", "{\"Credits\":1,\"Diamonds\":0,\"CollectList\":[],\"CheckingCollectList\":[]}");
        var shown = run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/Income/NoIncome: ")));
        Assert.Contains(shown, l => l.StartsWith("Canvas/Income/NoIncome: "));
        // No row is built under the scroller.
        Assert.DoesNotContain(shown, l => l.Contains("Scroller/content/"));
        NoException(run);
    }

    /// <summary>
    /// Builds a JSON array of count shops numbered from from; for shop 3, OrderBy is "Stock: 30"
    /// and Level is 3 % 5 + 1 = 4.
    /// </summary>
    static string Businesses(int from, int count) => "[" + string.Join(",", Enumerable.Range(from, count).Select(i =>
        $"{{\"Id\":{i},\"Name\":\"Shop {i}\",\"Location\":\"Street {i}\",\"OrderBy\":\"Stock: {i * 10}\",\"Level\":{i % 5 + 1}}}")) + "]";

    [Fact]
    public void EmpireListsPagesSortsAndOpens()
    {
        // The sort picker (not in this code) returns to the list with the chosen sort in Params.
        using var run = Start("HomeBusinesses", "API/myEmpire/1.json", Businesses(1, 10)).Serve("API/myEmpire/1.page1.json", Businesses(11, 10));
        // EmpireId has to be set before the scene loads so that the list is requested for empire
        // 1.
        ED_GreedCityManager.Params["EmpireId"] = "1";
        run.Do("scene myEmpire");
        var shown = run.ShowWhen(s => s.Count(l => l.Contains("Item(Clone)/MainPanel/BusinessName: Shop ")) == 10);
        // The first page asked is pageNumber 0.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/myEmpire/1 ?pageNumber=0 "));
        Assert.Contains("Canvas/myEmpire/SortEmpireBy/Name: Business Value", shown);
        Assert.Equal(10, shown.Count(l => l.Contains("Item(Clone)/MainPanel/BusinessName: Shop ")));
        // These values belong to shop 3, as worked in Businesses.
        Assert.Contains("Canvas/myEmpire/Scroller/content/Item(Clone)/MainPanel/Value: Stock: 30", shown);
        Assert.Contains("Canvas/myEmpire/Scroller/content/Item(Clone)/LevelPanel/LevelPanel/LevelNum: 4", shown);

        // Scrolling to the bottom asks for page 1, served from the page1 file, so ten more rows
        // make twenty.
        run.Do("scroll Canvas/myEmpire/Scroller 0");
        shown = run.ShowWhen(s => s.Count(l => l.Contains("/MainPanel/BusinessName: ")) == 20);
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/myEmpire/1 ?pageNumber=1 "));
        Assert.Equal(20, shown.Count(l => l.Contains("/MainPanel/BusinessName: ")));

        // The click hits the first row, shop 1.
        run.Do("click Item(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        Assert.Equal(1, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        NoException(run);
    }

    [Fact]
    public void EmpireAddButtonOpensAddABusinessAndSortPickerIsMissing()
    {
        // Without EmpireId the list is requested for empire 0, with the sort shown as Remaining
        // Stock.
        using var run = Start("myEmpire", "API/myEmpire.json", "[]");
        var shown = run.ShowWhen("Canvas/myEmpire/SortEmpireBy/Name: Remaining Stock");
        Assert.Contains("Canvas/myEmpire/SortEmpireBy/Name: Remaining Stock", shown);
        run.Asked(r => r.StartsWith("GET /API/myEmpire/"));
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/myEmpire/0 ?pageNumber=0 "));
        run.Do("tap Canvas/myEmpire GoToSortEmpireByScreen");
        // The sort picker scene is absent, so its load shows only as the failure message.
        Assert.True(run.Logged(l => l.Contains("Scene 'myEmpireSort' couldn't be loaded")));
        run.Do("tap Canvas/myEmpire GoToAddBusinessScreen");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.AddBusiness);
        Assert.Equal(ScreenName.AddBusiness, ED_GreedCityManager.CurrentScreen);
        // Opening AddBusiness fetches the business categories.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/BusinessCategories/")));
    }

    [Fact]
    public void MarketTranslatesAndOpensLeaderboardAndSearch()
    {
        // Nothing is served; the market screen shows only its translated labels.
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "HomeBusinesses");
        var shown = run.ShowWhen(s => s.Contains("Canvas/HomeBusinesses/Header: BUSINESSES") && s.Contains("Canvas/HomeBusinesses/BargainBin: Bargain bin"));
        Assert.Contains("Canvas/HomeBusinesses/Header: BUSINESSES", shown);
        Assert.Contains("Canvas/HomeBusinesses/BargainBin: Bargain bin", shown);
        // The number after GoTo is expected as the LeaderboardType parameter.
        run.Do("tap Canvas/HomeBusinesses GoTo 4");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessLeaderboard);
        Assert.Equal(ScreenName.BusinessLeaderboard, ED_GreedCityManager.CurrentScreen);
        Assert.Equal("4", ED_GreedCityManager.Params["LeaderboardType"]);

        // The market scene is loaded again before going to search.
        run.Do("scene HomeBusinesses", "tap Canvas/HomeBusinesses GoToSearchScreen");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.Search);
        Assert.Equal(ScreenName.Search, ED_GreedCityManager.CurrentScreen);
    }

    /// <summary>
    /// Both conditions are needed: the canvas group accepts input and the dark overlay is hidden.
    /// </summary>
    static bool Usable() => Player.Find("Canvas/Store").GetComponent<CanvasGroup>().interactable && !Player.Find("Canvas/Store").GetComponent<ED_Store>().DarkCanvas.gameObject.activeSelf;

    /// <summary>Waits until the store lists its packs.</summary>
    static List<string> Listed(PlayerRun run) => run.ShowWhen("Item(Clone)/Panel/CardHeader: MICRO PACK");

    [Fact]
    public void StoreListsPacksAndAnUnpaidPurchaseFails()
    {
        // The reserve POST gets an empty string; with no purchase completed through Billing, the
        // click ends in a PaymentDeclined failure.
        using var run = Start("Store", "API/Transaction/3.json", Packs).Serve("POST/API/Transaction.json", "\"\"");
        var shown = Listed(run);
        Assert.Contains(shown, l => l.EndsWith("Item(Clone)/Panel/CardHeader: MICRO PACK"));
        // 1000 + 250 = 1250 as the special credits; the diamonds have no special value and show as
        // Original.
        Assert.Contains(shown, l => l.EndsWith("Item(Clone)/BottomPanel/Items/Credits/Special: <b>1250</b> <size=35>credits</size>"));
        Assert.Contains(shown, l => l.EndsWith("Item(Clone)/BottomPanel/Items/Diamonds/Original: <b>5</b> <size=35>diamonds</size>"));
        // The pack without a product is not listed.
        Assert.DoesNotContain(shown, l => l.Contains("NOT SOLD"));

        run.Do("click Item(Clone)");
        Assert.True(run.Logged(l => l.Contains("Purchase Failed") && l.Contains("PaymentDeclined")));
        // Exactly one reserve request, carrying the pack's ProductId.
        var reserve = Assert.Single(run.Requests, r => r.StartsWith("POST /API/Transaction/ "));
        Assert.Contains("\"ProductId\":\"micro\"", reserve);
        run.WaitFor(Usable);
        Assert.True(Usable());
        // A declined purchase is never confirmed to the server.
        Assert.DoesNotContain(run.Requests, r => r.Contains("TransactionConfirm"));
        NoException(run);
    }

    [Fact]
    public void StoreOpenedAgainIsUsableAfterAFailedPurchase()
    {
        using var run = Start("Store", "API/Transaction/3.json", Packs).Serve("POST/API/Transaction.json", "\"\"");
        Listed(run);
        // Leaving and reopening the store starts a fresh store screen, which must also recover
        // after a failed purchase.
        run.Do("scene HomeBusinesses");
        run.ShowWhen("Canvas/HomeBusinesses/Header: BUSINESSES");
        run.Do("scene Store");
        Listed(run);
        run.Do("click Item(Clone)");
        Assert.True(run.Logged(l => l.Contains("Purchase Failed")));
        run.WaitFor(Usable);
        Assert.True(Usable());
        NoException(run);
    }

    [Fact]
    public void StoreCompletedPurchaseIsConfirmedAndTheBalanceShows()
    {
        using var run = Start("Store", "API/Transaction/3.json", Packs).Serve("API/RefreshBalance.json", "{\"Credits\":2250,\"Diamonds\":5}")
            .Serve("POST/API/TransactionConfirm.json", "\"\"");
        Listed(run);
        // Completes a purchase for the micro product with a receipt, as the billing service would.
        Billing.CompletePurchaseForTest("micro", "receipt-1");
        Assert.True(run.Logged(l => l.Contains("confirmed")));
        // The confirmation carries both the product and its receipt.
        Assert.Single(run.Requests, r => r.StartsWith("POST /API/TransactionConfirm/ ") && r.Contains("\"ProductId\":\"micro\",\"Receipt\":\"receipt-1\""));
        run.WaitFor(Usable);
        Assert.True(Usable());
        run.Do("tap MainMenuBar OpenMenu");
        // The menu shows the refreshed 2250 rather than an earlier total.
        var shown = run.ShowWhen("Canvas/MainMenuBar/Menu/PlayerProfile/Credits/Number: 2250");
        Assert.Contains("Canvas/MainMenuBar/Menu/PlayerProfile/Credits/Number: 2250", shown);
        NoException(run);
    }

    [Fact]
    public void StoreRefusedReceiptOpensPurchaseFraud()
    {
        // A 403 on the confirmation stands for a refused receipt.
        using var run = Start("Store", "API/Transaction/3.json", Packs).Serve("POST/API/TransactionConfirm.403.json", "\"refused\"");
        Listed(run);
        Billing.CompletePurchaseForTest("micro", "forged");
        // The refusal is expected to open PurchaseFraud, seen as its failure-to-load message.
        Assert.True(run.Logged(l => l.Contains("Scene 'PurchaseFraud' couldn't be loaded")));
        Assert.Contains(run.Requests, r => r.StartsWith("POST /API/TransactionConfirm/ ") && r.EndsWith("=> 403"));
        // A refused receipt must not be logged as confirmed.
        Assert.DoesNotContain(run.Player.Log, l => l.Contains("confirmed"));
    }
}
