using System;

/// <summary>
/// One achievement as the ViewAchievement API returns it: DateAchieved for the viewed player,
/// MyDateAchieved for the logged-in one (null when not unlocked).
/// </summary>
public class PlayerAchievements
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public DateTime? DateAchieved { get; set; }
    public DateTime? MyDateAchieved { get; set; }
    public AchievementTint ColorTint { get; set; }
}

/// <summary>
/// Background colour of an achievement, each channel 0 to 255.
/// </summary>
public class AchievementTint
{
    public int Red { get; set; }
    public int Green { get; set; }
    public int Blue { get; set; }
}

/// <summary>
/// Body of the PUT that marks an achievement as seen.
/// </summary>
public class AchievementInfo
{
    public int Id { get; set; }
    public int AchievementId { get; set; }
}
