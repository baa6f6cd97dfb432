/// <summary>
/// Holds a player's rank and net worth, read from a global standing JSON response.
/// </summary>
public class ED_GlobalPosition
{
    public long Rank{ get; set; }
    public long NetWorth { get; set; }


}
