/*
 * Shows a world map on which the player places a draggable local marker for a new business and
 * sees nearby businesses as UI markers. Start restores the view from saved screen settings or the
 * remembered add-business spot, then GetData fetches businesses around Longitude/Latitude. Panning
 * far enough, dropping the marker or a successful address search each fetch again around the new
 * spot. Each response replaces every map marker and its UI image, and OnGUI reprojects those
 * images and the local marker onto the screen on every GUI event. Center and zoom are kept in
 * ED_GreedCityManager.ScreenData and the marker spot in AddBusinessLocation, so a later visit
 * resumes there.
 */
using UnityEngine;
using System.Collections.Generic;
using BestHTTP;
using System;
using System.Globalization;
using UnityEngine.UI;
using Newtonsoft.Json;
using DoozyUI;
using Firebase.Analytics;

public class ED_AddBusinessWorldMap : ED_Screen
{
    public OnlineMaps Maps;

    public ED_MapMarker Marker;



    public ED_MarkerMove LocalBusinessPrefab;
    private RectTransform LocalBusinessRect;

    /// <summary>
    /// Center of the last business fetch; GetData sends these, and OnMapRelease measures pans from
    /// them.
    /// </summary>
    private float Latitude;
    private float Longitude;
    private int SelectedBusinessId;
    /// <summary>
    /// Map position at the last release that triggered a fetch; a release at exactly this position
    /// is ignored.
    /// </summary>
    Vector2 lastUsed = new Vector2();

    [SerializeField]
    InputField inputField;
    /// <summary>
    /// Hidden library markers, one per fetched business, that carry the geo position; markerImages
    /// holds the visible UI images drawn for them.
    /// </summary>
    List<OnlineMapsMarker> markers = new List<OnlineMapsMarker>();
    List<ED_MapMarker> markerImages = new List<ED_MapMarker>();

    /// <summary>
    /// State of the search glide: progress from 0 to 1 moving fromPosition to toPosition over time
    /// seconds, advanced in OnGUI while isMovement is set.
    /// </summary>
    float glideProgress;
    Vector2 fromPosition;
    Vector2 toPosition;
    public float time = 1f;
    bool isMovement = false;

    protected override void Start()
    {
        base.Start();
        FirebaseAnalytics.SetCurrentScreen("AddBusiness", "World Map");

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.AddABusinessMap;
        ScreenData.Params = ED_GreedCityManager.Params;

        // Route parameters: the BusinessID business is drawn highlighted, and MapLong/MapLat
        // override the position stored in PlayerPrefs, which falls back to 0.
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

        LocalBusinessRect = LocalBusinessPrefab.GetComponent<RectTransform>();

        int zoom = 15;
        bool updateMap = true;

        // Settings saved by an earlier pan win for center and zoom, and updateMap false keeps
        // SetMapPosition from moving the map away from them.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.ScreenData))
        {
            ED_WorldMapScreenSettings settings = JsonConvert.DeserializeObject<ED_WorldMapScreenSettings>(ED_GreedCityManager.ScreenData);
            Longitude = settings.Position.x;
            Latitude = settings.Position.y;
            zoom = settings.Zoom;
            updateMap = false;
        }
        else
        {
            // A (0,0) location counts as no remembered spot.
            if (ED_GreedCityManager.AddBusinessLocation != new Vector2())
            {
                Longitude = ED_GreedCityManager.AddBusinessLocation.x;
                Latitude = ED_GreedCityManager.AddBusinessLocation.y;
            }
        }


        // The local marker goes to the remembered spot whenever there is one, even when the map
        // center came from saved settings.
        if (ED_GreedCityManager.AddBusinessLocation != new Vector2())
            SetMapPosition(ED_GreedCityManager.AddBusinessLocation.x, ED_GreedCityManager.AddBusinessLocation.y, updateMap);
        else
            SetMapPosition(Longitude, Latitude, updateMap);


        // Runs after SetMapPosition, so its zoom (15 or the saved one) replaces the zoom 0 that
        // SetMapPosition sets when updateMap is true.
        Maps.SetPositionAndZoom(Longitude, Latitude, zoom);
        GetData();

        // The local marker's spot is stored so the next visit to this screen starts from it.
        ED_GreedCityManager.AddBusinessLocation = LocalBusinessPrefab.Position;

        LocalBusinessPrefab.OnDrop += LocalBusinessPrefab_OnDrop;

        OnlineMapsControlBase.instance.OnMapRelease += OnMapRelease;
        FirebaseAnalytics.SetCurrentScreen("AddBusiness", "World Map");
    }
    /// <summary>
    /// Runs when a map drag ends. A pan counts only if the center moved at least 0.5 (magnitude of
    /// DistanceBetweenPoints) from the last fetch center; shorter pans keep the old center, so
    /// several small drags add up until they pass it. A counted pan saves center and zoom to
    /// ScreenData for Start and fetches again.
    /// </summary>
    private void OnMapRelease()
    {
        if (lastUsed == OnlineMaps.instance.position)
            return;

        float distance = OnlineMapsUtils.DistanceBetweenPoints(new Vector2(Longitude, Latitude), OnlineMaps.instance.position).magnitude;

        if (distance < 0.5)
            return;

        lastUsed = OnlineMaps.instance.position;
        Longitude = OnlineMaps.instance.position.x;
        Latitude = OnlineMaps.instance.position.y;

        ED_WorldMapScreenSettings settings = new ED_WorldMapScreenSettings();
        settings.Position = new Vector2(Longitude, Latitude);
        settings.Zoom = OnlineMaps.instance.zoom;

        ED_GreedCityManager.ScreenData = JsonConvert.SerializeObject(settings);
        GetData();
    }
    /// <summary>
    /// After a drag, the marker's spot becomes both the fetch center and the remembered location,
    /// and businesses around it are fetched.
    /// </summary>
    private void LocalBusinessPrefab_OnDrop()
    {
        Debug.Log("Dropped");
        Longitude = LocalBusinessPrefab.Position.x;
        Latitude = LocalBusinessPrefab.Position.y;
        ED_GreedCityManager.AddBusinessLocation = LocalBusinessPrefab.Position;
        GetData();
    }

