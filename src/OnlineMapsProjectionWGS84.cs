using System;

/// <summary>
/// WGS84 projection.
/// </summary>
public class OnlineMapsProjectionWGS84 : OnlineMapsProjection
{
    /// <summary>
    /// PI/4
    /// </summary>
    public const double PID4 = Math.PI / 4;

    /// <summary>
    /// Convert coordinates to tile (pixels on current zoom).
    /// </summary>
    /// <param name="lng">Longitude.</param>
    /// <param name="lat">Latitude.</param>
    /// <param name="zoom">Zoom.</param>
    /// <param name="tx">Tile x.</param>
    /// <param name="ty">Tile y.</param>
    public override void CoordinatesToTile(double lng, double lat, int zoom, out double tx, out double ty)
    {
        // Latitude is clipped to ±85 so that tan(PID4 + y/2) stays finite. At ±90 the argument
        // would reach PI/2 and Log(ts) would blow up.
        lat = OnlineMapsUtils.Clip(lat, -85, 85);
        // Longitude is wrapped into -180..180, so 190 maps to -170.
        lng = OnlineMapsUtils.Repeat(lng, -180, 180);

        double x = lng * DEG2RAD;
        double y = lat * DEG2RAD;

        double ts = Math.Tan(PID4 + y / 2) / Math.Pow(Math.Tan(PID4 + Math.Asin(0.0818191908426 * Math.Sin(y)) / 2), 0.0818191908426);

        // Each zoom level halves s. At zoom 23 s is 1, at zoom 22 it is 2, so tile values double
        // per zoom.
        double s = Math.Pow(2, 23 - zoom);
        tx = (20037508.342789 + 6378137.0 * x) * 0.20932263203125 / s;
        ty = (20037508.342789 - 6378137.0 * Math.Log(ts)) * 0.20932263203125 / s;

    }

    /// <summary>
    /// Convert tile (pixels on current zoom) to coordinates.
    /// </summary>
    /// <param name="tx">Tile x.</param>
    /// <param name="ty">Tile y.</param>
    /// <param name="zoom">Zoom.</param>
    /// <param name="lng">Longitude.</param>
    /// <param name="lat">Latitude.</param>
    public override void TileToCoordinates(double tx, double ty, int zoom, out double lng, out double lat)
    {
        double s = 23 - zoom;
        double dx = tx * Math.Pow(2, s) * 4.7773142841559 - 20037508.342789, dy = 20037508.342789 - ty * Math.Pow(2, s) * 4.7773142841559;
        double ts = Math.Exp(dy / 6378137.0);
        // This inverts the ts step of CoordinatesToTile. The sine series below turns chi back into
        // latitude.
        double chi = 1.5707963267948966 - 2 * Math.Atan(1 / ts);
        double p = chi + 0.00335655146887969 * Math.Sin(2 * chi) + 6.57187271079536e-06 * Math.Sin(4 * chi) + 1.764564338702e-08 * Math.Sin(6 * chi) + 5.328478445e-11 * Math.Sin(8 * chi);
        lat = p * RAD2DEG;
        lng = dx / 6378137.0 * RAD2DEG;
    }
}
