/*
 * Shows a news feed in a scroller, either rebuilt from state saved in
 * ED_GreedCityManager.ScreenData or fetched fresh from the server. Start records this screen in
 * ScreenData for the current player. It then restores rows, row count and page number from the
 * saved JSON, or starts the loading indicator and calls GetData. The request callback clears the
 * in-flight flag, ends loading, and appends one row per news item.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using EnhancedUI;
using Newtonsoft.Json;
using UnityEngine;

public class ED_HomeSocial : ED_ScreenScroller
{
    protected override void Awake()
    {
        base.Awake();
        Translate();
    }

    /// <summary>
    /// Load all the language on the screen
    /// </summary>
    private void Translate()
    {
        TopMenuBar.Header.text = Language.Get("NEWS");
        TopMenuBar.Description.text = Language.Get("NewsDescription");
    }

    protected override void Start()
    {
        isPagingEnabled = false;
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.QuickFriends;
        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.Player.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.Player.Alias;
        
        base.Start();

        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
			// Restore path: the row count and page number come back from the save, and each
			// restored item gets its prefab and owning screen assigned again before it is added.
			loadScreen = JsonConvert.DeserializeObject<ED_ScrollerScreenSaveInfo>(ED_GreedCityManager.ScreenData);
			_numRows = loadScreen.Rows;
			_pageNumber = loadScreen.PageNumber;
			
			// Load Data
			SmallList<ED_NewsCellItem> items = JsonConvert.DeserializeObject<SmallList<ED_NewsCellItem>>(loadScreen.SerializedData);
			for (int i = 0; i < items.Count; i++)
			{
				items[i].InstancePrefab = RowPrefab;
				items[i].Prefab = RowPrefab;
				items[i].Screen = this;
				
				Scroller.AddRow(items[i]);
			}
			// The scroller's saved state is applied only after every restored row has been added.
			Scroller.LoadScreenData(loadScreen);

			isSearching = false;
		}
		else
		{
			TopMenuBar.StartLoading();
			isSearching = true;
			GetData();
		}
	}

	/// <summary>
	/// The empty override does not call the base Update, so nothing the base class does per frame
	/// runs on this screen.
	/// </summary>
	public override void Update()
	{
	
	}
	
	/// <summary>
	/// Gets the data.
	/// </summary>
	protected override void GetData()
	{
		base.GetData();

		// Requests the news page at _pageNumber; OnNewsRequestFinished handles the reply.
		var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/News/?pageNumber=" + _pageNumber), HTTPMethods.Get, OnNewsRequestFinished);
        ED_Helper.HttpInfoAuthorized(request, 6);
    }

    public void GoToPlayerSearch()
    {
        GoToScreen(ScreenName.Search);
    }

    private void OnNewsRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        isSearching = false;
        FinishedLoading();
        TopMenuBar.EndLoading();

        // Flags and indicators are already reset, so a null or failed response is simply dropped
        // with no retry.
        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                List<NewsItemV4> items = JsonConvert.DeserializeObject<List<NewsItemV4>>(response.DataAsText);

                // An empty list marks the end of the feed.
                if (items.Count == 0)
                    isEnd = true;

                _numRows += items.Count;

                for (int i = 0; i < items.Count; i++)
                {
                    ED_NewsCellItem item = new ED_NewsCellItem();
                    item.UserId = items[i].UserId;
                    item.Alias = items[i].Alias;
                    item.ProfileURL = items[i].UserImage;
                    item.Type = items[i].NewsType;
                    item.TypeId = items[i].NewsTypeId;
                    item.Screen = this;
                    item.Prefab = RowPrefab;
                    item.InstancePrefab = RowPrefab;
                    item.Description = items[i].Description;
                    // Built from the relative time, then " in " and the region, with the country
                    // on a line of its own.
                    item.WhenAndWhere = ED_RelativeTimeConverter.GetLocalRelativeTime(items[i].DateTime) + " in " + items[i].LocationRegion + Environment.NewLine + items[i].Country;

                    Scroller.AddRow(item);
                }
            }
            catch (Exception ex)
            {
                // Rows added before the failure remain in the scroller.
                Debug.Log("ERROR: " + ex);
            }
        }
    }
}
