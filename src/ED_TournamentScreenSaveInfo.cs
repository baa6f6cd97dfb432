using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized to JSON so the tournament screen can be rebuilt on return.
/// </summary>
public class ED_TournamentScreenSaveInfo
{
    public ED_TournamentScreenSaveInfo()
    {
        LoadScreen = new ED_ScrollerScreenSaveInfo();
        Tournaments = new List<TournamentList>();
    }

    public ED_ScrollerScreenSaveInfo LoadScreen { get; set; }
    public List<TournamentList> Tournaments { get; set; }
    // The board the rows came from, so later pages are asked from it again.
    public int TournamentId { get; set; }
    public int SearchType { get; set; }
    public int CountryId { get; set; }
    public int StateId { get; set; }
    public bool isPagingEnabled { get; set; }
}
