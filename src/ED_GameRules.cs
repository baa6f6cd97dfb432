/*
 * Help screen that downloads the game's rules text once on Start and shows it in a single Text
 * field. The field is cleared first, so the old text never shows while loading, and the loading
 * indicators are ended whatever the outcome.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using BestHTTP;
using Newtonsoft.Json;

public class ED_GameRules : ED_Screen
{
    public Text Rules;

    protected override void Start()
    {
        Rules.text = "";
        base.Start();
        TopMenuBar.StartLoading();
        GetData();
        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("Help", "Rules");
    }

    void GetData()
    {
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Rules/"), HTTPMethods.Get, OnRulesDownloaded);

        ED_Helper.HttpInfoAuthorized(request);
    }

    void OnRulesDownloaded(HTTPRequest originalRequest, HTTPResponse response)
    {
        FinishedLoading();
        TopMenuBar.EndLoading();

        if (response == null)
        {
        }
        else if (response.IsSuccess)
        {
            try
            {
                // The body is parsed as a JSON string, so the quotes and escape sequences are
                // removed before the text is displayed.
                Rules.text = JsonConvert.DeserializeObject<string>(response.DataAsText);

            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
                return;
            }
        }
    }
}
