/// <summary>
/// Plain data holder pairing an integer place id with a GUID nonce key.
/// </summary>
public class CheckinPost
{
    public int PlaceId { get; set; }
    public System.Guid NonceKey { get; set; }
}