    public void DropMarker()
    {
        Debug.Log("Marker");
    }

    /// <summary>
    /// Places the local marker at the coordinates and, if updateMap, centers the map there at zoom
    /// 0; making it the last sibling keeps it drawn over the business images.
    /// </summary>
    public void SetMapPosition(float longitude, float latitude, bool updateMap = true)
    {
        if (updateMap)
            Maps.SetPositionAndZoom(longitude, latitude, 0);
        LocalBusinessPrefab.Position = new Vector2(longitude, latitude);
        LocalBusinessPrefab.transform.SetAsLastSibling();
    }


    /// <summary>
    /// Requests businesses around Longitude/Latitude. InvariantCulture keeps a dot separator, so
    /// 12.5 is sent as 12.5 and not 12,5 under a comma culture. The callback removes all markers
    /// and images before checking the response, so a null or failed response leaves the map empty.
    /// </summary>
    void GetData()
    {
        MainMenuBar.StartLoading();

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Map/" + 1 + "?" + "longitude=" + Longitude.ToString(CultureInfo.InvariantCulture) + "&latitude=" + Latitude.ToString(CultureInfo.InvariantCulture)),
                                         HTTPMethods.Get,
                                         (originalRequest, response) =>
                                         {
                                             FinishedLoading();
                                             TopMenuBar.EndLoading();
                                             MainMenuBar.EndLoading();
                                             OnlineMaps.instance.RemoveAllMarkers();

                                             for (int i = 0; i < markerImages.Count; i++)
                                             {
                                                 Destroy(markerImages[i].gameObject);
                                             }

                                             markerImages = new List<ED_MapMarker>();
                                             markers = new List<OnlineMapsMarker>();

                                             if (response == null)
                                                 return;
                                             if (response.IsSuccess)
                                             {
                                                 try
                                                 {
                                                     List<MapBusiness> mapBusinesses = JsonConvert.DeserializeObject<List<MapBusiness>>(response.DataAsText);
                                                     for (int i = 0; i < mapBusinesses.Count; i++)
                                                     {
                                                         // Markers are added disabled: they only hold the
                                                         // position and, for the moment, the business data in
                                                         // customData, while the UI image is what shows.
                                                         OnlineMapsMarker businessMarker = OnlineMaps.instance.AddMarker(new Vector2((float)mapBusinesses[i].Longitude, (float)mapBusinesses[i].Latitude), null);
                                                         businessMarker.align = OnlineMapsAlign.Bottom;
                                                         businessMarker.enabled = false;
                                                         businessMarker.customData = mapBusinesses[i];
                                                         markers.Add(businessMarker);
                                                     }
                                                     OnlineMaps.instance.Redraw();
                                                     // Sorts by latitude, north first, so southern images
                                                     // are created later and drawn over northern ones;
                                                     // latitudes 10, 12, 11 give the order 12, 11, 10.
                                                     markers.Sort((i1, i2) => i2.position.y.CompareTo(i1.position.y));

                                                     for (int i = 0; i < markers.Count; i++)
                                                     {
                                                         MapBusiness businessInfo = markers[i].customData as MapBusiness;
                                                         ED_MapMarker businessMarkerImage = Instantiate(Marker);
                                                         markerImages.Add(businessMarkerImage);

                                                         // The business passed in as BusinessID gets the
                                                         // selected look.
                                                         if (SelectedBusinessId == businessInfo.BusinessId)
                                                             businessMarkerImage.SetMarker(businessInfo.Level, businessInfo.canPurchase, true);
                                                         else
                                                             businessMarkerImage.SetMarker(businessInfo.Level, businessInfo.canPurchase, false);

                                                         // With false the image keeps its prefab local layout
                                                         // under this screen instead of its world position.
                                                         businessMarkerImage.transform.SetParent(transform, false);
                                                        businessMarkerImage.Rect.position = OnlineMapsControlBase.instance.GetScreenPosition(new Vector2((float)businessInfo.Longitude, (float)businessInfo.Latitude));

                                                         businessMarkerImage.BusinessId = businessInfo.BusinessId;
                                                         businessMarkerImage.ScreenData = ScreenData;
                                                         // customData now points to the image, which OnGUI
                                                         // reads to reposition it.
                                                         markers[i].customData = businessMarkerImage;
                                                     }


                                                     // Keeps the local marker above the newly created
                                                     // images.
                                                     LocalBusinessPrefab.transform.SetAsLastSibling();
                                                 }
                                                 catch (Exception ex)
                                                 {
                                                     // A parse or setup error removes the map markers and
                                                     // is only logged.
                                                     OnlineMaps.instance.RemoveAllMarkers();
                                                     Debug.Log("ERROR: " + ex.Message);
                                                 }
                                             }
                                         });

