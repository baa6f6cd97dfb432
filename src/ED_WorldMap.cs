/*
 * Map screen that shows businesses around a center point as UI marker images placed over an
 * OnlineMaps map. Start works out the center from passed-in params, stored PlayerPrefs, or a saved
 * position and zoom in ED_GreedCityManager.ScreenData. It writes the current view back to
 * ScreenData and requests businesses for that point. Dragging the map far enough, or a successful
 * geocoding search, moves the center, saves it, and fetches again. OnWorldMapFinished rebuilds all
 * markers. OnGUI keeps each marker image at its map marker's screen position every frame, and also
 * runs the glide animation that SetMapPosition starts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using UnityEngine.UI;
using BestHTTP;
using System.Linq;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class ED_WorldMap : ED_Screen
{
    public OnlineMaps Maps;
    public ED_MapMarker Marker;
    private Vector2 lastUsed = new Vector2();
    private bool centerMap = true;
    private List<OnlineMapsMarker> markers = new List<OnlineMapsMarker>();
    private List<ED_MapMarker> markerImages = new List<ED_MapMarker>();
    private float Latitude;
    private float Longitude;
    private int SelectedBusinessId;

    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.WorldMap;


        // Params come from ED_GreedCityManager; a BusinessID entry marks which business's marker
        // is drawn as selected.
        ScreenData.Params = ED_GreedCityManager.Params;

        if (ScreenData.Params.ContainsKey("BusinessID"))
            SelectedBusinessId = Convert.ToInt32(ScreenData.Params["BusinessID"]);

        if (ScreenData.Params.ContainsKey("MapLong"))
            Longitude = Convert.ToSingle(ScreenData.Params["MapLong"]);
        else
            Longitude = PlayerPrefs.GetFloat("Longitude", 0);

        if (ScreenData.Params.ContainsKey("MapLat"))
            Latitude = Convert.ToSingle(ScreenData.Params["MapLat"]);
        else
            Latitude = PlayerPrefs.GetFloat("Latitude", 0);


        // A saved view wins over params and prefs, and it turns off auto-centering, so returning
        // to this screen restores the previous position and zoom instead of fitting to the
        // markers.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            centerMap = false;
            ED_WorldMapScreenSettings settings = JsonConvert.DeserializeObject<ED_WorldMapScreenSettings>(ED_GreedCityManager.ScreenData);

            Longitude = settings.Position.x;
            Latitude = settings.Position.y;

            Maps.SetPositionAndZoom(Longitude, Latitude, settings.Zoom);
        }
        else
            Maps.SetPositionAndZoom(Longitude, Latitude, 15);


        // The view being shown is saved straight away, so ScreenData always holds the latest
        // center and zoom even if the map is never dragged.
        ED_WorldMapScreenSettings newSettings = new ED_WorldMapScreenSettings();
        newSettings.Position = new Vector2(Longitude, Latitude);
        newSettings.Zoom = OnlineMaps.instance.zoom;

        ED_GreedCityManager.ScreenData = JsonConvert.SerializeObject(newSettings);

        GetData();

        OnlineMapsControlBase.instance.OnMapRelease += OnMapRelease;

        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("WorldMap", "World Map");
    }

    private void OnMapRelease()
    {
        // Releasing the map at the same position as the last accepted drag does nothing.
        if (lastUsed == OnlineMaps.instance.position)
            return;

        
        float distance = OnlineMapsUtils.DistanceBetweenPoints(new Vector2(Longitude, Latitude), OnlineMaps.instance.position).magnitude;
        
        // Small drags are ignored; the center changes only when the distance from the last fetch
        // point is at least 0.5 in the units DistanceBetweenPoints returns.
        if (distance < 0.5f)
            return;

        // Once the user has moved the map, later results no longer re-center or re-zoom it.
        centerMap = false;

        lastUsed = OnlineMaps.instance.position;

        Longitude = OnlineMaps.instance.position.x;
        Latitude = OnlineMaps.instance.position.y;


        ED_WorldMapScreenSettings settings = new ED_WorldMapScreenSettings();
        settings.Position = new Vector2(Longitude, Latitude);
        settings.Zoom = OnlineMaps.instance.zoom;

        ED_GreedCityManager.ScreenData = JsonConvert.SerializeObject(settings);

        GetData();
    }

    private void GetData()
    {
        MainMenuBar.StartLoading();

        // Coordinates go into the query with the invariant culture, so the decimal separator is
        // always a point.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Map/1?longitude=" + Longitude.ToString(CultureInfo.InvariantCulture) + "&latitude=" + Latitude.ToString(CultureInfo.InvariantCulture)), HTTPMethods.Get, OnWorldMapFinished);

        ED_Helper.HttpInfoAuthorized(request);
    }

    private void OnWorldMapFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        FinishedLoading();
        TopMenuBar.EndLoading();

        // Old map markers and their UI images are cleared before the response is checked, so a
        // failed request leaves the map empty.
        OnlineMaps.instance.RemoveAllMarkers();
        for (int i = 0; i < markerImages.Count; i++)
        {
            Destroy(markerImages[i].gameObject);
        }

        markerImages = new List<ED_MapMarker>();
        markers = new List<OnlineMapsMarker>();

        if (response == null)
        {
        }
        else if (response.IsSuccess)
        {
            try
            {
                List<MapBusiness> resultModel = JsonConvert.DeserializeObject<List<MapBusiness>>(response.DataAsText);

                for (int i = 0; i < resultModel.Count; i++)
                {
                    OnlineMapsMarker marker = OnlineMaps.instance.AddMarker(new Vector2((float)resultModel[i].Longitude, (float)resultModel[i].Latitude), null, null);
                    marker.align = OnlineMapsAlign.Bottom;
                    // Map markers are added disabled; the business is shown only through the
                    // ED_MapMarker image created below.
                    marker.enabled = false;
                    marker.customData = resultModel[i];
                    markers.Add(marker);
                }

                OnlineMaps.instance.Redraw();

                // Markers are sorted by descending latitude, so markers farther south are
                // instantiated later and, as later UI siblings, drawn on top of those to their
                // north.
                markers.Sort(delegate (OnlineMapsMarker i1, OnlineMapsMarker i2) {
                    return i2.position.y.CompareTo(i1.position.y);
                });

                for (int i = 0; i < markers.Count; i++)
                {
                    MapBusiness business = markers[i].customData as MapBusiness;

                    ED_MapMarker newMarker = Instantiate(Marker);
                    markerImages.Add(newMarker);
                    if (SelectedBusinessId == business.BusinessId)
                        newMarker.SetMarker(business.Level, business.canPurchase, true);
                    else
                        newMarker.SetMarker(business.Level, business.canPurchase);
                    newMarker.transform.SetParent(transform, false);
                    newMarker.Rect.position = OnlineMapsControlBase.instance.GetScreenPosition(new Vector2((float)business.Longitude, (float)business.Latitude));

                    newMarker.BusinessId = business.BusinessId;
                    newMarker.ScreenData = ScreenData;
                    // From here on customData holds the UI image rather than the MapBusiness,
                    // which is what OnGUI reads to position each image.
                    markers[i].customData = newMarker;
                }

                if (centerMap)
                {
                    if (markers.Count > 0)
                    {
                        Vector2 center;
                        int zoom;

                        // Auto-centering fits the center and zoom to all returned markers, and
                        // only when the map has not been moved by the user or restored from a
                        // saved view.
                        OnlineMapsUtils.GetCenterPointAndZoom(markers.ToArray(), out center, out zoom);

                        SetMapPosition(center, zoom);
                    }
                }


            }
            catch (Exception ex)
            {
                OnlineMaps.instance.RemoveAllMarkers();
                Debug.Log("ERROR: " + ex.Message);
                
            }

            
        }

    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

    }

    void OnGUI()
    {
        // Update markers position
        for (int i = 0; i < OnlineMaps.instance.markers.Length; i++)
        {
            // Each pass moves every marker image to its marker's current screen position, so the
            // images follow panning and zooming.
            ED_MapMarker item = OnlineMaps.instance.markers[i].customData as ED_MapMarker;
            item.Rect.position = OnlineMapsControlBase.instance.GetScreenPosition(OnlineMaps.instance.markers[i].position);
        }

        if (!isMovement) return;

        // Progress advances by elapsed time divided by time; with time = 1 and 0.02 s per pass,
        // the glide takes about 50 passes.
        glideProgress += Time.deltaTime / time;

        if (glideProgress > 1)
        {
            isMovement = false;
            glideProgress = 1;
        }

        OnlineMaps.instance.position = Vector2.Lerp(fromPosition, toPosition, glideProgress);
        // While gliding, the intermediate position is also stored as AddBusinessLocation.
        ED_GreedCityManager.AddBusinessLocation = OnlineMaps.instance.position;
    }

    public float time = 1;
    private float glideProgress;
    private bool isMovement = false;

    private Vector2 fromPosition;
    private Vector2 toPosition;

    /// <summary>
    /// Zoom jumps to the target at once, while the position glides from the current center to the
    /// target in OnGUI.
    /// </summary>
    private void SetMapPosition(Vector2 targetPosition, int zoomTarget)
    {
        fromPosition = OnlineMaps.instance.position;
        toPosition = targetPosition;
        OnlineMaps.instance.zoom = zoomTarget;
        glideProgress = 0;
        isMovement = true;
    }

    public void AddBusiness()
    {
        // The add-business screen receives the center of the last fetch, not necessarily the map's
        // current position.
        ED_GreedCityManager.AddBusinessLocation = new Vector2(Longitude, Latitude);
        GoToScreen(ScreenName.AddBusiness);
    }

    [SerializeField]
    private InputField inputField;
    public void Search()
    {

        OnlineMapsGoogleGeocoding geocoding = OnlineMapsGoogleGeocoding.Find(inputField.text);
        // The lookup completes asynchronously; loading is ended in OnFindLocationComplete.
        geocoding.OnComplete += OnFindLocationComplete;
        MainMenuBar.StartLoading();

    }

    private void OnFindLocationComplete(string result)
    {
        MainMenuBar.EndLoading();

        Vector2 newPosition = OnlineMapsGoogleGeocoding.GetCoordinatesFromResult(result);

        // A zero vector is treated as a failed lookup, and the map and data are left unchanged.
        if (newPosition == Vector2.zero)
        {
            // Error. New position is bad.
            return;
        }

        SetMapPosition(newPosition, 15);

        // The fetch point is set to the found location right away, while the map is still gliding
        // toward it.
        Longitude = newPosition.x;
        Latitude = newPosition.y;
        GetData();
    }


}
