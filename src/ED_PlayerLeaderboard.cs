using System;
using System.Collections.Generic;

using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Other.Extensions;

using UnityEngine;
using UnityEngine.UI;

#region Scroller classes
// The models
public class ED_PlayerLeaderboardBaseModel
{
    public int UserId;
    public string Alias;
    public string Description;
    /// <summary>
    /// Rank and TotalWorth hold preformatted text; a missing rank is an empty string.
    /// </summary>
    public string Rank;
    public string TotalWorth;
    public string Type;
    public string ImageURL;
    /// <summary>
    /// Set in the base constructor, so it holds the concrete subclass type that the scroller
    /// compares against.
    /// </summary>
    public Type CachedType { get; private set; }
    public ED_PlayerLeaderboardBaseModel()
    {
        CachedType = GetType();
    }
}

public class ED_PlayerLeaderboardItemModel : ED_PlayerLeaderboardBaseModel { }
public class ED_PlayerLeaderboardTrophyItemModel : ED_PlayerLeaderboardBaseModel
{
    public string Trophy;
}


/// <summary>
/// The scroller also uses totalCapacity to stop paging. It sets it to the loaded count after the
/// last page, and RefreshLeaderboard resets it to 10000.
/// </summary>
[Serializable]
public class ED_PlayerLeaderboardParams : BaseParams
{
    public RectTransform PlayerPrefab;
    public RectTransform PlayerTrophyPrefb;

    /// <summary>
    /// Count of items to fetch left below the list, from which we'll trigger another fetch.
    /// </summary>
    public int preFetchedItemsCount;

    /// <summary>
    /// Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit
    /// </summary>
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;

    /// <summary>
    /// This is the model to store fetched items' data. It doesn't create the views, and not for all models exist views,
    /// because there are rendered only visible items and a couple invisible but surrounding them (above and below), that are needed
    /// to implement scrolling
    /// </summary>
    [NonSerialized]
    public List<ED_PlayerLeaderboardBaseModel> data = new List<ED_PlayerLeaderboardBaseModel>();
}

// The views holder = the pattern used for repeated views
public abstract class ED_PlayerLeaderboardBaseViewsHolder : BaseItemViewsHolder
{
    public Text Alias, Description, Rank, TotalWorth, Type;
    public Image ProfileImage;
    public ED_LeaderboardClicked LeaderboardClick;

    bool hasLoaded = false;
    public abstract bool CanPresentModelType(Type modelType);

    /// <summary>
    /// These paths fix the prefab layout. Description reads the "Type" child, and Type reads
    /// "ValueDescription".
    /// </summary>
    public override void CollectViews()
    {
        base.CollectViews();

        root.GetComponentAtPath("Alias Details/Alias", out Alias);
        root.GetComponentAtPath("Alias Details/Type", out Description);
        root.GetComponentAtPath("Rank", out Rank);
        root.GetComponentAtPath("Alias Details/Value", out TotalWorth);
        root.GetComponentAtPath("Alias Details/ValueDescription", out Type);
        root.GetComponentAtPath("", out LeaderboardClick);
    }

    public virtual void UpdateFromModel(ED_PlayerLeaderboardBaseModel model)
    {
        Alias.text = model.Alias;
        Description.text = model.Description;
        Rank.text = model.Rank;
        TotalWorth.text = model.TotalWorth;
        Type.text = model.Type;
        LeaderboardClick.UserId = model.UserId;
        LeaderboardClick.Alias = model.Alias;
        // Runs on every bind, including recycled holders, so the image follows the row's current
        // user.
        LeaderboardClick.RemoteImage.Load(model.ImageURL, true, null, null);     
    }
}

public class ED_PlayerLeaderboardViewsHolder : ED_PlayerLeaderboardBaseViewsHolder
{
    public override bool CanPresentModelType(Type modelType) { return modelType == typeof(ED_PlayerLeaderboardItemModel); }
}

public class ED_PlayerLeaderboardTrophyViewsHolder : ED_PlayerLeaderboardBaseViewsHolder
{
    public Text Trophy;
  
    public override bool CanPresentModelType(Type modelType) { return modelType == typeof(ED_PlayerLeaderboardTrophyItemModel); }

    public override void CollectViews()
    {
        base.CollectViews();

        root.GetComponentAtPath("TrophyBar/AwardDescription", out Trophy);
    }

    public override void UpdateFromModel(ED_PlayerLeaderboardBaseModel model)
    {
        base.UpdateFromModel(model);

        // This holder only receives trophy models, because CanPresentModelType limits it to them;
        // any other model makes the cast null and this throws.
        Trophy.text = (model as ED_PlayerLeaderboardTrophyItemModel).Trophy;
    }
}
#endregion
