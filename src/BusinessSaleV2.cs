/*
 * Plain property bag with no behaviour. Every member is a public auto-property, so any caller can
 * read or overwrite each value freely.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BusinessSaleV2
{
    public int Id { get; set; }
    public int BusinessTotalValue { get; set; }
    public int ValueCredits { get; set; }
    public int ValueDiamonds { get; set; }
    public int TaxValue { get; set; }
    public int TaxRate { get; set; }
    public DateTime DateTime { get; set; }
    public int PurchaseShieldHours { get; set; }
    public int StockValue { get; set; }
    public int CheckInsValue { get; set; }
    public bool isOwner { get; set; }
    /// <summary>
    /// Nullable, so "no shield remaining" stays distinct from a zero TimeSpan.
    /// </summary>
    public TimeSpan? RemainingPurchaseShield { get; set; }
}
