/*
 * Drives one entry in the player's business list. A click stores its id as the selected business
 * and opens the business main screen, and once a second it redraws the purchase-shield and upgrade
 * countdowns. Each countdown is an optional end time compared with the local clock, and a missing
 * or passed end time hides its label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ED_PlayerBusinessesButton : MonoBehaviour
{
    public Button Button;
    public ED_ScreenV2 Screen;
    public Text PurchaseFreezeText;
    public Text UpgradeTimeText;
    [HideInInspector]
    public int BusinessId;
    [HideInInspector]
    public DateTime? RemainingPurchaseFreezeTime;
    [HideInInspector]
    public DateTime? RemainingUpgradeTime;
    public ED_PlayerBusinessesScroller Scroller;
    [HideInInspector]
    public int itemIndex;

    private RectTransform Rect;

    private void Awake()
    {
        if (Button == null)
            Button = GetComponent<Button>();
        if (Button)
        {
            Button.onClick.AddListener(OnClicked);
        }
        Rect = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Runs UpdateRemainingTime at once and then every second, so the labels tick down without
        // any other caller.
        InvokeRepeating("UpdateRemainingTime", 0, 1);
    }

    void OnClicked()
    {
        ED_GreedCityManager.SelectedBusiness.Id = BusinessId;

        Screen.GoToScreen(ScreenName.BusinessMain);
    }
    void UpdateRemainingTime()
    {
        if (RemainingPurchaseFreezeTime.HasValue)
        {
            string value = UpdateTime(RemainingPurchaseFreezeTime, PurchaseFreezeText);
            if (value != null)
                PurchaseFreezeText.text = "Purchase Shield: " + value;
        }
        else
            PurchaseFreezeText.gameObject.SetActive(false);

        if (RemainingUpgradeTime.HasValue)
        {
            string value = UpdateTime(RemainingUpgradeTime, UpgradeTimeText);
            if (value != null)
                UpgradeTimeText.text = "Upgrade Time: " + value;
        }
        else
            UpgradeTimeText.gameObject.SetActive(false);
    }

    string UpdateTime(DateTime? time, Text text)
    {
        TimeSpan timeSpan = new TimeSpan();

        if (time.HasValue)
            timeSpan = time.Value.Subtract(System.DateTime.Now);

        // A zero or negative remainder, or no end time at all, hides the label and returns null,
        // so the caller leaves the text as it is.
        if (timeSpan.TotalSeconds <= 0)
        {
            time = null;
            text.enabled = false;
            if (text.gameObject.activeSelf)
                text.gameObject.SetActive(false);
            return null;
        }
        else
        {
            text.enabled = true;
            if (!text.gameObject.activeSelf)
                text.gameObject.SetActive(true);

            // Shows the largest nonzero unit and every unit below it: 1 day 2h 3m 4s gives "1 day,
            // 2h 3m 4s", and 90 seconds gives "1 minute, 30s".
            if (timeSpan.Days > 0)
                return string.Format("{0} {1}, {2}h {3}m {4}s", timeSpan.Days, timeSpan.Days == 1 ? "day" : "days", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            else if (timeSpan.Hours >= 1)
                return string.Format("{0} {1}, {2}m {3}s", timeSpan.Hours, timeSpan.Hours == 1 ? "hour" : "hours", timeSpan.Minutes, timeSpan.Seconds);
            else if (timeSpan.Minutes >= 1)
                return string.Format("{0} {1}, {2}s", timeSpan.Minutes, timeSpan.Minutes == 1 ? "minute" : "minutes", timeSpan.Seconds);
            else
                return string.Format("{0} {1}", timeSpan.Seconds, timeSpan.Seconds == 1 ? "second" : "seconds");
        }
    }
}
