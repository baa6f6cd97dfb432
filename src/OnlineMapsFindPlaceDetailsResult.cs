using System;

using UnityEngine;

/// <summary>
/// Class of result request OnlineMapsFindPlaceDetails.
/// </summary>
[System.Obsolete("OnlineMapsFindPlaceDetailsResult is obsolete. Use OnlineMapsGooglePlaceDetailsResult.")]
public class OnlineMapsFindPlaceDetailsResult: OnlineMapsGooglePlaceDetailsResult
{
	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
    public OnlineMapsFindPlaceDetailsResult()
    {
    }

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	/// <param name="node">XML node (render data).</param>
    public OnlineMapsFindPlaceDetailsResult(OnlineMapsXML node)
        : base (node)
    {
    }
}
