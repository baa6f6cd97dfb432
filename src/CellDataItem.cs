/// <summary>
/// Data of one row of a long list: the prefab that shows it, its height and its place in sorted lists.
/// </summary>
public class CellDataItem
{
    public ED_CellView Prefab;
    public int CellSize;
    public int Priority;
}
