/*
 * Describes a store response read from JSON. It holds a message, a sale string and a list of
 * items. Each item has product ids, a price string, an optional image id and nested product
 * entries with a type, a name, a value and a special value.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

public class StoreInfo
{
    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("items")]
    public List<StoreItems> Items { get; set; }
    
    [JsonProperty("sale")]
    public string Sale { get; set; }
}

public class StoreItems
{
    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("productId")]
    public string ProductId { get; set; }

    [JsonProperty("price")]
    public string Price { get; set; }

    [JsonProperty("appleProductId")]
    public string AppleProductId { get; set; }

    /// <summary>
    /// Nullable, so a missing or null id stays null; present values must fit a byte, 0 to 255.
    /// </summary>
    [JsonProperty("storeImageId")]
    public byte? StoreImageId { get; set; }

    [JsonProperty("storeProductItems")]
    public List<StoreProductItems> ProductItems { get; set; }

    /// <summary>
    /// This property has no JsonProperty attribute, so Newtonsoft uses the property name itself as
    /// its JSON key.
    /// </summary>
    public bool MarkForDelete { get; set; }
}

public class StoreProductItems
{
    [JsonProperty("itemTypeId")]
    public int ItemTypeId { get; set; }

    [JsonProperty("itemName")]
    public string ItemName { get; set; }

    [JsonProperty("value")]
    public int Value { get; set; }

    [JsonProperty("special")]
    public string Special { get; set; }

    [JsonProperty("specialValue")]
    public int SpecialValue { get; set; }
}
