using System.Collections.Generic;
/// <summary>
/// One store pack as the server sends it in StoreInfoV2.Items; it is posted back inside PurchasePendingV2.
/// </summary>
public class StoreItemsV2
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ProductId { get; set; }
    public string Price { get; set; }
    public byte? StoreImageId { get; set; }
    public List<StoreProductItemsV2> ProductItems { get; set; }
}
