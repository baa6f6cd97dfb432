/*
 * Data classes for the MainHome answer, which Newtonsoft.Json fills by matching JSON keys to
 * property names. Home holds the player's totals and notification counters, plus lists of carousel
 * cards, tips, missions and business tiles; each nested class describes one entry. Only
 * HomeCardTournamentPlayer has behaviour: GetFacebookImage fetches a profile picture through the
 * Facebook SDK. It stores the picture in two properties that JsonIgnore keeps out of the JSON in
 * both directions.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The API/MainHome answer: the player's totals, tournament, notification counts and the cards of
/// the home carousel. The lists are created in the constructor so they are never null.
/// </summary>
public class Home
{
    public string Alias { get; set; }
    public int Credits { get; set; }
    public int Diamonds { get; set; }
    public int TournamentRank { get; set; }
    public string TournamentName { get; set; }
    public int NumCheckins { get; set; }
    /// <summary>
    /// Newtonsoft.Json reads a TimeSpan from a string such as "01:30:00", which gives one hour and
    /// thirty minutes; DailyReward.RemainingTime is read the same way.
    /// </summary>
    public TimeSpan NextCheckin { get; set; }
    public string ProfileURL { get; set; }
    public bool isRegistered { get; set; }
    public int Notificatinos { get; set; }
    public int CheckInNotifications { get; set; }
    public int IncomeNotifications { get; set; }
    public int EmpireNotifications { get; set; }
    public int LeaderboardNotifications { get; set; }
    /// <summary>
    /// Unlike the lists, AchievementUnlocked, TournamentWinner and DailyReward are not created in
    /// the constructor and stay null when the answer leaves them out.
    /// </summary>
    public AchievementUnlocked AchievementUnlocked { get; set; }
    public List<DeckCard> DeckCards { get; set; }
    public TournamentWinner TournamentWinner { get; set; }
    public List<HomeCardTournamentCard> TournamentCard { get; set; }
    public List<TipsTile> Tips { get; set; }
    public int TipsPriority { get; set; }
    public List<HomeCardItem> Cards { get; set; }
    public List<MissionTile> MissionTiles { get; set; }
    public List<MissionCompleteTile> MissionCompleteTiles { get; set; }
    public DailyReward DailyReward { get; set; }
    public List<BusinessTileInfo> BusinessTiles { get; set; }
    public List<BusinessTileInfo> BusinessFollowTiles { get; set; }

    /// <summary>
    /// Newtonsoft.Json calls this constructor before it sets any property, so a list key missing
    /// from the JSON leaves an empty list; a key given as null still replaces it with null.
    /// </summary>
    public Home()
    {
        DeckCards = new List<DeckCard>();
        TournamentCard = new List<HomeCardTournamentCard>();
        Tips = new List<TipsTile>();
        Cards = new List<HomeCardItem>();
        MissionTiles = new List<MissionTile>();
        MissionCompleteTiles = new List<MissionCompleteTile>();
        BusinessTiles = new List<BusinessTileInfo>();
        BusinessFollowTiles = new List<BusinessTileInfo>();
    }
}

public class AchievementUnlocked
{
    public int Id { get; set; }
    public int AchievementId { get; set; }
}

public class DeckCard
{
    public int Id { get; set; }
    public string Description { get; set; }
}

public class TournamentWinner
{
    public string Alias { get; set; }
    public string Country { get; set; }
    public string Tournament { get; set; }
    public string PlayerInfo { get; set; }
    public int TournamentId { get; set; }
    public int UserId { get; set; }
    public string Thumbnail { get; set; }
}

public class HomeCardTournamentCard
{
    public string Header { get; set; }
    public string Line2 { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    public int StateId { get; set; }
    public int CountryId { get; set; }
    /// <summary>
    /// A byte holds 0 to 255, so a JSON number outside that range cannot be converted and makes
    /// deserialization throw.
    /// </summary>
    public byte TypeId { get; set; }
    /// <summary>
    /// Created here, so a card whose JSON has no Players key gets an empty list rather than null;
    /// BusinessTileInfo.Businesses works the same way.
    /// </summary>
    public List<HomeCardTournamentPlayer> Players { get; set; } = new List<HomeCardTournamentPlayer>();
}

/// <summary>
/// One player of a tournament card. A Facebook picture arrives later: ProfileTextureLoaded tells
/// the card's player slot to build its sprite.
/// </summary>
public class HomeCardTournamentPlayer
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public int Credits { get; set; }
    public string Message { get; set; }
    public int Rank { get; set; }
    public string ProfileURL { get; set; }
    /// <summary>
    /// After deserialization this is null and ProfileTextureLoaded is false; only
    /// GetFacebookImage's callback sets them.
    /// </summary>
    [JsonIgnore] public Texture2D ProfileTexture { get; set; }
    [JsonIgnore] public bool ProfileTextureLoaded { get; set; }

    /// <summary>
    /// Returns at once: FB.API sends the GET in the background and the callback runs later, so the
    /// texture fields change some time after this call, if at all.
    /// </summary>
    public void GetFacebookImage()
    {
        FB.API(ProfileURL, HttpMethod.GET, result =>
        {
            // On an error or an answer without a texture nothing is stored and
            // ProfileTextureLoaded stays false; nothing retries unless this method is called
            // again.
            if (result.Error != null || result.Texture == null) return;
            ProfileTexture = result.Texture;
            // Set after ProfileTexture, so code that polls this flag and sees true finds the
            // texture already in place.
            ProfileTextureLoaded = true;
        });
    }
}

public class TipsTile
{
    public string Tip { get; set; }
}

public class HomeCardItem
{
    public int Id { get; set; }
    public int TypeId { get; set; }
    public string Header { get; set; }
    public string Description { get; set; }
    public string Line1 { get; set; }
    public string Line2 { get; set; }
    public string Line3 { get; set; }
    public string URL { get; set; }
    public string IconName { get; set; }
    public int Diamonds { get; set; }
    public int Credits { get; set; }
    public int Priority { get; set; }
}

public class MissionTile
{
    public int Id { get; set; }
    public int TypeId { get; set; }
    public string Header { get; set; }
    public string Mission { get; set; }
    public string Info { get; set; }
    public string Reward { get; set; }
    public string BottomBarMessage { get; set; }
    public string BackTileMessage { get; set; }
    public string URL { get; set; }
    public string IconName { get; set; }
    public int Priority { get; set; }
}

public class MissionCompleteTile
{
    public int Id { get; set; }
    public byte TypeId { get; set; }
    public string Header { get; set; }
    public string Mission { get; set; }
    public string Info { get; set; }
    public string Reward { get; set; }
    public string BottomBarMessage { get; set; }
    public int Priority { get; set; }
}

public class DailyReward
{
    public string Header { get; set; }
    public string Info { get; set; }
    public string Reward { get; set; }
    public TimeSpan RemainingTime { get; set; }
    public int Priority { get; set; }
}

public class BusinessTileInfo
{
    public string HeaderLine1 { get; set; }
    public string HeaderLine2 { get; set; }
    public string Type { get; set; }
    public int Priority { get; set; }
    public List<BusinessTileBusinessInfo> Businesses { get; set; } = new List<BusinessTileBusinessInfo>();
}

public class BusinessTileBusinessInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Without a zone suffix in the JSON text, Newtonsoft.Json gives this DateTime the Kind
    /// Unspecified; with a trailing Z it gives Utc.
    /// </summary>
    public DateTime EndTime { get; set; }
}
