/// <summary>
/// Header cell data with two strings, shown by ED_CheckinResultsHeaderView.
/// </summary>
public class ED_CheckinResultsHeaderItem : ED_CellHeader
{
  public string Description { get; set; }
  public string HeaderTypeDescription { get; set; }
}
