/// <summary>
/// Plain data holder for a map business: id, name, type, purchasability, prices, optional
/// coordinates and level.
/// </summary>
public class MapBusiness
{
    public int BusinessId { get; set; }
    public string BusinessName { get; set; }
    public byte TypeId { get; set; }
    public bool canPurchase { get; set; }
    public int Credits { get; set; }
    public int Diamonds { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public int Level { get; set; }
}
