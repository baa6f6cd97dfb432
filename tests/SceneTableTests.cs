using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Issue "Every remaining file builds": every scene of the Player's table runs with the sample data.</summary>
public class SceneTableTests
{
    /// <summary>Overlays are loaded over the screen that opens them, as the code does.</summary>
    static readonly (string scene, string over, Action open)[] Overlays =
    {
        ("StockScene", "BusinessMain", () => SceneManager.LoadScene("StockScene", LoadSceneMode.Additive)),
        ("UpgradeScene", "BusinessMain", () => SceneManager.LoadScene("UpgradeScene", LoadSceneMode.Additive)),
        ("TournamentSelection", "TournamentLeaderboard", () => StandIn.Player.Find("Leaderboard").GetComponent<ED_TournamentLeaderboardV2>().ShowTournamentSelectionScreen()),
    };

    /// <summary>The screen script (a full screen or an overlay) that the scene's table entry places.</summary>
    static Type ScreenOf(string file) => JArray.Parse(File.ReadAllText(file)).SelectMany(o => o["Components"]?.Values<string>() ?? Enumerable.Empty<string>())
        .Select(name => typeof(ED_ScreenV2).Assembly.GetType(name)).First(t => typeof(ED_ScreenV2).IsAssignableFrom(t) || typeof(ED_ScreenOverlay).IsAssignableFrom(t));

    [Fact]
    public void EverySceneRunsWithTheSampleDataWithoutAnException()
    {
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Scenes"), "*.json").OrderBy(f => f))
        {
            // A start of its own: an answer the last scene still waits for cannot reach this one.
            using var run = new PlayerRun().Pref("{\"Alias\":\"tester\",\"UserGuid\":\"6f1c2a3e-0000-4000-8000-000000000001\",\"UserId\":7,\"isLoggedIn\":1}")
                .Start("--serve", Path.Combine(AppContext.BaseDirectory, "GameServerData"), "--scene", "About", "--location", "51.5,-0.12");
            var scene = Path.GetFileNameWithoutExtension(file);
            var overlay = Overlays.FirstOrDefault(o => o.scene == scene);
            // The parameters the screens that open these hand on.
            ED_GreedCityManager.Params = scene switch
            {
                "BusinessLeaderboard" => new() { ["LeaderboardType"] = "6" },
                "FollowingFollowersFriends" => new() { ["PlayersType"] = "0" },
                "Achievement" => new() { ["AchievementId"] = "5" },
                _ => new()
            };
            ED_GreedCityManager.SelectedBusiness.Id = 101;
            ED_GreedCityManager.SelectedPlayer.Id = 7;
            // The subject is that no exception comes while the scene and its answers run: a short fixed wait, nothing to wait for.
            run.Do("scene " + (overlay.scene == null ? scene : overlay.over), "wait 0.5");
            if (overlay.open != null) { overlay.open(); run.Do("wait 0.5"); }
            Assert.Contains(scene, StandIn.Engine.LoadedScenes);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(ScreenOf(file)));   // the scene's own screen runs
            Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
        }
    }

    [Fact]
    public void ASceneTypedAfterTheHomeScreenShowsItsOwnRows()
    {
        using var run = new PlayerRun().Pref("{\"Alias\":\"tester\",\"UserGuid\":\"g\",\"UserId\":7,\"isLoggedIn\":1}")
            .Start("--serve", Path.Combine(AppContext.BaseDirectory, "GameServerData"), "--scene", "HomePage");
        Assert.True(run.WaitFor(() => ED_GreedCityManager.ScreenData != null));   // the home screen keeps its answer
        run.Do("scene myEmpire");
        Assert.Contains(run.ShowWhen("MainPanel/BusinessName: Corner Cafe"), l => l.StartsWith("Canvas/myEmpire/") && l.EndsWith("BusinessName: Corner Cafe"));
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AchievementShareButtonSharesTheAchievementToTheFeed()
    {
        using var run = new PlayerRun().Pref("{\"Alias\":\"tester\",\"UserGuid\":\"g\",\"isLoggedIn\":1}")
            .Start("--serve", Path.Combine(AppContext.BaseDirectory, "GameServerData"), "--scene", "Achievement", "--params", "AchievementId=5");
        run.Do("tap Share shareImage");
        Assert.True(run.Logged(l => l == "DONE"));   // the game's share callback: the share to the feed was made and answered
    }
}
