/*
 * Shows a paged player leaderboard for a monthly tournament, a country, a state, the player's
 * friends or the players they follow. On a fresh start it reads the tile type from the shared
 * screen parameters. It then either fetches the tournament list, which fills the drop-down and
 * requests the first page of players, or it requests players directly. LoadData turns each reply
 * into scroller rows. SaveScreenInfo writes rows, paging position and search settings into the
 * manager's ScreenData string, and when that string is present Start rebuilds the screen from it
 * without a request.
 */
using BestHTTP;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ED_TournamentLeaderboard : ED_ScreenScroller
{
    /// <summary>
    /// Picks which request GetData builds for later pages; it is saved as an int, so reordering the
    /// members changes the meaning of saved screens.
    /// </summary>
    enum SearchType { Tournament, Country, State, Following, Friends }
    /// <summary>
    /// Stays -1 until a tile or the drop-down sets a board; a missing LeaderboardType parameter
    /// also becomes -1.
    /// </summary>
    int tournamentId = -1;
    int countryId = -1;
    int stateId = -1;
    ED_TournamentScreenSaveInfo savedInfo = new ED_TournamentScreenSaveInfo();
    SearchType searchType = SearchType.Tournament;

    [Header("PREFABS")]
    public ED_ScrollCellView PlayerPrefab;
    public ED_ScrollCellView PlayerAwardPrefab;
    public Text Description;
    public Text TournamentPlacement;

    public Button DropDownButton;
    public Transform DropDownPanel;
    public ED_DropDownList DropDownList;

    /// <summary>
    /// Kept so RefreshTournament can abort an in-flight player request before it switches boards.
    /// </summary>
    HTTPRequest requestTournamentPlayers;

    protected override void Start()
    {
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.Leaderboard;
        ScreenData.Params = ED_GreedCityManager.Params;

        #region DEBUG
        if (string.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias))
        {
            ED_GreedCityManager.SelectedPlayer.Alias = "TestPlayer01";
            ED_GreedCityManager.SelectedPlayer.Id = 3;
        }
        #endregion

        // The placement text, drop-down panel and button start hidden or disabled and are turned
        // on only once a tournament list is available.
        TournamentPlacement.text = "";
        TournamentPlacement.enabled = false;
        DropDownButton.interactable = false;
        DropDownPanel.gameObject.SetActive(false);

        //load from old screen
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            // Restores the tournament list first, so the drop-down and placement line are filled
            // without a request.
            savedInfo = JsonConvert.DeserializeObject<ED_TournamentScreenSaveInfo>(ED_GreedCityManager.ScreenData);

            List<TournamentList> tournaments = savedInfo.Tournaments;
            if (tournaments.Count > 0)
            {
                string name = tournaments[0].TournamentName;

                DropDownPanel.gameObject.SetActive(true);
                DropDownList.UpdateName(name);

                if (tournaments[0].MyRank != null)
                {
                    TournamentPlacement.enabled = true;
                    // A MyProfit of -250 picks "loss", while 0 or more picks "profit"; the rank is
                    // written through ED_Helper.Ordinal.
                    TournamentPlacement.text = string.Format("you are currently {0} with a {1} of {2} credits", ED_Helper.Ordinal(tournaments[0].MyRank.Value), tournaments[0].MyProfit >= 0 ? "profit" : "loss", tournaments[0].MyProfit);
                }
                DropDownButton.interactable = true;
            }

            //Load Scroller Data
            loadScreen = savedInfo.LoadScreen;
            // Row count, page number and board are restored so paging continues where it stopped.
            _numRows = loadScreen.Rows;
            _pageNumber = loadScreen.PageNumber;
            tournamentId = savedInfo.TournamentId;
            searchType = (SearchType)savedInfo.SearchType;
            countryId = savedInfo.CountryId;
            stateId = savedInfo.StateId;
            isPagingEnabled = savedInfo.isPagingEnabled;

            // Each restored row gets its prefab and screen reference again: the award prefab when
            // it has trophy text and the plain one otherwise.
            SmallList<ED_PlayerLeaderboardRowItem> deserializedData = JsonConvert.DeserializeObject<SmallList<ED_PlayerLeaderboardRowItem>>(loadScreen.SerializedData);
            for (int i = 0; i < deserializedData.Count; i++)
            {
                if (!string.IsNullOrEmpty(deserializedData[i].Trophy))
                {
                    deserializedData[i].InstancePrefab = PlayerAwardPrefab;
                    deserializedData[i].Prefab = PlayerAwardPrefab;
                }
                else
                {
                    deserializedData[i].InstancePrefab = PlayerPrefab;
                    deserializedData[i].Prefab = PlayerPrefab;
                }
                deserializedData[i].Screen = this;
                Scroller.AddRow(deserializedData[i]);
            }

            // Rows are added first, and then the scroller's own saved state is applied on top of
            // them.
            Scroller.LoadScreenData(loadScreen);
            isSearching = false;
        }
        else
        {
            if (ScreenData.Params.ContainsKey("TournamentTileTypeId"))
            {
                // Convert.ToByte and Convert.ToInt16 throw on text that is not a number in range,
                // which stops Start at this point.
                byte tournamentType = Convert.ToByte(ScreenData.Params["TournamentTileTypeId"]);
                Description.text = ScreenData.Params["Description"];

                switch ((ED_TournamentTileType)tournamentType)
                {
                    case ED_TournamentTileType.Tournament:
                        // A missing board type defaults to "-1" and is written back into the
                        // parameters.
                        if (!ScreenData.Params.ContainsKey("LeaderboardType"))
                            ScreenData.Params.Add("LeaderboardType", "-1");
                        tournamentId = Convert.ToInt16(ScreenData.Params["LeaderboardType"]);

                        GetTournamentNamesForDropDown();

                        break;

                    case ED_TournamentTileType.Friends:
                        searchType = SearchType.Friends;
                        isSearching = true;
                        // Friends and Following load one fixed list with paging turned off, using
                        // their own endpoints instead of tournamentId.
                        isPagingEnabled = false;
                        HTTPRequest reqFriends = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments/3"), HTTPMethods.Get, OnPlayersFinished);
                        ED_Helper.HttpInfoAuthorized(reqFriends);
                        break;

                    case ED_TournamentTileType.Following:
                        searchType = SearchType.Following;
                        isSearching = true;
                        isPagingEnabled = false;
                        HTTPRequest reqFollowing = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments/4"), HTTPMethods.Get, OnPlayersFinished);
                        ED_Helper.HttpInfoAuthorized(reqFollowing);
                        break;

                    case ED_TournamentTileType.Country:
                        countryId = Convert.ToInt16(ScreenData.Params["CountryId"]);
                        // A country board sends state 0 along with the country id.
                        stateId = 0;
                        searchType = SearchType.Country;
                        GetTournamentResults(countryId, stateId);
                        break;

                    case ED_TournamentTileType.State:
                        countryId = Convert.ToInt16(ScreenData.Params["CountryId"]);
                        stateId = Convert.ToInt16(ScreenData.Params["StateId"]);
                        searchType = SearchType.State;
                        GetTournamentResults(countryId, stateId);
                        break;
                }
            }
            else
            {
                if (!ScreenData.Params.ContainsKey("LeaderboardType"))
                    ScreenData.Params.Add("LeaderboardType", "-1");
                tournamentId = Convert.ToInt16(ScreenData.Params["LeaderboardType"]);

                GetTournamentNamesForDropDown();
            }

            // The loading indicator and base.Start run only on a fresh load; the restore path
            // skips both.
            TopMenuBar.StartLoading();

            base.Start();
        }
    }

    public override void SaveScreenInfo()
    {
        // Rows, row count, page number, the board and the scroller's own state go into savedInfo
        // and are stored as one JSON string that Start reads back.
        savedInfo.LoadScreen.SerializedData = JsonConvert.SerializeObject(Scroller.List);
        savedInfo.LoadScreen.Rows = _numRows;
        savedInfo.LoadScreen.PageNumber = _pageNumber;
        savedInfo.TournamentId = tournamentId;
        savedInfo.SearchType = (int)searchType;
        savedInfo.CountryId = countryId;
        savedInfo.StateId = stateId;
        savedInfo.isPagingEnabled = isPagingEnabled;
        // Runs before the final serialization so the scroller's state is inside the string that
        // gets stored.
        Scroller.SaveScreenData(savedInfo.LoadScreen);

        ED_GreedCityManager.ScreenData = JsonConvert.SerializeObject(savedInfo);
    }

    #region API
    void GetTournamentResults(int countryId, int stateId)
    {
        isSearching = true;

        // Builds the same query GetData uses for Country and State, with the current tournamentId
        // and page; the reply goes to OnPlayersFinished.
        HTTPRequest req = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments/" + tournamentId + "?countryId=" + countryId + "&stateId=" + stateId + "&pageNumber=" + _pageNumber), HTTPMethods.Get, OnPlayersFinished);
        ED_Helper.HttpInfoAuthorized(req);
    }

    void GetTournamentNamesForDropDown()
    {
        isSearching = true;

        // This reply is the list of tournaments, not players, and OnTournamentFinished handles it.
        HTTPRequest req = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments"), HTTPMethods.Get, OnTournamentFinished);
        ED_Helper.HttpInfoAuthorized(req);
    }

    void OnTournamentFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // Clears the busy flag and loading state before any check, so a failed or null reply still
        // ends the search.
        isSearching = false;

        FinishedLoading();

        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                // A body equal to the saved screen string is skipped, and parse errors are caught
                // and only logged, which leaves the screen unchanged.
                if (ED_GreedCityManager.ScreenData != response.DataAsText)
                {
                    LoadTournamentData(response.DataAsText);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
            }
        }
    }
    #endregion

    void LoadTournamentData(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;

        // Stores the raw reply under "Data" in both the screen parameters and the manager's
        // parameters, adding the key or overwriting it.
        if (ED_GreedCityManager.Params.ContainsKey("Data"))
            ScreenData.Params["Data"] = data;
        else
            ScreenData.Params.Add("Data", data);

        if (ED_GreedCityManager.Params.ContainsKey("Data"))
            ED_GreedCityManager.Params["Data"] = data;
        else
            ED_GreedCityManager.Params.Add("Data", data);

        List<TournamentList> deserializedData = JsonConvert.DeserializeObject<List<TournamentList>>(data);
        savedInfo.Tournaments = deserializedData;
        // An empty tournament list marks the end and requests no players.
        if (deserializedData.Count == 0)
        {
            isEnd = true;
        }
        else
        {
            string name = deserializedData[0].TournamentName;

            DropDownPanel.gameObject.SetActive(true);
            DropDownList.UpdateName(name);

            if (deserializedData[0].MyRank != null)
            {
                TournamentPlacement.enabled = true;
                TournamentPlacement.text = string.Format("you are currently {0} with a {1} of {2} credits", ED_Helper.Ordinal(deserializedData[0].MyRank.Value), deserializedData[0].MyProfit >= 0 ? "profit" : "loss", deserializedData[0].MyProfit);
            }
            DropDownButton.interactable = true;

            // Requests players for board id -1, shown under the first tournament's name and its
            // placement text.
            RefreshTournament(-1, name, TournamentPlacement.text);
        }
    }

    public void RefreshTournament(int id, string name, string placement)
    {
        // Stops the old board's request before the list is cleared for the new one.
        if (requestTournamentPlayers != null)
            requestTournamentPlayers.Abort();

        TopMenuBar.StartLoading();

        // Resets paging to page 0 with no rows and clears the end flag, so the new board pages
        // from its start.
        Scroller.Reset();
        _pageNumber = 0;
        _numRows = 0;
        isEnd = false;

        tournamentId = id;

        if (!ScreenData.Params.ContainsKey("LeaderboardType"))
            ScreenData.Params.Add("LeaderboardType", id.ToString());
        else
            ScreenData.Params["LeaderboardType"] = id.ToString();

        DropDownList.UpdateName(name);
        TournamentPlacement.text = placement;

        GetData();
    }

    protected override void GetData()
    {
        // base.GetData runs first, and then one request is built for the current page and search
        // type.
        base.GetData();

        // Only Tournament, Country and State build a request here; Friends and Following have
        // paging off and are loaded once in Start.
        switch (searchType)
        {
            case SearchType.Tournament:
                requestTournamentPlayers = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments/" + tournamentId + "?pageNumber=" + _pageNumber), HTTPMethods.Get, OnPlayersFinished);
                break;
            case SearchType.Country:
                // Country and State share one URL and differ only in the stateId they carry.
                requestTournamentPlayers = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments/" + tournamentId + "?countryId=" + countryId + "&stateId=" + stateId + "&pageNumber=" + _pageNumber), HTTPMethods.Get, OnPlayersFinished);
                break;
            case SearchType.State:
                requestTournamentPlayers = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments/" + tournamentId + "?countryId=" + countryId + "&stateId=" + stateId + "&pageNumber=" + _pageNumber), HTTPMethods.Get, OnPlayersFinished);
                break;
        }

        ED_Helper.HttpInfoAuthorized(requestTournamentPlayers);
    }

    void OnPlayersFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        isSearching = false;

        FinishedLoading();

        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                // Same guard as in OnTournamentFinished: an identical body is skipped and parse
                // errors are only logged.
                if (ED_GreedCityManager.ScreenData != response.DataAsText)
                {
                    LoadData(response.DataAsText);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
            }
        }
    }

    void LoadData(string data)
    {
        // The loading indicator stops even when the body is empty.
        TopMenuBar.EndLoading();

        if (string.IsNullOrEmpty(data))
            return;

        List<PlayerLeaderboard> deserializedData = JsonConvert.DeserializeObject<List<PlayerLeaderboard>>(data);
        if (deserializedData.Count == 0)
        {
            // An empty page marks the end of the board.
            isEnd = true;
        }
        else
        {
            // Pages of 20 and 15 rows give _numRows 35, which is the count SaveScreenInfo stores.
            _numRows += deserializedData.Count;
            for (int i = 0; i < deserializedData.Count; i++)
            {
                // A missing rank becomes 0, and Description is upper-cased only when present.
                ED_PlayerLeaderboardRowItem playerItem = new ED_PlayerLeaderboardRowItem()
                {
                    Alias = deserializedData[i].Alias,
                    ProfileURL = deserializedData[i].ImageUrl,
                    Rank = deserializedData[i].Rank == null ? 0 : deserializedData[i].Rank.GetValueOrDefault(),
                    TotalWorth = deserializedData[i].TotalWorth,
                    Trophy = deserializedData[i].Trophy,
                    Type = deserializedData[i].Type,
                    UserId = deserializedData[i].UserId,
                    Screen = this
                };
                if (deserializedData[i].Description != null)
                    playerItem.Description = deserializedData[i].Description.ToUpper();

                // Uses the same trophy rule as the restore path in Start, so a row keeps its
                // prefab across save and restore.
                if (!string.IsNullOrEmpty(deserializedData[i].Trophy))
                {
                    playerItem.Prefab = PlayerAwardPrefab;
                    playerItem.InstancePrefab = PlayerAwardPrefab;
                }
                else
                {
                    playerItem.Prefab = PlayerPrefab;
                    playerItem.InstancePrefab = PlayerPrefab;
                }

                Scroller.AddRow(playerItem);
            }
        }
    }



    public void ShowTournamentSelectionScreen()
    {
        // Toggles the TournamentSelection scene: it is loaded additively when only one scene is
        // open and unloaded otherwise.
        if (SceneManager.sceneCount == 1)
            SceneManager.LoadScene("TournamentSelection", LoadSceneMode.Additive);
        else
            SceneManager.UnloadSceneAsync("TournamentSelection");
    }
}
