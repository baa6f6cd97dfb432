using System;

/// <summary>
/// One friend of API/Friends.
/// </summary>
public class PlayerFollowersV2
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string ImageUrl { get; set; }
    public DateTime FollowDateTime { get; set; }
}
