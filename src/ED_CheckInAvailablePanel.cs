using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Card panel that holds check-in counts; the two string fields are kept as given.
/// </summary>
public class ED_CheckInAvailablePanel : ED_CardPanel
{
    public int AvailableCheckins;

    public string CheckinsToCard;

    public string CheckinsToDiamond;
}
