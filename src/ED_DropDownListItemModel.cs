/// <summary>
/// One entry of a drop-down list: its kind (TypeId), its id and the name shown.
/// </summary>
public class ED_DropDownListItemModel
{
    public int TypeId;
    public int Id;
    public string Name;
}
