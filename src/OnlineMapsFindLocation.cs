using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Component for searching for places by using the Google Geocoding API.
/// For work you must have API key.
/// You can get it here: https://developers.google.com/maps/documentation/geocoding/get-api-key
/// Note: If you input address, you will receive the coordinates. 
/// If you submit coordinates, you will receive an address.
/// </summary>
[Obsolete("OnlineMapsFindLocation is obsolete. Use OnlineMapsGoogleGeocoding.")]
public class OnlineMapsFindLocation : OnlineMapsGoogleGeocoding
{
    /// <summary>
    /// Get the results from the server response.
    /// Using for webplayer.
    /// </summary>
    /// <param name="response">String response</param>
    /// <returns>Array of results</returns>
    public static OnlineMapsFindLocationResult[] GetResults(string response)
    {
        OnlineMapsGoogleGeocodingResult[] gResults = OnlineMapsGoogleGeocoding.GetResults(response);
        return OnlineMapsUtils.DeepCopy<OnlineMapsFindLocationResult[]>(gResults);
    }
}
