// Stand-in for the OnlineMaps map library's renderer side: the map component (position, zoom, markers; draws
// nothing), its controls, markers, geometry types, projection base and utilities, as src/ calls them.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class OnlineMaps : MonoBehaviour
{
    static OnlineMaps _instance;
    public static OnlineMaps instance => _instance != null ? _instance : (_instance = FindObjectOfType<OnlineMaps>());

    public Texture2D defaultMarkerTexture;
    /// <summary>The map's centre: x longitude, y latitude.</summary>
    public Vector2 position;
    public int zoom;
    public OnlineMapsMarker[] markers = new OnlineMapsMarker[0];

    public void SetPosition(double lng, double lat) => position = new Vector2((float)lng, (float)lat);

    public void SetPositionAndZoom(float lng, float lat, int zoom)
    {
        position = new Vector2(lng, lat);
        this.zoom = zoom;
    }

    /// <summary>
    /// The label argument is ignored, unlike OnlineMaps, which keeps it as the marker's label;
    /// markers here are only stored in the array, never drawn.
    /// </summary>
    public OnlineMapsMarker AddMarker(Vector2 markerPosition, Texture2D markerTexture, string label = null)
    {
        var marker = new OnlineMapsMarker { position = markerPosition, texture = markerTexture };
        var list = new List<OnlineMapsMarker>(markers) { marker };
        markers = list.ToArray();
        return marker;
    }

    public void RemoveAllMarkers() => markers = new OnlineMapsMarker[0];

    /// <summary>
    /// Does nothing here; OnlineMaps redraws the map's tiles and markers.
    /// </summary>
    public void Redraw() { }
}

public enum OnlineMapsAlign { Bottom }

public class OnlineMapsMarkerBase
{
    public Vector2 position;
    public bool enabled = true;
    public object customData;
    public Action<OnlineMapsMarkerBase> OnInitComplete;
}

public class OnlineMapsMarker : OnlineMapsMarkerBase
{
    public Texture2D texture;
    public OnlineMapsAlign align;
}

/// <summary>The map's control: maps screen points (the map fills the screen, its centre at the map's position) to
/// coordinates and back with the spherical Mercator projection.</summary>
public abstract class OnlineMapsControlBase : MonoBehaviour
{
    static OnlineMapsControlBase _instance;
    public static OnlineMapsControlBase instance => _instance != null ? _instance : (_instance = FindObjectOfType<OnlineMapsControlBase>());

    public Action OnMapRelease, OnMapLongPress;

    /// <summary>
    /// Empty here, unlike OnlineMaps, where the control puts the texture on the surface that shows
    /// the map.
    /// </summary>
    public virtual void SetTexture(Texture2D texture) { }

    public Vector2 GetCoords() => GetCoords(Input.mousePosition);

    /// <summary>
    /// Unlike OnlineMaps, this ignores where the control sits on screen and how large it is.
    /// </summary>
    public Vector2 GetCoords(Vector2 screenPosition)
    {
        var map = OnlineMaps.instance;
        OnlineMapsUtils.ToPixels(map.position, map.zoom, out double cx, out double cy);
        double size = 256 * Math.Pow(2, map.zoom);
        double x = cx + screenPosition.x - Screen.width / 2.0, y = cy - (screenPosition.y - Screen.height / 2.0);
        double lat = 90 - 360 * Math.Atan(Math.Exp((y / size - 0.5) * 2 * Math.PI)) / Math.PI;
        return new Vector2((float)(x / size * 360 - 180), (float)lat);
    }

    public Vector2 GetScreenPosition(Vector2 coords)
    {
        var map = OnlineMaps.instance;
        OnlineMapsUtils.ToPixels(map.position, map.zoom, out double cx, out double cy);
        OnlineMapsUtils.ToPixels(coords, map.zoom, out double x, out double y);
        return new Vector2((float)(Screen.width / 2.0 + x - cx), (float)(Screen.height / 2.0 - (y - cy)));
    }
}

public abstract class OnlineMapsControlBaseUI<T> : OnlineMapsControlBase where T : Component
{
    protected T image => GetComponent<T>();
}