        ED_Helper.HttpInfoAuthorized(request);
    }

    /// <summary>
    /// On each GUI event, moves every business image to its marker's current screen position so the
    /// images follow pans and zooms. The local marker follows its geo spot too, except while being
    /// dragged, when the drag controls it.
    /// </summary>
    private void OnGUI()
    {
        for (int i = 0; i < OnlineMaps.instance.markers.Length; i++)
        {
            ED_MapMarker markerImage = OnlineMaps.instance.markers[i].customData as ED_MapMarker;
            markerImage.Rect.position = OnlineMapsControlBase.instance.GetScreenPosition(OnlineMaps.instance.markers[i].position);
        }
        if (!LocalBusinessPrefab.isDragging)
            LocalBusinessRect.position = OnlineMapsControlBase.instance.GetScreenPosition(LocalBusinessPrefab.Position);

        // Glide animation. glideProgress goes from 0 to 1 over `time` seconds. With time 1 and deltaTime
        // 0.02, it takes 50 steps, then it clamps to 1 and stops.
        if (isMovement)
        {
            glideProgress += Time.deltaTime / time;
            if (glideProgress > 1)
            {
                isMovement = false;
                glideProgress = 1;
            }
            OnlineMaps.instance.position = Vector2.Lerp(fromPosition, toPosition, glideProgress);
        }
    }
    /// <summary>
    /// Starts a glide from the current center to targetPosition; the zoom changes at once and only
    /// the center is animated in OnGUI.
    /// </summary>
    void SetMapPosition(Vector2 targetPosition, int zoomTarget)
    {
        fromPosition = OnlineMaps.instance.position;
        toPosition = targetPosition;
        OnlineMaps.instance.zoom = zoomTarget;
        glideProgress = 0;
        isMovement = true;
    }

    public void Search()
    {
        // Geocodes the typed text with Google; the result arrives in OnFindLocationComplete.
        var geocoding = OnlineMapsGoogleGeocoding.Find(inputField.text);
        geocoding.OnComplete += OnFindLocationComplete;
        MainMenuBar.StartLoading();
    }

    private void OnFindLocationComplete(string result)
    {
        MainMenuBar.EndLoading();
        var coordinates = OnlineMapsGoogleGeocoding.GetCoordinatesFromResult(result);
        // Zero coordinates mean no match, and then nothing moves.
        if (coordinates != Vector2.zero)
        {
            SetMapPosition(coordinates, 15);
            Longitude = coordinates.x;
            Latitude = coordinates.y;
            // Moves the local marker to the found spot (the map keeps the glide and zoom 15 set
            // above), then stores it as the add-business location as if it had been dropped there.
            SetMapPosition(Longitude, Latitude, false);
            LocalBusinessPrefab_OnDrop();
            GetData();

        }
    }
}
