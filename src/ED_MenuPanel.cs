/// <summary>
/// Subclasses ED_MenuAnimPanel without adding or overriding any members.
/// </summary>
public class ED_MenuPanel : ED_MenuAnimPanel
{
}
