/*
 * Obsolete alias of the Places autocomplete result term type; its constructors just forward to the
 * base, adding no state.
 */
using System;

/// <summary>
/// Class for one result term
/// </summary>
[Obsolete("OnlineMapsFindAutocompleteResultTerm is obsolete. Use OnlineMapsGooglePlacesAutocompleteResult.Term.")]
public class OnlineMapsFindAutocompleteResultTerm : OnlineMapsGooglePlacesAutocompleteResult.Term
{
    public OnlineMapsFindAutocompleteResultTerm()
    {}

    public OnlineMapsFindAutocompleteResultTerm(OnlineMapsXML node) : base(node)
    {}
}
