/// <summary>
/// A claim sent with PUT API/Profile/: the claimed item's id and type.
/// </summary>
public class Claim
{
    public int Id { get; set; }
    public int TypeId { get; set; }
}

/// <summary>
/// The completed mission or daily reward claimed with PUT API/Mission/ or API/DailyReward/.
/// </summary>
public class MissionReward
{
    public int MissionRewardId { get; set; }
}

/// <summary>
/// The language sent with PUT API/Language/; the property name is the JSON name the server reads.
/// </summary>
public class PlayerLanguage
{
    public string LanugageCode { get; set; }
}

/// <summary>
/// Help entries of the API/QuickNews answer; nothing reads their fields.
/// </summary>
public class HelpItems
{
}
