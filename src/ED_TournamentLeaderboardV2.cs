/*
 * Runs the leaderboard screen: it picks a leaderboard mode from shared navigation parameters,
 * fills a tournament drop-down and a placement line, and drives the scroller. Start either
 * restores a saved JSON snapshot from ED_GreedCityManager.ScreenData or requests data over HTTP.
 * The asynchronous callbacks then feed LoadPlacement or LoadTournamentNames. The latest raw JSON
 * is kept in tournamentNamesData and under the "Data" parameter, and GoToScreen hands it with the
 * visible label and placement to the scroller before navigating away.
 */
using Facebook.MiniJSON;
using Firebase.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using UnityEngine.SceneManagement;

public class ED_TournamentLeaderboardV2 : ED_ScreenV2

{
    public ED_LeaderboardScroller Scroller;
    public Text TournamentPlacement;
    public Button DropDownButton;
    public Transform DropDownPanel;
    public Text Description;
    public ED_DropDownList DropDownList;


    /// <summary>
    /// Selected leaderboard id parsed from "LeaderboardType"; SetupTournamentInfo treats -1 as the
    /// monthly tournament list and 10 as the global rich list.
    /// </summary>
    int tournamentId = -1;
    /// <summary>
    /// Last raw JSON received or restored, holding either a tournament list or a global position
    /// depending on the mode.
    /// </summary>
    private string tournamentNamesData;

    protected override void Awake()
    {
        base.Awake();
        // Set in Awake so the scroller has its back-reference before Start or any refresh runs.
        Scroller.Screen = this;

    }

