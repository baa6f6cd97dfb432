/*
 * Drives the game's Social, ChatScreen, Search, FacebookLogin and Achievement scenes through a
 * PlayerRun. Each test stores preferences, serves canned JSON answers for API paths and sets
 * static state on ED_GreedCityManager. It then issues text commands (scene, tap, click, type,
 * scroll, wait, back) and checks the shown UI lines, the recorded requests and the player log.
 * Most tests open on Rules through Start, so the selected ids can be set before the scene under
 * test reads them. Chat and Results build the JSON bodies served for chat and search.
 */
using System.Linq;
using StandIn;
using Xunit;

/// <summary>Issue "Social, news, chat and search": the Social, ChatScreen and Search scenes; sign-in and sharing.</summary>
public class SocialTests
{
    /// <summary>
    /// Preference JSON that opens every scene as a signed-in user with the alias tester.
    /// </summary>
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";

    /// <summary>
    /// Every message is marked as the user's own and sent, all with one timestamp, and blocked
    /// becomes a bare JSON true or false. For example, Chat(true, "a") yields
    /// "isPlayerBlocked":true with a single item whose Message is a. Messages are inserted
    /// unescaped, so they must not contain quotes or backslashes.
    /// </summary>
    static string Chat(bool blocked, params string[] messages) => "{\"Alias\":\"tycoon\",\"isPlayerBlocked\":" + (blocked ? "true" : "false") + ",\"ChatItems\":["
        + string.Join(",", messages.Select(m => $"{{\"Message\":\"{m}\",\"DateTime\":\"2020-01-01T00:00:00Z\",\"isMyChat\":true,\"hasSent\":true}}")) + "]}";

    /// <summary>
    /// TotalResults equals count, and the rows have ids 1 to count named name1 to nameN.
    /// Results(10) gives ids 1 to 10, which is why clicking the first Item(Clone) selects id 1 in
    /// both search tests.
    /// </summary>
    static string Results(int count) => "{\"TotalResults\":" + count + ",\"SearchResults\":[" + string.Join(",", Enumerable.Range(1, count)
        .Select(i => $"{{\"Id\":{i},\"Alias\":\"name{i}\",\"Location\":\"Lisbon\"}}")) + "]}";

    /// <summary>Starts on the Rules screen, so a test can set the game's state before it opens its scene.</summary>
    static PlayerRun Start() => new PlayerRun().Pref(LoggedIn).Start("--scene", "Rules");

