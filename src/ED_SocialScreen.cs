/*
 * Shows a scrolling news feed. Start marks the screen as QuickFriends, starts both loading
 * indicators and registers itself as the scroller's delegate before LoadData requests the first
 * page. The response callback ends the indicators on both success and failure. On success it turns
 * each news item into an ED_SocialData row and calls ResizeScroller, after which the scroller
 * pulls rows through the three delegate methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;
using Firebase.Analytics;
using BestHTTP;
using System;
using Newtonsoft.Json;

public class ED_SocialScreen : ED_ScreenV2, IEnhancedScrollerDelegate
{
    private List<ED_SocialData> _data;
    public EnhancedScroller     scroller;
    public EnhancedScrollerCellView cellViewPrefab;

    protected override void Start()
    {
        base.Start();
        loading.StartLoading();
        MainMenuBar.StartLoading();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.QuickFriends;
        // ScreenData copies the selection as it stands before the fallback below, so in that case
        // it keeps an empty alias.
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;
        FirebaseAnalytics.SetCurrentScreen("Social", "News Screen");

        if (string.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias)){
            ED_GreedCityManager.SelectedPlayer.Alias = "SamplePlayer";
            ED_GreedCityManager.SelectedPlayer.Id = 3;
        }
        // The delegate is set before LoadData because the reloads in ResizeScroller query it.
        scroller.Delegate = this;
        LoadData();
    }
    public void ButtonPressed() { Debug.Log("CLICKED"); }
    void LoadData()
    {
        // The list is reset before the request is made, so the scroller sees zero rows until the
        // response arrives.
        _data = new List<ED_SocialData>();

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/News/?pageNumber=" + 0), HTTPMethods.Get, (req, response) => {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                loading.EndLoading();
                MainMenuBar.EndLoading();
                return;
            }
            
            List<NewsItemV4>   newsItems = JsonConvert.DeserializeObject<List<NewsItemV4>>(response.DataAsText);
            for (int i = 0; i < newsItems.Count; i++)
            {
                // WhenAndWhere reads as the relative time, then " in " and the region, with the
                // country on the next line.
                ED_SocialData data = new ED_SocialData {
                    UserId = newsItems[i].UserId, 
                    Alias = newsItems[i].Alias,
                    ProfileURL = newsItems[i].UserImage,
                    cellSize = 0,
                    Type = newsItems[i].NewsType,
                    TypeId = newsItems[i].NewsTypeId, 
                    ScreenV2 = this,
                    Description = newsItems[i].Description,
                    WhenAndWhere = ED_RelativeTimeConverter.GetLocalRelativeTime(newsItems[i].DateTime) + " in " + newsItems[i].LocationRegion + System.Environment.NewLine + newsItems[i].Country
                };
                _data.Add(data);
            }
            loading.EndLoading();
            MainMenuBar.EndLoading();
            Debug.Log("RECEIVED DATA"); ResizeScroller();
        });
        ED_Helper.HttpInfoAuthorized(request, 6);
    }

    void ResizeScroller()
    {
        var scrollerRect = scroller.GetComponent<RectTransform>();
        var rectCache    = scrollerRect.sizeDelta;
        // The first reload runs with the height set to float.MaxValue. The original sizeDelta is
        // then restored and the data is reloaded again.
        scrollerRect.sizeDelta = new Vector2(rectCache.x, float.MaxValue);
        scroller.ReloadData();
        scrollerRect.sizeDelta = rectCache;
        scroller.ReloadData();
    }

    EnhancedScrollerCellView IEnhancedScrollerDelegate.GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        ED_SocialCellView cellView = scroller.GetCellView(cellViewPrefab) as ED_SocialCellView;
        // The profile picture is refreshed before SetData for every view the scroller asks for.
        _data[dataIndex].RefreshProfilePic();
        cellView.SetData(_data[dataIndex]);
        return cellView;
    }

    /// <summary>
    /// Returns the stored cellSize, which LoadData sets to 0.
    /// </summary>
    float IEnhancedScrollerDelegate.GetCellViewSize(EnhancedScroller scroller, int dataIndex) { return _data[dataIndex].cellSize; }

    int IEnhancedScrollerDelegate.GetNumberOfCells(EnhancedScroller scroller) { return _data.Count; }
}
