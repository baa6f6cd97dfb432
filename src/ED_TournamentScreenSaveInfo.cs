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
}
