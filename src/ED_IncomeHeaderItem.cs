/// <summary>
/// Header of one income group (TypeId 1 customers, 2 businesses sold), shown by ED_CheckinResultsHeaderView.
/// </summary>
public class ED_IncomeHeaderItem : ED_CheckinResultsHeaderItem
{
    public int TypeId { get; set; }
}
