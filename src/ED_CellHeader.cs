/// <summary>
/// Empty subclass of CellDataItem, giving header cells their own type.
/// </summary>
public class ED_CellHeader : CellDataItem
{
}
