/*
 * Drives the upgrade screen for the selected business. GetData requests the upgrade quote, and
 * OnRequestGetDataFinished fills the current-level, next-level and cost texts and records whether
 * an upgrade is running. While an upgrade runs, Update ticks UpdateTimer once a second to count
 * down, and it reloads the data when the count reaches zero. The left button buys either a normal
 * upgrade with the stored quote or a diamond-priced quick upgrade, and each purchase ends in a
 * reload. A successful normal purchase makes the next owner load replace the completion
 * notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// Shape of the GET API/Upgrade response. UpgradeTime is both the quoted duration and, when
/// isUpgrading is set, the starting point of the on-screen countdown.
/// </summary>
public class UpgradeBusinessDetails
{
    public bool isOwner { get; set; }
    public bool isMaxLevel { get; set; }
    /// <summary>
    /// NextLevel adds one to this byte as an int, so level 255 shows as 256 rather than wrapping.
    /// </summary>
    public byte CurrentLevel { get; set; }
    public int CostCredits { get; set; }
    public byte CostDiamonds { get; set; }
    public bool isUpgrading { get; set; }
    /// <summary>
    /// Divisor for the quick-upgrade price: the remaining minutes are divided by this and rounded
    /// up.
    /// </summary>
    public int MinutesPerDiamond { get; set; }
    public DateTime QuoteTime { get; set; }
    public TimeSpan UpgradeTime { get; set; }

    public UpgradeBusinessLevelDetails CurrentLevelDetails { get; set; }
    public UpgradeBusinessLevelDetails NextLevelDetails { get; set; }
}

/// <summary>
/// Stats for one level. A null RemainingTime shows as "none" in the shield text.
/// </summary>
public class UpgradeBusinessLevelDetails
{
    public int BusinessValue { get; set; }
    public TimeSpan? RemainingTime { get; set; }
    public int MaxStock { get; set; }
    public byte CheckInCustomer { get; set; }
    public byte CheckInOwner { get; set; }
    public byte CheckInBusiness { get; set; }
}

/// <summary>
/// PUT body for API/Upgrade/, filled from the last loaded quote.
/// </summary>
public class UpgradeBusinessV2
{
    public int BusinessId { get; set; }
    public int QuotedCostCredits { get; set; }
    public byte QuotedCostDiamonds { get; set; }
    public TimeSpan UpgradeTime { get; set; }
}

/// <summary>
/// PUT body for API/Quick/. The diamond price is the one computed while an upgrade was running.
/// </summary>
public class QuickUpgrade
{
    public int BusinessId { get; set; }
    public int QuotedCostDiamonds { get; set; }
}

public class ED_BusinessUpgradeScreen : ED_ScreenOverlay
{

    public Text Header;

    public Text UpgradeRemainingTimer;

    #region Current Level
    public Text CurrentHeader;
    public Text CurrentBusinessValue;
    public Text CurrentPurchaseShield;
    public Text CurrentMaxStock;
    public Text CurrentCustomerReward;
    public Text CurrentOwnerIncome;
    public Text CurrentBusinessValueIncrease;
    #endregion

    #region Next Level
    public Text NextHeader;
    public Text NextBusinessValue;
    public Text NextPurchaseShield;
    public Text NextMaxStock;
    public Text NextCustomerReward;
    public Text NextOwnerIncome;
    public Text NextBusinessValueIncrease;
    #endregion

    #region Upgrade Panel
    public Text UpgradeHeader;
    public Text UpgradeCost;

    public CanvasGroup UpgradePanel;
    public CanvasGroup NextLevelPanel;
    #endregion

    public Text btnUpgrade;
    public Text btnCancel;

    /// <summary>
    /// Shield times from the last response; each is null when the server sent none.
    /// </summary>
    TimeSpan? currentLevelShieldTime;
    TimeSpan? nextLevelShieldTime;

    /// <summary>
    /// Seconds since the last timer tick; Update carries the remainder over.
    /// </summary>
    private float elapsedTime = 0;

    /// <summary>
    /// Quote from the last successful load, sent unchanged by PurchaseUpgrade. Before any load, its
    /// numeric fields are zero.
    /// </summary>
    UpgradeBusinessV2 upgradeDetails = new UpgradeBusinessV2();
    /// <summary>
    /// True while the last response reported an upgrade in progress. It gates UpdateTimer and
    /// switches the left button to the quick upgrade.
    /// </summary>
    bool isUpgrading = false;

    int MinutesPerDiamond;
    int NextLevel;
    /// <summary>
    /// Counted down one second per tick by UpdateTimer and reset by each response.
    /// </summary>
    TimeSpan upgradeRemainingTime;

    public AudioClip UpgradeSFX;

    QuickUpgrade quickUpgrade = new QuickUpgrade();

    /// <summary>
    /// Set by either purchase, and lets RefreshBusinessMainScreen run when the screen is left.
    /// </summary>
    bool forceRefresh = false;
    /// <summary>
    /// Set after a successful normal purchase and cleared by the next owner load, which then
    /// replaces the completion notification.
    /// </summary>
    bool isSetSchedule = false;

    // Don't use Awake()
    protected override void Start()
    {
        base.Start();

        // Blank every text so nothing stale shows before the first response arrives.
        UpgradeRemainingTimer.text = "";
        UpgradeRemainingTimer.gameObject.SetActive(false);

        CurrentHeader.text = "";
        NextHeader.text = "";
        CurrentBusinessValue.text = "";
        NextBusinessValue.text = "";
        CurrentPurchaseShield.text = "";
        NextPurchaseShield.text = "";
        CurrentMaxStock.text = "";
        NextMaxStock.text = "";
        CurrentCustomerReward.text = "";
        NextCustomerReward.text = "";
        CurrentOwnerIncome.text = "";
        NextOwnerIncome.text = "";
        CurrentBusinessValueIncrease.text = "";
        NextBusinessValueIncrease.text = "";

        // Notification types are registered only when upgrade notifications are enabled, and Sound
        // is added only when that option is on.
        if (ED_GreedCityManager.NotificationUpgrade.isEnabled)
        {
            if (ED_GreedCityManager.NotificationUpgrade.isSound)
                NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
            else
                NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge);
        }

        // First load. The upgrade panel stays hidden until a response shows an owner with a
        // business below max level.
        GetData();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        elapsedTime += Time.deltaTime;

        if (elapsedTime >= 1.0f)
        {
            // Subtracting 1 instead of zeroing keeps the leftover time. With 0.6 s frames the
            // total goes 0.6, 1.2 (tick, 0.2), 0.8, 1.4 (tick, 0.4), so ticks average one per
            // second.
            elapsedTime = elapsedTime - 1.0f;

            UpdateTimer();
        }
    }

    void UpdateTimer()
    {
        // No countdown unless the last response reported a running upgrade.
        if (!isUpgrading)
            return;

        upgradeRemainingTime = upgradeRemainingTime.Subtract(TimeSpan.FromSeconds(1));

        // The flag is cleared before reloading so no further ticks run while the request is out.
        // The reload sets it again if the server still reports an upgrade.
        if (upgradeRemainingTime.TotalSeconds <= 0)
        {
            isUpgrading = false;
            UpgradeRemainingTimer.text = "upgrading complete";
            GetData();
        }
        else
        {
            // The first line names the level being reached; the remaining-time part is appended
            // below it.
            UpgradeRemainingTimer.text =
                String.Format("upgrading to level {0} in progress" + Environment.NewLine, NextLevel);

            // Units shrink as time runs down. 1 d 2 h 3 m 4 s shows "1 day, 2h 3m 4s remaining", 5
            // m 9 s shows "5m 9s remaining", and under a minute only seconds appear.
            if (upgradeRemainingTime.Days > 0)
                UpgradeRemainingTimer.text += String.Format("{0} {1}, {2}{3} {4}{5} {6}{7} remaining",
                upgradeRemainingTime.Days, (upgradeRemainingTime.Days == 1) ? "day" : "days",
                upgradeRemainingTime.Hours, "h", upgradeRemainingTime.Minutes, "m",
                upgradeRemainingTime.Seconds, "s");
            else if (upgradeRemainingTime.Hours > 0)
                UpgradeRemainingTimer.text += String.Format("{0}{1} {2}{3} {4}{5} remaining",
                upgradeRemainingTime.Hours, "h", upgradeRemainingTime.Minutes, "m",
                upgradeRemainingTime.Seconds, "s");
            else if (upgradeRemainingTime.Minutes > 0)
                UpgradeRemainingTimer.text += String.Format("{0}{1} {2}{3} remaining",
                upgradeRemainingTime.Minutes, "m",
                upgradeRemainingTime.Seconds, "s");
            else
                UpgradeRemainingTimer.text += String.Format("{0} {1} remaining",
                upgradeRemainingTime.Seconds, "seconds");
        }
    }

    public void GetData()
    {
        // The panel stays hidden while the request is out; the response decides whether to show it
        // again.
        UpgradePanel.gameObject.SetActive(false);

        Header.text = "LOADING...";
        MainMenuBar.StartLoading();

        // GET API/Upgrade/{id} for the selected business; the response goes to
        // OnRequestGetDataFinished.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL +
                                                      "API/Upgrade/" + ED_GreedCityManager.SelectedBusiness.Id), HTTPMethods.Get,
                                               OnRequestGetDataFinished);

        ED_Helper.HttpInfoAuthorized(request, 2);
    }

    void OnRequestGetDataFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // This runs before the null check, so it happens on every completion. A null response then
        // leaves the screen as it is, with the upgrade panel still hidden.
        FinishedLoading();
        if (response == null)
        {
            return;
        }

        if (response.IsSuccess)
        {
            try
            {
                UpgradeBusinessDetails results =
                    JsonConvert.DeserializeObject<UpgradeBusinessDetails>(response.DataAsText);

                MinutesPerDiamond = results.MinutesPerDiamond;
                // The quoted duration becomes the countdown start, but it only counts down if
                // isUpgrading is set further down.
                upgradeRemainingTime = results.UpgradeTime;

                // Store the quote so PurchaseUpgrade sends exactly these values.
                upgradeDetails.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
                upgradeDetails.QuotedCostCredits = results.CostCredits;
                upgradeDetails.QuotedCostDiamonds = results.CostDiamonds;
                upgradeDetails.UpgradeTime = results.UpgradeTime;

                // Get the new level
                NextLevel = results.CurrentLevel + 1;

                // NextLevel is computed even at max level, but it is only shown when the business
                // is below max.
                if (!results.isMaxLevel)
                    Header.text = String.Format("UPGRADE TO LEVEL {0}", NextLevel);
                else
                    Header.text = "MAX LEVEL REACHED";

                #region Current Level

                // CurrentLevelDetails is read without a null check. A missing object throws, and
                // the catch shows the raw response.
                currentLevelShieldTime = results.CurrentLevelDetails.RemainingTime;

                if (currentLevelShieldTime != null)
                    UpdateLevelPurchaseShieldEndTime(currentLevelShieldTime, CurrentPurchaseShield);
                else
                    CurrentPurchaseShield.text = "none";

                // Plural forms: 1 gives "1 item", while 0 or 2 give "items".
                CurrentBusinessValue.text =
                     String.Format("{0} cr", results.CurrentLevelDetails.BusinessValue);
                CurrentMaxStock.text = String.Format("{0} {1}", results.CurrentLevelDetails.MaxStock,
                                                     (results.CurrentLevelDetails.MaxStock == 1) ? "item" : "items");
                CurrentCustomerReward.text = String.Format("{0} {1}", results.CurrentLevelDetails.CheckInCustomer,
                                                           (results.CurrentLevelDetails.CheckInCustomer == 1) ? "credit" : "credits");
                CurrentOwnerIncome.text = String.Format("{0} {1}", results.CurrentLevelDetails.CheckInOwner,
                                                        (results.CurrentLevelDetails.CheckInOwner == 1) ? "credit" : "credits");
                // Business Value Increase = check in business income (not owner)
                CurrentBusinessValueIncrease.text = String.Format("{0} {1}", results.CurrentLevelDetails.CheckInBusiness,
                                                                 (results.CurrentLevelDetails.CheckInBusiness == 1) ? "credit" : "credits");

                CurrentHeader.text = "CURRENT";

                #endregion


                #region Next Level

                if (!results.isMaxLevel && results.NextLevelDetails != null)
                {
                    if (results.NextLevelDetails != null)
                    {
                        nextLevelShieldTime = results.NextLevelDetails.RemainingTime;
                        if (nextLevelShieldTime != null)
                            UpdateLevelPurchaseShieldEndTime(nextLevelShieldTime, NextPurchaseShield);
                        else
                            NextPurchaseShield.text = "none";
                    }

                    // Alpha only changes visibility and the panel stays active, so a later reload
                    // can show it again by setting alpha to 1.
                    NextLevelPanel.alpha = 1f;
                    NextHeader.text = String.Format("LEVEL {0}", NextLevel);
                    NextBusinessValue.text = String.Format("{0} cr", results.NextLevelDetails.BusinessValue);
                    NextMaxStock.text = String.Format("{0} {1}", results.NextLevelDetails.MaxStock,
                                                         (results.NextLevelDetails.MaxStock == 1) ? "item" : "items");
                    NextCustomerReward.text = String.Format("{0} {1}", results.NextLevelDetails.CheckInCustomer,
                                                              (results.NextLevelDetails.CheckInCustomer == 1) ? "credit" : "credits");
                    NextOwnerIncome.text = String.Format("{0} {1}", results.NextLevelDetails.CheckInOwner,
                                                           (results.NextLevelDetails.CheckInOwner == 1) ? "credit" : "credits");
                    NextBusinessValueIncrease.text = String.Format("{0} {1}", results.NextLevelDetails.CheckInBusiness,
                                                                    (results.NextLevelDetails.CheckInBusiness == 1) ? "credit" : "credits");
                }
                else
                {
                    // Hide the next level panel for a max level business, or one sent without its next level
                    NextLevelPanel.alpha = 0;
                }
                #endregion

                #region Upgrade Panel


                // Quoted duration text: 1 d 5 h 30 m gives "upgrade time 1d 5h 30m", and 2 h 15 m
                // gives "upgrade time 2 hours 15 min". Under an hour only minutes appear, and
                // seconds are always dropped.
                if (results.UpgradeTime.Days >= 1)
                    // d, h, m
                    UpgradeHeader.text = String.Format("upgrade time {0}{1} {2}{3} {4}{5}", results.UpgradeTime.Days,
                                                   "d", results.UpgradeTime.Hours, "h", results.UpgradeTime.Minutes, "m");
                else if (results.UpgradeTime.Hours >= 1)
                    UpgradeHeader.text = String.Format("upgrade time {0} {1} {2} {3}", results.UpgradeTime.Hours,
                                                       (results.UpgradeTime.Hours == 1) ? "hour" : "hours", results.UpgradeTime.Minutes,
                                                       "min");
                else
                    UpgradeHeader.text = String.Format("upgrade time {0} {1}", results.UpgradeTime.Minutes,
                                                    (results.UpgradeTime.Minutes == 1) ? "minute" : "minutes");

                // For example, 500 credits and 1 diamond reads "cost 500 credits & 1 diamond".
                UpgradeCost.text = String.Format("cost {0} {1} & {2} {3}", results.CostCredits, (results.CostCredits == 1) ? "credit" : "credits",
                                                                            results.CostDiamonds, (results.CostDiamonds == 1) ? "diamond" : "diamonds");

                #endregion

                // A running upgrade overrides the texts set above: the header, upgrade header and
                // cost now describe the quick upgrade.
                if (results.isUpgrading)
                {
                    isUpgrading = true;

                    // LeftButtonPressed reads isUpgrading, so the same left button now buys the
                    // quick upgrade.
                    btnUpgrade.text = "yes";
                    btnCancel.text = "no";

                    Header.text = "UPGRADING";

                    UpgradeRemainingTimer.gameObject.SetActive(true);
                    UpgradeHeader.text = "quick upgrade?";
                    // The price rounds up. 95 minutes left at 30 minutes per diamond is 3.17, so
                    // the price is 4 diamonds. The value is stored for PurchaseQuickUpgrade.
                    int costDiamonds = (int)Math.Ceiling(upgradeRemainingTime.TotalMinutes / MinutesPerDiamond);
                    quickUpgrade.QuotedCostDiamonds = costDiamonds;
                    UpgradeCost.text = String.Format("costs {0} {1}", costDiamonds, (costDiamonds == 1) ? "diamond" : "diamonds");

                    // Fills the timer text at once instead of after the first tick. This call also
                    // subtracts one second from upgradeRemainingTime.
                    UpdateTimer();
                }
                else
                {
                    // Clears the countdown state so a finished upgrade leaves no timer text.
                    isUpgrading = false;
                    UpgradeRemainingTimer.text = "";
                    UpgradeRemainingTimer.gameObject.SetActive(false);
                }

                // Only the business owner can upgrade
                if (results.isOwner)
                {
                    // Show the UpgradePanel
                    if (!results.isMaxLevel)
                        UpgradePanel.gameObject.SetActive(true);

                    // This will catch any upgrades that were done outside the game
                    // but the upgrade remaining time from that upgrade will
                    // mean the current notification is outdated - so remove it and set a new one
                    if (isSetSchedule)
                    {
                        // The new notification uses this response's UpgradeTime, measured from
                        // now.
                        isSetSchedule = false;
                        RemoveExistingNotifications();
                        ScheduleLocalNotification(results);
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse error or missing-field error lands here, and the raw response body is
                // shown.
                Debug.Log("ERROR: " + e.Message);
                ED_Helper.ShowMessageBox("ERROR", response.DataAsText, "Ok");
            }

        }
        else
        {
            // On a non-success status, the server's message and body are shown and the upgrade
            // panel stays hidden.
            ED_Helper.ShowMessageBox(response.Message, response.DataAsText, "Ok");
        }

    }


    /// <summary>
    /// Schedules one non-repeating notification, only when upgrade notifications are enabled. Any
    /// exception is logged and does not affect the upgrade itself.
    /// </summary>
    private void ScheduleLocalNotification(UpgradeBusinessDetails results)
    {

        try
        {
            if (ED_GreedCityManager.NotificationUpgrade.isEnabled)
            {
                // Absolute local fire time: an upgrade started at 14:00 that takes 2 h fires at
                // 16:00.
                DateTime fireDate = DateTime.Now + results.UpgradeTime;
                string id = "BusinessUpgrade";

                CrossPlatformNotification notif =
                    CreateNotification(fireDate, eNotificationRepeatInterval.NONE, results);


                NPBinding.NotificationService.ScheduleLocalNotification(notif, id,
                                                                        ED_GreedCityManager.SelectedBusiness.Id);
            }
        }
        catch (Exception e)
        {
            Debug.Log("ScheduleLocalNotification: notif.userInfo is NULL: " + Environment.NewLine + e.Message);
        }
    }

    /// <summary>
    /// fireDate is the absolute time the notification fires at, not a delay.
    /// </summary>
    private CrossPlatformNotification CreateNotification(DateTime fireDate, eNotificationRepeatInterval repeatInterval,
                                                       UpgradeBusinessDetails results)
    {
        // The level in the text is the current level plus one, matching NextLevel.
        string tempAlertBody = String.Format("Upgrading {0} to Level {1} is complete",
                                           ED_GreedCityManager.SelectedBusiness.Name, results.CurrentLevel + 1);

        // The business id is carried in the user info as a string.
        IDictionary userInfo = new Dictionary<string, string>();

        userInfo["UpgradeBusinessId"] = ED_GreedCityManager.SelectedBusiness.Id.ToString();

        CrossPlatformNotification.iOSSpecificProperties tempIOSSpecificProp = new CrossPlatformNotification.iOSSpecificProperties();
        tempIOSSpecificProp.HasAction = true;
        tempIOSSpecificProp.AlertAction = "Upgrade Complete";
        tempIOSSpecificProp.BadgeCount = 1;

        CrossPlatformNotification.AndroidSpecificProperties tempAndroidSpecificProp = new CrossPlatformNotification.AndroidSpecificProperties();
        tempAndroidSpecificProp.ContentTitle = "Greed City";
        tempAndroidSpecificProp.TickerText = "Upgrade Complete";
        tempAndroidSpecificProp.LargeIcon = "GameIcon.png";
        tempAndroidSpecificProp.BadgeCount = 1;


        CrossPlatformNotification notif = new CrossPlatformNotification();
        notif.AlertBody = tempAlertBody;
        notif.FireDate = fireDate;
        notif.RepeatInterval = repeatInterval;
        notif.UserInfo = userInfo;

        // Sound is added only when the sound option is on, matching the types registered in Start.
        if (ED_GreedCityManager.NotificationUpgrade.isSound)
            notif.SoundName = "upgrade.wav";

        notif.iOSProperties = tempIOSSpecificProp;
        notif.AndroidProperties = tempAndroidSpecificProp;

        return notif;
    }

    public void LeftButtonPressed()
    {
        // One button handles two purchases, chosen by whether an upgrade is running.
        if (!isUpgrading)
            PurchaseUpgrade();
        else
            PurchaseQuickUpgrade();
    }

    public override void OnBackPressed()
    {
        base.OnBackPressed();

        // The BusinessMain refresh runs after the base back handling.
        RefreshBusinessMainScreen();
    }

    void RefreshBusinessMainScreen()
    {
        // This only runs after a purchase attempt; otherwise the main screen is left as it is.
        if (!forceRefresh)
            return;

        // Scans the root objects of the BusinessMain scene and refreshes only the first one that
        // has an ED_RefreshScene. If none has one, nothing happens.
        GameObject[] objs = UnityEngine.SceneManagement.SceneManager.GetSceneByName("BusinessMain").GetRootGameObjects();
        for (int i = 0; i < objs.Length; i++)
        {
            Debug.Log("LIST ITEM: " + objs[i].name);

            ED_RefreshScene refreshScene = objs[i].GetComponent<ED_RefreshScene>();
            if (refreshScene != null)
            {
                refreshScene.Refresh();
                return;
            }
        }
    }

    public void RightButtonPressed()
    {
        OnBackPressed();
    }

    public void PurchaseUpgrade()
    {
        // Set before the request, so the main screen refreshes on back even if the purchase fails.
        forceRefresh = true;

        UpgradePanel.gameObject.SetActive(false);

        Header.text = "PURCHASING UPGRADE...";
        MainMenuBar.StartLoading();

        // Sends the quote stored by the last load; if no load has succeeded, its numbers are zero.
        string json = JsonConvert.SerializeObject(upgradeDetails);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Upgrade/"), HTTPMethods.Put,
                                              OnRequestPurchaseUpgradeFinished);

        ED_Helper.HttpInfoAuthorized(request, 2, json);
    }

    void OnRequestPurchaseUpgradeFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        FinishedLoading();
        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                // The next load's owner branch uses this flag to reschedule the notification with
                // the new upgrade time.
                isSetSchedule = true;

                // Flags other screens to reload. The quick upgrade sets only the home flag.
                ED_GreedCityManager.RefreshHomeScreen = true;
                ED_GreedCityManager.RefreshEmpireScreen = true;

                // Needs an AudioSource on this object. Without one, the call throws, the catch
                // logs it, and GetData below is skipped.
                this.transform.GetComponent<AudioSource>().PlayOneShot(UpgradeSFX);

                GetData();
            }
            catch (Exception e)
            {
                Debug.Log("ERROR: " + e.Message);
            }

        }
        else
        {
            Debug.Log("Upgrade Failed: " + response.Message + Environment.NewLine + response.DataAsText);
            ED_Helper.ShowMessageBox(response.Message, response.DataAsText, "Ok");
            // Reload after a failure so the panel and quote come back.
            GetData();
        }
    }



    public void PurchaseQuickUpgrade()
    {
        forceRefresh = true;

        UpgradePanel.gameObject.SetActive(false);

        Debug.Log("PURCHASED QUICK UPGRADE");

        Header.text = "PURCHASING QUICK UPGRADE...";
        MainMenuBar.StartLoading();

        // The business id is set at purchase time; the diamond price was set by the last load
        // while upgrading.
        quickUpgrade.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;

        string json = JsonConvert.SerializeObject(quickUpgrade);

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Quick/"), HTTPMethods.Put,
                                              OnRequestQuickUpgradeFinished);

        ED_Helper.HttpInfoAuthorized(request, json);
    }

    private void OnRequestQuickUpgradeFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        FinishedLoading();
        if (response == null)
            return;

        if (response.IsSuccess)
        {
            try
            {
                ED_GreedCityManager.RefreshHomeScreen = true;

                // Clears the countdown text; the reload then sets isUpgrading from the server's
                // answer.
                UpgradeRemainingTimer.text = "";
                UpgradeRemainingTimer.gameObject.SetActive(false);

                // The upgrade is finished, so the pending completion notification is cancelled.
                RemoveExistingNotifications();

                GetData();
            }
            catch (Exception e)
            {
                Debug.Log("ERROR: " + e.Message);
                ED_Helper.ShowMessageBox("ERROR 542: ", e.Message, "Ok");
                // Reload even after an error so the screen is not left with the panel hidden.
                GetData();
            }

        }
        else
        {
            Debug.Log("Quick Upgrade Failed: " + response.Message + Environment.NewLine + response.DataAsText);
            ED_Helper.ShowMessageBox(response.Message, response.DataAsText, "Ok");
            GetData();
        }
    }

    /// <summary>
    /// Cancels by the id "BusinessUpgrade" followed by the selected business id.
    /// </summary>
    static void RemoveExistingNotifications()
    {
        NPBinding.NotificationService.CancelLocalNotification("BusinessUpgrade" +
                                                         ED_GreedCityManager.SelectedBusiness.Id.ToString());
    }

    /// <summary>
    /// Callers pass only non-null values. 2 d 3 h 4 m shows "2 days" then "3h 4m", and 0 d 1 h 5 m
    /// shows "1 hour" then "5 mins". Seconds are always dropped.
    /// </summary>
    void UpdateLevelPurchaseShieldEndTime(TimeSpan? time, Text text)
    {
        if (time.Value.Days > 0)
            text.text = String.Format("{0} {1}", time.Value.Days, (time.Value.Days == 1) ? "day" : "days") + Environment.NewLine +
                  String.Format("{0}{1} {2}{3}", time.Value.Hours, "h", time.Value.Minutes, "m");
        else
            text.text = String.Format("{0} {1} ", time.Value.Hours, (time.Value.Hours == 1) ? "hour" : "hours") + Environment.NewLine +
                  String.Format("{0} {1}", time.Value.Minutes, (time.Value.Minutes == 1) ? "min" : "mins");
    }
}
