/*
 * Shows a business leaderboard as a paged, recycling scroll list and restores it from saved screen
 * state. Load reads saved state through GetFromFile when ED_GreedCityManager.ScreenData is
 * non-empty, and otherwise requests a page from the server. Either way the JSON reaches LoadData,
 * which keeps the raw rows in allBusinesses, turns them into display models and appends them to
 * the adapter. Update requests the next page when nothing is outstanding and the visible end nears
 * the loaded end. SaveData stores what GetFromFile reads back.
 */
using System.Collections.Generic;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using UnityEngine;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter.Util;
using System;
using BestHTTP;
using Newtonsoft.Json;

/// <summary>
/// One row exactly as it arrives from the server and as SaveData writes it back; Rank may be null.
/// </summary>
public class ED_BusinessLeaderboardData
{
    public long? Rank { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public string ImageUrl { get; set; }
    public string Location { get; set; }
    public int Value { get; set; }
    public string ValueType { get; set; }
    public string Description { get; set; }
    public int OwnerId { get; set; }
    public bool isPurchaseFreeze { get; set; }
}

/// <summary>
/// Saved screen state plus the leaderboard id, so a restored screen keeps showing the same
/// leaderboard.
/// </summary>
public class ED_BusinessLeaderboardSaveScreenInfo : ED_SaveScreenInfo
{
    public int BusinessLeaderboardId;
}

/// <summary>
/// Display-ready copy of a row: numbers are already strings, so the view holder assigns them
/// straight to Text.
/// </summary>
public class ED_BusinessLeaderboardItemModel
{
    public int BusinessId;
    public int OwnerId;
    public string Rank;
    public string Name;
    public string Description;
    public string Value;
    public string ValueType;
    public string ImageURL;
    public string Location;
    public bool isPurchaseFreeze;
}

[Serializable]
public class ED_BusinessLeaderboardParams : BaseParamsWithPrefabAndData<ED_BusinessLeaderboardItemModel>
{
    /// <summary>
    /// Paging starts once fewer than this many loaded items lie beyond the last visible one.
    /// </summary>
    public int preFetchedItemsCount;
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}
public class ED_BusinessLeaderboardScroller : SRIA<ED_BusinessLeaderboardParams, ED_BusinessLeaderboardViewHolder>
{
    [HideInInspector]
    public ED_ScreenV2 Screen;
    [HideInInspector]
    public int BusinessLeaderboardId;
    /// <summary>
    /// Set while a page is being requested or loaded, and Update does not page while it is true. It
    /// stays true after an empty page, and after a failure until the list is scrolled.
    /// </summary>
    bool _Fetching = false;
    /// <summary>
    /// Zero-based index of the next page to request; it rises only after a non-empty page.
    /// </summary>
    int _pageNumber;
    // The scroll position at which a page request failed, or -1 (see Update).
    double failedAt = -1;

    /// <summary>
    /// Frame counter for re-applying a restored scroll position: with setScroller set, the position
    /// is applied again on the second Update.
    /// </summary>
    int delay = 0;
    bool setScroller = false;
    double scrollPos = 0;

