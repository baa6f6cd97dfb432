/*
 * Holds what one leaderboard row shows, which is alias, description, rank, worth, trophy and type,
 * plus the user id its button selects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ED_PlayerLeaderboardRowItem : ED_ScrollProfileImageDataItem
{
    public string Alias { get; set; }
    public string Description { get; set; }
    public long Rank { get; set; }
    public long TotalWorth { get; set; }
    public string Trophy { get; set; }
    public int UserId { get; set; }
    public string Type { get; set; }
}
