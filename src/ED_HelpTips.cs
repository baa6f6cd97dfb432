/*
 * Holds a Text reference and a SaveName string; no behaviour here.
 */
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class ED_HelpTips : MonoBehaviour
{
    public Text Text;
    public string SaveName;
}
