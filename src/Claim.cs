/// <summary>
/// A reward claimed from the server (PUT API/Profile/): which one and of what kind.
/// </summary>
public class Claim
{
    public int Id { get; set; }
    public int TypeId { get; set; }
}
