/*
 * Binds one customer row to its model: CollectViews finds the alias and info texts, the remote
 * profile picture and the row button by child path. UpdateFromModel then fills them for each item
 * the adapter assigns.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using UnityEngine;
using UnityEngine.UI;

public class ED_CustomersViewHolder : BaseItemViewsHolder
{
    // we want to access them directly
    Text Name;
    Text Description;
    RemoteImageBehaviour RemoteImage;
    ED_CustomerRowButton Button;

    public override void CollectViews()
    {
        base.CollectViews();

        root.GetComponentAtPath("Player Details/Alias", out Name);
        root.GetComponentAtPath("Player Details/Info", out Description);
        root.GetComponentAtPath("Profile Pic/Profile/Image", out RemoteImage);
        root.GetComponentAtPath("", out Button);
    }

    public virtual void UpdateFromModel(ED_CustomersItemModel model)
    {
        Name.text = model.Name;
        // SortByDate is shown as relative local time after the words checked in.
        Description.text = string.Format("checked in {0}",ED_RelativeTimeConverter.GetLocalRelativeTime(model.SortByDate));
        RemoteImage.Load(model.ImageURL, true);
        Button.UserId = model.UserId;
        Button.Alias = model.Name;
    }
}
