/// <summary>
/// Holds a following flag and a following count as plain properties.
/// </summary>
public class Followers
{
    public bool isFollowing { get; set; }
    public int FollowingCount { get; set; }
}
