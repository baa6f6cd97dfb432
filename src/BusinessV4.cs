/*
 * Holds one business's state as plain properties. Next to the owner, position, value, timer, count
 * and reward fields it adds category and sub-category ids and location and country names, types
 * its reward lists as CardRewardAmountsV3, and has no check-in status fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BusinessV4
{
    /// <summary>
    /// Starts each reward list empty so a new instance can be added to without a null check;
    /// assigning the property later replaces that list.
    /// </summary>
    public BusinessV4()
    {
        RewardOwnerList = new List<CardRewardAmountsV3>();
        RewardCustomerList = new List<CardRewardAmountsV3>();
        RewardBusinessList = new List<CardRewardAmountsV3>();
    }

    public BusinessOwner Owner { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string BusinessName { get; set; }
    public int CategoryId { get; set; }
    public int SubCategoryId { get; set; }
    public string BusinessType { get; set; }
    public string LocationName { get; set; }
    public string LocationCountryName { get; set; }
    public int BusinessValueCredits { get; set; }
    /// <summary>
    /// Diamond value, level and the reward amounts are bytes, limited to 0 to 255.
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
    public List<CardRewardAmountsV3> RewardOwnerList { get; set; }
    public List<CardRewardAmountsV3> RewardCustomerList { get; set; }
    public List<CardRewardAmountsV3> RewardBusinessList { get; set; }
    public bool isFollowing { get; set; }
    public float TaxPercentage { get; set; }
}
