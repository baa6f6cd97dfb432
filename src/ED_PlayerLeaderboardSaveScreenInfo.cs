/// <summary>
/// Saved state for restoring the leaderboard screen: raw tournament or rank JSON, the selected
/// tournament, and its placement text.
/// </summary>
public class ED_PlayerLeaderboardSaveScreenInfo : ED_SaveScreenInfo
{
    public string TournamentSerializedData { get; set; }
    public int TournamentId { get; set; }
    public bool isMonthlyTournament { get; set; }
    public string TournamentName { get; set; }
    public string TournamentPlaced { get; set; }
}
