/*
 * Copies one ED_SocialData row into the cell's three texts: Alias, Description, and WhenAndWhere
 * into the WhereAndWhen field.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

/// <summary>
/// The cell of ED_SocialScreen's news list.
/// </summary>
public class ED_SocialCellView : EnhancedScrollerCellView
{
    public Text PlayerAlias;
    public Text Description;
    public Text WhereAndWhen;

    public void SetData(ED_SocialData data)
    {
        PlayerAlias.text = data.Alias;
        Description.text = data.Description;
        WhereAndWhen.text = data.WhenAndWhere;
    }
}
