/*
 * Component that only holds a tournament leaderboard reference, set in the Inspector.
 */
using UnityEngine;

public class ED_RefreshTournament : MonoBehaviour
{
    public ED_TournamentLeaderboard TournamentLeaderboard;
}
