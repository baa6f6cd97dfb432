using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Card panel that holds check-in counts.
/// </summary>
public class ED_CheckInAvailablePanel : ED_CardPanel
{
    public int AvailableCheckins;

    public string CheckinsToCard;

    public string CheckinsToDiamond;
}
