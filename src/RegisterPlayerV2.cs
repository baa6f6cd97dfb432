using System;

/// <summary>
/// Request body of API/Register/: signs a player in with a Facebook account.
/// </summary>
public class RegisterPlayerV2
{
    public string Email { get; set; }
    public string Password { get; set; }
    public string Alias { get; set; }
    public Guid UserGuid { get; set; }
    public string FacebookId { get; set; }
    public string UniqueDeviceId { get; set; }
    public int VersionId { get; set; }
    public byte PlatformId { get; set; }
}
