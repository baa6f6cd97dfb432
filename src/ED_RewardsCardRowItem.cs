/// <summary>
/// A card that changes one of the business's rewards: its name and the bonus it adds.
/// </summary>
public class ED_RewardsCardRowItem : CellDataItem
{
    public string Card;
    public string ValueDescription;
}
