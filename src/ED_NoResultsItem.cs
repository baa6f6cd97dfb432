/*
 * Cell data holding the text a no-results row shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_NoResultsItem : ED_ScrollCellDataItem
{
    public string Description;

}
