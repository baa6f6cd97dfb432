using UnityEngine.UI;

/// <summary>
/// Home card of a mission in progress: a home card with the mission's own lines.
/// </summary>
public class ED_MissionTile : ED_HomeCard
{
    public Text Mission;
    public Text Info;
    public Text Reward;
    public Text BottomBarText;
    public Text BackTileMessage;
}