    protected override void Start()
    {
        base.Start();
    }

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
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/LeaderboardBusiness/" + BusinessLeaderboardId + "?pageNumber=" + _pageNumber), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                // _Fetching is left true here; only the recorded position lets Update clear it.
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                Screen.EndLoading();
                return;
            }
            LoadData(response.DataAsText);
            Screen.EndLoading();

        });
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    void GetFromFile()
    {
        _Fetching = true;

        ED_BusinessLeaderboardSaveScreenInfo saveInfo = JsonConvert.DeserializeObject<ED_BusinessLeaderboardSaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(saveInfo.SerializedData);
        // Set after LoadData, so the saved next-page number replaces LoadData's own increment.
        _pageNumber = saveInfo.PageNumber;
        BusinessLeaderboardId = saveInfo.BusinessLeaderboardId;
        SetVirtualAbstractNormalizedScrollPosition(saveInfo.NormalizedScrollPosition, true);
        setScroller = true;
        scrollPos = saveInfo.NormalizedScrollPosition;
        Screen.EndLoading();
    }

    void LoadData(string dataAsText)
    {
        List<ED_BusinessLeaderboardData> page = JsonConvert.DeserializeObject<List<ED_BusinessLeaderboardData>>(dataAsText);
            allBusinesses.AddRange(page);
            // Parse the page to item models
            var models = new List<ED_BusinessLeaderboardItemModel>();

            for (int i = 0; i < page.Count; i++)
            {
                // A null Rank becomes empty text, since a nullable value with no value formats as
                // an empty string.
                var item = new ED_BusinessLeaderboardItemModel
                {
                    BusinessId = page[i].Id,
                    Rank = page[i].Rank.ToString(),
                    Name = page[i].Name,
                    ImageURL = page[i].ImageUrl,
                    Location = page[i].Location,
                    Description = page[i].Description,
                    Value = page[i].Value.ToString(),
                    ValueType = page[i].ValueType,
                    OwnerId = page[i].OwnerId,
                    isPurchaseFreeze = page[i].isPurchaseFreeze
                };
                
                models.Add(item);

            }
            // Checked against the running total, so an empty later page does not show the
            // no-results state once rows exist.
            if (allBusinesses.Count == 0)
            {
                Screen.ShowNoResults(true);
            }
            
            // An empty page ends paging: totalCapacity becomes the loaded count, so Update
            // computes no growth, and _Fetching is not cleared.
            if (page.Count != 0)
        {
            OnPreFetchingFinished(models);
            _pageNumber++;
        }
        else
        {
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    /// <summary>
    /// Raw rows from every page loaded so far; SaveData serializes these rather than the models.
    /// </summary>
    List<ED_BusinessLeaderboardData> allBusinesses = new List<ED_BusinessLeaderboardData>();

    void OnPreFetchingFinished(List<ED_BusinessLeaderboardItemModel> models)
    {
        // The count is taken before appending so the new items are inserted at the old end; for
        // example, 20 loaded plus 10 new fills indices 20 to 29.
        int oldCount = _Params.Data.Count;
        _Params.Data.AddRange(models);
        InsertItems(oldCount, models.Count, false, true);

        _Fetching = false;
    }

    protected override void Update()
    {
        base.Update();

        // The restored position is applied once more on the second frame after GetFromFile.
        if (setScroller)
        {
            delay++;
            if (delay > 1)
            {
                delay = 0;

                setScroller = false;
                SetVirtualAbstractNormalizedScrollPosition(scrollPos, true);
            }
        }

        // After a failed page request the flag is kept until the list is scrolled, so the page is
        // asked again then and a failing server is not asked in every frame.
        if (failedAt >= 0 && failedAt != GetVirtualAbstractNormalizedScrollPosition())
        {
            failedAt = -1;
            _Fetching = false;
        }
        if (_Fetching) return;

        // With nothing visible the index stays -1, so every loaded item counts as missing.
        int lastVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0) lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        // Example: 40 loaded with last visible index 35 leaves 4; with preFetchedItemsCount 10 a
        // page is wanted, targeting 50 unless totalCapacity is lower.
        int itemsMissingUntilEndOfData = _Params.Data.Count - (lastVisibleItemIndex + 1);
        if (itemsMissingUntilEndOfData < _Params.preFetchedItemsCount)
        {
            int totalCountAfterPrefetch = _Params.Data.Count + _Params.preFetchedItemsCount;
            if (_Params.totalCapacity > -1)
                totalCountAfterPrefetch = Mathf.Min(totalCountAfterPrefetch, _Params.totalCapacity); // when reaching the end the prefetch amount would go over total capacity, so cap it

            // If the cap leaves no room, such as totalCapacity 40 with 40 loaded, no request is
            // made.
            if (totalCountAfterPrefetch > _Params.Data.Count)
                GetFromServer();
        }
    }

    #region ItemList callbacks
    /// <summary>
    ///  required override from parent. To create your views and implement view holder pattern
    /// </summary>
    protected override ED_BusinessLeaderboardViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_BusinessLeaderboardViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);

        return instance;
    }

    /// <summary>
    ///  got called automatically by the Scroller when a ViewHolder is about to be recycled for using with a new model
    ///  you must override it and update your views with the new model data
    /// </summary>
    protected override void UpdateViewsHolder(ED_BusinessLeaderboardViewHolder newOrRecycled)
    {
        // The item index is the position in _Params.Data, which only grows by appending between
        // resets.
        ED_BusinessLeaderboardItemModel model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }
    #endregion

    internal void SaveData()
    {
        ED_BusinessLeaderboardSaveScreenInfo saveInfo = new ED_BusinessLeaderboardSaveScreenInfo();
        saveInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        saveInfo.PageNumber = _pageNumber;
        saveInfo.SerializedData = JsonConvert.SerializeObject(allBusinesses);
        saveInfo.BusinessLeaderboardId = BusinessLeaderboardId;

        Screen.ScreenData.Data = JsonConvert.SerializeObject(saveInfo);
    }

    /// <summary>
    /// Clears all paging state and items, then loads again exactly as Load does, from saved state
    /// if present.
    /// </summary>
    public void RefreshLeaderboard(int Id)
    {
        _Fetching = false;
        failedAt = -1;
        allBusinesses = new List<ED_BusinessLeaderboardData>();
        _pageNumber = 0;
        _Params.Data = new List<ED_BusinessLeaderboardItemModel>();
        // Lifts any cap left by an earlier empty page so paging can resume.
        _Params.totalCapacity = 10000;
        ResetItems(_Params.Data.Count, true, false);
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }

}
