/*
 * Profile cell showing four counts, VIP, following, followers and friends, each with a button that
 * calls the matching navigation method on the ED_PlayerProfileScreen supplied by the row item. The
 * Awake listeners read Screen only when a button is clicked, so SetData must assign it first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_SocialBarRow : ED_CellView
{
  [HideInInspector]
  public ED_SocialBarRowItem RowData;

  public Text VIPValue;
  public Button VIPButton;
  public Text FollowingValue;
  public Button FollowingButton;
  public Text FollowersValue;
  public Button FollowersButton;
  public Text FriendsValue;
  public Button FriendsButton;
  /// <summary>
  /// Not serialized; assigned only in SetData from the row item.
  /// </summary>
  ED_PlayerProfileScreen Screen;

  void Awake()
  {
    VIPButton.onClick.AddListener(() => { Screen.GoToVIP(); });
    FollowingButton.onClick.AddListener(() => { Screen.GoToFollowing(); });
    FollowersButton.onClick.AddListener(() => { Screen.GoToFollowers(); });
    FriendsButton.onClick.AddListener(() => { Screen.GoToFriends(); });
  }

  public override void SetData(CellDataItem data)
  {
    base.SetData(data);
    RowData = data as ED_SocialBarRowItem;
    Screen = RowData.Screen;
    VIPValue.text = RowData.VIP.ToString();
    FollowingValue.text = RowData.Following.ToString();
    FollowersValue.text = RowData.Followers.ToString();
    FriendsValue.text = RowData.Friends.ToString();
  }
}
