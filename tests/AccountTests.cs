using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue "Sign-in, settings, profile editing, profile picture and the debug screen".</summary>
public class AccountTests
{
    const string LoggedIn = "{\"Alias\":\"tester\",\"UserGuid\":\"guid-1\",\"isLoggedIn\":1}";
    const string Registered = "{\"UserGuid\":\"6f1c2a3e-0000-4000-8000-000000000001\",\"Alias\":\"fbuser\",\"Id\":7," +
        "\"UserSettings\":{\"isMetricSystemEnabled\":true,\"isToastEnabled\":true,\"FromTimeHour\":22}}";
    const string Profile = "{\"Alias\":\"tester\",\"Email\":\"me@example.com\",\"Description\":\"Owner\"}";

    [Fact]
    public void FacebookLoginRegistersStoresTheAccountAndGoesHome()
    {
        using var run = new PlayerRun().Serve("API/Register.json", Registered).Start("--scene", "FacebookLogin", "--facebook", "1234,me@example.com");
        run.WaitFor(() => Engine.ActiveScene == "HomePage");
        var post = Assert.Single(run.Requests, r => r.StartsWith("POST /API/Register/"));
        Assert.Contains("\"Email\":\"me@example.com\"", post);
        Assert.Contains("\"FacebookId\":\"1234\"", post);
        Assert.Equal("fbuser", PlayerPrefs.GetString("Alias"));
        Assert.Equal("6f1c2a3e-0000-4000-8000-000000000001", PlayerPrefs.GetString("UserGuid"));
        Assert.Equal(7, PlayerPrefs.GetInt("UserId"));
        Assert.Equal(1, PlayerPrefs.GetInt("isLoggedIn"));
        Assert.Equal(22, PlayerPrefs.GetInt("FromTimeHour"));
        Assert.Equal(ScreenName.Home, ED_GreedCityManager.CurrentScreen);
    }

