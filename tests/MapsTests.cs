/*
 * Runs the world map, the add-a-business map and the add-a-business screen against served map
 * answers and a served geocode reply for Paris. The tests check the requests, marker positions,
 * map centre and zoom, and the locations kept in ED_GreedCityManager. Start serves two businesses
 * and the geocode reply for each scene; Near compares floats within 0.001. One test switches to a
 * comma-decimal culture to check that coordinates in requests keep a decimal point. The
 * add-a-business tests share AddBusiness and ChooseTheCafe, which pick the one category and
 * subcategory served.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue "Maps": the world map, the add-a-business map and the add-a-business screen.</summary>
public class MapsTests
{
    /// <summary>
    /// Besides login, the prefs give the player's location: longitude -0.13 and latitude 51.5,
    /// which the maps ask with first.
    /// </summary>
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1,\"Longitude\":-0.13,\"Latitude\":51.5}";
    /// <summary>
    /// Two businesses at levels 2 and 5; the marker level texts tell them apart on screen.
    /// </summary>
    const string Businesses = "[{\"BusinessId\":7,\"canPurchase\":true,\"Latitude\":51.6,\"Longitude\":-0.2,\"Level\":2},"
        + "{\"BusinessId\":8,\"canPurchase\":false,\"Latitude\":51.4,\"Longitude\":0.0,\"Level\":5}]";
    /// <summary>
    /// The geocode answer a search gets, with one result at latitude 48.8566 and longitude 2.3522.
    /// </summary>
    const string Paris = "<GeocodeResponse><status>OK</status><result><geometry><location><lat>48.8566</lat><lng>2.3522</lng></location></geometry></result></GeocodeResponse>";

    static PlayerRun Start(string scene, PlayerRun run) =>
        run.Serve("API/Map/1.json", Businesses).Serve("maps/api/geocode/xml", Paris).Pref(LoggedIn).Start("--scene", scene);

    /// <summary>
    /// Accepts actual within 0.001 of expected either way, because values such as -0.13 are not
    /// exact as floats.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.001f, expected + 0.001f);

    [Fact]
    public void WorldMapShowsMarkersCentresOpensAndSearches()
    {
        using var run = Start("WorldMap", new PlayerRun());
        var shown = run.ShowWhen(s => s.Contains("Canvas/WorldMap/ED_MapMarker(Clone)/Level: 2") && s.Contains("Canvas/WorldMap/ED_MapMarker(Clone)/Level: 5"));
        // The first map request carries the prefs location and gets a 200 answer.
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Map/1 ?longitude=-0.13&latitude=51.5 ") && r.EndsWith("=> 200"));
        var markers = OnlineMaps.instance.markers;
        Assert.Equal(2, markers.Length);
        // Marker positions hold longitude first and latitude second.
        Assert.Contains(markers, m => m.position == new Vector2(-0.2f, 51.6f));
        Assert.Contains("Canvas/WorldMap/ED_MapMarker(Clone)/Level: 2", shown);
        Assert.Contains("Canvas/WorldMap/ED_MapMarker(Clone)/Level: 5", shown);

        // The search moves the map to the place; the businesses answered there are fitted in view.
        run.Serve("API/Map/1.json", "[{\"BusinessId\":9,\"canPurchase\":true,\"Latitude\":48.86,\"Longitude\":2.35,\"Level\":1}]");
        // The map answer was replaced just before the search, so the request at Paris gets one
        // business, at level 1.
        run.Do("type inputField Paris", "tap Canvas/WorldMap Search");
        Assert.True(run.Asked(r => r.StartsWith("GET /maps/api/geocode/xml ?address=Paris")));
        // The map request uses the geocoded coordinates as parsed, longitude first.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Map/1 ?longitude=2.3522&latitude=48.8566 ")));
        run.WaitFor(() => Mathf.Abs(OnlineMaps.instance.position.x - 2.35f) + Mathf.Abs(OnlineMaps.instance.position.y - 48.86f) < 0.001f);   // the map glides there
        // The centre ends at the business, not at the geocoded point: 2.35, not 2.3522.
        Near(2.35f, OnlineMaps.instance.position.x);
        Near(48.86f, OnlineMaps.instance.position.y);

        // Tapping a marker opens its business page.
        run.Do("click ED_MapMarker(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        // Business 9 is the only marker answered at Paris, so it is the one selected.
        Assert.Equal(9, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AddBusinessMapDropAndSearchSetTheLocation()
    {
        using var run = Start("AddABusinessMap", new PlayerRun());
        run.ShowWhen("Canvas/AddABusinessMap/ED_MapMarker(Clone)/Level: 5");
        // Drops the business at the map's centre, which here is still the prefs location; the drop
        // leads to a second map request.
        run.Do("tap LocalBusiness Drop false");
        // Exactly two requests: the first load and the one after the drop.
        run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/Map/1 ")) == 2);
        var shown = run.ShowWhen("Canvas/AddABusinessMap/ED_MapMarker(Clone)/Level: 5");
        // The add location is the map centre at the moment of the drop.
        Near(-0.13f, ED_GreedCityManager.AddBusinessLocation.x);
        Near(51.5f, ED_GreedCityManager.AddBusinessLocation.y);
        Assert.Equal(2, run.Requests.Count(r => r.StartsWith("GET /API/Map/1 ")));
        Assert.Contains("Canvas/AddABusinessMap/ED_MapMarker(Clone)/Level: 5", shown);

        run.Do("type inputField Paris", "tap Canvas/AddABusinessMap Search");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Map/1 ?longitude=2.3522&latitude=48.8566 ")));
        // Waits for both the location and the map centre to reach the geocoded point, since the
        // centre moves over several frames.
        run.WaitFor(() => ED_GreedCityManager.AddBusinessLocation == new Vector2(2.3522f, 48.8566f) && System.Math.Abs(OnlineMaps.instance.position.y - 48.8566f) <= 0.001f);
        Assert.Equal(new Vector2(2.3522f, 48.8566f), ED_GreedCityManager.AddBusinessLocation);
        // The found place is shown close up, not with the whole world in view.
        Assert.Equal(15, OnlineMaps.instance.zoom);
        Near(48.8566f, OnlineMaps.instance.position.y);
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AddBusinessMapKeepsTheDroppedSpotWhenRevisitedAfterAPan()
    {
        using var run = Start("AddABusinessMap", new PlayerRun());
        run.ShowWhen("Canvas/AddABusinessMap/ED_MapMarker(Clone)/Level: 5");
        run.Do("tap LocalBusiness Drop false");   // dropped at the map's centre
        run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/Map/1 ")) == 2);
        OnlineMaps.instance.position = new Vector2(2.35f, 48.86f);   // the player pans away and lets go
        // Calling the release handler directly acts as the player letting go, which asks for
        // businesses at the new centre (2.35, 48.86).
        OnlineMapsControlBase.instance.OnMapRelease();
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Map/1 ?longitude=2.35&latitude=48.86 ")));
        run.ShowWhen("Canvas/AddABusinessMap/ED_MapMarker(Clone)/Level: 5");

        // A business page from the map, then back: the map comes back as it was left.
        run.Do("click ED_MapMarker(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        run.Do("back");
        // After back, the map asks again at the panned centre, a second request with the same
        // coordinates, so it is rebuilt where it was left.
        Assert.True(run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /API/Map/1 ?longitude=2.35&latitude=48.86 ")) == 2));
        // The dropped spot stays at the prefs location, although the map was panned away from it.
        Near(-0.13f, ED_GreedCityManager.AddBusinessLocation.x);
        Near(51.5f, ED_GreedCityManager.AddBusinessLocation.y);
    }

    [Fact]
    public void CoordinatesAreAskedWithADecimalPointInACommaCulture()
    {
        // The culture is restored in finally so later tests keep it; the assembly turns off test
        // parallelism, so no other test runs under de-DE meanwhile.
        var culture = CultureInfo.CurrentCulture;
        // Under de-DE, 51.5 formats as 51,5, yet each request below must still hold 51.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Each map is started in turn and disposed at the end of its loop pass, before the
            // next one starts.
            foreach (var scene in new[] { "WorldMap", "AddABusinessMap" })
            {
                using var map = Start(scene, new PlayerRun());
                Assert.True(map.Asked(r => r.StartsWith("GET /API/Map/1 ?longitude=-0.13&latitude=51.5 ")));
            }
            // The location is passed as one argument, latitude 51.5 then longitude -0.12,
            // separated by a comma.
            using var run = new PlayerRun().Serve("API/Business.json", "{\"NearbyBusinesses\":[{\"Id\":101,\"Name\":\"Corner Cafe\",\"isInRange\":true,\"Stock\":5}]}")
                .Pref(LoggedIn).Start("--scene", "NearbyBusinesses", "--location", "51.5,-0.12");
            Assert.True(run.Asked(r => r.StartsWith("GET /API/Business ?Longitude=-0.12&Latitude=51.5 ")));
            // The reverse lookup also carries lat and lon with decimal points.
            Assert.True(run.Asked(r => r.StartsWith("GET /reverse ?") && r.Contains("&lat=51.5&lon=-0.12&")));
            run.ShowWhen("ED_NearbyBusinessCell(Clone)/BusinessName: Corner Cafe");
            run.Do("click ED_NearbyBusinessCell(Clone)/BusinessButton");
            // Opening the cell asks for business 101, again with decimal points.
            Assert.True(run.Asked(r => r.StartsWith("GET /API/Business/101 ?longitude=-0.12&latitude=51.5 ")));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    /// <summary>
    /// Serves one main category, Food, and under id 1 one subcategory, Cafe, costing 500 credits
    /// and 2 diamonds. The categories answer also holds the Key that the purchase sends back.
    /// </summary>
    static PlayerRun AddBusiness(PlayerRun run) => Start("AddABusiness", run
        .Serve("API/BusinessCategories.json", "{\"Key\":\"6f9619ff-8b86-d011-b42d-00c04fc964ff\",\"isUnlocked\":true,\"MainCategories\":[{\"Id\":1,\"Name\":\"Food\",\"Description\":\"Cafes\"}]}")
        .Serve("API/BusinessCategories/1.json", "[{\"Id\":2,\"Name\":\"Cafe\",\"RequiredDiamonds\":2,\"RequiredCredits\":500,\"LevelName\":\"Level 1\"}]"));

    /// <summary>Picks the main category, then, once its subcategories are answered, the subcategory.</summary>
    static void ChooseTheCafe(PlayerRun run)
    {
        run.ShowWhen("MainCategoryPrefab(Clone)/Header: Food");
        run.Do("click MainCategoryPrefab(Clone)");
        // Subcategories arrive only after the first click, so the second click waits until a row
        // is shown.
        run.ShowWhen(s => s.Any(l => l.Contains("/SubCategoryPrefab(Clone)")));
        run.Do("click SubCategoryPrefab(Clone)");
    }

    [Fact]
    public void AddBusinessChoosesNamesKeepsAndPurchases()
    {
        // The PUT answer 101 becomes the id of the new business.
        using var run = AddBusiness(new PlayerRun().Serve("PUT/API/Business.json", "101"));
        ChooseTheCafe(run);
        // One letter leaves 299 of 300 characters.
        var shown = run.Do("type KeyboardEntryfield J", "tap AddABusiness UpdateBusinessName", "show");
        Assert.Contains("Canvas/AddABusiness/CategoryName: Food", shown);
        Assert.Contains("Canvas/AddABusiness/SubCategoryName: Cafe", shown);
        Assert.Contains("Canvas/AddABusiness/Cost: 500 credits, 2 diamonds", shown);
        Assert.Contains("Canvas/AddABusiness/remainingCharacters: 299/300", shown);
        // The purchase button is absent with the one-letter name and appears once Joe's is set.
        Assert.Null(StandIn.Player.Find("PurchaseButton"));
        run.Do("type KeyboardEntryfield Joe's", "tap AddABusiness UpdateBusinessName");
        Assert.NotNull(StandIn.Player.Find("PurchaseButton"));

        // To the map and back: what was chosen and typed is still there, with the map's location.
        run.Do("tap AddABusiness OpenMap");
        run.ShowWhen("Canvas/AddABusinessMap/ED_MapMarker(Clone)/Level: 5");   // the map has its answer
        run.Do("back");
        shown = run.ShowWhen(s => s.Contains("Canvas/AddABusiness/SubCategoryName: Cafe") && s.Contains("Canvas/AddABusiness/KeyboardEntryfield: Joe's"));
        Assert.Contains("Canvas/AddABusiness/SubCategoryName: Cafe", shown);
        Assert.Contains("Canvas/AddABusiness/KeyboardEntryfield: Joe's", shown);
        // Joe's is five characters: 300 - 5 = 295.
        Assert.Contains("Canvas/AddABusiness/remainingCharacters: 295/300", shown);
        // The subcategories were asked once; back shows the saved choice without asking again.
        Assert.Equal(1, run.Requests.Count(r => r.StartsWith("GET /API/BusinessCategories/ ")));

        run.Do("tap AddABusiness Purchase");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        var put = Assert.Single(run.Requests, r => r.StartsWith("PUT /API/Business/"));
        // The body holds the subcategory id, the typed name and the add location. Longitude -0.13
        // as a float prints as -0.129999..., so only that prefix is matched.
        Assert.Contains("Body={\"SubCategoryId\":2,\"Name\":\"Joe's\",\"Latitude\":51.5,\"Longitude\":-0.129999", put);
        Assert.Contains("\"Key\":\"6f9619ff-8b86-d011-b42d-00c04fc964ff\"", put);
        // The returned id is now the selected business.
        Assert.Equal(101, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
    }

    [Fact]
    public void TypingANameUpdatesTheCounterAndShowsThePurchaseButton()
    {
        using var run = AddBusiness(new PlayerRun());
        run.ShowWhen(s => s.Any(l => l.StartsWith("Canvas/AddABusiness/MainCategoryParent/MainCategoryPrefab(Clone)")));
        // Harbour Bakery is 14 characters, so 300 - 14 = 286; typing alone, without the update
        // tap, already shows the button.
        Assert.Contains("Canvas/AddABusiness/remainingCharacters: 286/300", run.Do("type KeyboardEntryfield Harbour Bakery"));
        Assert.NotNull(StandIn.Player.Find("PurchaseButton"));
    }

    [Fact]
    public void AddBusinessRefusedShowsTheAnswer()
    {
        using var run = AddBusiness(new PlayerRun());
        ChooseTheCafe(run);
        run.Do("type KeyboardEntryfield Joe's", "tap AddABusiness UpdateBusinessName", "tap AddABusiness Purchase");
        // No PUT answer is served in this test, so the purchase gets a 404.
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/Business/") && r.EndsWith("=> 404")));
        Assert.True(run.Logged(l => l.Contains("unable to add business")));
        // A refused purchase stays off the business screen.
        Assert.NotEqual(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
    }
}
