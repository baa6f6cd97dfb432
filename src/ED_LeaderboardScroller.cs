using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using UnityEngine.UI;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Other.Extensions;
using Newtonsoft.Json;

/// <summary>
/// Endless leaderboard list. Pages are requested as the last visible row nears the end of the
/// loaded data. State is saved to screen data and restored from it.
/// </summary>
public class ED_LeaderboardScroller : SRIA<ED_PlayerLeaderboardParams, ED_PlayerLeaderboardBaseViewsHolder>
{
    #region Variables
    [HideInInspector]
    public ED_ScreenV2 Screen;

    bool _Fetching;
    int _pageNumber = 0;
    // The scroll position at which a page request failed, or -1 (see Update).
    double failedAt = -1;
    int tournamentId = -1;
    public string URL;
    // The page request last made; the answer to one made before a refresh is dropped.
    HTTPRequest pageRequest;

    List<PlayerLeaderboard> allPlayers = new List<PlayerLeaderboard>();
    public SearchType SearchType = SearchType.Tournament;

    int delay = 0;
    bool setScroller = false;
    double scrollPos = 0f;
    /// <summary>
    /// Cleared for Friends and Following. LoadData then caps totalCapacity at the loaded count, so
    /// no second page is requested.
    /// </summary>
    bool autoRefresh = true;
    #endregion
    #region Lifecycle
    protected override void Start()
    {
        base.Start();

        _Fetching = false;

        // Restores the saved list when the manager holds saved screen data; otherwise requests the
        // first page.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            GetFromFile();
        }
        else
            GetFromServer();
    }

    /// <summary>
    /// Drops all loaded rows and restarts at page 0 for tournament Id. Setting totalCapacity back
    /// to 10000 reopens paging after an empty page capped it.
    /// </summary>
    public void RefreshLeaderboard(int Id)
    {
        _Fetching = false;
        failedAt = -1;
        pageRequest = null;
        tournamentId = Id;
        allPlayers = new List<PlayerLeaderboard>();
        _pageNumber = 0;
        _Params.data = new List<ED_PlayerLeaderboardBaseModel>();
        _Params.totalCapacity = 10000;
        ResetItems(_Params.data.Count, true, keepVelocity: false);

        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
            GetFromFile();
        else
            GetFromServer();
    }

    // We use Update here to check if we should fetch the next batch of items
    protected override void Update()
    {
        base.Update();

        // delay counts 1, then 2, so the restored position is applied again on the second Update
        // after GetFromFile.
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
        // One request at a time. _Fetching is cleared only after a non-empty page is inserted, by
        // the block above, or by Start and RefreshLeaderboard.
        if (_Fetching)
            return;

        // Index of the last visible row, or -1 when nothing is visible.
        int lastVisibleItemIndex = -1;
        if (_VisibleItemsCount > 0)
            lastVisibleItemIndex = _VisibleItems[_VisibleItemsCount - 1].ItemIndex;

        int _remainingUnfetchedItemsCount = (_Params.data.Count - 1) - lastVisibleItemIndex; // this will be > 0 if an item above the list top is removed (including out of view). In this case
                                                                                             // if <_remainingUnfetchedItemsCount> isn't 0, we need to add more items at the end of the list, so that it's always kept full. We do this only for the case above. The others (see further below)
                                                                                             // won't be kept full, because more items exist at the end of the list, but not yet fetched. Only this is the situation
                                                                                             // where the list looks "entirely" fetched, but it should be "filled" with more items, because the top ones were removed

        if (_remainingUnfetchedItemsCount < _Params.preFetchedItemsCount)
        {
            int maxAllowedMaxItemIndex = _Params.data.Count + _Params.preFetchedItemsCount; // this will be greater than <itemsCountAfterWhichWeShouldFetchNextBatch> if the list
                                                                                            // contains less than <2 * itemsCountAfterWhichWeShouldFetchNextBatch> items. In that case we'll use
                                                                                            // this as the limit to fetch until, because there might be
                                                                                            // cases when the fixed one is greater than the count of existing items

            // <_Params.totalCapacity> is actually what's left to match <2 * itemsCountAfterWhichWeShouldFetchNextBatch>, but if greater than the real number of items available server side, that won't be possible
            if (_Params.totalCapacity > -1)
                maxAllowedMaxItemIndex = Mathf.Min(maxAllowedMaxItemIndex, _Params.totalCapacity);

            // Example: 50 rows loaded, last visible index 45, preFetchedItemsCount 10. That leaves
            // 4 remaining, and the limit is min(60, totalCapacity); 60 > 50, so the next page is
            // requested. Once totalCapacity equals the loaded count, this never fires.
            if (maxAllowedMaxItemIndex > _Params.data.Count)
                GetFromServer();
        }
    }

    #region SRIA implementation
    /// <summary>
    /// The prefab is chosen from the model's concrete type. A new model subclass needs a branch
    /// here, a matching views holder and a size in CollectItemsSizes, or this throws.
    /// </summary>
    protected override ED_PlayerLeaderboardBaseViewsHolder CreateViewsHolder(int itemIndex)
    {
        Type modelType = _Params.data[itemIndex].CachedType;
        if (modelType == typeof(ED_PlayerLeaderboardItemModel))
        {
            var viewsHolder = new ED_PlayerLeaderboardViewsHolder();
            viewsHolder.Init(_Params.PlayerPrefab, itemIndex, true, true);
            return viewsHolder;
        }
        else if (modelType == typeof(ED_PlayerLeaderboardTrophyItemModel))
        {
            var viewsHolder = new ED_PlayerLeaderboardTrophyViewsHolder();
            viewsHolder.Init(_Params.PlayerTrophyPrefb, itemIndex, true, true);
            return viewsHolder;
        }
        else throw new System.InvalidOperationException("unrecognized model type: " + modelType.Name);
    }

    protected override void UpdateViewsHolder(ED_PlayerLeaderboardBaseViewsHolder newOrRecycled)
    {
        var model = _Params.data[newOrRecycled.ItemIndex];
        newOrRecycled.UpdateFromModel(model);
    }

    #region Server Calls
    /// <summary>
    /// Requests page _pageNumber, with the URL built for the current SearchType.
    /// </summary>
    private void GetFromServer()
    {
        _Fetching = true;
        Screen.MainMenuBar.StartLoading();

        URL = "API/MonthlyTournaments/" + tournamentId + "?pageNumber=" + _pageNumber;

        // A TournamentTileTypeId in screen params overrides SearchType on every call.
        if (Screen.ScreenData.Params.ContainsKey("TournamentTileTypeId"))
        {
            // The stored value must fit in a byte, or Convert throws.
            SearchType = (SearchType)Convert.ToByte(Screen.ScreenData.Params["TournamentTileTypeId"]);
        }

        switch (SearchType)
        {
            case SearchType.Tournament:

                break;
            case SearchType.Friends:
                // Friends and Following ignore tournamentId and the page number.
                URL = "API/MonthlyTournaments/3";
                autoRefresh = false;
                break;
            case SearchType.Following:
                URL = "API/MonthlyTournaments/4";
                autoRefresh = false;
                break;
            case SearchType.Country:
                // Without a CountryId, the plain tournament URL built above is kept.
                if (Screen.ScreenData.Params.ContainsKey("CountryId"))
                {
                    int countryId = Convert.ToInt32(Screen.ScreenData.Params["CountryId"]);
                    URL = "API/MonthlyTournaments/" + tournamentId + "?countryId=" + countryId + "&stateId=0&pageNumber=" + _pageNumber;
                }
                break;
            case SearchType.State:
                // Unlike Country, State does not check that CountryId and StateId are present.
                int cId = Convert.ToInt32(Screen.ScreenData.Params["CountryId"]);
                int sId = Convert.ToInt32(Screen.ScreenData.Params["StateId"]);
                URL = "API/MonthlyTournaments/" + tournamentId + "?countryId=" + cId + "&stateId=" + sId + "&pageNumber=" + _pageNumber;
                break;
            case SearchType.GlobalRichList:
                URL = "API/GlobalRichList/?pageNumber=" + _pageNumber;
                Debug.Log("Global Rich List");
                break;
        }

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + URL), HTTPMethods.Get, (req, response) =>
        {
            // Rows of the list shown before a refresh must not reach the new one.
            if (req != pageRequest)
                return;

            // On failure nothing is loaded, and _Fetching and _pageNumber stay as they were until
            // the list is scrolled.
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                failedAt = GetVirtualAbstractNormalizedScrollPosition();
                Screen.EndLoading();
                return;
            }

            LoadData(response.DataAsText);

            Screen.EndLoading();
        });
        pageRequest = request;
        ED_Helper.HttpInfoAuthorized(request);
    }

    /// <summary>
    /// Reloads every saved player as one batch. _pageNumber is assigned after LoadData, replacing
    /// the increment LoadData made, so paging resumes at the saved page.
    /// </summary>
    private void GetFromFile()
    {
        _Fetching = true;

        var screenInfo = JsonConvert.DeserializeObject<ED_PlayerLeaderboardSaveScreenInfo>(ED_GreedCityManager.ScreenData);
        LoadData(screenInfo.SerializedData);
        _pageNumber = screenInfo.PageNumber;
        tournamentId = screenInfo.TournamentId;
        // Set now and again two Updates later through setScroller.
        SetVirtualAbstractNormalizedScrollPosition(screenInfo.NormalizedScrollPosition, true);

        setScroller = true;
        scrollPos = screenInfo.NormalizedScrollPosition;

        Screen.EndLoading();
    }

    /// <summary>
    /// Appends one page: rows with a Trophy become trophy models, the rest plain models. An empty
    /// page caps totalCapacity at the loaded count, which stops Update from requesting more.
    /// </summary>
    private List<PlayerLeaderboard> LoadData(string dataAsText)
    {
        List<PlayerLeaderboard> players = JsonConvert.DeserializeObject<List<PlayerLeaderboard>>(dataAsText);
        allPlayers.AddRange(players);

        // Adding the newly create items
        List<ED_PlayerLeaderboardBaseModel> newItems = new List<ED_PlayerLeaderboardBaseModel>();

        for (int i = 0; i < players.Count; i++)
        {
            ED_PlayerLeaderboardItemModel item;
            if (String.IsNullOrEmpty(players[i].Trophy))
            {
                // A null Rank becomes an empty string.
                item = new ED_PlayerLeaderboardItemModel()
                {
                    UserId = players[i].UserId,
                    Alias = players[i].Alias,
                    Description = players[i].Description,
                    Rank = players[i].Rank == null ? "" : players[i].Rank.Value.ToString(),
                    TotalWorth = players[i].TotalWorth.ToString(),
                    Type = players[i].Type,
                    ImageURL = players[i].ImageUrl
                };
                newItems.Add(item);
            }
            else
            {
                var itemTrophy = new ED_PlayerLeaderboardTrophyItemModel()
                {
                    UserId = players[i].UserId,
                    Alias = players[i].Alias,
                    Description = players[i].Description,
                    Rank = players[i].Rank == null ? "" : players[i].Rank.Value.ToString(),
                    TotalWorth = players[i].TotalWorth.ToString(),
                    Type = players[i].Type,
                    ImageURL = players[i].ImageUrl,
                    Trophy = players[i].Trophy
                };
                newItems.Add(itemTrophy);
            }
        }

        // Checked after AddRange, so this shows only when nothing has been loaded since the last
        // refresh.
        if (allPlayers.Count == 0)
        {
            Screen.ShowNoResults(true);
        }

        if (players.Count != 0)
        {
            OnPreFetchingFinished(newItems);
            // _pageNumber counts non-empty pages received, so it is the index of the next page to
            // request.
            _pageNumber++; //request next page when user gets to the next page
        }
        else
        {
            _Params.totalCapacity = _Params.data.Count;
        }

        if (!autoRefresh)
            _Params.totalCapacity = _Params.data.Count;

        return players;
    }

    #endregion

    #region Server Simulation
    /// <summary>
    /// data must grow before InsertItems, because the insert reads _Params.data for the new indices
    /// when sizing and creating holders.
    /// </summary>
    void OnPreFetchingFinished(List<ED_PlayerLeaderboardBaseModel> models)
    {
        int oldCount = _Params.data.Count;
        _Params.data.AddRange(models);
        InsertItems(oldCount, models.Count, false, true);

        _Fetching = false;
    }
    #endregion
    #endregion

    /// <summary>
    /// A holder is reused only for models of the type its prefab was built for, so plain and trophy
    /// rows never share a prefab.
    /// </summary>
    protected override bool IsRecyclable(ED_PlayerLeaderboardBaseViewsHolder potentiallyRecyclable, int indexOfItemThatWillBecomeVisible, float sizeOfItemThatWillBecomeVisible)
    {
        return potentiallyRecyclable.CanPresentModelType(_Params.data[indexOfItemThatWillBecomeVisible].CachedType);
    }
    #endregion

    internal void SaveData(string tournamentDropdownList, string tournamentName, string tournamentPlaced)
    {
        ED_PlayerLeaderboardSaveScreenInfo saveInfo = new ED_PlayerLeaderboardSaveScreenInfo();
        saveInfo.NormalizedScrollPosition = GetVirtualAbstractNormalizedScrollPosition();
        saveInfo.PageNumber = _pageNumber;
        // Raw server rows are saved, so a restore rebuilds both model types through LoadData.
        saveInfo.SerializedData = JsonConvert.SerializeObject(allPlayers);
        saveInfo.TournamentId = tournamentId;
        saveInfo.TournamentSerializedData = tournamentDropdownList;
        saveInfo.TournamentName = tournamentName;
        saveInfo.TournamentPlaced = tournamentPlaced;

        // The flag GetFromFile's caller can use to tell the rich list from monthly tournaments.
        if (SearchType == SearchType.GlobalRichList)
            saveInfo.isMonthlyTournament = false; else
            saveInfo.isMonthlyTournament = true;

        Screen.ScreenData.Data = JsonConvert.SerializeObject(saveInfo);

    }


    /// <summary>
    /// Plain rows are 180 units high; every other type uses DefaultItemSize.
    /// </summary>
    protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
    {
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);

        // On RESET sizes are reported from index 0, otherwise from the insert index; count rows in
        // both cases.
        int firstIndex = changeMode == ItemCountChangeMode.RESET ? 0 : indexIfInsertingOrRemoving;
        int end = firstIndex + count;

        // call itemsDesc.BeginChangingItemsSizes() once
        // We do this because we want to calculate total sizes summary once, after all sizes are reported insted after every single one
        // if this is not called, the result is the same
        itemsDesc.BeginChangingItemsSizes(firstIndex);

        for (int i = firstIndex; i < end; ++i)
        {
            if (_Params.data[i].CachedType == typeof(ED_PlayerLeaderboardItemModel))
                itemsDesc[i] = 180; else
                itemsDesc[i] = _Params.DefaultItemSize;
        }

        // call itemsDesc.EndChangingItemsSizes() once

        itemsDesc.EndChangingItemsSizes();
    }

}
