/*
 * Converts longitude and latitude to fractional tile coordinates and back using spherical
 * Mercator, with a world width of 256 pixels doubling at each zoom level.
 */
using System;

public class OnlineMapsProjectionSphericalMercator : OnlineMapsProjection
{
    public override void CoordinatesToTile(double lng, double lat, int zoom, out double tx, out double ty)
    {
        double sin = Math.Sin(lat * DEG2RAD);
        lng = (lng + 180.0) / 360.0;
        // Mercator y scaled so that the equator gives 0.5 and northern latitudes give smaller
        // values.
        lat = 0.5 - Math.Log((1.0 + sin) / (1.0 - sin)) / PI4;

        // For example, zoom 3 gives 2048 pixels.
        int size = 256 << zoom;
        double tlng = lng * size + 0.5;
        double tlat = lat * size + 0.5;

        if (tlng < 0) tlng = 0;
        else if (tlng > size - 1) tlng = size - 1;

        // At the poles the log becomes infinite, and this clamp pulls the value back to an edge
        // pixel.
        if (tlat < 0) tlat = 0;
        else if (tlat > size - 1) tlat = size - 1;

        tx = tlng / 256;
        ty = tlat / 256;
    }

    public override void TileToCoordinates(double tx, double ty, int zoom, out double lng, out double lat)
    {
        double size = 256 << zoom;

        // Longitude wraps around with Repeat, while latitude below is clipped.
        lng = 360 * (OnlineMapsUtils.Repeat(tx * 256.0, 0, size - 1) / size - 0.5);
        lat = 90 - 360 * Math.Atan(Math.Exp((OnlineMapsUtils.Clip(ty * 256.0, 0, size - 1) / size - 0.5) * PI2)) / Math.PI;
    }
}
