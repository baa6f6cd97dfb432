/*
 * Pages through the country leaderboard, turning each country into a row showing its business
 * count, with a flag image fetched separately. Each page response appends rows and reloads the
 * scroller. An empty page sets isEnd, so the base class stops requesting more.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class ED_LeaderboardTopCountries : ED_LongListScreen
{
    [Header("PREFABS")]
    public ED_CellView RowPrefab;

    protected override void Start()
    {
        // ScreenData is set before base.Start because that call can request the first page through
        // GetData.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.BusinessLeaderboard;

        base.Start();

        Header.text = "TOP COUNTRIES BY #BUSINESSES";

        TopMenuBar.StartLoading();
    }

    public override void GetData()
    {
        base.GetData();

        // _pageNumber starts at 0 and is raised by ED_LongListScreen.Update before each later
        // call.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Leaderboard/5?pageNumber=" + _pageNumber), HTTPMethods.Get, OnCountriesRequestFinished);

        ED_Helper.HttpInfoAuthorized(request);
    }

    void OnCountriesRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // Clearing isSearching first lets the base paging check fire again even when this response
        // is null or fails to parse; the next request then uses a higher page number.
        isSearching = false;
        FinishedLoading();
        TopMenuBar.EndLoading();

        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                var leaderboards = JsonConvert.DeserializeObject<Leaderboards>(response.DataAsText);

                if (leaderboards.Countries.Count == 0)
                {
                    isEnd = true;
                    return;
                }

                if (leaderboards.Countries.Count > 0)
                {
                    foreach (var country in leaderboards.Countries)
                    {
                        var row = new ED_CountryLeaderboardRowItem();
                        row.Description = country.Country.ToUpper();
                        row.Prefab = RowPrefab;
                        row.Rank = (int)country.Rank;
                        row.Value = country.Count.ToString();
                        row.ValueType = "businesses";
                        row.Screen = this;


                        var url = string.Format("https://cdn.example/flags/{0}.jpg", country.Country);

                        if (url != null)
                        {
                            // A 128x64 texture is attached to the row now and handed to
                            // ED_Helper.ImageDownloaded as the request tag; the flag request runs
                            // apart from the list reload.
                            row.ProfileTexture = new Texture2D(128, 64);
                            HTTPRequest flagRequest = new HTTPRequest(new Uri(url), ED_Helper.ImageDownloaded);
                            flagRequest.Tag = row.ProfileTexture;
                            flagRequest.Send();
                        }

                        list.AddRow(row);
                    }
                }

                list.ReloadScroller();
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.InnerException);
            }
        }
    }
}
