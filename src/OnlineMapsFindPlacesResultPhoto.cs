using System;

using UnityEngine;

/// <summary>
/// A photo reference returned by Find place or Place details.
/// </summary>
[System.Obsolete("OnlineMapsFindPlacesResultPhoto is obsolete. Use OnlineMapsGooglePlacesResult.Photo.")]
public class OnlineMapsFindPlacesResultPhoto: OnlineMapsGooglePlacesResult.Photo
{
	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	public OnlineMapsFindPlacesResultPhoto()
	{
	}

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	/// <param name="node">XML node (request data).</param>
	public OnlineMapsFindPlacesResultPhoto(OnlineMapsXML node)
		: base(node)
	{
	}
}
