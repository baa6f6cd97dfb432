/*
 * Holds one entry of a business's history: the acting user, when the action happened, the credits
 * and diamonds involved, and text saying what was done.
 */
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyUI.Examples;
using frame8.ScrollRectItemsAdapter.Util;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class BusinessHistoryItems
{
    public int ActionId { get; set; }
    public DateTime DateTime { get; set; }
    public int Credits { get; set; }
    public int Diamonds { get; set; }
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string Image { get; set; }
    public string Description { get; set; }
    public string Type { get; set; }
    public string Action { get; set; }
}
