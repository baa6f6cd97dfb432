using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a screen's page, row count and scroll position so they can be restored later.
/// </summary>
public class ED_SaveScreenInfo
{
    public int PageNumber { get; set; }
    public int NumRows { get; set; }
    public double NormalizedScrollPosition { get; set; }
    public string SerializedData { get; set; }
    /// <summary>
    /// When the screen was saved; a list whose rows hold the time left on a countdown counts it
    /// from here on restore.
    /// </summary>
    public System.DateTime SavedAt { get; set; }
}
