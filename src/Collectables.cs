using System;

/// <summary>
/// A reward waiting to be collected (ProfileV2.CollectList), shown by ED_RewardRowCell.
/// </summary>
public class Collectables : CellDataItem
{
    public int Id { get; set; }
    public int RowId { get; set; }
    public int TypeId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Location { get; set; }
    public DateTime DateTime { get; set; }
    public int Credits { get; set; }
    public int Diamonds { get; set; }
}
