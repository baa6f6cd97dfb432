/*
 * Adapter parameters for the store list: pack models as data, plus a prefetch count and a capacity
 * limit.
 */
using System;
using UnityEngine;
using frame8.ScrollRectItemsAdapter.Util;

[Serializable]
public class ED_StoreParams : BaseParamsWithPrefabAndData<ED_StoreItemModel>
{
    public int preFetchedItemsCount;

    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
}