    public void RefreshTournament(int id, string name, string placement)
    {
            
        // Clearing the saved snapshot string means a later Start on this screen fetches fresh data
        // instead of restoring old state.
        ED_GreedCityManager.ScreenData = null;
        if (!ScreenData.Params.ContainsKey("LeaderboardType"))
            ScreenData.Params.Add("LeaderboardType", id.ToString());
        else
            ScreenData.Params["LeaderboardType"] = id.ToString();
        DropDownList.UpdateName(name);
        TournamentPlacement.text = placement;
        Scroller.RefreshLeaderboard(id);

    }
    protected override void Start()
    {
        base.Start();

        // A fresh stack entry is built on every Start, and its parameters are taken from
        // ED_GreedCityManager.Params.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.Leaderboard;
        ScreenData.Params = ED_GreedCityManager.Params;
        FirebaseAnalytics.SetCurrentScreen("Leaderboards", "World Rich List");

        // Without an alias, the selected player gets a fixed demo identity, alias "DemoPlayer"
        // with Id 3.
        if (string.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias))
        {
            ED_GreedCityManager.SelectedPlayer.Alias = "DemoPlayer";
            ED_GreedCityManager.SelectedPlayer.Id = 3;
        }
        // Placement and drop-down stay hidden and disabled until a response or a restored snapshot
        // fills them.
        TournamentPlacement.text = "";
        TournamentPlacement.enabled = false;
        if (DropDownButton != null)
        {
            DropDownButton.interactable = false;
            DropDownPanel.gameObject.SetActive(false);
        }
        if (ScreenData.Params.ContainsKey("TournamentTileTypeId"))
        {
            // Convert.ToByte throws on text that is not a number from 0 to 255.
            byte type = Convert.ToByte(ScreenData.Params["TournamentTileTypeId"]);
            if (ScreenData.Params.ContainsKey("Description"))
                Description.text = ScreenData.Params["Description"];
            switch ((ED_TournamentTileType)type)
            {
                case ED_TournamentTileType.Tournament:

                    // Defaulting to "-1" selects the monthly tournament list when no leaderboard
                    // was chosen.
                    if (!ScreenData.Params.ContainsKey("LeaderboardType"))
                        ScreenData.Params.Add("LeaderboardType", "-1");
                    if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
                    {
                        LoadSaveScreenInfo();
                    }
                    else
                    {
                        tournamentId = Convert.ToInt16(ScreenData.Params["LeaderboardType"]);
                        GetTournamentNamesForDropDown();
                    }

                    break;
                case ED_TournamentTileType.Friends:
                    Scroller.SearchType = SearchType.Friends;
                    break;
                case ED_TournamentTileType.Following:
                    Scroller.SearchType = SearchType.Following;
                    break;
                // Country and State change nothing, so the scroller keeps its current search type.
                case ED_TournamentTileType.Country:
                    break;
                case ED_TournamentTileType.State:
                    break;

                case ED_TournamentTileType.GlobalRichList:
                    Scroller.SearchType = SearchType.GlobalRichList;
                    // Sets only the search type and description; unlike SetupTournamentInfo, this
                    // path does not request the player's rank.
                    Description.text = "This is the overall Global Rich List, sorted by each players Net Worth (Empire Value + Credits)" + Environment.NewLine + " ";
                    break;
            }

        }
        else
        {
            // Without a tile type, a saved snapshot is restored first, and SetupTournamentInfo
            // then runs in either case.
            if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
                LoadSaveScreenInfo();
            else
            {
                if (!ScreenData.Params.ContainsKey("LeaderboardType"))
                    ScreenData.Params.Add("LeaderboardType", "-1");
            }
            SetupTournamentInfo();
        }
    }

    private void SetupTournamentInfo()
    {
        // For example, "10" parses to 10, which switches to the rich list and requests the rank;
        // any other value except -1 triggers no request here.
        tournamentId = Convert.ToInt16(ScreenData.Params["LeaderboardType"]);
        if (tournamentId == -1)
            GetTournamentNamesForDropDown();
        if (tournamentId == 10)
        {
            Scroller.SearchType = SearchType.GlobalRichList;
            Description.text = "This is the overall Global Rich List, sorted by each players Net Worth (Empire Value + Credits)" + Environment.NewLine + " ";
            GetCurrentGlobalRank();
        }
    }

    private void LoadSaveScreenInfo()
    {
        var saveInfo = JsonConvert.DeserializeObject<ED_PlayerLeaderboardSaveScreenInfo>(ED_GreedCityManager.ScreenData);
        tournamentNamesData = saveInfo.TournamentSerializedData;

        // Monthly snapshots restore the drop-down with the saved name and placement and make no
        // network call; other snapshots are parsed as a global position.
        if (saveInfo.isMonthlyTournament)
            LoadTournamentNamesFromFile(tournamentNamesData, saveInfo.TournamentName, saveInfo.TournamentPlaced);
        else
            LoadPlacement(tournamentNamesData);
    }

    public void GetCurrentGlobalRank()
    {
        // The callback runs when the response arrives, so this method returns before the placement
        // is updated; on failure a message box is shown and nothing changes.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/GlobalRichList"), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                return;
            }
            tournamentNamesData = response.DataAsText;
            LoadPlacement(tournamentNamesData);
        });
        ED_Helper.HttpInfoAuthorized(request);   
    }

    public void LoadPlacement(string data)
    {
        var model = JsonConvert.DeserializeObject<ED_GlobalPosition>(data);
        // A missing model or a rank of zero or below hides the placement line.
        if (model == null || model.Rank <= 0)
        {
            TournamentPlacement.enabled = false;
        }
        else
        {
            // The raw JSON is stored under "Data" in both parameter dictionaries so later screens
            // can read it.
            if (ED_GreedCityManager.Params.ContainsKey("Data"))
                ScreenData.Params["Data"] = data;
            else
                ScreenData.Params.Add("Data", data);
            if (ED_GreedCityManager.Params.ContainsKey("Data"))
                ED_GreedCityManager.Params["Data"] = data;
            else
                ED_GreedCityManager.Params.Add("Data", data);
            TournamentPlacement.enabled = true;
            // For example, Rank 3 and NetWorth 1500 produce text from ED_Helper.Ordinal(3)
            // followed by "with a Net Worth of 1500 credits".
            TournamentPlacement.text = $"you are currently {ED_Helper.Ordinal(model.Rank)} with a Net Worth of {model.NetWorth} credits";
        }
    }

    public void GetTournamentNamesForDropDown()
    {
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/MonthlyTournaments"), HTTPMethods.Get, (req, response) =>
        {
            if (response == null || !response.IsSuccess)
            {
                ED_Helper.ShowMessageBox("ERROR", "unable to get data, please try again", "Ok");
                return;
            }
            tournamentNamesData = response.DataAsText;
            // The current label and placement text are passed along, and the callback then loads
            // the first tournament as the selection.
            LoadTournamentNames(tournamentNamesData, DropDownList.Name.text, TournamentPlacement.text);
        });
        ED_Helper.HttpInfoAuthorized(request);
    }

    public void LoadTournamentNames(string data, string name, string placed)
    {
        var tournaments = JsonConvert.DeserializeObject<List<TournamentList>>(data);
        // An empty list returns early, leaving the drop-down hidden and its button disabled.
        if (tournaments.Count == 0)
            return;
        var SelectedText = tournaments[0].TournamentName;
        if (ED_GreedCityManager.Params.ContainsKey("Data"))
            ScreenData.Params["Data"] = data;
        else
            ScreenData.Params.Add("Data", data);
        if (ED_GreedCityManager.Params.ContainsKey("Data"))
            ED_GreedCityManager.Params["Data"] = data;
        else
            ED_GreedCityManager.Params.Add("Data", data);
        DropDownPanel.gameObject.SetActive(true);
        DropDownList.UpdateName(SelectedText);
        if (tournaments[0].MyRank.HasValue)
        {
            TournamentPlacement.enabled = true;
            // The sign of MyProfit picks the wording; for example, -250 gives "a loss of -250
            // credits". A missing MyRank leaves the placement line as it was.
            TournamentPlacement.text = $"you are currently {ED_Helper.Ordinal((int)tournaments[0].MyRank)} with a {(tournaments[0].MyProfit >= 0 ? "profit" : "loss")} of {tournaments[0].MyProfit} credits";
        }
        DropDownButton.interactable = true;
    }

    /// <summary>
    /// Same as LoadTournamentNames, except the label and placement come from the saved snapshot
    /// rather than the first tournament.
    /// </summary>
    public void LoadTournamentNamesFromFile(string data, string name, string placement)
    {
        var tournaments = JsonConvert.DeserializeObject<List<TournamentList>>(data);
        if (tournaments.Count == 0)
            return;
        if (ED_GreedCityManager.Params.ContainsKey("Data"))
            ScreenData.Params["Data"] = data;
        else
            ScreenData.Params.Add("Data", data);
        if (ED_GreedCityManager.Params.ContainsKey("Data"))
            ED_GreedCityManager.Params["Data"] = data;
        else
            ED_GreedCityManager.Params.Add("Data", data);
        DropDownPanel.gameObject.SetActive(true);
        DropDownList.UpdateName(name);
        TournamentPlacement.enabled = true;
        TournamentPlacement.text = placement;
        DropDownButton.interactable = true;
    }

    public void ShowTournamentSelectionScreen()
    {
        // Toggles the selection scene: with a single scene loaded it is added on top; with more,
        // the "TournamentSelection" scene is unloaded.
        if (SceneManager.sceneCount == 1)
            SceneManager.LoadScene("TournamentSelection", LoadSceneMode.Additive);
        else
            SceneManager.UnloadSceneAsync("TournamentSelection");
    }

    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        if (keepStack)
            Scroller.SaveData(tournamentNamesData, DropDownList.Name.text, TournamentPlacement.text);
        base.GoToScreen(screen, keepStack);
    }


}
