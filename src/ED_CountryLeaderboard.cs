/*
 * Plain data for one country's leaderboard entry; Rank is nullable.
 */
using System;

public class ED_CountryLeaderboard
{
    public long? Rank { get; set; }
    public int Id { get; set; }
    public string Country { get; set; }
    public int Count { get; set; }
    public string Type { get; set; }
}
