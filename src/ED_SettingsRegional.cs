/*
 * Lets the player choose miles or kilometers, keeping the choice in a static flag on
 * ED_GreedCityManager, in PlayerPrefs and on the server. Awake applies the stored preference.
 * Start then fetches the server value, which overrides the flag and highlight on success but is
 * not written back to PlayerPrefs. SetMiles and SetKilometers update everything locally at once,
 * then PUT the choice.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_SettingsRegional : MonoBehaviour
{
    [Header("SETTINGS")]
    public Text Miles;
    public Text Kilometers;

    /// <summary>
    /// Found in Awake from the parent hierarchy. Every request path uses its MainMenuBar, so this
    /// component must sit under an ED_Screen.
    /// </summary>
    ED_Screen screen;

    void Awake()
    {
        screen = GetComponentInParent<ED_Screen>();

        // A missing key reads as 0, so a fresh install starts on miles.
        if (PlayerPrefs.GetInt("isMetricEnable", 0) == 0) ED_GreedCityManager.isMetricEnabled = false;
        else ED_GreedCityManager.isMetricEnabled = true;

        if (ED_GreedCityManager.isMetricEnabled)
        {
            // The selected unit shows at full opacity and the other is dimmed to alpha 0.35.
            Miles.color = new Color(1, 1, 1, 0.35f);
            Kilometers.color = new Color(1, 1, 1, 1);
        }
        else
        {
            Miles.color = new Color(1, 1, 1, 1);
            Kilometers.color = new Color(1, 1, 1, 0.35f);
        }
    }

    void Start()
    {
        GetSettings();
    }

    void GetSettings()
    {
        screen.MainMenuBar.StartLoading();

        var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Settings/"), HTTPMethods.Get, (req, response) =>
        {
            // On failure, the flag and colors keep the values Awake took from PlayerPrefs.
            if (response == null || !response.IsSuccess)
            {
                screen.MainMenuBar.EndLoading();
                return;
            }

            var settings = JsonConvert.DeserializeObject<ED_Settings>(response.DataAsText);

            // A body that deserializes to null changes nothing; only the loading indicator is
            // ended.
            if (settings != null && settings.isMetricSystem)
            {
                Miles.color = new Color(1, 1, 1, 0.35f);
                Kilometers.color = new Color(1, 1, 1, 1);
                ED_GreedCityManager.isMetricEnabled = true;
            }
            else if (settings != null)
            {
                Miles.color = new Color(1, 1, 1, 1);
                Kilometers.color = new Color(1, 1, 1, 0.35f);
                ED_GreedCityManager.isMetricEnabled = false;
            }
            screen.MainMenuBar.EndLoading();
        });
        ED_Helper.HttpInfoAuthorized(request);
    }

    public void SetMiles()
    {
        screen.MainMenuBar.StartLoading();

        Miles.color = new Color(1, 1, 1, 1);
        Kilometers.color = new Color(1, 1, 1, 0.35f);
        ED_GreedCityManager.isMetricEnabled = false;
        // Stored as 0 or 1, matching what Awake checks.
        PlayerPrefs.SetInt("isMetricEnable", 0);

        SaveSettings(false);
    }

    public void SetKilometers()
    {
        screen.MainMenuBar.StartLoading();

        Miles.color = new Color(1, 1, 1, 0.35f);
        Kilometers.color = new Color(1, 1, 1, 1);
        ED_GreedCityManager.isMetricEnabled = true;
        PlayerPrefs.SetInt("isMetricEnable", 1);

        SaveSettings(true);
    }

    public void SaveSettings(bool isMetricSystem)
    {
        screen.MainMenuBar.StartLoading();

        var settings = new ED_Settings();
        settings.isMetricSystem = isMetricSystem;

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Settings/"), HTTPMethods.Put, (req, response) =>
        {
            // A failed save only shows a message box; the UI, flag and PlayerPrefs keep the new
            // choice.
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to save settings, please try again", "Ok");
            }
            screen.MainMenuBar.EndLoading();
        });
        ED_Helper.HttpInfoAuthorized(request, JsonConvert.SerializeObject(settings));
    }
}
