/*
 * Debug screen whose buttons exercise native services: scheduling and clearing a local check-in
 * notification, signing out, requesting an app review, showing a message box and opening another
 * scene or screen. Notification work happens only when the check-in notification setting is
 * enabled, and its sound setting decides whether sound is registered and attached.
 */
using VoxelBusters.NativePlugins;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class ED_DebugScene : ED_Screen
{
    [SerializeField] Text debug;
    [SerializeField] AudioMixer audioMixer;

    protected override void Start()
    {
        base.Start();
        // Registration runs once at Start, and Sound is left out of the types when the setting has
        // sound off.
        if (ED_GreedCityManager.NotificationCheckin.isEnabled)
        {
            if (ED_GreedCityManager.NotificationCheckin.isSound)
                NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
            else
                NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge);

        }
    }

    public void ScheduleNotification()
    {
        debug.text = "ScheduleNotification";
        if (ED_GreedCityManager.NotificationCheckin.isEnabled)
        {
            // The notification fires three seconds from now and does not repeat.
            var notification = CreateNotification(3, VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE);
            NPBinding.NotificationService.ScheduleLocalNotification(notification);
        }
        // This overwrites the earlier text, so the label ends on this message whether or not a
        // notification was scheduled.
        debug.text = "button clicked";
    }

    /// <summary>
    /// The alert body, iOS alert action and Android ticker all use the same localized
    /// CheckinsAvailable string, and both platforms get a badge count of 1.
    /// </summary>
    private CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
    {
        IDictionary _userInfo = new Dictionary<string, string>()
        {
            { "CheckIns", "1" }
        };

        CrossPlatformNotification.iOSSpecificProperties _iosProperties = new CrossPlatformNotification.iOSSpecificProperties()
        {
            HasAction = true,
            AlertAction = Language.Get("CheckinsAvailable", "CHECKIN"),
            BadgeCount = 1
        };

        CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties()
        {
            ContentTitle = "Greed City",
            TickerText = Language.Get("CheckinsAvailable", "CHECKIN"), 
            LargeIcon = "GameIcon.png",
            BadgeCount = 1
        };

        CrossPlatformNotification _notification = new CrossPlatformNotification()
        {
            AlertBody       = Language.Get("CheckinsAvailable", "CHECKIN"),
            FireDate        = System.DateTime.Now.AddSeconds(_fireAfterSec),
            RepeatInterval  = _repeatInterval,
            UserInfo = _userInfo,
            
            iOSProperties       = _iosProperties,
            AndroidProperties   = _androidProperties
        };

        // The sound file is attached only when sound is on, which matches the types registered in
        // Start.
        if(ED_GreedCityManager.NotificationCheckin.isSound)
            _notification.SoundName = "checkins.mp3";
        
        return _notification;
    }
    private void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
    {
        debug.text = "RECEIVED NOTIFICATION " + _notification.UserInfo["data"];
    }

    private void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
    {
        debug.text = "LAUNCHED WITH NOTIFICATION " + _notification.UserInfo["data"];
    }
    #region MISC. FUNCTIONS

    public void ScheduleNotification2()
    {
        TimeSpan _deltaTime   = TimeSpan.FromSeconds(5);
    }

    public void ClearNotifications()
    {
        NPBinding.NotificationService.ClearNotifications();
    }

    public void SignOut()
    {
        // The stored login flag is cleared, and Facebook is logged out only if its SDK was
        // initialized, before the welcome screen opens.
        PlayerPrefs.SetInt("isLoggedIn", 0);
        if (Facebook.Unity.FB.IsInitialized) Facebook.Unity.FB.LogOut();
        GoToScreen(ScreenName.WelcomeScreen, true);
    }

    public void RateApp()
    {
        iOSReviewRequest.Request();
    }
    public void Popup()
    {
        ED_Helper.ShowMessageBox("WHAT!!", "This is the message", "Ok");
    }
    public void GoToScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("UM_NotificationsExample");
    }
    public void GoToAchievementScreen()
    {
        GoToScreen(ScreenName.Achievement, true);
    }
    #endregion
}
