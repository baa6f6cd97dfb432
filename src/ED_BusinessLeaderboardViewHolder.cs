/*
 * Binds one row of the business leaderboard to its model. CollectViews finds the row's texts,
 * purchase-freeze image, remote image and button by child path once per holder. UpdateFromModel
 * rewrites all of them each time the adapter assigns or recycles the holder, so no component keeps
 * a value from an earlier item.
 */
using BestHTTP;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_BusinessLeaderboardViewHolder : BaseItemViewsHolder
{
    // we want to access them directly
    Text Rank;
    Text Name;
    Text Description;
    Text Value;
    Text ValueType;
    Text Location;
    Image PurchaseFreeze;
    RemoteImageBehaviour RemoteImage;
    ED_BusinessLeaderboardButton Button;

    public override void CollectViews()
    {
        base.CollectViews();

        root.GetComponentAtPath("Panel/PlayerProfile/Rank", out Rank);
        root.GetComponentAtPath("Panel/Panel/BusinessName", out Name);
        root.GetComponentAtPath("Panel/Panel/Description", out Description);
        root.GetComponentAtPath("Panel/Panel/Value", out Value);
        root.GetComponentAtPath("Panel/Panel/ValueType", out ValueType);
        root.GetComponentAtPath("BottomBar/Location", out Location);
        root.GetComponentAtPath("BottomBar/PurchaseFreeze", out PurchaseFreeze);
        root.GetComponentAtPath("Panel/PlayerProfile", out RemoteImage);
        // The empty path reads the button from the row's root object itself.
        root.GetComponentAtPath("", out Button);

    }

    public virtual void UpdateFromModel(ED_BusinessLeaderboardItemModel model)
    {
        Rank.text = model.Rank;
        Name.text = model.Name;
        Description.text = model.Description;
        Value.text = model.Value;
        ValueType.text = model.ValueType;
        Location.text = model.Location;
        // The freeze icon is shown only when the business is flagged.
        PurchaseFreeze.enabled = model.isPurchaseFreeze;
        RemoteImage.Load(model.ImageURL, true);
        // A recycled row gets the new id, so the button always carries the business now shown.
        Button.BusinessId = model.BusinessId;
    }
}
