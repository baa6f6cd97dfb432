using UnityEngine;

/// <summary>
/// Represents an item in the search results list, shown by <see cref="ED_SearchViewHolder"/>.
/// </summary>
public class ED_SearchItemModel
{
    public int UserId;
    public string Name;
    public string Location;
    public string ImageURL;
    /// <summary>
    /// Marks that at least one of the content properties changed, so the item's size has to be recomputed.
    /// </summary>
    public bool HasPendingVisualSizeChange { get; set; }

    public ED_SearchItemModel()
    {
        // A new item starts out marked, so its size gets measured at least once.
        HasPendingVisualSizeChange = true;
    }        
}