    /// <summary>
    /// Only the line prefix is checked, so an exception logged at any earlier point in the run
    /// fails the test.
    /// </summary>
    static void NoException(PlayerRun run) => Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));

    [Fact]
    public void NewsShowsWhoWhatWhenLoadsPicturesAndOpensTheBusiness()
    {
        using var run = Start();
        // The picture URL is built from the running server's Url so the image request reaches the
        // served file. NewsTypeId 42 is the id the view-business click must place in
        // SelectedBusiness.Id.
        run.Serve("img/p1.png", "x").Serve("API/News.json", "[{\"UserId\":1,\"Alias\":\"player1\",\"UserImage\":\"" + run.Player.Server.Url
            + "img/p1.png\",\"NewsType\":1,\"NewsTypeId\":42,\"Description\":\"bought a shop\",\"LocationRegion\":\"Lisbon\",\"Country\":\"Portugal\",\"DateTime\":\"2020-01-01T00:00:00Z\"}]");
        run.Do("scene Social");
        // Waits until a row's WhereAndWhen line appears; its text must end with the region, a
        // newline and the country.
        var shown = run.ShowWhen(s => s.Any(l => l.Contains("ED_NewsCellView(Clone)/WhereAndWhen: ")));
        // Single means the news list is requested exactly once, for page 0.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/News/ ?pageNumber=0"));
        Assert.True(run.Asked(r => r.StartsWith("GET /img/p1.png")));
        Assert.Contains(shown, l => l.EndsWith("ED_NewsCellView(Clone)/PlayerAlias: player1"));
        Assert.Contains(shown, l => l.EndsWith("ED_NewsCellView(Clone)/Description: bought a shop"));
        Assert.Contains(shown, l => l.Contains("ED_NewsCellView(Clone)/WhereAndWhen: ") && l.EndsWith(" in Lisbon\nPortugal"));
        run.Do("click ED_NewsCellView(Clone)/ViewBusinessButton");
        // The WaitFor result is not asserted; the CurrentScreen check below reports the failure.
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        Assert.Equal(42, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        NoException(run);
    }

    [Fact]
    public void ScrollingTheNewsToTheEndShowsTheRowsBelowTheWindow()
    {
        using var run = Start();
        // Three rows, so news 3 lies below the visible window until the scroll.
        run.Serve("API/Friends.json", "[]").Serve("API/News.json", "[" + string.Join(",", Enumerable.Range(1, 3)
            .Select(i => $"{{\"UserId\":{i},\"Alias\":\"player{i}\",\"NewsType\":1,\"Description\":\"news {i}\",\"DateTime\":\"2020-01-01T00:00:00Z\"}}")) + "]");
        run.Do("scene Social");
        run.ShowWhen("Content/ED_NewsCellView(Clone)/Description: news 2");
        // Position 0 is expected to bring the third row into view.
        run.Do("scroll News/Scroller 0");
        Assert.Contains("Canvas/Social/News/Scroller/Viewport/Content/ED_NewsCellView(Clone)/Description: news 3", run.ShowWhen("Content/ED_NewsCellView(Clone)/Description: news 3"));
        NoException(run);
    }

    [Fact]
    public void FriendsListTheOwnFriendsOpenOneAndSearchOpensSearch()
    {
        using var run = Start();
        run.Serve("API/Friends.json", "[{\"UserId\":21,\"Alias\":\"friend1\",\"FollowDateTime\":\"2020-01-05T12:00:00Z\"}]").Serve("API/News.json", "[]");
        // Set before the scene opens, because the friends request carries this id in its path as
        // /API/Friends/9.
        ED_GreedCityManager.Player.Id = 9;
        run.Do("scene Social");
        // The follow time 2020-01-05T12:00:00Z must appear as "5 January, 2020".
        var shown = run.ShowWhen("ED_FriendCellView(Clone)/FriendsSince: friends since 5 January, 2020");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Friends/9 ?pageNumber=0"));
        Assert.Contains(shown, l => l.EndsWith("ED_FriendCellView(Clone)/PlayerAlias: friend1"));
        Assert.Contains(shown, l => l.EndsWith("ED_FriendCellView(Clone)/FriendsSince: friends since 5 January, 2020"));
        run.Do("click ED_FriendCellView(Clone)/ViewPlayerButton");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile);
        Assert.Equal(21, ED_GreedCityManager.SelectedPlayer.Id);
        Assert.Equal(ScreenName.PlayerProfile, ED_GreedCityManager.CurrentScreen);
        run.Do("scene Social");
        // Waiting for the news request ensures the tap below reaches a started screen.
        run.Asked(r => r.StartsWith("GET /API/News/"));   // the screen has started
        run.Do("tap Canvas/Social/News GoToPlayerSearch");
        Assert.Contains("Canvas/Search/SearchDropDown/Name: PLAYERS", run.ShowWhen("Canvas/Search/SearchDropDown/Name: PLAYERS"));
        NoException(run);
    }

    [Fact]
    public void ChatShowsMessagesCountsCharactersAndSends()
    {
        using var run = Start();
        run.Serve("API/Chat.json", Chat(false, "one", "two", "three", "four", "five", "six"));
        ED_GreedCityManager.SelectedPlayer.Id = 5;
        run.Do("scene ChatScreen");
        run.ShowWhen("ED_ChatRow(Clone)/Message: one");
        // An empty comment is tapped first and must send nothing. Then hello is typed, which is 5
        // characters, hence 5/250.
        var shown = run.Do("type Canvas/Chat/Input", "tap Canvas/Chat AddComment", "type Canvas/Chat/Input hello", "show");
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Chat/ ?userId=5&pageNumber=0"));
        // The page 1 request is expected only after the page 0 answer arrives.
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Chat/ ?userId=5&pageNumber=1")));   // paging asks after the first answer
        Assert.Contains(shown, l => l.EndsWith("ED_ChatRow(Clone)/Message: one"));
        Assert.Contains("Canvas/TopMenuBar/Header: tycoon", shown);
        Assert.Contains("Canvas/Chat/RemainingCharacters: 5/250", shown);
        run.Do("wait 0.25");   // a request for the empty comment would have been recorded by now
        Assert.DoesNotContain(run.Requests, r => r.StartsWith("POST"));
        // The answer is swapped before the tap so the reload after posting lists hello.
        run.Serve("API/Chat.json", Chat(false, "hello", "one", "two", "three", "four", "five", "six"));
        run.Do("tap Canvas/Chat AddComment");
        // The body carries the typed text and the selected player id 5.
        Assert.True(run.Asked(r => r.StartsWith("POST /API/Chat/") && r.Contains("Body={\"Message\":\"hello\",\"UserId\":5}")));
        shown = run.ShowWhen("ED_ChatRow(Clone)/Message: hello");
        Assert.Contains(shown, l => l.EndsWith("ED_ChatRow(Clone)/Message: hello"));
        run.Do("tap Canvas/Chat GoToPlayer");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile);
        Assert.Equal(ScreenName.PlayerProfile, ED_GreedCityManager.CurrentScreen);
        NoException(run);
    }

    [Fact]
    public void ChatBlockingReloadsAndABlockedChatShowsTheAlert()
    {
        using var run = Start();
        // Ten messages, and the lock endpoint answers true.
        run.Serve("API/Chat.json", Chat(false, "a", "b", "c", "d", "e", "f", "g", "h", "i", "j")).Serve("PUT/API/ChatLock.json", "true");
        ED_GreedCityManager.SelectedPlayer.Id = 5;
        run.Do("scene ChatScreen");
        run.ShowWhen("ED_ChatRow(Clone)/Message: b");
        // The next answer is blocked and holds only a, so row b disappearing proves the list
        // reloaded.
        run.Serve("API/Chat.json", Chat(true, "a"));
        run.Do("tap Canvas/Chat BlockChat");
        run.ShowWhen(s => !s.Any(l => l.EndsWith("ED_ChatRow(Clone)/Message: b")));   // the list reloads with the blocked answer
        run.Do("type Canvas/Chat/Input hi", "tap Canvas/Chat AddComment");
        Assert.Contains(run.Requests, r => r.StartsWith("PUT /API/ChatLock/") && r.Contains("Body={\"Lock\":true,\"UserId\":5}"));
        // Two page-0 requests: the first load and the reload after blocking.
        Assert.Equal(2, run.Requests.Count(r => r.StartsWith("GET /API/Chat/ ?userId=5&pageNumber=0")));
        Assert.True(run.Logged(l => l.StartsWith("[alert] BLOCKED: CHAT IS BLOCKED WITH THIS PLAYER")));
        run.Do("wait 0.25");   // a request for the comment would have been recorded by now
        // A blocked chat shows the alert instead of posting.
        Assert.DoesNotContain(run.Requests, r => r.StartsWith("POST"));
        run.Do("tap Canvas/Chat UnblockChat");
        // Unblocking sends the same endpoint with Lock set to false.
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/ChatLock/") && r.Contains("\"Lock\":false")));
        NoException(run);
    }

    [Fact]
    public void PlayerSearchListsOpensAndBackRestoresTheResults()
    {
        // The answer is served before Start, because this run opens on Search directly.
        using var run = new PlayerRun().Serve("API/Search.json", Results(10)).Pref(LoggedIn).Start("--scene", "Search");
        run.Do("tap Canvas/Search SearchButton", "wait 0.25");   // an empty search sends nothing: a request would have been recorded by now
        Assert.DoesNotContain(run.Requests, r => r.StartsWith("GET /API/Search/"));
        run.Do("type Canvas/Search/Input name", "tap Canvas/Search SearchButton");
        var shown = run.ShowWhen(s => s.Count(l => l.Contains("PlayerScroller/content/Item(Clone)/Alias Details/Alias: name")) == 10);
        // A player search sends typeId 2; the business test expects typeId 1 after BUSINESSES is
        // chosen.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Search/ ?search=name&typeId=2&pageNumber=0"));
        Assert.Contains("Canvas/Search/Status: 10 players found", shown);
        Assert.Equal(10, shown.Count(l => l.Contains("PlayerScroller/content/Item(Clone)/Alias Details/Alias: name")));
        run.Do("click Item(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.PlayerProfile);
        Assert.Equal(1, ED_GreedCityManager.SelectedPlayer.Id);
        Assert.Equal(ScreenName.PlayerProfile, ED_GreedCityManager.CurrentScreen);
        run.Do("back");
        shown = run.ShowWhen(s => s.Count(l => l.Contains("PlayerScroller/content/Item(Clone)/Alias Details/Alias: name")) == 10);
        // Back restores both the typed text and the ten rows.
        Assert.Contains("Canvas/Search/Input: name", shown);
        Assert.Equal(10, shown.Count(l => l.Contains("PlayerScroller/content/Item(Clone)/Alias Details/Alias: name")));
        run.Do("wait 0.25");   // a second request would have been recorded by now
        // Still one search request in total, so the restored rows come from the kept answer rather
        // than a new request.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Search/"));
        NoException(run);
    }

    [Fact]
    public void BusinessSearchListsOpensAndBackKeepsTheName()
    {
        using var run = new PlayerRun().Serve("API/Search.json", Results(10)).Pref(LoggedIn).Start("--scene", "Search");
        run.Do("click BUSINESSES", "type Canvas/Search/Input shop", "tap Canvas/Search SearchButton");
        var shown = run.ShowWhen("Canvas/Search/Status: 10 businesses found");
        // The status line counts the rows as businesses once the BUSINESSES option is chosen.
        Assert.Single(run.Requests, r => r.StartsWith("GET /API/Search/ ?search=shop&typeId=1&pageNumber=0"));
        Assert.Contains("Canvas/Search/Status: 10 businesses found", shown);
        run.Do("click BusinessScroller/content/Item(Clone)");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.BusinessMain);
        Assert.Equal(1, ED_GreedCityManager.SelectedBusiness.Id);
        Assert.Equal(ScreenName.BusinessMain, ED_GreedCityManager.CurrentScreen);
        run.Do("back");
        // Business rows use the same Alias Details/Alias path, filled from the names in Results.
        shown = run.ShowWhen(s => s.Count(l => l.Contains("BusinessScroller/content/Item(Clone)/Alias Details/Alias: name")) == 10);
        Assert.Contains("Canvas/Search/Input: shop", shown);
        Assert.Equal(10, shown.Count(l => l.Contains("BusinessScroller/content/Item(Clone)/Alias Details/Alias: name")));
        NoException(run);
    }

    [Fact]
    public void NewsRowScrolledAwayAndBackLeavesNoPictureBehind()
    {
        using var run = Start();
        // Eight rows, each with its own picture URL, so requests for p1.png can be counted
        // separately.
        run.Serve("API/Friends.json", "[]").Serve("API/News.json", "[" + string.Join(",", Enumerable.Range(1, 8).Select(i => $"{{\"UserId\":{i},\"Alias\":\"player{i}\",\"UserImage\":\""
            + run.Player.Server.Url + $"img/p{i}.png\",\"NewsType\":1,\"Description\":\"news {i}\",\"DateTime\":\"2020-01-01T00:00:00Z\"}}")) + "]");
        // Finds the live cell showing player1 and returns its sprite's texture, or null when no
        // such cell exists.
        UnityEngine.Texture2D Picture() => UnityEngine.Object.FindObjectsOfType<ED_NewsCellView>().FirstOrDefault(c => c.PlayerAlias.text == "player1")?.ProfileImage.sprite.texture;
        run.Do("scene Social");
        run.ShowWhen("Content/ED_NewsCellView(Clone)/Description: news 1");
        var first = Picture();
        Assert.NotNull((object)first);
        run.Do("scroll News/Scroller 0");
        // Waits until the first row has left the shown lines, meaning its cell is gone or reused.
        run.ShowWhen(s => !s.Any(l => l.EndsWith("Content/ED_NewsCellView(Clone)/Description: news 1")));
        run.Do("scroll News/Scroller 1");
        // A second request for p1.png shows the row was built again and loaded its picture anew.
        Assert.True(run.WaitFor(() => run.Requests.Count(r => r.StartsWith("GET /img/p1.png")) == 2 && Picture() != null));   // the row is made again
        var again = Picture();
        // UnityEngine.Object equality reports a destroyed texture as null, so the check passes
        // when the old texture was destroyed or is the one reused.
        Assert.True(first == null || first == again);   // the picture it had is destroyed, or is the one it shows again
        NoException(run);
    }

    [Fact]
    public void FacebookLoginWithNoAnswerFromTheServerEndsLoading()
    {
        var url = PlayerRun.FreeUrl();
        // This run uses no --serve; --server points at the address from FreeUrl, and the login
        // request is expected to get no response.
        using var run = new PlayerRun().Start("--scene", "FacebookLogin", "--facebook", "1234,me@example.com", "--server", url);
        Assert.True(run.Logged(l => l.StartsWith("[alert] Connection problem: No response from the server")));
        // After the alert, the top bar must have left its loading state.
        Assert.False(Player.Find("Canvas/TopMenuBar").GetComponent<ED_TopMenuBar>().isLoading);
    }

    [Fact]
    public void SignInThroughTheManagerLogsIn()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Rules", "--facebook", "1234,me@example.com");
        // The instance is read before the tap, so the wait watches that same manager.
        var manager = ED_FacebookManager.Instance;
        run.Do("tap FacebookManager LoginToFacebook");
        Assert.True(run.WaitFor(() => manager.IsLoggedIn));
    }

    [Fact]
    public void AchievementSharesAgainAfterTheFirstShareAndTheMenuInvitesWithTheAppLink()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Achievement", "--params", "AchievementId=5");
        run.Do("tap Share shareImage");
        Assert.True(run.Logged(l => l == "DONE"));   // the game's share callback
        run.Do("tap Share shareImage");
        // The second share must produce a second DONE, counted exactly.
        Assert.True(run.WaitFor(() => run.Player.Log.Count(l => l == "DONE") == 2));
        run.Do("tap MainMenuBar GoToShareWithFriends");
        // The invite logged by the menu must start with the manager's app link.
        Assert.True(run.Logged(l => l.StartsWith("[facebook] app invite " + ED_FacebookManager.AppLinkURL)));
    }
}
