/// <summary>
/// One news row of ED_SocialScreen.
/// </summary>
public class ED_SocialData : ED_ScrollProfileImageDataItem
{
    /// <summary>
    /// ED_SocialCellView.SetData reads only Alias, Description and WhenAndWhere of these
    /// properties.
    /// </summary>
    public int UserId { get; set; }
    public string Alias { get; set; }
    public float cellSize { get; set; }
    public byte Type { get; set; }
    public long TypeId { get; set; }
    public ED_ScreenV2 ScreenV2 { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// The cell shows this string unchanged, so it must already be formatted before it is stored.
    /// </summary>
    public string WhenAndWhere { get; set; }
}
