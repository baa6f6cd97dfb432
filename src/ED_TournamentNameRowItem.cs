using UnityEngine.UI;

/// <summary>
/// Holds the data for a tournament row, including the screen that its click reports back to.
/// </summary>
public class ED_TournamentNameRowItem : CellDataItem
{
    public ED_TournamentSelectionScreen Screen { get; set; }
    public string TournamentName { get; set; }
    public int TournamentId { get; set; }
    public string Placement { get; set; }
}
