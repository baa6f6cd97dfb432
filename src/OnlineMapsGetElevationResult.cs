using System;

/// <summary>
/// [Obsolete] Use OnlineMapsGoogleElevationResult.
/// </summary>
[Obsolete("OnlineMapsGetElevationResult is obsolete. Use OnlineMapsGoogleElevationResult.")]
public class OnlineMapsGetElevationResult : OnlineMapsGoogleElevationResult
{
    /// <summary>
    /// Both constructors only forward to OnlineMapsGoogleElevationResult. This type adds nothing
    /// beyond the old name.
    /// </summary>
    public OnlineMapsGetElevationResult()
    {
    }

    /// <summary>
    /// Converts XMLNode to coordinate.
    /// </summary>
    /// <param name="node">XMLNode.</param>
    public OnlineMapsGetElevationResult(OnlineMapsXML node) : base(node)
    {
    }
}
