using System;

/// <summary>
/// [Obsolete] Use OnlineMapsGoogleElevation.
/// </summary>
[Obsolete("OnlineMapsGetElevation is obsolete. Use OnlineMapsGoogleElevation.")]
public class OnlineMapsGetElevation : OnlineMapsGoogleElevation
{
}
