/*
 * One achievement's data; rows grey out entries whose DateAchieved is null.
 */
using System;

public class ED_AchievementItem
{
    public int Id { get; set; }
    public string Achievement;
    public string AchievementURL { get; set; }
    public bool isVisible { get; set; }
    public DateTime? DateAchieved { get; set; }
}
