using System;

using UnityEngine;

/// <summary>
/// Class of result request OnlineMapsFindPlaces.
/// </summary>
[System.Obsolete("OnlineMapsFindPlacesResult is obsolete. Use OnlineMapsGooglePlacesResult.")]
public class OnlineMapsFindPlacesResult: OnlineMapsGooglePlacesResult
{
	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	public OnlineMapsFindPlacesResult()
	{
	}

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	/// <param name="node">XML node (request data).</param>
	public OnlineMapsFindPlacesResult(OnlineMapsXML node)
		: base(node)
	{
	}
}
