using UnityEngine;

/// <summary>
/// One reward row of the check-in results.
/// </summary>
public class ED_CheckinResultsRowItem : CellDataItem
{
    public string Description { get; set; }
    public string Credits { get; set; }
    public Texture2D IconTexture { get; set; }
}
