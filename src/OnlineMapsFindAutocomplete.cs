using System;

/// <summary>
/// OnlineMapsXML result for OnlineMapsFindAutocomplete.
/// </summary>
[Obsolete("OnlineMapsFindAutocomplete is obsolete. Use OnlineMapsGooglePlacesAutocomplete.")]
public class OnlineMapsFindAutocomplete : OnlineMapsGooglePlacesAutocomplete
{
    /// <summary>
    /// Parse OnlineMapsXML response for OnlineMapsFindAutocomplete request.
    /// </summary>
    /// <param name="response">OnlineMapsXML</param>
    /// <returns>Array of results</returns>
    public static new OnlineMapsFindAutocompleteResult[] GetResults(string response)
    {
        // Parses with the Google Places parser, then deep-copies into the obsolete result type so
        // existing callers keep their return type.
        OnlineMapsGooglePlacesAutocompleteResult[] results = OnlineMapsGooglePlacesAutocomplete.GetResults(response);
        return OnlineMapsUtils.DeepCopy<OnlineMapsFindAutocompleteResult[]>(results);
    }
}
