/*
 * Body that FinalizePurchaseOnGC posts to confirm a purchase with its receipt.
 */
using System;
public class PurchaseTransV2
{
    public string ProductId { get; set; }
    public string Receipt { get; set; }
    public Guid Guid { get; set; }
    public byte PlatformId { get; set; }
}
