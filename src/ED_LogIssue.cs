/*
 * Holds an issue report: an optional id, the screen name and a description.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class ED_LogIssue
{
    public int? UniqueID { get; set; }
    public string ScreenName { get; set; }
    public string Description { get; set; }
}
