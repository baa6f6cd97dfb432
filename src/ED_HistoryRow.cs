/*
 * A scroll-list row that shows one history entry and, when tapped, opens the player profile or
 * business screen for the entry. SetData copies the row item's fields into the Text and Image
 * widgets and keeps the id, target screen and history type. The click listener added in Awake
 * reads those kept values at click time, so a tap works only after SetData has run.
 */
using UnityEngine.UI;
using UnityEngine;

public class ED_HistoryRow : ED_ScrollCellView {

	#region Public Fields
	public Button ViewHistoryButton;
	public Text Status;
	public Text Day;
	public Text Date;
	public Text Time;
	public Text Who;
	public Text Message;
	public Text Value;
	public Text ValuePrefix;

	public Image Icon;
	#endregion

	/// <summary>
	/// Holds a player id or a business id, depending on historyType.
	/// </summary>
	private int userID;

	#region Private Fields
	ED_HistoryRowItem RowData;
	ED_Screen Screen;
	ED_HistoryType historyType;
	#endregion

	#region MonoBehavior Callbacks
	public override void Awake() {
        base.Awake();

		// Added once per cell; because it reads the fields when clicked, a reused cell opens
		// whatever entry it was last given.
		ViewHistoryButton.onClick.AddListener (delegate {
			// History types other than Player and Business make the tap do nothing.
			switch(historyType) {
			case ED_HistoryType.Player:
				ED_GreedCityManager.SelectedPlayer.Id = userID;
				ED_GreedCityManager.SelectedPlayer.Alias = Who.text;
				Screen.GoToScreen(ScreenName.PlayerProfile, true);
				break;
			case ED_HistoryType.Business:
				ED_GreedCityManager.SelectedBusiness.Id = userID;
				Screen.GoToScreen(ScreenName.BusinessMain, true);
				break;
			}
		});
	}

	public override void SetData (ED_ScrollCellDataItem data)
	{
		base.SetData (data);

		// If data is not an ED_HistoryRowItem, the cast gives null and the next line throws.
		RowData = data as ED_HistoryRowItem;
		userID = RowData.UserId;
		Icon.sprite = RowData.IconSprite;
		Status.text = RowData.Status;
		Day.text = RowData.DayOfWeek;
		Date.text = RowData.DateString;
		Time.text = RowData.TimeString;
		ValuePrefix.text = RowData.ValueAppendix;
		Who.text = RowData.Alias;
		Message.text = RowData.Message;
		Screen = RowData.Screen;
		historyType = RowData.HistoryType;

		// A null or empty message hides the Message text object rather than showing a blank line.
		if (string.IsNullOrEmpty (RowData.Message))
			Message.gameObject.SetActive (false);
		else
			Message.gameObject.SetActive (true);

		Value.text = RowData.Value;
		ValuePrefix.text = RowData.ValueAppendix;
	}
	#endregion
}
