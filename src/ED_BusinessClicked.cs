/*
 * Turns a button into a link to one business: a click stores BusinessId in
 * ED_GreedCityManager.SelectedBusiness and opens the BusinessMain screen. Once a second it also
 * refreshes two countdown labels, the purchase shield and the upgrade time, from nullable target
 * times. Each target is compared with the local DateTime.Now. A label is hidden when its time is
 * unset or has passed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ED_BusinessClicked : MonoBehaviour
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

    public ED_EmpireScroller Scroller;
    RectTransform Rect;

    [HideInInspector]
    public int itemIndex;

    private void Awake()
    {
        // Uses a Button on the same GameObject when none is set in the inspector. The click
        // listener is attached only if a Button is found.
        if (Button == null)
            Button = GetComponent<Button>();


            if (Button) Button.onClick.AddListener(OnClicked);
            Rect = GetComponent<RectTransform>();
    }

    void Start()
    {
        // Runs once at once, then every second for as long as the component is enabled.
        InvokeRepeating("UpdateRemainingTime", 0f, 1f);
    }

    void OnClicked()
    {
        // The id is set before navigation, so the selection is in place when the business screen
        // opens.
        ED_GreedCityManager.SelectedBusiness.Id = this.BusinessId;
        Screen.GoToScreen(ScreenName.BusinessMain, true);
    }

    void UpdateRemainingTime()
    {
        if (RemainingPurchaseFreezeTime.HasValue)
        {
            string text = UpdateTime(RemainingPurchaseFreezeTime, PurchaseFreezeText);
            if (text != null) PurchaseFreezeText.text = "Purchase Shield: " + text;
        }
        else PurchaseFreezeText.gameObject.SetActive(false);

        if (RemainingUpgradeTime.HasValue)
        {
            string text = UpdateTime(RemainingUpgradeTime, UpgradeTimeText);
            if (text != null) UpgradeTimeText.text = "Upgrade Time: " + text;
        }
        else UpgradeTimeText.gameObject.SetActive(false);
    }

    string UpdateTime(DateTime? time, Text text)
    {

        TimeSpan diff = new TimeSpan();

        if (time.HasValue)
            diff = time.Value.Subtract(DateTime.Now);

        // A zero or negative difference counts as expired. The label is disabled and hidden, and
        // null is returned so the caller leaves its text unchanged.
        if (diff.TotalSeconds <= 0)
        {
            time = null;
            text.enabled = false;
            if (text.gameObject.activeSelf) text.gameObject.SetActive(false);
            return null;
        }
        else
        {
            text.enabled = true;
            if (!text.gameObject.activeSelf) text.gameObject.SetActive(true);

            // Only the largest nonzero unit is spelled out. For example, 1 day 2h 3m 4s gives "1
            // day, 2h 3m 4s", and 90 seconds gives "1 minute, 30s".
            if (diff.Days > 0)
                return string.Format("{0} {1}, {2}h {3}m {4}s", diff.Days, diff.Days == 1 ? "day" : "days", diff.Hours, diff.Minutes, diff.Seconds);
            else if (diff.Hours >= 1)
                return string.Format("{0} {1}, {2}m {3}s", diff.Hours, diff.Hours == 1 ? "hour" : "hours", diff.Minutes, diff.Seconds);
            else if (diff.Minutes >= 1)
                return string.Format("{0} {1}, {2}s", diff.Minutes, diff.Minutes == 1 ? "minute" : "minutes", diff.Seconds);
            else
                return string.Format("{0} {1}", diff.Seconds, diff.Seconds == 1 ? "second" : "seconds");
        }
    }
}
