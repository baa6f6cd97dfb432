/// <summary>
/// One business of a player's VIP list as the PlayerVIP API returns it, and as saved screen data
/// stores it again.
/// </summary>
public class ED_VIPBusinessesData
{
    public int Id { get; set; }
    public int Rank { get; set; }
    public string Name { get; set; }
    public string ImageUrl { get; set; }
    public string Location { get; set; }
    public string Description { get; set; }
    public long Value { get; set; }
    public string ValueType { get; set; }
    public int OwnerId { get; set; }
    public bool isPurchaseFreeze { get; set; }
}
