/*
 * Empty card-panel base, derived from CellDataItem and extended by other panels.
 */
using BestHTTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ED_CardPanel : CellDataItem
{
}
