/*
 * Holds one business's state as plain get/set properties with no logic. It covers the owner, map
 * position, value in credits and diamonds, level, upgrade and purchase-shield countdowns, customer
 * and check-in counts, reward amounts and lists, and the viewer's check-in status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BusinessV3
{
    public BusinessOwner Owner { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string BusinessName { get; set; }
    public string BusinessType { get; set; }
    public int BusinessValueCredits { get; set; }
    /// <summary>
    /// Diamond value, level and the three reward amounts are bytes, so each holds only 0 to 255.
    /// </summary>
    public byte BusinessValueDiamonds { get; set; }
    public byte Level { get; set; }
    public TimeSpan UpgradeRemainingTime { get; set; }
    public TimeSpan PurchaseShieldRemainingTime { get; set; }
    public int ProfitLoss { get; set; }
    public int NumCustomers { get; set; }
    public int RemainingStock { get; set; }
    public int NumFollowers { get; set; }
    public int NumDaysOld { get; set; }
    public int NumCheckIns { get; set; }
    public int WorldRank { get; set; }
    public bool CanDelete { get; set; }
    public bool CanUpgrade { get; set; }
    public bool isInPurchaseShield { get; set; }
    public byte RewardOwnerAmount { get; set; }
    public byte RewardCustomerAmount { get; set; }
    public byte RewardBusinessAmount { get; set; }
    public List<CardRewardAmountsV2> RewardOwnerList { get; set; }
    public List<CardRewardAmountsV2> RewardCustomerList { get; set; }
    public List<CardRewardAmountsV2> RewardBusinessList { get; set; }
    public bool isFollowing { get; set; }
    public float TaxPercentage { get; set; }
    public CheckReasons CheckinStatus { get; set; }
    /// <summary>
    /// Nullable, unlike the upgrade and shield countdowns, so an absent check-in countdown stays
    /// null instead of reading as zero.
    /// </summary>
    public TimeSpan? CheckInRemainingTime { get; set; }
    public byte CheckinReward { get; set; }
}
