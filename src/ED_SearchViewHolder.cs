using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Common.ItemSizeChangeObserving;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the views of an item in the search results list. The views are refreshed only in <see cref="UpdateFromModel(ED_SearchItemModel)"/>.
/// </summary>
public class ED_SearchViewHolder : BaseItemViewsHolder
{
    Text Name;               
    Text Location;

    public ContentSizeFitter contentSizeFitter { get; private set; }
    RemoteImageBehaviour RemoteImage;
    ED_SearchPlayerButton Button;

    /// <summary>
    /// NOTE: When this method is called, the item's <see cref="BaseItemViewsHolder.root"/> has already been created
    /// </summary>
    public override void CollectViews()
    {
        base.CollectViews();

        contentSizeFitter = root.GetComponent<ContentSizeFitter>();
        // Turned off for pooled items; only the sizing dummy turns it back on for measuring.
        contentSizeFitter.enabled = false;

        root.GetComponentAtPath("Alias Details/Alias", out Name);            
        root.GetComponentAtPath("Alias Details/Message", out Location);            
        root.GetComponentAtPath("Profile Pic/Profile/Image", out RemoteImage);
        // An empty path takes the button from the root object itself.
        root.GetComponentAtPath("", out Button);
    }

    /// <summary>
    /// Called from SRIA.UpdateViewsHolder()
    /// </summary>
    public virtual void UpdateFromModel(ED_SearchItemModel model)
    {
        Name.text = model.Name;
        Location.text = model.Location;
        Button.UserId = model.UserId;
        Button.Alias = model.Name;

        // Runs for the sizing dummy as well, so measuring an item also triggers its image load.
        RemoteImage.Load(model.ImageURL);
    }
}
