using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroller over business search results: as ED_SearchScroller, with typeId 1 and rows that open the
/// business. A result's Id is the business id, kept in the model's UserId.
/// </summary>
public class ED_SearchBusinessScroller : SRIA<ED_SearchParams, ED_SearchBusinessViewHolder>
{
    [HideInInspector]
    public ED_SearchScreen Screen;

    [HideInInspector]
    public string SearchField;

    bool _Fetching = true;
    // The scroll position at which a page request failed, or -1 (see Update).
    double failedAt = -1;
    // The page request last made; the answer to one made before a new search is dropped.
    BestHTTP.HTTPRequest pageRequest;
    int _pageNumber;
    PlayerSearchResult allBusinesses = new PlayerSearchResult();

    public void Load()
    {
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }

    public void RefreshLeaderboard()
    {
        _Fetching = false;
        failedAt = -1;
        pageRequest = null;
        allBusinesses = new PlayerSearchResult();
        _pageNumber = 0;
        _Params.Data = new List<ED_SearchItemModel>();
        _Params.totalCapacity = 10000;
        ResetItems(0, true);
        Screen.Status.text = "";
        Screen.Status.enabled = false;
        Screen.ShowNoResults(false);
        Load();
    }

    void GetFromFile()
    {
        _Fetching = true;
        var screenInfo = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(screenInfo.SerializedData);
        _pageNumber = screenInfo.PageNumber;
        SetVirtualAbstractNormalizedScrollPosition(screenInfo.NormalizedScrollPosition);
        Screen.EndLoading();
    }

    void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();
        var request = new BestHTTP.HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Search/?search=" + SearchField + "&typeId=" + 1 + "&pageNumber=" + _pageNumber), BestHTTP.HTTPMethods.Get, (req, response) =>
        {
            // Results of an earlier search must not reach the new one.
            if (req != pageRequest)
                return;
            Screen.EndLoading();
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                return;
            }
            LoadData(response.DataAsText);
        });
        pageRequest = request;
        ED_Helper.HttpInfoAuthorized(request);
    }

    void LoadData(string dataAsText)
    {
        var page = JsonConvert.DeserializeObject<PlayerSearchResult>(dataAsText);
        if (_pageNumber == 0)
            allBusinesses = page;
        else
            allBusinesses.SearchResults.AddRange(page.SearchResults);

        Screen.Status.text = string.Format("{0} {1} found", page.TotalResults, page.TotalResults == 1 ? "business" : "businesses");
        Screen.Status.enabled = true;

        if (allBusinesses.SearchResults.Count == 0)
            Screen.ShowNoResults(true);

        if (page.SearchResults.Count == 0)
        {
            _Params.totalCapacity = _Params.Data.Count;
            return;
        }
        int start = _Params.Data.Count;
        foreach (var result in page.SearchResults)
            _Params.Data.Add(new ED_SearchItemModel { UserId = result.Id, Name = result.Alias, ImageURL = result.Image, Location = result.Location });
        InsertItems(start, page.SearchResults.Count);
        _pageNumber += 1;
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

        int lastVisibleItemIndex = _VisibleItemsCount > 0 ? _VisibleItems[_VisibleItemsCount - 1].ItemIndex : -1;
        if (_Params.Data.Count - (lastVisibleItemIndex + 1) < _Params.preFetchedItemsCount && Mathf.Min(_Params.Data.Count + _Params.preFetchedItemsCount, _Params.totalCapacity) > _Params.Data.Count)
            GetFromServer();
    }

    protected override ED_SearchBusinessViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_SearchBusinessViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);
        return instance;
    }

    protected override void UpdateViewsHolder(ED_SearchBusinessViewHolder newOrRecycled)
    {
        newOrRecycled.UpdateFromModel(_Params.Data[newOrRecycled.ItemIndex]);
    }

    internal void SaveData()
    {
        ED_SaveScreenInfo saveInfo = new ED_SaveScreenInfo();
        saveInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        saveInfo.PageNumber = _pageNumber;
        saveInfo.SerializedData = JsonConvert.SerializeObject(allBusinesses);
        Screen.ScreenData.Data = JsonConvert.SerializeObject(saveInfo);
    }
}

/// <summary>
/// The views of a business search result: name, location, picture and the button that opens it.
/// </summary>
public class ED_SearchBusinessViewHolder : BaseItemViewsHolder
{
    Text Name;
    Text Location;
    RemoteImageBehaviour RemoteImage;
    ED_SearchBusinessButton Button;

    public override void CollectViews()
    {
        base.CollectViews();
        root.GetComponentAtPath("Alias Details/Alias", out Name);
        root.GetComponentAtPath("Alias Details/Message", out Location);
        root.GetComponentAtPath("Profile Pic/Profile/Image", out RemoteImage);
        root.GetComponentAtPath("", out Button);
    }

    public void UpdateFromModel(ED_SearchItemModel model)
    {
        Name.text = model.Name;
        Location.text = model.Location;
        Button.BusinessId = model.UserId;
        RemoteImage.Load(model.ImageURL);
    }
}
