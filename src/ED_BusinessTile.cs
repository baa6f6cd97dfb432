/*
 * Only holds references to one tile's header, description and tips text and its three row views.
 */
using UnityEngine.UI;

public class ED_BusinessTile : ED_HomeCardBase
{
    public Text HeaderLine1;
    public Text HeaderLine2;
    public Text Description;
    public ED_BusinessTileRow Row1;
    public ED_BusinessTileRow Row2;
    public ED_BusinessTileRow Row3;
    public Text Tips;
}
