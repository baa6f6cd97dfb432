/*
 * Holds the one flag that ED_SettingsRegional sends to and reads from the settings API.
 */
using UnityEngine;

public class ED_Settings
{
    public bool isMetricSystem { get; set; }
}
