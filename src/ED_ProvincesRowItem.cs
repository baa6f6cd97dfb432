/*
 * Holds only the province name that a province row displays.
 */
using UnityEngine.UI;

public class ED_ProvincesRowItem : CellDataItem
{
    public string Province { get; set; }
}
