/*
 * Shared static settings: the service base URL that CheckIn extends, and default coordinates.
 */
using FullSerializer;
using UnityEngine;
using UnityEngine.Networking;

public class ED_Globals : MonoBehaviour
{
	public static string GreedURL = "https://www.checkin-service.example/";
	public static string Latitude = "0";
	public static string Longitude = "0";
}
