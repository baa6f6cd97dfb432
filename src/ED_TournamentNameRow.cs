/*
 * Shows one tournament name in a cell. On click it asks the selection screen to refresh its
 * leaderboard with this tournament's id, name and placement, all taken from the most recent
 * SetData call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ED_TournamentNameRow : ED_CellView
{
    private ED_TournamentNameRowItem RowData;
    private ED_TournamentSelectionScreen screen;
    private int tournamentId;
    public Text TournamentName;
    public Button Button;
    private string placement;

    private void Awake()
    {
        Button.onClick.AddListener(() =>
        {
            // Passes the label's text, so the name sent matches what the cell currently shows.
            screen.RefreshLeaderboardScreen(tournamentId, TournamentName.text, placement);
        });
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_TournamentNameRowItem;
        screen = RowData.Screen;
        tournamentId = RowData.TournamentId;
        TournamentName.text = RowData.TournamentName;
        placement = RowData.Placement;
    }
}
