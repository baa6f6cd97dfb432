/*
 * Data for an ED_SocialBarRow: the four counts it shows and the profile screen its buttons
 * navigate with.
 */
using UnityEngine;

public class ED_SocialBarRowItem : CellDataItem
{
  public int VIP { get; set; }
  public int Following { get; set; }
  public int Followers { get; set; }
  public int Friends { get; set; }
  public ED_PlayerProfileScreen Screen { get; set; }
}
