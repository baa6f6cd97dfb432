/*
 * Body of the reservation that ReservePurchase posts before the platform purchase.
 */
using System;
public class PurchasePendingV2
{
    public StoreItemsV2 StoreItem { get; set; }
    public Guid Guid { get; set; }
    public byte PlatformId { get; set; }
}
