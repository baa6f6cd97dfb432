/*
 * Plain data shapes for leaderboard replies. There is a container whose player, business,
 * business-time and country lists start empty, one row type for each list, and a Customer record
 * with alias, thumbnail, check-in count and a time. Leaderboard rows carry a nullable Rank, and
 * the tournament screen reads PlayerLeaderboard lists and turns a missing rank into 0.
 */
using System;
using System.Collections.Generic;

public class Leaderboards
{
    /// <summary>
    /// Each list starts empty so callers can count or loop without a null check; deserialized data
    /// may replace the lists.
    /// </summary>
    public Leaderboards()
    {
        Players = new List<PlayerLeaderboard>();
        Businesses = new List<BusinessLeaderboard>();
        BusinessTime = new List<BusinessTimeLeaderboard>();
        Countries = new List<CountryLeaderboard>();
    }

    public List<PlayerLeaderboard> Players { get; set; }
    public List<BusinessLeaderboard> Businesses { get; set; }
    public List<BusinessTimeLeaderboard> BusinessTime { get; set; }
    public List<CountryLeaderboard> Countries { get; set; }
}

public class PlayerLeaderboard
{
    public long? Rank { get; set; }
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string ImageUrl { get; set; }
    /// <summary>
    /// TotalWorth is a long, so a worth beyond the int range still fits.
    /// </summary>
    public long TotalWorth { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    public string Trophy { get; set; }
}
public class BusinessLeaderboard
{
    public long? Rank { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public string ImageUrl { get; set; }
    public string Location { get; set; }
    public int TotalCheckins { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// OwnerId is nullable, so an absent owner is kept apart from owner 0.
    /// </summary>
    public int? OwnerId { get; set; }
    public bool isPurchaseFreeze { get; set; }
}
public class BusinessTimeLeaderboard
{
    public long? Rank { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public DateTime When { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    public int? OwnerId { get; set; }
    public string ImageUrl { get; set; }
    public bool isPurchaseFreeze { get; set; }
}
public class CountryLeaderboard
{
    public long? Rank { get; set; }
    public int Id { get; set; }
    public string Country { get; set; }
    public int Count { get; set; }
    public string Type { get; set; }
}

public class Customer
{
    public int Id { get; set; }
    public string Alias { get; set; }
    public string Thumbnail { get; set; }
    public int TotalCheckins { get; set; }
    public DateTime DateTime { get; set; }
}
