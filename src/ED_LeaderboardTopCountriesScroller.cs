using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.MyListView;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using System.Linq;
using BestHTTP;
using BestHTTP.Examples;

/// <summary>
/// Endless list of top countries: pages come from the server one at a time and are appended as the
/// user nears the end.
/// </summary>
public class ED_LeaderboardTopCountriesScroller :
	SRIA<ED_TournamentTopCountriesParams, ED_TournamentTopCountriesViewHolder>
{

    [HideInInspector]
    public ED_ScreenV2 Screen;

    /// <summary>
    /// Keeps Update from asking for another page while one is in flight.
    /// </summary>
    bool _Fetching = false;
    /// <summary>
    /// Zero-based page sent to the server; advanced only after a non-empty page arrives.
    /// </summary>
    int _pageNumber = 0;
    /// <summary>
    /// The scroll position at which a page request failed, or -1 (see Update).
    /// </summary>
    double failedAt = -1;



    protected override void Start()
	{
        base.Start();

        GetFromServer();
    }

    private List<ED_CountryLeaderboard> allCountries = new List<ED_CountryLeaderboard>();

    void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();

        // EndLoading runs in the callback whether the page loaded or failed.
        HTTPRequest requestFromServer = new HTTPRequest(new System.Uri(ED_Globals.GreedURL + "API/LeaderboardTopCountries/?pageNumber=" + _pageNumber), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
            }
            else
                LoadData(response.DataAsText);

            Screen.EndLoading();
        });

        ED_Helper.HttpInfoAuthorized(requestFromServer);
    }
    private void GetFromFile()
    {
    }

   

    void LoadData(string dataAsText)
    {

        // allCountries keeps every fetched entry; rows are drawn only from _Params.Data.
        List<ED_CountryLeaderboard> countries = JsonConvert.DeserializeObject<List<ED_CountryLeaderboard>>(dataAsText);
        allCountries.AddRange(countries);

        List<ED_TournamentTopCountriesItemModel> newItems = new List<ED_TournamentTopCountriesItemModel>();
        for (int i = 0; i < countries.Count; i++)
        {
            // The flag URL uses the raw country name, so "France" gives .../France.jpg.
            ED_TournamentTopCountriesItemModel item = new ED_TournamentTopCountriesItemModel
            {
                Rank = countries[i].Rank.ToString(),
                Country = countries[i].Country,
                Value = countries[i].Count.ToString(),
                ValueType = countries[i].Type,
                FlagImage = "https://flags.example/flags/" + countries[i].Country + ".jpg",
            };
            newItems.Add(item);
        }

        // An empty page marks the end: capacity is pinned to the current count so Update stops
        // asking for more.
        if (countries.Count != 0)
        {
            OnPreFetchingFinished(newItems);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    void OnPreFetchingFinished(List<ED_TournamentTopCountriesItemModel> models)
    {
        // to allow for InsertItems/RemoveItems, there's no way around using a List as the Data source, since arrays are of fixed size
        int oldCount = _Params.Data.Count;
        _Params.Data.AddRange(models);
        // Inserts after the old last item, so rows already shown keep their indices.
        InsertItems(oldCount, models.Count, false, true); // this handles the refresh for us

        _Fetching = false;
    }

    protected override void Update()
    {
        base.Update();

        // After a failed page request the flag is kept until the list is scrolled, so the page is
        // asked again then and a failing server is not asked in every frame.
        if (failedAt >= 0 && failedAt != GetVirtualAbstractNormalizedScrollPosition())
        {
            failedAt = -1;
            _Fetching = false;
        }
        if (_Fetching)
            return;

        // Stays -1 when nothing is visible, so every loaded item counts as still ahead.
        int lastVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0)
            lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;
        // E.g. 20 items loaded, last visible index 14: 5 remain; with preFetchedItemsCount 10
        // another page is requested.
        int furtherItemsCount = _Params.Data.Count - (lastVisibleItemIndex + 1);
        if (furtherItemsCount < _Params.preFetchedItemsCount)
        {
            int newCount = _Params.Data.Count + _Params.preFetchedItemsCount;
            // -1 means no limit; otherwise no request is made once Data already holds
            // totalCapacity items.
            if (_Params.totalCapacity > -1)
                newCount = Mathf.Min(newCount, _Params.totalCapacity);
            if (newCount > _Params.Data.Count)
                GetFromServer();
        }
    }

    // This is called initially for as many times as the needed items to fill the viewport can be created
    protected override ED_TournamentTopCountriesViewHolder CreateViewsHolder(int itemIndex)
	{
		var instance = new ED_TournamentTopCountriesViewHolder();

		// Important: Call init ASAP, as it initializes the views holder with the provided prefab
		instance.Init(_Params.itemPrefab, itemIndex);

        return instance;
    }

	// This is called anytime a views holder is recycled, and it's used to update the item's views
	// based on the new data index
	protected override void UpdateViewsHolder(ED_TournamentTopCountriesViewHolder newOrRecycled)
	{
		ED_TournamentTopCountriesItemModel model = _Params.Data[newOrRecycled.ItemIndex];
		newOrRecycled.UpdateFromModel(model);
    }

	



}

[System.Serializable]
public class ED_TournamentTopCountriesParams : BaseParamsWithPrefabAndData<ED_TournamentTopCountriesItemModel>
{
	public int preFetchedItemsCount;
	[Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
	public int totalCapacity;
}
