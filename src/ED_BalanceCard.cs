/*
 * Fills a balance cell with the row's credit and diamond counts, choosing the singular "diamond"
 * only for a count of exactly one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_BalanceCard : ED_CellView
{
    public Text Credits;
    public Text Diamonds;

    private ED_BalancePanel rowData;

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        rowData = data as ED_BalancePanel;
        Credits.text = rowData.Credits.ToString();

        // Zero or negative counts take the plural, so 0 reads "0 diamonds".
        if (rowData.Diamonds != 1)
            Diamonds.text = string.Format("{0} diamonds", rowData.Diamonds.ToString());
        else
            Diamonds.text = string.Format("{0} diamond", rowData.Diamonds.ToString());
    }
}
