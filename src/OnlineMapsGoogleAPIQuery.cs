using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class OnlineMapsGoogleAPIQuery : OnlineMapsTextWebService
{
    /// <summary>
    /// Callbacks are public fields, so any holder can replace or clear them by assignment.
    /// </summary>
    public Action<OnlineMapsGoogleAPIQuery> OnDispose;
    public Action<OnlineMapsGoogleAPIQuery> OnFinish;

    #region obsolete
    /// <summary>
    /// Decodes the encoded points.
    /// </summary>
    /// <param name="encodedPoints">The encoded points.</param>
    /// <returns>List of geographic coordinate.</returns>
    [Obsolete("OnlineMapsGoogleAPIQuery.DecodePolylinePoints is obsolete. Use OnlineMapsUtils.DecodePolylinePoints.")]
    public static List<Vector2> DecodePolylinePoints(string encodedPoints)
    {
        // Forwards to OnlineMapsUtils so existing callers still compile; the attribute warns them
        // to call it directly.
        return OnlineMapsUtils.DecodePolylinePoints(encodedPoints);
    }

    /// <summary>
    /// Gets a geographic coordinates from a XML node.
    /// </summary>
    /// <param name="node">The XML node.</param>
    /// <returns>Geographic coordinates.</returns>
    [Obsolete("OnlineMapsGoogleAPIQuery.GetVector2FromNode is obsolete. Use OnlineMapsXML.GetVector2FromNode.")]
    public static Vector2 GetVector2FromNode(OnlineMapsXML node)
    {
        return OnlineMapsXML.GetVector2FromNode(node);
    }
    #endregion
}
