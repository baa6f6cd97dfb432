/// <summary>
/// Plain holder pairing a country string with a state string.
/// </summary>
public class PlacesVisited
{
    public string Country { get; set; }
    public string State { get; set; }
}
