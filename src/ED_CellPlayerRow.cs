/*
 * Empty CellDataItem subclass that player row cells, such as the Facebook row, derive from.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_CellPlayerRow : CellDataItem
{
}
