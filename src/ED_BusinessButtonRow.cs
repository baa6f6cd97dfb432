/*
 * A list cell for one business action: SetData copies an ED_BusinessButtonRowItem into the cell's
 * texts and icons, and the click handler registered in Awake routes on GoToScreen, either loading
 * a purchase, stock or upgrade scene additively or asking the row's screen to navigate. When the
 * item carries a RemainingTime, Update refreshes the bottom bar once a second with a countdown.
 * Once the deadline passes, the bar falls back to the item's plain message. SetData is expected to
 * run before the first click or tick, because both read Screen and RowData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;

public class ED_BusinessButtonRow : ED_CellView
{
  [HideInInspector]
  public int BusinessId;
  [HideInInspector]
  public ED_BusinessButtonRowItem RowData;

  [Header("BUTTON INFO")]
  public Image MainIcon;
  public Text ButtonName;
  public Text Description;
  public Button Button;

  [Header("VALUE")]
  public Text Value;
  public Text ValueDescription;
  public Image ValueDescriptionIcon;

  [Header("BAR")]
  public Text BottomBarMessage;

  [HideInInspector]
  public DateTime? RemainingTime;
  [HideInInspector]
  public string RemainingTimeDescription;
  [HideInInspector]
  public ED_Screen Screen;
  [HideInInspector]
  public ScreenName GoToScreen;
  private TimeSpan remainingTimer;

  void Awake()
  {
    Button.onClick.AddListener(() =>
    {
      switch (GoToScreen)
      {
        case ScreenName.BusinessPurchase:
          // Guests (the "Guest" PlayerPrefs value equal to 1) go to the SaveGame screen instead,
          // with the current screen's data stored in ED_GreedCityManager.BookmarkScreen first.
          if (PlayerPrefs.GetInt("Guest") == 1)
          {
            ED_GreedCityManager.BookmarkScreen = Screen.ScreenData;
            Screen.GoToScreen(ScreenName.SaveGame, true);
          }
          else
          {
            SceneManager.LoadScene("PurchaseScene", LoadSceneMode.Additive);
          }
          break;
        case ScreenName.BusinessStock:
          SceneManager.LoadScene("StockScene", LoadSceneMode.Additive);
          break;
        case ScreenName.BusinessUpgrade:
          SceneManager.LoadScene("UpgradeScene", LoadSceneMode.Additive);
          break;
        default:
          // Any other target is left to the screen's own navigation.
          Screen.GoToScreen(GoToScreen, true);
          break;
      }
    });
  }

  float elapsedTimer = 0f;

  void Update()
  {
    elapsedTimer += Time.deltaTime;
    if (elapsedTimer >= 1f)
    { //update counter every one second
      // Subtracting one second instead of resetting to zero keeps the leftover fraction, so ticks
      // stay on one-second steps; for example, 1.02 becomes 0.02.
      elapsedTimer--;
      if (RemainingTime != null)
        UpdateTimer();
      else
        BottomBarMessage.text = RowData.BottomBarMessage;
    }
  }

  void UpdateTimer()
  {
    if (RemainingTime == null)
      return;

    // The deadline is compared with DateTime.Now, so RemainingTime is read as local time.
    remainingTimer = RemainingTime.Value.Subtract(DateTime.Now);
    // At or past the deadline the countdown is cleared for good, so later ticks take the
    // plain-message branch in Update.
    if (remainingTimer.TotalSeconds <= 0)
    {
      RemainingTime = null;
      BottomBarMessage.text = RowData.BottomBarMessage;
      return;
    }
    // Leads with the largest nonzero unit, singular when it is exactly one, followed by the
    // smaller units; for example, 1 day 2 h 3 m 4 s gives "<desc> 1 DAY, 2h 3m 4s", and 45 seconds
    // gives "<desc> 45 SECONDS".
    if (remainingTimer.Days > 0)
      BottomBarMessage.text = string.Format("{0} {1} {2}, {3}h {4}m {5}s", RemainingTimeDescription, remainingTimer.Days, remainingTimer.Days == 1 ? "DAY" : "DAYS", remainingTimer.Hours, remainingTimer.Minutes, remainingTimer.Seconds);
    else if (remainingTimer.Hours >= 1)
      BottomBarMessage.text = string.Format("{0} {1} {2}, {3}m {4}s", RemainingTimeDescription, remainingTimer.Hours, remainingTimer.Hours == 1 ? "HOUR" : "HOURS", remainingTimer.Minutes, remainingTimer.Seconds);
    else if (remainingTimer.Minutes >= 1)
      BottomBarMessage.text = string.Format("{0} {1} {2}, {3}s", RemainingTimeDescription, remainingTimer.Minutes, remainingTimer.Minutes == 1 ? "MINUTE" : "MINUTES", remainingTimer.Seconds);
    else
      BottomBarMessage.text = string.Format("{0} {1} {2}", RemainingTimeDescription, remainingTimer.Seconds, remainingTimer.Seconds == 1 ? "SECOND" : "SECONDS");
  }

  public override void SetData(CellDataItem data)
  {
    base.SetData(data);

    // Assumes data is an ED_BusinessButtonRowItem, since every following line reads from it.
    RowData = data as ED_BusinessButtonRowItem;
    BusinessId = RowData.BusinessId;
    MainIcon.sprite = RowData.MainIcon;
    ButtonName.text = RowData.ButtonName;
    Description.text = RowData.Description;
    Value.text = RowData.Value.ToString();
    ValueDescription.text = RowData.ValueDescription;
    RemainingTimeDescription = RowData.RemainingTimeDescription;
    RemainingTime = RowData.RemainingTime;
    Screen = RowData.Screen;
    GoToScreen = RowData.GoToScreen;
    // Hiding the icon when the item has none keeps a sprite from an earlier SetData from staying
    // visible.
    if (RowData.ValueDescriptionIcon != null)
    {
      ValueDescriptionIcon.enabled = true;
      ValueDescriptionIcon.sprite = RowData.ValueDescriptionIcon;
    }
    else
    {
      ValueDescriptionIcon.enabled = false;
    }
    BottomBarMessage.text = RowData.BottomBarMessage;
    // Draws the countdown at once instead of waiting up to a second for Update; an already passed
    // deadline is cleared here too.
    UpdateTimer();
  }
}
