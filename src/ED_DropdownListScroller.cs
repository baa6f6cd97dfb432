/*
 * Shows drop-down entries in a recycling scroll list. OnPreFetchingFinished fills _Params.Data and
 * resets the item count, and the adapter then creates views from itemPrefab and fills each one
 * from the model at its index.
 */
using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;

/// <summary>
/// The list of a drop-down panel: OnPreFetchingFinished replaces its entries with the given ones.
/// </summary>
public class ED_DropdownListScroller : SRIA<ED_DropdownListParams, ED_DropDownListViewHolder>
{
    protected override ED_DropDownListViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new ED_DropDownListViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);
        return instance;
    }

    protected override void UpdateViewsHolder(ED_DropDownListViewHolder newOrRecycled)
    {
        // A recycled holder is filled again from the entry at its current ItemIndex, so it shows
        // the model of the row it now stands for.
        newOrRecycled.UpdateFromModel(_Params.Data[newOrRecycled.ItemIndex]);
    }

    public void OnPreFetchingFinished(List<ED_DropDownListItemModel> models)
    {
        _Params.Data.Clear();
        _Params.Data.AddRange(models);
        ResetItems(_Params.Data.Count);
    }
}

[Serializable]
public class ED_DropdownListParams : BaseParamsWithPrefabAndData<ED_DropDownListItemModel>
{
}
