using System.Collections.Generic;
/// <summary>
/// GET API/Income answer: the balance, the weekly income stats and the rows waiting to be claimed.
/// </summary>
public class IncomeV2
{
    public int Credits { get; set; }
    public int Diamonds { get; set; }
    public int IncomeThisWeek { get; set; }
    public int IncomePreviousWeek { get; set; }
    public List<int> IncomePerDay { get; set; } = new List<int>();
    public List<Collectables> CollectList { get; set; } = new List<Collectables>();
    public List<CheckinCollectable> CheckingCollectList { get; set; } = new List<CheckinCollectable>();
}
