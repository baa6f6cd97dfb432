/*
 * Holds a player's profile summary: diamonds, tournament, world and local ranks, credits, business
 * value, tournament name and location, notification counts, and lists of check-in collectables,
 * collectables and bonus cards. The constructor starts all three lists empty, so they stay
 * non-null on a new object until something else is assigned to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileV2
{
    public int Diamonds { get; set; }
    public int TournamentRank { get; set; }
    public int WorldRank { get; set; }
    public int LocalRank { get; set; }
    public int TotalCredits { get; set; }
    public string ProfileImage { get; set; }
    /// <summary>
    /// Byte counts hold only values from 0 to 255.
    /// </summary>
    public byte NotificationCount { get; set; }
    public byte CardNotificationCount { get; set; }
    public long BusinessValue { get; set; }
    public string TournamentName { get; set; }
    public List<CheckinCollectable> CheckingCollectList { get; set; }
    public List<Collectables> CollectList { get; set; }
    public List<BonusCards> BonusCardList { get; set; }
    public string Country { get; set; }
    public string State { get; set; }

    public ProfileV2()
    {
        CollectList = new List<Collectables>();
        CheckingCollectList = new List<CheckinCollectable>();
        BonusCardList = new List<BonusCards>();
    }
}
