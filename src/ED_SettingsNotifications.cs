/*
 * Keeps two groups of notification settings, check-ins and upgrades, each with enabled, sound and
 * vibrate flags. Each flag is held in three places that must stay in step: PlayerPrefs, the shared
 * flags on ED_GreedCityManager, and an on/off label pair. Awake loads every flag from PlayerPrefs
 * into the manager, highlights the matching label of each pair, and shows each group's panel only
 * while that group is enabled. Each public setter writes the new value to the manager, saves it as
 * 1 or 0, and refreshes its label pair. The two enable setters also show or hide their group's
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_SettingsNotifications : MonoBehaviour
{
    [Header("CHECKIN NOTIFICATIONS")]
    [SerializeField] private Text CheckinsON;
    [SerializeField] private Text CheckinsOFF;
    [SerializeField] private Text CheckinsSoundON;
    [SerializeField] private Text CheckinsSoundOFF;
    [SerializeField] private Text CheckinsVibrationON;
    [SerializeField] private Text CheckinsVibrationOFF;
    /// <summary>
    /// Visible only while check-in notifications are enabled.
    /// </summary>
    [SerializeField] private GameObject CheckinPanel;

    [Header("UPGRADES NOTIFICATIONS")]
    [SerializeField] private Text UpgradesON;
    [SerializeField] private Text UpgradesOFF;
    [SerializeField] private Text UpgradesSoundON;
    [SerializeField] private Text UpgradesSoundOFF;
    [SerializeField] private Text UpgradesVibrationON;
    [SerializeField] private Text UpgradesVibrationOFF;
    [SerializeField] private GameObject UpgradePanel;

    private void Awake()
    {
        // With no saved key, enabled and sound default to on (1) and vibrate to off (0). Any
        // stored value other than 1 reads as false.
        ED_GreedCityManager.NotificationCheckin.isEnabled = PlayerPrefs.GetInt("NotificationCheckinEnabled", 1) == 1 ? true : false;
        ED_GreedCityManager.NotificationCheckin.isSound = PlayerPrefs.GetInt("NotificationCheckinSound", 1) == 1 ? true : false;
        ED_GreedCityManager.NotificationCheckin.isVibrate = PlayerPrefs.GetInt("NotificationCheckinVibrate", 0) == 1 ? true : false;
                  
        EnableDisable(ED_GreedCityManager.NotificationCheckin.isEnabled, CheckinsON, CheckinsOFF);
        EnableDisable(ED_GreedCityManager.NotificationCheckin.isSound, CheckinsSoundON, CheckinsSoundOFF);
        EnableDisable(ED_GreedCityManager.NotificationCheckin.isVibrate, CheckinsVibrationON, CheckinsVibrationOFF);
                
        ED_GreedCityManager.NotificationUpgrade.isEnabled = PlayerPrefs.GetInt("NotificationUpgradeEnabled", 1) == 1 ? true : false;
        ED_GreedCityManager.NotificationUpgrade.isSound = PlayerPrefs.GetInt("NotificationUpgradeSound", 1) == 1 ? true : false;
        ED_GreedCityManager.NotificationUpgrade.isVibrate = PlayerPrefs.GetInt("NotificationUpgradeVibrate", 0) == 1 ? true : false;
                
        EnableDisable(ED_GreedCityManager.NotificationUpgrade.isEnabled, UpgradesON, UpgradesOFF);
        EnableDisable(ED_GreedCityManager.NotificationUpgrade.isSound, UpgradesSoundON, UpgradesSoundOFF);
        EnableDisable(ED_GreedCityManager.NotificationUpgrade.isVibrate, UpgradesVibrationON, UpgradesVibrationOFF);
                
        // Panel visibility follows each group's enabled flag, so a disabled group hides its sound
        // and vibrate options.
        CheckinPanel.gameObject.SetActive(ED_GreedCityManager.NotificationCheckin.isEnabled ? true : false);
        UpgradePanel.gameObject.SetActive(ED_GreedCityManager.NotificationUpgrade.isEnabled ? true : false);
    }

    /// <summary>
    /// Disabling hides the panel but leaves the sound and vibrate flags and their saved values
    /// unchanged. SetInt changes PlayerPrefs in memory; Unity writes it to disk on PlayerPrefs.Save
    /// or a normal quit.
    /// </summary>
    public void CheckinNotificationsON(bool isON)
    {
        ED_GreedCityManager.NotificationCheckin.isEnabled = isON;
        PlayerPrefs.SetInt("NotificationCheckinEnabled", ED_GreedCityManager.NotificationCheckin.isEnabled ? 1 : 0);
        CheckinPanel.gameObject.SetActive(ED_GreedCityManager.NotificationCheckin.isEnabled ? true : false);

        EnableDisable(isON, CheckinsON, CheckinsOFF);
    }

    /// <summary>
    /// Same pattern as the enable setter: manager flag first, then the saved 1 or 0, then the
    /// labels.
    /// </summary>
    public void CheckinSoundON(bool isON)
    {
        ED_GreedCityManager.NotificationCheckin.isSound = isON;
        PlayerPrefs.SetInt("NotificationCheckinSound", ED_GreedCityManager.NotificationCheckin.isSound ? 1 : 0);
        EnableDisable(isON, CheckinsSoundON, CheckinsSoundOFF);
    }

    public void CheckinVibrateON(bool isON)
    {
        ED_GreedCityManager.NotificationCheckin.isVibrate = isON;
        PlayerPrefs.SetInt("NotificationCheckinVibrate", ED_GreedCityManager.NotificationCheckin.isVibrate ? 1 : 0);
        EnableDisable(isON, CheckinsVibrationON, CheckinsVibrationOFF);
    }

    /// <summary>
    /// Upgrade counterpart of CheckinNotificationsON, with its own keys, panel and labels.
    /// </summary>
    public void UpgradeNotificationON(bool isON)
    {
        ED_GreedCityManager.NotificationUpgrade.isEnabled = isON;
        PlayerPrefs.SetInt("NotificationUpgradeEnabled", ED_GreedCityManager.NotificationUpgrade.isEnabled ? 1 : 0);
        UpgradePanel.gameObject.SetActive(ED_GreedCityManager.NotificationUpgrade.isEnabled ? true : false);

        EnableDisable(isON, UpgradesON, UpgradesOFF);
    }

    public void UpgradeSoundON(bool isON)
    {
        ED_GreedCityManager.NotificationUpgrade.isSound = isON;
        PlayerPrefs.SetInt("NotificationUpgradeSound", ED_GreedCityManager.NotificationUpgrade.isSound ? 1 : 0);
        EnableDisable(isON, UpgradesSoundON, UpgradesSoundOFF);
    }

    public void UpgradeVibrateON(bool isON)
    {
        ED_GreedCityManager.NotificationUpgrade.isVibrate = isON;
        PlayerPrefs.SetInt("NotificationUpgradeVibrate", ED_GreedCityManager.NotificationUpgrade.isVibrate ? 1 : 0);
        EnableDisable(isON, UpgradesVibrationON, UpgradesVibrationOFF);
    }

    /// <summary>
    /// Both labels stay white; only the alpha changes. When isON is true, the on label gets alpha 1
    /// and the off label 0.35; when false, the reverse.
    /// </summary>
    private void EnableDisable(bool isON, Text on, Text off)
    {
        if (isON)
        {
            on.color = new Color(1f, 1f, 1f, 1f);
            off.color = new Color(1f, 1f, 1f, 0.35f);
        }
        else
        {
            on.color = new Color(1f, 1f, 1f, 0.35f);
            off.color = new Color(1f, 1f, 1f, 1f);
        }
    }
}
