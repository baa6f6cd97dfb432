/*
 * Cell data holding the icon and texts a rewards row displays.
 */
using UnityEngine;

public class ED_RewardsRowItem : CellDataItem
{
    public Sprite Icon { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
    public string DefaultValue { get; set; }
}
