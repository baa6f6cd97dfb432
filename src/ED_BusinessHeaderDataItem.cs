/// <summary>
/// A section header of the business lists; its Name is the text the default header shows.
/// </summary>
public class ED_BusinessHeaderDataItem : ED_DefaultHeaderItem
{
    public string Name { get { return Description; } set { Description = value; } }
}
