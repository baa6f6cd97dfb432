using System;

using UnityEngine;

/// <summary>
/// The class of storing details about a place.
/// </summary>
[System.Obsolete("OnlineMapsFindPlaceDetails is obsolete. Use OnlineMapsGooglePlaceDetails.")]
public class OnlineMapsFindPlaceDetails: OnlineMapsGooglePlaceDetails
{
	/// <summary>
	/// Returns the results of the request place details.
	/// </summary>
	/// <param name="response">Response from Google Place Details service.</param>
	/// <returns>Place details</returns>
	public static new OnlineMapsFindPlaceDetailsResult GetResult(string response)
    {
        // Wraps the newer parser and deep-copies its result into the obsolete result type, for
        // callers that still use it.
        OnlineMapsGooglePlaceDetailsResult r = OnlineMapsGooglePlaceDetails.GetResult(response);
        return OnlineMapsUtils.DeepCopy<OnlineMapsFindPlaceDetailsResult>(r);
    }
}
