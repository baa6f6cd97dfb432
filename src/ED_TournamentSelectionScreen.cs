/*
 * Turns a JSON array of tournaments, read in Start from the manager's Params under "Data", into
 * one selectable row per entry in an ED_LongListSelector, then reloads the list once. Each Update
 * keeps the screen's top edge below the top menu bar. RefreshLeaderboardScreen hands a chosen
 * tournament to a leaderboard object and then runs the base back-press handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using EnhancedUI;

/// <summary>
/// Shape of one deserialized entry. MyRank and MyProfit are nullable, so entries without a result
/// still deserialize.
/// </summary>
public class TournamentList
{
    public int Id { get; set; }
    public string TournamentName { get; set; }
    public int? MyRank { get; set; }
    public int? MyProfit { get; set; }
    public string Placement { get; set; }
    public string TournamentInProgress { get; set; }
}

public class ED_TournamentSelectionScreen : ED_ScreenOverlay
{
    //OVERLAY OBJECTS
    [Header("PREFABS")]
    public ED_CellView TournamentPrefab;

    #region Scroller
    protected ED_LongListSelector list;
    RectTransform Rect;

    protected bool isPagingEnabled = true;

    /// <summary>
    /// The selector and rect are fetched before base.Awake runs.
    /// </summary>
    protected override void Awake()
    {
        list = GetComponent<ED_LongListSelector>();
        Rect = GetComponent<RectTransform>();
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // A fresh data list is in place before LoadData adds rows.
        list.Data = new SmallList<CellDataItem>();

        LoadData(ED_GreedCityManager.Params["Data"]);

        //It's set to false so we can execute our backpress function in this class instead of the base
        //Once we're finished, we call the base back button script
        //This will reset isBackPressed
        isPagingEnabled = false;
        Application.targetFrameRate = 60;
    }

    protected int _pageNumber = 0;

    public override void Update()
    {
        base.Update();
        // The top offset is minus the bar's height, so a 120-unit bar puts this screen's top edge
        // 120 units below its top anchor.
        Rect.offsetMax = new Vector2(Rect.offsetMax.x, -TopMenuBar.RectTransform.rect.height);
    }

    protected bool isEnd = false;
    protected bool isSearching = false;

    private void LoadData(string data)
    {
        // An empty or missing string returns without setting isEnd, while an empty JSON array sets
        // it.
        if (string.IsNullOrEmpty(data))
            return;

        var result = JsonConvert.DeserializeObject<List<TournamentList>>(data);
            
        //If we don't have any data, there is nothing to show
        if (result.Count == 0)
        {
            isEnd = true;
            return;
        }

        for (int i = 0; i < result.Count; i++)
        {
            ED_TournamentNameRowItem item = new ED_TournamentNameRowItem();
            item.TournamentName = result[i].TournamentName.ToUpper();
            // The first entry gets id -1 in place of its own Id and is worded in the present tense
            // below.
            if (i == 0)
                item.TournamentId = -1;
            else
                item.TournamentId = result[i].Id;
            item.Screen = this;
            item.Prefab = TournamentPrefab;
            if (result[i].MyRank != null)
            {
                // A negative profit picks "loss" and is printed as is, so -250 keeps its minus
                // sign. A null rank gives the did-not-compete line.
                if (i == 0)
                    item.Placement = string.Format("you are currently {0} with a {1} of {2} credits", ED_Helper.Ordinal(result[i].MyRank.Value), result[i].MyProfit >= 0 ? "profit" : "loss", result[i].MyProfit);
                else
                    item.Placement = string.Format("you finished {0} with a {1} of {2} credits", ED_Helper.Ordinal(result[i].MyRank.Value), result[i].MyProfit >= 0 ? "profit" : "loss", result[i].MyProfit);
            }
            else
            {
                item.Placement = string.Format("you did not compete in this tournament");
            }

            list.AddRow(item);
        }

        // The scroller is reloaded once, after all rows are added.
        list.ReloadScroller();
    }

    public void RefreshLeaderboardScreen(int id, string tournamentName, string placement)
    {
        var rootObjects = SceneManager.GetSceneByName("TournamentLeaderboard").GetRootGameObjects();
        // Each pass calls FindObjectOfType, which searches all loaded objects rather than
        // rootObjects[i]. The first pass that finds a leaderboard refreshes it and ends the loop,
        // and with no root objects nothing is refreshed.
        for (int i = 0; i < rootObjects.Length; i++)
        {
            ED_TournamentLeaderboardV2 leaderboard = FindObjectOfType<ED_TournamentLeaderboardV2>();
            if (leaderboard != null)
            {
                leaderboard.RefreshTournament(id, tournamentName, placement);
                break;
            }
        }

        //MAKE SURE BACK PRESSED IS SET BACK TO FALSE
        base.OnBackPressed();
    }
    #endregion
}
