/*
 * Obsolete alias of OnlineMapsGooglePlacesAutocompleteResult; both constructors only forward to
 * the base class and add nothing.
 */
using System;

/// <summary>
/// Autocomplete result for URL request
/// </summary>
[Obsolete("OnlineMapsFindAutocompleteResult is obsolete. Use OnlineMapsGooglePlacesAutocompleteResult.")]
public class OnlineMapsFindAutocompleteResult : OnlineMapsGooglePlacesAutocompleteResult
{
    public OnlineMapsFindAutocompleteResult()
    { }

    public OnlineMapsFindAutocompleteResult(OnlineMapsXML node) : base(node)
    {}
}
