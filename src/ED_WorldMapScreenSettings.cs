/*
 * Holds a world map position and an integer zoom level.
 */
using UnityEngine;

public class ED_WorldMapScreenSettings{
	public Vector2 Position;
	public int Zoom;
}
