using System.Linq;
using Xunit;

/// <summary>Issue "Build, CI and start": the Rules and About screens and the main menu.</summary>
public class BaseTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";

    [Fact]
    public void RulesShowsTheServersTextAndSendsCredentials()
    {
        using var run = new PlayerRun().Serve("API/Rules.json", "\"First rule\\nSecond rule\"").Pref(LoggedIn).Start("--scene", "Rules");
        var shown = run.Do("wait 1", "show");
        Assert.Contains(shown, l => l.EndsWith("Rules: First rule\nSecond rule"));
        var request = Assert.Single(run.Requests, r => r.StartsWith("GET /API/Rules/"));
        Assert.Contains("Authorization=Basic dGVzdGVyOmd1aWQtMQ==", request);
        Assert.Contains("Version=68", request);
    }

    [Fact]
    public void RulesWithoutAnAnswerStaysEmpty()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Rules");
        var shown = run.Do("wait 1", "show");
        Assert.DoesNotContain(shown, l => l.Contains("/Rules/Rules:"));
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Rules/") && r.EndsWith("=> 404"));
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AboutSupportWithoutMailServiceShowsAlert()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "About");
        run.Do("wait 0.3", "tap Canvas/About OpenSupportEmail", "wait 0.2");
        Assert.Contains(run.Player.Log, l => l.Contains("unable to find a mail service"));
    }

    [Fact]
    public void MainMenuGoesFromAboutToRules()
    {
        using var run = new PlayerRun().Serve("API/Rules.json", "\"Rule one\"").Pref(LoggedIn).Start("--scene", "About");
        var shown = run.Do("wait 0.3", "tap MainMenuBar GoToRules", "wait 1", "show");
        Assert.Contains(shown, l => l.EndsWith("Rules: Rule one"));
        Assert.DoesNotContain(shown, l => l.StartsWith("Canvas/About"));
    }
}
