/*
 * Holds one business record read from JSON, with its name, location, description and an associated
 * screen.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ED_BusinessInfoItem : CellDataItem
{
    [JsonProperty("BusinessID")]
    public int BusinessId { get; set; }

    [UnicodeUnit]
    [JsonProperty("BusinessName")]
    public string BusinessName { get; set; }

    /// <summary>
    /// The JSON keys Field1 and Field2 fill Location and Description, so the serialized names
    /// differ from these property names.
    /// </summary>
    [UnicodeUnit]
    [JsonProperty("Field1")]
    public string Location { get; set; }

    [UnicodeUnit]
    [JsonProperty("Field2")]
    public string Description { get; set; }

    [JsonProperty("Screen")]
    public ED_Screen Screen { get; set; }
}
