using System.Collections.Generic;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using UnityEngine;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter.Util;
using BestHTTP;
using System;
using Newtonsoft.Json;

/// <summary>
/// One check-in row as it arrives from the server and as it is written back in SaveData.
/// </summary>
public class ED_CustomersData
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string ImageUrl { get; set; }
    public DateTime OrderByDate { get; set; }
}

public class ED_CustomersItemModel
{
    public int UserId;
    public string Name;
    public DateTime SortByDate;

    public string ImageURL;
}

[Serializable]
public class ED_CustomersParams : BaseParamsWithPrefabAndData<ED_CustomersItemModel>
{
    public int preFetchedItemsCount;
    /// <summary>
    /// Set to the loaded count once an empty page comes back, which stops further prefetching.
    /// </summary>
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}
/// <summary>
/// Paged list of a business's customer check-ins that fetches the next page as the end nears and
/// can restore a saved list and scroll position.
/// </summary>
public class ED_CustomersScroller : SRIA<ED_CustomersParams, ED_CustomersViewHolder>
{
    [HideInInspector]
    public ED_ScreenV2 Screen;
    bool _Fetching = false;
    int _pageNumber;
    // The scroll position at which a page request failed, or -1 (see Update).
    double failedAt = -1;

    int delay = 0;
    bool setScroller = false;
    double scrollPos = 0;

    public void Load()
    {
        // Saved screen data means the list was shown before; rebuild it from that instead of the
        // server.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();

    }

    void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/BusinessCustomers/" + ED_GreedCityManager.SelectedBusiness.Id + "?pageNumber=" + _pageNumber + "&typeId=" + 1), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                Screen.EndLoading();
                return;
            }
            LoadData(response.DataAsText);
            // Loading started on MainMenuBar but is ended through Screen.EndLoading.
            Screen.EndLoading();

        });
        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    void GetFromFile()
    {
        _Fetching = true;

        ED_SaveScreenInfo savedInfo = JsonConvert.DeserializeObject<ED_SaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(savedInfo.SerializedData);
        // Set after LoadData, which has already incremented it, so the saved page number wins.
        _pageNumber = savedInfo.PageNumber;
        SetVirtualAbstractNormalizedScrollPosition(savedInfo.NormalizedScrollPosition, true);
        // The position is set again in Update two frames later, because items inserted this frame
        // may not yet have their final size.
        setScroller = true;
        scrollPos = savedInfo.NormalizedScrollPosition;
        Screen.EndLoading();
    }

    void LoadData(string dataAsText)
    {

        List<ED_CustomersData> customers = JsonConvert.DeserializeObject<List<ED_CustomersData>>(dataAsText);
        // Keeps raw rows apart from the view models so SaveData can serialise exactly what was
        // fetched.
        allCustomers.AddRange(customers);
        // Parse the classes to item models
        var models = new List<ED_CustomersItemModel>();

        for (int i = 0; i < customers.Count; i++)
        {
            var item = new ED_CustomersItemModel
            {
                UserId = customers[i].UserId,
                Name = customers[i].Alias,
                ImageURL = customers[i].ImageUrl,
                SortByDate = customers[i].OrderByDate
            };

            models.Add(item);

        }
        // Uses the running total, so an empty later page does not show "no results".
        if (allCustomers.Count == 0)
        {
            Screen.ShowNoResults(true);
        }

        if (customers.Count != 0)
        {
            OnPreFetchingFinished(models);
            _pageNumber++;
        }
        else
        {
            // An empty page marks the end: capacity equals what is loaded, so the prefetch check
            // stops calling the server.
            _Params.totalCapacity = _Params.Data.Count;
        }
    }

    List<ED_CustomersData> allCustomers = new List<ED_CustomersData>();

    void OnPreFetchingFinished(List<ED_CustomersItemModel> models)
    {
        int oldCount = _Params.Data.Count;
        _Params.Data.AddRange(models);
        // Appends after the old count so the visible items keep their positions.
        InsertItems(oldCount, models.Count, false, true);

        // Cleared here when a page has rows (and in Update once the list is scrolled after a failed
        // request); after an empty page _Fetching stays true, which also stops further requests.
        _Fetching = false;
    }

    protected override void Update()
    {
        base.Update();

        if (setScroller)
        {
            // The count must pass 1, so the reapply happens on the second Update after
            // GetFromFile.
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
        // Stops a second request while one is in flight.
        if (_Fetching) return;

        int lastVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0) lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        // E.g. 40 loaded, last visible index 34: 5 remain; with preFetchedItemsCount 10 the next
        // page is requested.
        int itemsMissingUntilEndOfData = _Params.Data.Count - (lastVisibleItemIndex + 1);
        if (itemsMissingUntilEndOfData < _Params.preFetchedItemsCount)
        {
            int totalCountAfterPrefetch = _Params.Data.Count + _Params.preFetchedItemsCount;
            // -1 means no capacity cap.
            if (_Params.totalCapacity > -1)
                totalCountAfterPrefetch = Mathf.Min(totalCountAfterPrefetch, _Params.totalCapacity); // when reaching the end the prefetch amount would go over total capacity, so cap it

            // Stays false once totalCapacity equals the loaded count, so no request is made past
            // the end.
            if (totalCountAfterPrefetch > _Params.Data.Count)
                GetFromServer();
        }
    }

    #region ItemList callbacks
    /// <summary>
    /// *   required override from parent. To create your views and implement view holder pattern
    /// </summary>
    protected override ED_CustomersViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_CustomersViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex, true, true);

        return instance;
    }

    /// <summary>
    /// <para>*   got called automatically by the Scroller when a ViewHolder is about to be recycled for using with a new model</para>
    /// <para>*   you must override it and update your views with the new model data</para>
    /// </summary>
    protected override void UpdateViewsHolder(ED_CustomersViewHolder newOrRecycled)
    {
        ED_CustomersItemModel model = _Params.Data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }
    #endregion

    internal void SaveData()
    {
        ED_SaveScreenInfo screenInfo = new ED_SaveScreenInfo();
        // Saves page number and raw rows together so GetFromFile can resume from the next page.
        screenInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        screenInfo.PageNumber = _pageNumber;
        screenInfo.SerializedData = JsonConvert.SerializeObject(allCustomers);

        Screen.ScreenData.Data = JsonConvert.SerializeObject(screenInfo);
    }

    /// <summary>
    /// The Id argument is not used here.
    /// </summary>
    public void RefreshLeaderboard(int Id)
    {
        _Fetching = false;
        failedAt = -1;
        allCustomers = new List<ED_CustomersData>();
        _pageNumber = 0;
        _Params.Data = new List<ED_CustomersItemModel>();
        // Capacity goes back to a large cap so paging can start again after an earlier empty page
        // had capped it.
        _Params.totalCapacity = 10000;
        ResetItems(_Params.Data.Count, true, false);
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }
}
