// Stand-in for the OnlineMaps map library's web services: the HTTP request (OnlineMapsWWW), the text web-service
// base, Google geocoding and the Google places, place details, autocomplete and elevation query and result bases that
// src/ derives from. Geocoding asks the Google API's address, which the HTTP replacement's setting (StandIn.Http) sends
// to the game server.
// src/ holds OnlineMapsWebServiceAPI and OnlineMapsGoogleAPIQuery; this library cannot derive from src/, so the text
// web-service base stands alone here and the Google queries derive from it directly.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public enum OnlineMapsQueryStatus { }

/// <summary>A GET request; OnComplete runs on the main thread in a later frame.</summary>
public class OnlineMapsWWW
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

    public Action<OnlineMapsWWW> OnComplete;
    public string text, error;

    public OnlineMapsWWW(string url)
    {
        Task.Run(async () =>
        {
            string t = null, e = null;
            try
            {
                using var answer = await client.GetAsync(StandIn.Http.Local(new Uri(url)));
                t = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode) e = ((int)answer.StatusCode).ToString();
            }
            catch (Exception x) { e = x.Message; }
            StandIn.MainThread.Post(() => { text = t; error = e; OnComplete?.Invoke(this); });
        });
    }
}

public abstract class OnlineMapsTextWebService
{
    /// <summary>Called with the response text ("" when the request failed).</summary>
    public Action<string> OnComplete;

    protected void Send(string url) =>
        new OnlineMapsWWW(url).OnComplete += w => OnComplete?.Invoke(w.error == null ? w.text : "");
}

public class OnlineMapsGoogleGeocoding : OnlineMapsTextWebService
{
    /// <summary>GET maps/api/geocode/xml?address=...; the answer is the Geocoding API's XML.</summary>
    public static OnlineMapsGoogleGeocoding Find(string address)
    {
        var query = new OnlineMapsGoogleGeocoding();
        query.Send("https://maps.googleapis.com/maps/api/geocode/xml?address=" + Uri.EscapeDataString(address ?? ""));
        return query;
    }

    public static OnlineMapsGoogleGeocodingResult[] GetResults(string response) =>
        OnlineMapsXML.Results(response, "result", n => new OnlineMapsGoogleGeocodingResult(n));

    /// <summary>The first result's geometry/location (x longitude, y latitude), or zero when there is none.</summary>
    public static Vector2 GetCoordinatesFromResult(string response) =>
        OnlineMapsXML.GetVector2FromNode(OnlineMapsXML.Load(response)?.Find("result/geometry/location"));
}

public class OnlineMapsGoogleGeocodingResult
{
    public OnlineMapsGoogleGeocodingResult() { }
    public OnlineMapsGoogleGeocodingResult(OnlineMapsXML node) { }
}

public class OnlineMapsFindLocationResult : OnlineMapsGoogleGeocodingResult { }

public class OnlineMapsGooglePlacesAutocomplete : OnlineMapsTextWebService
{
    public static OnlineMapsGooglePlacesAutocompleteResult[] GetResults(string response) =>
        OnlineMapsXML.Results(response, "prediction", n => new OnlineMapsGooglePlacesAutocompleteResult(n));
}

public class OnlineMapsGooglePlacesAutocompleteResult
{
    public OnlineMapsGooglePlacesAutocompleteResult() { }
    public OnlineMapsGooglePlacesAutocompleteResult(OnlineMapsXML node) { }

    public class Term
    {
        public Term() { }
        public Term(OnlineMapsXML node) { }
    }
}

public class OnlineMapsGooglePlaceDetails : OnlineMapsTextWebService
{
    public static OnlineMapsGooglePlaceDetailsResult GetResult(string response)
    {
        var node = OnlineMapsXML.Load(response)?.Find("result");
        return node == null ? null : new OnlineMapsGooglePlaceDetailsResult(node);
    }
}

public class OnlineMapsGooglePlaceDetailsResult
{
    public OnlineMapsGooglePlaceDetailsResult() { }
    public OnlineMapsGooglePlaceDetailsResult(OnlineMapsXML node) { }
}

public class OnlineMapsGooglePlacesResult
{
    public OnlineMapsGooglePlacesResult() { }
    public OnlineMapsGooglePlacesResult(OnlineMapsXML node) { }

    public class Photo
    {
        public Photo() { }
        public Photo(OnlineMapsXML node) { }
    }
}

public class OnlineMapsGoogleElevation : OnlineMapsTextWebService { }

public class OnlineMapsGoogleElevationResult
{
    public OnlineMapsGoogleElevationResult() { }
    public OnlineMapsGoogleElevationResult(OnlineMapsXML node) { }
}
