/*
 * Loads the recently added businesses page by page into a recycling list, or rebuilds the list
 * from a saved state. Load picks the path, and both GetFromServer and GetFromFile feed LoadData,
 * which appends a page to the rows and to allBusinesses. Update asks for the next page as the last
 * visible row nears the end, and _Fetching keeps it to one request at a time. SaveData stores the
 * loaded pages, the page number and the scroll position so that GetFromFile can restore them.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Paged list of the recently added businesses: business leaderboard 8, worldwide or, when isLocal,
/// for CountryId and StateId. Rows, paging and the saved state are those of ED_BusinessLeaderboardScroller.
/// </summary>
public class ED_LeaderboardRecentlyAddedScroller : SRIA<ED_BusinessLeaderboardParams, ED_BusinessLeaderboardViewHolder>
{
    [HideInInspector] public ED_ScreenV2 Screen;
    [HideInInspector] public bool isLocal;
    [HideInInspector] public int CountryId;
    [HideInInspector] public int StateId;

    bool _Fetching = false;
    // The scroll position at which a page request failed, or -1 (see Update).
    double failedAt = -1;
    int _pageNumber;
    int delay = 0;
    bool setScroller = false;
    double scrollPos = 0;
    List<ED_BusinessLeaderboardData> allBusinesses = new List<ED_BusinessLeaderboardData>();

    public void Load()
    {
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }

    void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();
        // With isLocal, CountryId 3, StateId 7 and page 2 this gives
        // "API/LeaderboardBusiness/8?countryId=3&stateId=7&pageNumber=2"; otherwise it gives
        // "API/LeaderboardBusiness/8?pageNumber=2".
        string url = "API/LeaderboardBusiness/8?" + (isLocal ? "countryId=" + CountryId + "&stateId=" + StateId + "&" : "") + "pageNumber=" + _pageNumber;
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + url), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                // _Fetching stays set here, so no further page is asked until Update sees the list
                // scrolled away from this position.
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
            }
            else
                LoadData(response.DataAsText);
            Screen.EndLoading();
        });
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    void GetFromFile()
    {
        _Fetching = true;
        var saved = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        // allBusinesses gets the saved pages, so a later SaveData writes them all again.
        LoadData(saved.SerializedData);
        // This replaces the increment LoadData just made, so the next request asks for the page
        // after the saved ones.
        _pageNumber = saved.PageNumber;
        SetVirtualAbstractNormalizedScrollPosition(saved.NormalizedScrollPosition, true);
        setScroller = true;
        scrollPos = saved.NormalizedScrollPosition;
        Screen.EndLoading();
    }

    void LoadData(string dataAsText)
    {
        var page = JsonConvert.DeserializeObject<List<ED_BusinessLeaderboardData>>(dataAsText);
        allBusinesses.AddRange(page);
        var models = page.ConvertAll(b => new ED_BusinessLeaderboardItemModel
        {
            BusinessId = b.Id,
            Rank = b.Rank.ToString(),
            Name = b.Name,
            ImageURL = b.ImageUrl,
            Location = b.Location,
            Description = b.Description,
            Value = b.Value.ToString(),
            ValueType = b.ValueType,
            OwnerId = b.OwnerId,
            isPurchaseFreeze = b.isPurchaseFreeze
        });
        // This holds only when the first page and every page before it came back empty.
        if (allBusinesses.Count == 0)
            Screen.ShowNoResults(true);

        if (page.Count != 0)
        {
            int oldCount = _Params.Data.Count;
            _Params.Data.AddRange(models);
            InsertItems(oldCount, models.Count, false, true);
            _Fetching = false;
            _pageNumber++;
        }
        else
            _Params.totalCapacity = _Params.Data.Count;
    }

    protected override void Update()
    {
        base.Update();
        // delay reaches 1 on the first frame and 2 on the second, so the restored position is set
        // again on the second Update after GetFromFile.
        if (setScroller && ++delay > 1)
        {
            delay = 0;
            setScroller = false;
            SetVirtualAbstractNormalizedScrollPosition(scrollPos, true);
        }
        // After a failed page request the flag is kept until the list is scrolled, so the page is
        // asked again then and a failing server is not asked in every frame.
        if (failedAt >= 0 && failedAt != GetVirtualAbstractNormalizedScrollPosition())
        {
            failedAt = -1;
            _Fetching = false;
        }
        if (_Fetching) return;

        int lastVisibleItemIndex = _VisibleItemsCount > 0 ? _VisibleItems[_VisibleItemsCount - 1].ItemIndex : -1;
        // With 20 rows, the last visible at index 15 and preFetchedItemsCount 10, 20 - 16 = 4 is
        // under 10, so a page is wanted.
        if (_Params.Data.Count - (lastVisibleItemIndex + 1) < _Params.preFetchedItemsCount)
        {
            int totalCountAfterPrefetch = _Params.Data.Count + _Params.preFetchedItemsCount;
            if (_Params.totalCapacity > -1)
                totalCountAfterPrefetch = Mathf.Min(totalCountAfterPrefetch, _Params.totalCapacity);
            // A known capacity of 20 turns the target of 30 into 20, which is not above 20, so
            // nothing is requested.
            if (totalCountAfterPrefetch > _Params.Data.Count)
                GetFromServer();
        }
    }

    protected override ED_BusinessLeaderboardViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_BusinessLeaderboardViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);
        return instance;
    }

    protected override void UpdateViewsHolder(ED_BusinessLeaderboardViewHolder newOrRecycled)
    {
        newOrRecycled.UpdateFromModel(_Params.Data[newOrRecycled.ItemIndex]);
    }

    internal void SaveData()
    {
        // The page number saved here is the next page to ask for, because LoadData counts up once
        // per page it loads.
        var saved = new ED_SaveScreenInfo
        {
            NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition(),
            PageNumber = _pageNumber,
            SerializedData = JsonConvert.SerializeObject(allBusinesses)
        };
        Screen.ScreenData.Data = JsonConvert.SerializeObject(saved);
    }
}
