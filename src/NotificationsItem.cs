/*
 * Holds one notification row's data, the view binding that renders it, and the adapter's paging
 * settings. The views holder finds its text, image and click components under the item's root
 * once, in CollectViews. UpdateFromModel then fills them from a model each time a row is shown or
 * measured. As a result, a recycled row takes all its visible state from the model it is bound to.
 */
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using frame8.Logic.Misc.Other.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_NotificationsItemModel
{
    public int itemIndexId;
    public int UserId;
    public string Alias;
    public string ImageURL;
    public string Message;
    public DateTime DateNotified;
    public bool hasRead;
    public long TransactionId;
    public int TypeId;

    public bool HasPendingVisualSizeChange { get; set; }

    public ED_NotificationsItemModel()
    {
        HasPendingVisualSizeChange = true;
    }
}

public class ED_NotificationsViewsHolder : BaseItemViewsHolder
{
    Text Alias;
    Text Message;
    Text DateNotified;
    RemoteImageBehaviour RemoteImage;
    public ED_NotificationClicked Clicked;

    public ContentSizeFitter contentSizeFitter { get; private set; }

    public override void CollectViews()
    {
        base.CollectViews();

        contentSizeFitter = root.GetComponent<ContentSizeFitter>();
        // Disabled on list rows so their height comes from the adapter; the scroller turns it back
        // on only for its measuring dummy.
        contentSizeFitter.enabled = false;

        root.GetComponentAtPath("Profile Pic/Profile/Image", out RemoteImage);
        root.GetComponentAtPath("Info/Alias", out Alias);
        root.GetComponentAtPath("Info/Message", out Message);
        root.GetComponentAtPath("Info/Since", out DateNotified);

        root.GetComponentAtPath("", out Clicked);
    }

    public void UpdateFromModel(ED_NotificationsItemModel model)
    {
        // Unread entries use rich text, with the alias in bold and the message bold and tinted;
        // read entries show plain text.
        if (model.hasRead)
        {
            Alias.text = model.Alias;
            Message.text = model.Message;
        }
        else
        {
            Alias.text = string.Format("<b>{0}</b>", model.Alias);
            Message.text = string.Format("<color=#9DD4FFFF><b>{0}</b></color>", model.Message);
        }

        DateNotified.text = ED_RelativeTimeConverter.GetLocalRelativeTime(model.DateNotified);

        // The click handler receives this row's values on every bind, so a recycled row does not
        // keep the previous entry's values.
        Clicked.UserId = model.UserId;
        Clicked.TypeId = model.TypeId;
        Clicked.Alias = model.Alias;

        RemoteImage.Load(model.ImageURL, true, null, null);
    }
}


[Serializable]
public class ED_NotificationsParams : BaseParamsWithPrefabAndData<ED_NotificationsItemModel>
{
    public int preFetchedItemsCount;       // how many items to request each time, when the scrollbars reach their end (reach both 1 and 0)
    /// <summary>
    /// The scroller also sets this to the loaded item count when the server returns an empty page.
    /// </summary>
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}
