/*
 * Card panel subclass that holds integer Credits and Diamonds counts.
 */
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ED_BalancePanel : ED_CardPanel
{
    public int Credits;

    public int Diamonds;
}
