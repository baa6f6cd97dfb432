/*
 * Inspector settings for the search list: the item prefab and data from the base, plus paging
 * limits.
 */
using frame8.ScrollRectItemsAdapter.Util;
using UnityEngine;

[System.Serializable]
public class ED_SearchParams : BaseParamsWithPrefabAndData<ED_SearchItemModel>
{
    [Tooltip("Set to -1 if while fetching <preFetchedItemsCount> items, the adapter shouldn't check for a capacity limit")]
    public int totalCapacity;
    public int preFetchedItemsCount;
}
