/// <summary>
/// Plain property holder for an id, a credit count, a name and a location.
/// </summary>
public class CheckinCollectable
{
  public int Id { get; set; }
  public int Credits { get; set; }
  public string Name { get; set; }
  public string Location { get; set; }
}
