using System.Collections.Generic;

/// <summary>
/// Orders list cards by Priority, lowest first.
/// </summary>
public class CellOrderingClass : IComparer<CellDataItem>
{
    public int Compare(CellDataItem x, CellDataItem y)
    {
        return x.Priority.CompareTo(y.Priority);
    }
}
