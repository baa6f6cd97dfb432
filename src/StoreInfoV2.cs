/*
 * Catalog response that ED_Store deserializes from JSON in Start.
 */
using System.Collections.Generic;
public class StoreInfoV2
{
    public string Message { get; set; }
    public string Sale { get; set; }
    /// <summary>
    /// Items with an empty ProductId are skipped when IAP products are registered.
    /// </summary>
    public List<StoreItemsV2> Items { get; set; }
}

public class StoreProductItemsV2
{
    public int ItemTypeId { get; set; }
    public string ItemName { get; set; }
    public int Value { get; set; }
    public string Special { get; set; }
    public int SpecialValue { get; set; }
    public string ProductId { get; set; }
    public byte StoreImageId { get; set; }
}