    [Fact]
    public void FacebookLoginReturnsToTheBookmarkedScreen()
    {
        using var run = new PlayerRun().Serve("API/PlayerProfile.json", "{\"Alias\":\"tester\",\"Email\":\"\"}").Serve("API/Register.json", Registered)
            .Pref(LoggedIn.Replace("guid-1", "6f1c2a3e-0000-4000-8000-000000000001")).Start("--scene", "EditPlayer", "--facebook", "1234,me@example.com");
        run.Do("answer Yes");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.SaveGame);
        run.Do("scene FacebookLogin");
        run.WaitFor(() => Engine.ActiveScene == "EditPlayer");
        Assert.Equal(("EditPlayer", ScreenName.EditPlayerProfile), (Engine.ActiveScene, ED_GreedCityManager.CurrentScreen));
    }

    [Fact]
    public void FacebookLoginCancelledShowsStatus()
    {
        using var run = new PlayerRun().Start("--scene", "FacebookLogin");
        var shown = run.ShowWhen("Canvas/FacebookLogin/status: Login cancelled");
        Assert.Contains("Canvas/FacebookLogin/status: Login cancelled", shown);
        run.Do("wait 0.25");   // a request would have been recorded by now
        Assert.Empty(run.Requests);
    }

    [Fact]
    public void FacebookLoginErrorAnswerShowsAlert()
    {
        using var run = new PlayerRun().Start("--scene", "FacebookLogin", "--facebook", "1234,me@example.com");
        Assert.True(run.Logged(l => l.StartsWith("[alert] ERROR:")));
        Assert.Equal(0, PlayerPrefs.GetInt("isLoggedIn"));
    }

    static bool SaveEnabled() => Player.Find("SaveButton").GetComponent<CanvasGroup>().interactable;

    [Fact]
    public void EditProfileFillsCountsAndSavesTheNewAlias()
    {
        using var run = new PlayerRun().Serve("API/PlayerProfile.json", Profile)
            .Serve("POST/API/PlayerProfile.json", Profile.Replace("\"tester\"", "\"newname\"")).Pref(LoggedIn).Start("--scene", "EditPlayer");
        var shown = run.ShowWhen(s => s.Contains("Canvas/EditPlayer/Email: me@example.com") && s.Contains("Canvas/EditPlayer/remainingAliasCharacters: 6/15")
            && s.Contains("Canvas/EditPlayer/remainingDescriptionCharacters: 5/160"));
        Assert.Contains("Canvas/EditPlayer/Email: me@example.com", shown);
        Assert.Contains("Canvas/EditPlayer/remainingAliasCharacters: 6/15", shown);
        Assert.Contains("Canvas/EditPlayer/remainingDescriptionCharacters: 5/160", shown);
        Assert.True(SaveEnabled());
        run.Do("type Alias ab");
        Assert.False(SaveEnabled());
        run.Do("type Alias newname", "tap Canvas/EditPlayer SaveChanges");
        Assert.True(run.Asked(r => r.StartsWith("POST /API/PlayerProfile/") && r.Contains("\"Alias\":\"newname\"")));
        run.WaitFor(() => SaveEnabled() && PlayerPrefs.GetString("Alias") == "newname");
        Assert.True(SaveEnabled());
        Assert.Equal("newname", PlayerPrefs.GetString("Alias"));
    }

    [Theory]
    [InlineData("Yes", ScreenName.SaveGame)]
    [InlineData("No", ScreenName.Home)]
    public void EditProfileWithoutEmailOffersSaveGame(string answer, ScreenName asked)
    {
        using var run = new PlayerRun().Serve("API/PlayerProfile.json", "{\"Alias\":\"tester\",\"Email\":\"\"}").Pref(LoggedIn).Start("--scene", "EditPlayer");
        run.Do("answer " + answer);
        Assert.True(run.Logged(l => l.StartsWith("[alert] Save Game:")));
        // Either answer leaves the screen after its fade: for the save screen (not in the table), or home.
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.SaveGame || Engine.ActiveScene == "HomePage");
        Assert.Equal(asked, ED_GreedCityManager.CurrentScreen);
    }

    /// <summary>A PNG of w x h: red bands outside the centred square, green inside.</summary>
    static string Image(PlayerRun run, int w, int h)
    {
        var t = new Texture2D(w, h);
        int s = System.Math.Min(w, h), x0 = (w - s) / 2, y0 = (h - s) / 2;
        t.SetPixels(Enumerable.Range(0, w * h).Select(i => i % w >= x0 && i % w < x0 + s && i / w >= y0 && i / w < y0 + s ? Color.green : Color.red).ToArray());
        var file = Path.Combine(run.Data, "pick.png");
        File.WriteAllBytes(file, t.EncodeToPNG());
        return file;
    }

    [Theory]
    [InlineData(40, 100)]
    [InlineData(100, 40)]
    public void ProfilePictureCropsResizesAndUploads(int w, int h)
    {
        using var run = new PlayerRun().Serve("POST/API/UploadPhoto.json", "\"ok\"").Pref(LoggedIn);
        run.Start("--scene", "ProfilePicture", "--image", Image(run, w, h));
        run.Do("tap Canvas/ProfilePicture ChooseFromLibrary");
        Assert.True(run.Asked(r => r.StartsWith("POST /API/UploadPhoto") && r.Contains("image/jpeg")));
        var shown = Player.Find("Canvas/ProfilePicture/Image").GetComponent<Image>().sprite.texture;
        Assert.Equal((256, 256), (shown.width, shown.height));
        Assert.All(new[] { shown.GetPixel(2, 2), shown.GetPixel(253, 253), shown.GetPixel(128, 128) }, c => Assert.True(c.g > 0.9f && c.r < 0.1f));
    }

    [Fact]
    public void ProfilePictureCancelledChangesNothing()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "ProfilePicture");
        var before = run.Do("show");
        run.Do("tap Canvas/ProfilePicture ChooseFromLibrary");
        Assert.True(run.Logged(l => l == "[image] picking cancelled"));
        var after = run.Do("wait 0.25", "show");   // nothing to wait for: nothing is to change
        Assert.Equal(before, after);
        Assert.DoesNotContain(run.Requests, r => r.Contains("UploadPhoto"));
    }

    static float Alpha(string path) => Player.Find(path).GetComponent<Text>().color.a;

    /// <summary>Whether the settings panel of that name is open (active).</summary>
    static bool Open(string panel) => Object.FindObjectsOfType<ED_MenuPanel>().Any(p => p.name == panel);

    [Fact]
    public void SettingsSoundSwitchesFlagVolumeAndPreference()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Settings");
        run.Do("click SoundButton");
        run.WaitFor(() => Open("SoundPanel"));
        run.Do("tap SoundPanel DisableSFX");
        Assert.Equal((false, 0f, 0), (ED_GreedCityManager.isSFXEnabled, AudioListener.volume, PlayerPrefs.GetInt("isSFXEnabled", 1)));
        Assert.Equal(0.35f, Alpha("SoundPanel/sfxON"));
        run.Do("tap SoundPanel EnableSFX");
        Assert.Equal((true, 1f, 1), (ED_GreedCityManager.isSFXEnabled, AudioListener.volume, PlayerPrefs.GetInt("isSFXEnabled", 1)));
    }

    [Fact]
    public void SettingsBackHeldDownInAPanelOnlyClosesThePanel()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Settings");
        run.Do("click SoundButton");
        run.WaitFor(() => Open("SoundPanel") && !Open("Menu"));
        run.Do("back");
        run.WaitFor(() => { Input.HoldKey(KeyCode.Escape); return Open("Menu") && !Open("SoundPanel"); });   // the key stays down until the menu is back
        run.Do("wait 0.5");   // leaving the screen would have loaded the home screen by now
        Assert.Equal("Settings", Engine.ActiveScene);
        Assert.True(Open("Menu"));
    }

    [Fact]
    public void SettingsUnitsReadTheServerAndSaveTheChoice()
    {
        using var run = new PlayerRun().Serve("API/Settings.json", "{\"isMetricSystem\":true}").Serve("PUT/API/Settings.json", "{}").Pref(LoggedIn).Start("--scene", "Settings");
        run.Do("click RegionalButton");
        run.WaitFor(() => Open("RegionalPanel") && ED_GreedCityManager.isMetricEnabled && Alpha("Kilometers") == 1f && Alpha("Miles") == 0.35f);
        Assert.Contains(run.Requests, r => r.StartsWith("GET /API/Settings/"));
        Assert.Equal((true, 1f, 0.35f), (ED_GreedCityManager.isMetricEnabled, Alpha("Kilometers"), Alpha("Miles")));
        run.Do("tap RegionalPanel SetMiles");
        Assert.True(run.Asked(r => r.StartsWith("PUT /API/Settings/") && r.Contains("{\"isMetricSystem\":false}")));
        run.WaitFor(() => !ED_GreedCityManager.isMetricEnabled && PlayerPrefs.GetInt("isMetricEnable", 1) == 0);
        Assert.Equal((false, 0), (ED_GreedCityManager.isMetricEnabled, PlayerPrefs.GetInt("isMetricEnable", 1)));
        run.Do("wait 0.25");   // the answer brings no alert: nothing to wait for
        Assert.DoesNotContain(run.Player.Log, l => l.StartsWith("[alert]"));
    }

    [Fact]
    public void SettingsUnitsUseTheChoiceStoredBySignIn()
    {
        using var run = new PlayerRun().Serve("API/Register.json", Registered).Start("--scene", "FacebookLogin", "--facebook", "1234,me@example.com");
        run.WaitFor(() => Engine.ActiveScene == "HomePage");   // signed in
        run.Do("scene Settings", "click RegionalButton");
        run.WaitFor(() => Open("RegionalPanel") && Alpha("Kilometers") == 1f);
        Assert.True(ED_GreedCityManager.isMetricEnabled);
        Assert.Equal(1f, Alpha("Kilometers"));
    }

    [Fact]
    public void SettingsNotificationsAndFullscreenAreStored()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Settings");
        run.Do("click NotificationsButton");
        run.WaitFor(() => Open("NotificationsPanel"));
        foreach (var m in new[] { "CheckinNotificationsON", "CheckinSoundON", "CheckinVibrateON", "UpgradeNotificationON", "UpgradeSoundON", "UpgradeVibrateON" })
            run.Do($"tap NotificationsPanel {m} {m.Contains("Vibrate")}");
        Assert.Equal(new[] { 0, 0, 1, 0, 0, 1 }, new[] { "CheckinEnabled", "CheckinSound", "CheckinVibrate", "UpgradeEnabled", "UpgradeSound", "UpgradeVibrate" }
            .Select(k => PlayerPrefs.GetInt("Notification" + k, -1)));
        Assert.Null(Player.Find("CheckinPanel"));
        run.Do("back");
        run.WaitFor(() => Open("Menu"));
        run.Do("click FullscreenButton");
        run.WaitFor(() => Open("FullscreenPanel"));
        run.Do("tap FullscreenPanel EnableFullscreen");
        Assert.Equal((true, 1), (Screen.fullScreen, PlayerPrefs.GetInt("isFullscreenEnabled")));
        run.Do("tap FullscreenPanel DisableFullscreen");
        Assert.Equal((false, 0), (Screen.fullScreen, PlayerPrefs.GetInt("isFullscreenEnabled")));
    }

    [Fact]
    public void DebugScreenButtons()
    {
        using var run = new PlayerRun().Pref(LoggedIn).Start("--scene", "Settings");
        run.Do("click NotificationsButton");
        run.WaitFor(() => Open("NotificationsPanel"));
        run.Do("scene DebugScene", "tap DebugScene ScheduleNotification", "tap DebugScene ClearNotifications", "tap DebugScene RateApp", "tap DebugScene Popup");
        var shown = run.ShowWhen("Canvas/DebugScene/debug: button clicked");
        Assert.Contains("Canvas/DebugScene/debug: button clicked", shown);
        Assert.Contains(run.Player.Log, l => l.StartsWith("[notifications] scheduled") && l.EndsWith("(sound checkins.mp3)"));
        Assert.Contains("[notifications] cleared", run.Player.Log);
        Assert.Contains("[device] review requested", run.Player.Log);
        Assert.Contains(run.Player.Log, l => l.StartsWith("[alert] WHAT!!: This is the message"));
        run.Do("tap DebugScene GoToAchievementScreen");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.Achievement);
        Assert.Equal(ScreenName.Achievement, ED_GreedCityManager.CurrentScreen);
        run.Do("scene DebugScene", "tap DebugScene SignOut");
        run.WaitFor(() => ED_GreedCityManager.CurrentScreen == ScreenName.WelcomeScreen && PlayerPrefs.GetInt("isLoggedIn") == 0);
        Assert.Equal((ScreenName.WelcomeScreen, 0), (ED_GreedCityManager.CurrentScreen, PlayerPrefs.GetInt("isLoggedIn")));
    }
}
