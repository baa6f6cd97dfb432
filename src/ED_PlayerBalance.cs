/// <summary>
/// Holds a player's credit and diamond counts as plain integers.
/// </summary>
public class ED_PlayerBalance
{
    public int Credits;
    public int Diamonds;
}
