using UnityEngine;

/// <summary>
/// One player row of the older lists (customers, friends): alias, message and picture.
/// </summary>
public class ED_PlayerInfoItem : CellDataItem
{
    public int UserId;
    public string Alias;
    public string Message;
    public string ProfileURL;
    public Texture2D ProfileTexture;
    public ED_Screen Screen;
}