public abstract class OnlineMapsControlBase3D : OnlineMapsControlBase
{
    public new static OnlineMapsControlBase3D instance => OnlineMapsControlBase.instance as OnlineMapsControlBase3D;
    public Camera activeCamera;
}

public struct OnlineMapsVector2d
{
    public double x, y;
    public OnlineMapsVector2d(double x, double y) { this.x = x; this.y = y; }
}

public class OnlineMapsGeoRect
{
    public double left, top, right, bottom;
}

public abstract class OnlineMapsProjection
{
    public const double DEG2RAD = Math.PI / 180, RAD2DEG = 180 / Math.PI, PI2 = Math.PI * 2, PI4 = Math.PI * 4;
    public abstract void CoordinatesToTile(double lng, double lat, int zoom, out double tx, out double ty);
    public abstract void TileToCoordinates(double tx, double ty, int zoom, out double lng, out double lat);
}

public static class OnlineMapsUtils
{
    const double KmPerDegree = 6371 * Math.PI / 180;

    /// <summary>The distance between two points (x longitude, y latitude) in km, along each axis.</summary>
    public static Vector2 DistanceBetweenPoints(Vector2 p1, Vector2 p2)
    {
        double dx = Math.Abs(p1.x - p2.x) * KmPerDegree * Math.Cos((p1.y + p2.y) / 2 * Math.PI / 180);
        return new Vector2((float)dx, (float)(Math.Abs(p1.y - p2.y) * KmPerDegree));
    }

    /// <summary>The centre of the markers' bounds and the largest zoom at which they all fit on the screen.</summary>
    public static void GetCenterPointAndZoom(OnlineMapsMarkerBase[] markers, out Vector2 center, out int zoom)
    {
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (var m in markers)
        {
            minX = Math.Min(minX, m.position.x); maxX = Math.Max(maxX, m.position.x);
            minY = Math.Min(minY, m.position.y); maxY = Math.Max(maxY, m.position.y);
        }
        center = new Vector2((minX + maxX) / 2, (minY + maxY) / 2);
        for (zoom = 20; zoom > 0; zoom--)
        {
            ToPixels(new Vector2(minX, maxY), zoom, out double x1, out double y1);
            ToPixels(new Vector2(maxX, minY), zoom, out double x2, out double y2);
            if (x2 - x1 <= Screen.width && y2 - y1 <= Screen.height) break;
        }
    }

    public static T DeepCopy<T>(object obj) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));

    /// <summary>Decodes an encoded polyline (5 decimal places) into points, x longitude, y latitude.</summary>
    public static List<Vector2> DecodePolylinePoints(string encodedPoints)
    {
        var points = new List<Vector2>();
        if (encodedPoints == null) return points;
        int i = 0, lat = 0, lng = 0;
        while (i < encodedPoints.Length)
        {
            for (int k = 0; k < 2; k++)
            {
                int shift = 0, result = 0, b;
                do { b = encodedPoints[i++] - 63; result |= (b & 0x1f) << shift; shift += 5; }
                while (b >= 0x20 && i < encodedPoints.Length);
                int delta = (result & 1) != 0 ? ~(result >> 1) : result >> 1;
                if (k == 0) lat += delta; else lng += delta;
            }
            points.Add(new Vector2(lng / 1e5f, lat / 1e5f));
        }
        return points;
    }

    public static void DestroyImmediate(UnityEngine.Object obj) => UnityEngine.Object.DestroyImmediate(obj);

    public static double Clip(double n, double minValue, double maxValue) => n < minValue ? minValue : n > maxValue ? maxValue : n;

    public static double Repeat(double n, double minValue, double maxValue)
    {
        double range = maxValue - minValue;
        while (n < minValue) n += range;
        while (n > maxValue) n -= range;
        return n;
    }

    /// <summary>Spherical Mercator: coordinates (x longitude, y latitude) to pixels of the whole map at a zoom.</summary>
    internal static void ToPixels(Vector2 coords, int zoom, out double x, out double y)
    {
        double size = 256 * Math.Pow(2, zoom), sin = Math.Sin(Clip(coords.y, -85, 85) * Math.PI / 180);
        x = (coords.x + 180) / 360 * size;
        y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size;
    }
}
