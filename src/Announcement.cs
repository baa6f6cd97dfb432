/// <summary>
/// Plain data for one announcement: text pieces, a type id and a link.
/// </summary>
public class Announcement
{
    public string Prefix { get; set; }
    public string Suffix { get; set; }
    public string Bold { get; set; }
    public int TypeId { get; set; }
    public string URL { get; set; }
}
