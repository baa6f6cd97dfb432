using System.Collections.Generic;

/// <summary>
/// Orders home cards by RandomNum, lowest first.
/// </summary>
public class ED_IntCompare : IComparer<ED_HomeCardBase>
{
    public int Compare(ED_HomeCardBase x, ED_HomeCardBase y)
    {
        return x.RandomNum.CompareTo(y.RandomNum);
    }
}
