/*
 * Sets a popup's header and description text, either formatting a remaining check-in count into
 * the description or upper-casing the header.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_CheckinButtonPopup : MonoBehaviour
{
    public Text Header;
    public Text Description;

    [HideInInspector]
    public ED_NearbyBusinessesScreen screen;

    public void UpdateText(int remainingCheckins, string header, string description)
    {
        Header.text = header;
        // The description acts as a format string, so "{0} left" with remainingCheckins 3 shows "3
        // left".
        Description.text = string.Format(description, remainingCheckins);
    }

    public void UpdateText(string header, string description)
    {
        Header.text = header.ToUpper();
        Description.text = description;
    }
}
