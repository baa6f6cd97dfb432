using System.Linq;
using Xunit;

/// <summary>Issue "Build, CI and start": the Rules and About screens (the main menu: HomeTests.MainMenuLoadsTheScreensInTheTable).</summary>
public class BaseTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";

    [Fact]
    public void RulesShowsTheServersTextAndSendsCredentials()
    {
        using var run = new PlayerRun().Serve("API/Rules.json", "\"First rule\\nSecond rule\"").Pref(LoggedIn).Start("--scene", "Rules");
        var shown = run.ShowWhen("Rules: First rule\nSecond rule");
        Assert.Contains(shown, l => l.EndsWith("Rules: First rule\nSecond rule"));
        var request = Assert.Single(run.Requests, r => r.StartsWith("GET /API/Rules/"));
        Assert.Contains("Authorization=Basic dGVzdGVyOmd1aWQtMQ==", request);
        Assert.Contains("Version=68", request);
    }

    [Fact]
    public void RulesWithoutAnAnswerStaysEmpty()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Rules");
        Assert.True(run.Asked(r => r.StartsWith("GET /API/Rules/") && r.EndsWith("=> 404")));
        var shown = run.Do("wait 0.25", "show");   // the answer shows nothing: nothing to wait for
        Assert.DoesNotContain(shown, l => l.Contains("/Rules/Rules:"));
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AboutSupportWithoutMailServiceShowsAlert()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "About");
        run.Do("tap Canvas/About OpenSupportEmail");
        Assert.True(run.Logged(l => l.Contains("unable to find a mail service")));
    }
}
