/*
 * Fills a list row with the name and bonus text of a card that changes a reward.
 */
using UnityEngine.UI;

public class ED_RewardsCardRow : ED_CellView
{
    #region Properties
    public Text Card;
    public Text ValueDescription;
    #endregion

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        // Expects an ED_RewardsCardRowItem, as ED_RewardsRow expects its own item.
        ED_RewardsCardRowItem rowData = data as ED_RewardsCardRowItem;

        // Data of any other type leaves rowData null, so this line throws a
        // NullReferenceException.
        Card.text = rowData.Card;
        ValueDescription.text = rowData.ValueDescription;
    }
}
